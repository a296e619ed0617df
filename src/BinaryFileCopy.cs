/*
 * Copies whole files and file sections into binary container files, and reads stored sections back
 * out. Text content is stored as a BinaryWriter length-prefixed string encrypted with Encrypt, and
 * HTML-style content as raw bytes. The offset-based Copy returns the byte count it wrote, so a
 * caller knows where each section ends. MergeFile appends sections from one container onto another
 * and rewrites each FileData.BeginPos to its new offset. ReadFromBinary reads one section at an
 * offset in the file named by the BinaryHtmlPath setting and decrypts it when it is a string.
 * Every method closes its streams in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using LawSearchSystem.Core.Index;

namespace LawSearchSystem.Core
{
    public class BinaryFileCopy
    {
        private static Encoding code = Encoding.GetEncoding("gb2312");

        /// <summary>
        /// Source file for the first Copy overload. The parameterless constructor leaves it null;
        /// File.Exists then returns false and that Copy returns false.
        /// </summary>
        private string filepath;
        public BinaryFileCopy(string filepath)
        {
            this.filepath = filepath;
        }

        public BinaryFileCopy() { }
        public bool Copy(string despath, string filename)
        {
            // Returns false when the source is missing. Otherwise it copies in 1024-byte chunks to
            // despath\filename and returns true.
            if (!File.Exists(filepath))
            {
                return false;
            }

            if (!Directory.Exists(despath))
            {
                // despath is the directory the copy goes into, so it is made when missing.
                Directory.CreateDirectory(despath);
            }
            FileStream sourceFile = null;
            FileStream despathFile = null;
            try
            {
                sourceFile = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                // FileMode.Create truncates any existing file of that name, so a copy always
                // replaces it.
                despathFile = new FileStream(despath + "\\" + filename, FileMode.Create, FileAccess.Write);
                byte[] temp = new byte[1024];
                int length = 0;

                // Read returns 0 only at the end of the source, which ends the loop; a shorter
                // last chunk writes just the bytes it got.
                while ((length = sourceFile.Read(temp, 0, temp.Length)) != 0)
                {
                    despathFile.Write(temp, 0, length);
                }

                return true;
            }
            catch (IOException e)
            {
                // Only the message is kept; exceptions other than IOException pass through
                // unchanged.
                throw new IOException(e.Message);
            }
            finally
            {
                // The destination is closed first, so its buffered bytes reach disk before the
                // method returns.
                if (despathFile != null) despathFile.Close();
                if (sourceFile != null) sourceFile.Close();
            }
        }

        /// <param name="fileName">源文件名</param>
        /// <param name="saveName">保存文件名</param>
        /// <param name="seekRead">源文件起始读取位置</param>
        /// <param name="seekWrite">保存文件起始写入位置</param>
        /// <param name="fileMode">保存的文件形式</param>
        /// <param name="strType">文件类型</param>
        /// <param name="fileLength">读取文件长度</param>
        /// <param name="ecode">编码类型</param>
        public int Copy(string fileName, string saveName, long seekRead, long seekWrite, FileMode fileMode, string strType, long fileLength, string ecode)
        {
            // A missing source yields 0, the same result as a copy that wrote no bytes.
            if (!File.Exists(fileName))
            {
                return 0;
            }
            // saveName must contain a backslash. For "C:\data\out.bin" dir is "C:\data"; with
            // none, LastIndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
            string dir = saveName.Substring(0, saveName.LastIndexOf("\\"));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // A target that does not exist yet is always created, whatever fileMode the caller
            // passed, so a mode such as Open still works on the first write.
            if (!File.Exists(saveName))
            {
                fileMode = FileMode.Create;
            }
            FileStream sourceFile = null;
            FileStream despathFile = null;
            BinaryWriter writer = null;
            BinaryReader reader = null;
            try
            {
                sourceFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // seekRead only matters on the "byte" path. The "string" path reads the whole file
                // from the start through ReadTxt, which opens its own stream.
                sourceFile.Seek(seekRead, SeekOrigin.Begin);
                despathFile = new FileStream(saveName, fileMode, FileAccess.Write);
                despathFile.Seek(seekWrite, SeekOrigin.Begin);
                // ecode sets how the "string" path encodes its text and length prefix; it must
                // match the encoding used when the string is read back.
                writer = new BinaryWriter(despathFile, Encoding.GetEncoding(ecode));
                int totalLenth = 0;
                if (strType == "string")
                {
                    // The offset is taken before the write, so the difference from the position
                    // afterwards is the byte count of the length-prefixed encrypted string,
                    // prefix included, also where it overwrites part of an existing file.
                    long beginWriter = despathFile.Position;
                    // ReadTxt rebuilds the text line by line with "\n", so CRLF endings become LF
                    // and the stored text always ends in a newline.
                    string str = ReadTxt(fileName, Encoding.GetEncoding(ecode));
                    str = new Encrypt().EncryptStr(str);
                    writer.Write(str);
                    totalLenth = (int)(despathFile.Position - beginWriter);
                }
                else if (strType == "byte")
                {
                    // The reader shares sourceFile, which is already positioned at seekRead.
                    reader = new BinaryReader(sourceFile, Encoding.GetEncoding(ecode));
                    byte[] temp = new byte[1024];
                    int length = 0;
                    // A fileLength of -1 means copy from seekRead to the end of the source.
                    if (fileLength != -1)
                    {
                        // Each read is cut to what is left of fileLength, so exactly fileLength
                        // bytes are written if the source has them.
                        while (totalLenth < fileLength && (length = reader.Read(temp, 0, (int)Math.Min(temp.Length, fileLength - totalLenth))) != 0)
                        {
                            writer.Write(temp, 0, length);
                            totalLenth += length;
                        }
                    }
                    else
                    {
                        while ((length = reader.Read(temp, 0, temp.Length)) != 0)
                        {
                            writer.Write(temp, 0, length);
                            totalLenth += length;
                        }
                    }
                }
                // For any strType other than "string" or "byte" nothing is written and 0 comes
                // back, although the target file has still been opened with fileMode.
                return totalLenth;
            }
            catch (IOException e)
            {
                throw new IOException(e.Message);
            }
            finally
            {
                // Closing the BinaryWriter also closes despathFile, so the next Close has nothing
                // left to do.
                if (writer != null) writer.Close();
                if (despathFile != null) despathFile.Close();
                if (sourceFile != null) sourceFile.Close();
            }
        }

        /// <summary>
        /// 文件的合并
        /// </summary>
        /// <param name="sourcePath">合并源文件</param>
        /// <param name="filePath">被合并文件</param>
        /// <param name="fileList">被合并文件各段内容</param>
        /// <param name="flag">合并方式</param>
        /// <returns>返回被合并文件每段内容所开始位置</returns>
        public static List<FileData> MergeFile(string sourcePath, string filePath, List<FileData> fileList, int flag)
        {
            // Data goes from filePath into sourcePath: filePath is opened only for reading and
            // sourcePath for appending.
            FileStream sourceFile = null;
            FileStream despathFile = null;
            BinaryWriter writer = null;
            BinaryReader reader = null;
            long totalLenth = 0;
            try
            {
                sourceFile = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // Append mode creates the destination when it is missing and starts writing at its
                // end.
                despathFile = new FileStream(sourcePath, FileMode.Append, FileAccess.Write);
                // A flag of 1 moves the write position of a destination shorter than 1024 bytes to
                // byte 1024 before anything is added, and a longer one is added to at its end;
                // every other flag value starts at the stream's current position.
                if (flag == 1)//增量索引合并
                {
                    despathFile.Seek(Math.Max(1024, despathFile.Length), SeekOrigin.Begin);
                }
                long savePos = despathFile.Length;
                foreach (FileData data in fileList)
                {
                    // A new writer and reader are made for each entry so each can use that entry's
                    // encoding. They are not closed inside the loop, because closing them would
                    // close the shared streams; only the last pair is closed in finally.
                    writer = new BinaryWriter(despathFile, Encoding.GetEncoding(data.EnCode));
                    long readFilePos = data.BeginPos;
                    // The read offset is saved first because BeginPos is overwritten with the
                    // destination position; the returned list therefore holds each entry's new
                    // start position in the merged file.
                    data.BeginPos = despathFile.Position;
                    sourceFile.Seek(readFilePos, SeekOrigin.Begin);
                    // HTML, MHTML and WORD (packed as mhtml bytes) entries are copied as raw
                    // blocks from their saved offset, while other types are read back as one
                    // length-prefixed string there and written again unchanged, still encrypted.
                    if (data.Type == FileType.HTML || data.Type == FileType.MHTML || data.Type == FileType.WORD)
                    {
                        reader = new BinaryReader(sourceFile, Encoding.GetEncoding(data.EnCode));
                        byte[] bytes = new byte[1024];
                        int leng;
                        totalLenth = 0;
                        // A Length of -1 copies everything from BeginPos to the end of the source
                        // file.
                        if (data.Length != -1)
                        {
                            // As in Copy, each read is cut to what is left of data.Length, so
                            // exactly data.Length bytes are copied.
                            while (totalLenth < data.Length && (leng = reader.Read(bytes, 0, (int)Math.Min(bytes.Length, data.Length - totalLenth))) != 0)
                            {
                                writer.Write(bytes, 0, leng);
                                totalLenth += leng;
                            }
                        }
                        else
                        {
                            while ((leng = reader.Read(bytes, 0, bytes.Length)) != 0)
                            {
                                writer.Write(bytes, 0, leng);
                                totalLenth += leng;
                            }
                        }
                    }
                    else
                    {
                        reader = new BinaryReader(sourceFile, Encoding.GetEncoding(data.EnCode));
                        // ReadString reads the length prefix and then that many bytes, and Write
                        // encodes the same text with the same encoding, so the stored bytes are
                        // carried over one to one.
                        string temp = reader.ReadString();
                        writer.Write(temp);
                    }

                }
                // The list returned is the same instance passed in, now holding the new BeginPos
                // values.
                return fileList;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (writer != null) writer.Close();
                if (despathFile != null) despathFile.Close();
                if (sourceFile != null) sourceFile.Close();
            }
        }

        /// <summary>
        /// 将内容写入新闻文件中
        /// </summary>
        /// <param name="filePath">新闻文件路径</param>
        /// <param name="seek">新闻文件位置</param>
        /// <param name="str">新闻内容</param>
        public static void WritToBinary(string filePath, long seek, string str, string ecode)
        {
            // Overwrites a stored string in place at seek within an existing file. FileMode.Open
            // requires the file to exist, and nothing after the written bytes is moved or cut.
            FileStream fileStream = null;
            BinaryWriter binaryWriter = null;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                fileStream.Seek(seek, SeekOrigin.Begin);
                // A null or empty ecode falls back to BinaryWriter's default encoding, UTF-8.
                if (ecode != null && "" != ecode)
                {
                    binaryWriter = new BinaryWriter(fileStream, Encoding.GetEncoding(ecode));
                }
                else
                {
                    binaryWriter = new BinaryWriter(fileStream);
                }
                // The text is encrypted before writing, which is the form ReadFromBinary decrypts
                // when flag is 0.
                str = new Encrypt().EncryptStr(str);
                binaryWriter.Write(str);
            }
            catch (Exception e)
            {
                // Every failure, a missing file or a bad encoding name included, comes out as an
                // IOException with only the message.
                throw new IOException(e.Message);
            }
            finally
            {
                if (binaryWriter != null) binaryWriter.Close();
                if (fileStream != null) fileStream.Close();
            }
        }

        /// <summary>
        /// 从新闻 bindary文件中读取内容 获取内容
        /// </summary>
        /// <param name="fileSeek">保存文件内容的seek</param>
        /// <param name="flag">0 返回字符串，否则返回字节</param>
        /// <returns>返回内容</returns>
        public static object ReadFromBinary(long fileSeek, int flag, string ecode)
        {
            // The file read is always the one named by the BinaryHtmlPath setting under the
            // application's base directory, whoever calls.
            FileStream fileStream = null;
            BinaryReader binaryReader = null;
            string tempfile = AppDomain.CurrentDomain.BaseDirectory + ConfigManager.GetValue("BinaryHtmlPath");
            try
            {
                if (!File.Exists(tempfile))
                    return "";
                fileStream = new FileStream(tempfile, FileMode.Open, FileAccess.Read);
                fileStream.Seek(fileSeek, SeekOrigin.Begin);
                // ecode must match the encoding used when writing, because the string's characters
                // are decoded with it.
                if (ecode != null && "" != ecode)
                {
                    binaryReader = new BinaryReader(fileStream, Encoding.GetEncoding(ecode));
                }
                else
                {
                    binaryReader = new BinaryReader(fileStream);
                }

                if (flag == 0)
                {
                    string file = binaryReader.ReadString();

                    // An empty stored string is returned as-is, without being passed to
                    // DecryptStr.
                    if (file == "") return "";

                    return new Encrypt().DecryptStr(file);
                }
                else
                {
                    // The count asked for is the whole file length, but ReadBytes stops at the end
                    // of the file, so this returns everything from fileSeek on. For a 5000-byte
                    // file and fileSeek 1000, that is 4000 bytes.
                    byte[] file = binaryReader.ReadBytes((int)fileStream.Length);
                    return file;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                if (binaryReader != null) binaryReader.Close();
                if (fileStream != null) fileStream.Close();
            }
        }

        /// <summary>
        /// 读取本地的XML文件,获取字符串
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>返回字符串</returns>
        private static string ReadTxt(string filePath, Encoding ecode)
        {
            // Returns the whole file as text, with each line ended by "\n": "a\r\nb" gives
            // "a\nb\n" and an empty file gives "".
            StreamReader reader = null;
            FileStream fileStream = null;
            string str = "";
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                reader = new StreamReader(fileStream, ecode);
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
                string txt = reader.ReadLine();
                while (txt != null)
                {
                    str += txt + "\n";
                    txt = reader.ReadLine();
                }

                return str;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
                if (reader != null) reader.Close();
            }
        }
    }
}
