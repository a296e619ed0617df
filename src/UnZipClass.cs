/*
 * Extracts a zip archive, which may be password protected, into a destination folder using
 * SharpZipLib's ZipInputStream. Entries are read one after another. Directory entries create
 * folders, and file entries are copied in 2048-byte chunks into new files once their resolved path
 * has been checked against the destination root. A missing archive returns without doing anything.
 * Errors while reading or writing are passed on after the streams are closed.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;


namespace LawSearchSystem.Core
{
    public class UnZipClass
    {
        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="FileToUpZip">待解压的文件</param>
        /// <param name="ZipedFolder">指定解压目标目录</param>
        /// <param name="Password">密码</param>
        public static void UnZip(string FileToUpZip, string ZipedFolder, string Password)
        {

            if (!File.Exists(FileToUpZip))
            {
                return;
            }

            //目录不存在则创建
            if (!Directory.Exists(ZipedFolder))
            {
                Directory.CreateDirectory(ZipedFolder);
            }

            ZipInputStream s = null;
            ZipEntry theEntry = null;

            string fileName;
            FileStream streamWriter = null;

            try
            {

                // The trailing separator keeps the prefix test in IsInsideFolder from accepting a
                // sibling folder. For example, with root "out\" the path "out2\a.txt" does not
                // match.
                string rootPath = Path.GetFullPath(ZipedFolder);
                if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    rootPath += Path.DirectorySeparatorChar;
                }

                s = new ZipInputStream(File.OpenRead(FileToUpZip));
                s.Password = Password;

                while ((theEntry = s.GetNextEntry()) != null)
                {

                    if (theEntry.Name != String.Empty)
                    {
                        // Path.Combine keeps the entry name as stored in the archive. A name that
                        // is rooted or contains ".." can resolve outside the folder, and such
                        // entries are skipped without any error.
                        fileName = Path.Combine(ZipedFolder, theEntry.Name);
                        if (!IsInsideFolder(rootPath, fileName))
                        {
                            continue;
                        }
                        //判断文件路径是否是文件夹
                        if (fileName.EndsWith("/") || fileName.EndsWith("\\"))
                        {

                            Directory.CreateDirectory(fileName);
                            continue;
                        }

                        // A file's folder is made when the archive holds no entry for it.
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        // File.Create overwrites any existing file with the same name.
                        streamWriter = File.Create(fileName);

                        int size = 2048;
                        byte[] data = new byte[size];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();


                    }


                }
            }
            catch (Exception)
            {
                // A wrong password, a damaged archive or a write error reaches the caller.
                throw;
            }
            finally
            {

                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                GC.Collect();
                GC.Collect(1);
            }



        }

        /// <summary>
        /// True when the fully resolved path starts with rootPath, compared ordinally and ignoring
        /// case.
        /// </summary>
        private static bool IsInsideFolder(string rootPath, string path)
        {
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
