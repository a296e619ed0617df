/*
 * Turns strings into Base64 AES cipher text and back. The key and IV are held in static fields, so
 * text encrypted by one instance decrypts with any other. Null and empty strings pass through
 * unchanged in both directions.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 字符串加密解密：数据文件的文本、注册信息、版本地址和上传路径都以此格式保存。
    /// The cipher text is Base64, so it survives a GB2312 BinaryWriter string and an XML attribute.
    /// </summary>
    public class Encrypt
    {
        /// <summary>
        /// Each is sixteen ASCII bytes, so the key selects AES-128 and the IV fills one 16-byte
        /// block; changing either makes all text stored in this format unreadable.
        /// </summary>
        private static readonly byte[] KEY = Encoding.ASCII.GetBytes("LawSearchSystem1");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("LawSearchCoreIV1");

        /// <summary>
        /// 加密；空串仍为空串
        /// </summary>
        public string EncryptStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(KEY, IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(str);
                // Aes.Create defaults to CBC with PKCS7 padding, so the output is the UTF-8 length
                // rounded up to the next multiple of 16: 合同法 is 9 bytes, giving one block and 24
                // Base64 characters, while exactly 16 bytes gives 32 bytes and 44 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>
        /// 解密；空串仍为空串
        /// </summary>
        public string DecryptStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(KEY, IV))
            {
                // Input that is not Base64 throws FormatException here; cipher text made with
                // another key or IV usually fails padding removal with CryptographicException.
                byte[] cipher = Convert.FromBase64String(str);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
