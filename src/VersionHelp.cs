/*
 * Builds and reads the update manifest used to offer newer program versions. CreatVersionXml
 * appends a versionInfo entry with six attributes in a fixed order. GetVersionList reads those
 * attributes back by position, keeps entries newer than the client that are marked needed, and
 * sorts them with VerSort. GetFileMd5 and CheckMd5 verify a downloaded file against the hash
 * stored in its entry. CreatVersionXml writes to Data\xml\version.xml, whereas GetVersionList
 * loads version.xml from the folder given by the DownLoadPath setting under the startup path.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace LawSearchSystem.Core
{
    public class VersionHelp
    {
        private static string versionPath = Application.StartupPath + "\\Data\\xml\\version.xml";

        /// <summary>
        /// The attributes are created in the order ver, url, isNeed, updateTime, fileName, fileMd5.
        /// GetVersionList reads them by index 0 to 5, so that order must not change.
        /// </summary>
        public static void CreatVersionXml(String fileName, String isNeed, String fileMd5)
        {
            String downLoadPath = ConfigManager.GetValue("DownLoadPath");

            if (!File.Exists(versionPath))
            {
                // The substring keeps everything up to and including the last backslash, which is
                // the folder holding the file.
                if (!Directory.Exists(versionPath.Substring(0, versionPath.LastIndexOf("\\") + 1)))
                {
                    Directory.CreateDirectory(versionPath.Substring(0, versionPath.LastIndexOf("\\") + 1));
                }
                XmlHelp.CreatXml(versionPath);
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(versionPath);
            XmlElement xmlelem = xmldoc.DocumentElement;


            XmlNode node;
            XmlAttribute attr = null;
            node = xmldoc.CreateElement("versionInfo");

            attr = xmldoc.CreateAttribute("ver");
            attr.Value = ConfigManager.GetValue("OutPutCount");
            node.Attributes.SetNamedItem(attr);

            // The download URL is stored encrypted, and GetVersionList decrypts attribute 1 to
            // recover it.
            String urlStr = new Encrypt().EncryptStr((downLoadPath + fileName));
            attr = xmldoc.CreateAttribute("url");
            attr.Value = urlStr;
            node.Attributes.SetNamedItem(attr);


            attr = xmldoc.CreateAttribute("isNeed");
            attr.Value = isNeed;
            node.Attributes.SetNamedItem(attr);

            attr = xmldoc.CreateAttribute("updateTime");
            attr.Value = DateTime.Now.ToString();
            node.Attributes.SetNamedItem(attr);

            attr = xmldoc.CreateAttribute("fileName");
            attr.Value = fileName;
            node.Attributes.SetNamedItem(attr);

            attr = xmldoc.CreateAttribute("fileMd5");
            attr.Value = fileMd5;
            node.Attributes.SetNamedItem(attr);

            xmlelem.AppendChild(node);

            xmldoc.Save(versionPath);
        }
        
        /// <summary>
        /// Works only if fileMd5 uses the same uppercase hex form without dashes that GetFileMd5
        /// produces.
        /// </summary>
        public static bool CheckMd5(String filePath, String fileMd5)
        {
            string MD5 = GetFileMd5(filePath);

            if (MD5 == fileMd5)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
         
        /// <summary>
        /// 由路径得到文件md5值
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileMd5(string path)
        {
            try
            {
                //创建文件流，传入文件路径并以读的方式打开，且只能被其他人以只读的方式打开文件
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    //创建MD5加密的类
                    MD5CryptoServiceProvider miTemp = new MD5CryptoServiceProvider();
                    //调用加密方法（加密成功的）
                    byte[] buffer = miTemp.ComputeHash(file);

                    //转换成16进制
                    string MD5 = BitConverter.ToString(buffer);
                    // BitConverter gives pairs such as "0A-FF"; removing dashes yields "0AFF".
                    MD5 = MD5.Replace("-", "");
                    return MD5;
                }
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("GetFileMd5():" + e.Message);
                // On failure the exception text is returned in place of a hash, so CheckMd5 will
                // not see a match.
                return e.ToString();
            }
        }
        
        /// <summary>
        /// Loading the manifest happens outside the try, so a missing or malformed file propagates
        /// its own exception rather than the wrapped message.
        /// </summary>
        public static List<VersionData> GetVersionList(string clientVersion)
        {
            List<VersionData> versionDatas = new List<VersionData>();
            
            String downLoadPath = Application.StartupPath + ConfigManager.GetValue("DownLoadPath");

            //创建一个读取xml的对象 
            XmlDocument xmldoc = new System.Xml.XmlDocument();
            //加载xml文件 
            xmldoc.Load(downLoadPath + "\\version.xml");
            //得到根节点 
            XmlElement rootelem = xmldoc.DocumentElement;
            try
            {
                int ver = Convert.ToInt32(clientVersion);
                int maxVer = 0;
                Encrypt encrypt = new Encrypt();
                foreach (XmlNode node in rootelem.ChildNodes)
                {
                    maxVer = Convert.ToInt32(node.Attributes[0].Value);
                    // For example, with clientVersion "3" and entries 2, 4 and 5 all having isNeed
                    // "1", only 4 and 5 are kept.
                    if (maxVer > ver && node.Attributes[2].Value == "1")
                    {
                        VersionData versionData = new VersionData();
                        versionData.ver = node.Attributes[0].Value;
                        versionData.url = encrypt.DecryptStr(node.Attributes[1].Value);
                        versionData.isNeed = node.Attributes[2].Value;
                        versionData.updateTime = node.Attributes[3].Value;
                        versionData.fileName = node.Attributes[4].Value;
                        versionData.fileMd5 = node.Attributes[5].Value;
                        versionDatas.Add(versionData);
                    }
                }
                // Sorting by ascending numeric version gives the order in which the updates should
                // be applied.
                versionDatas.Sort(new VerSort());
                return versionDatas;
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("GetVersionList():" + e.Message);
                throw new Exception("下载版本信息文件异常，请与技术支持联系！");
            }
        }

        public VersionHelp()
        {
        }
    }

    public class VerSort : IComparer<VersionData>
    {
        public int Compare(VersionData x, VersionData y)
        {
            int verX = int.Parse(x.ver);
            int verY = int.Parse(y.ver);
            // Gives a negative, zero or positive result, for example 4 against 5 gives -1, so
            // lower versions sort first.
            return verX - verY;
        } 
    }
}
