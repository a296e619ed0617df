/*
 
 加密压缩文件夹和文件的类
 
 * */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// Zip is the only public entry point. It packs a folder tree or a single file into one archive
    /// with SharpZipLib. A folder archive has the folder itself as its top entry, with its files
    /// and subfolders below it.
    /// </summary>
    public class ZipClass
    {
        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="FolderToZip">要压缩的文件夹路径</param>
        /// <param name="s">压缩输出流</param>
        /// <param name="ParentFolderName">此文件夹的上级文件夹</param>
        /// <returns></returns>
        private static bool ZipFileDirectory(string FolderToZip, ZipOutputStream s, string ParentFolderName)
        {
            // An error in this folder's own files ends its file loop and sets res to false, but
            // its subfolders are still packed.
            bool res = true;
            string[] folders, filenames;
            ZipEntry entry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            try
            {
                // The trailing "/" marks this entry as a directory. Empty folders are kept in the
                // archive this way.
                // Names are joined with "/" as zip entries need, whatever the system's separator.
                entry = new ZipEntry(ParentFolderName + Path.GetFileName(FolderToZip) + "/");
                s.PutNextEntry(entry);
                s.Flush();

                //先压缩文件，再递归压缩文件夹
                filenames = Directory.GetFiles(FolderToZip);
                foreach (string file in filenames)
                {

                    fs = File.OpenRead(file);
                    // Each file is read whole into memory so that the size and CRC can be set on
                    // the entry before PutNextEntry.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    entry = new ZipEntry(ParentFolderName + Path.GetFileName(FolderToZip) + "/" + Path.GetFileName(file));

                    // Entries get the time of packing, not the file's own write time.
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();

                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);

                }

            }
            catch (Exception)
            {

                res = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            // Subfolders are listed outside the try, so an error here reaches the caller as an
            // exception rather than as false.
            folders = Directory.GetDirectories(FolderToZip);

            // Each subfolder gets this folder's path plus "/" as its parent name, for example
            // "docs/" and then "docs/laws/". A failing subfolder returns false at once and its
            // remaining siblings are not packed.
            foreach (string folder in folders)
                if (!ZipFileDirectory(folder, s, ParentFolderName + Path.GetFileName(FolderToZip) + "/"))
                {

                    return false;
                }

            return res;
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="FolderToZip">要压缩的文件夹路径</param>
        /// <param name="ZipedFile">压缩文件完整路径</param>
        /// <param name="Password">密码</param>
        /// <returns>是否压缩成功</returns>
        private static bool ZipFileDirectory(string FolderToZip, string ZipedFile, string Password)
        {
            if (!Directory.Exists(FolderToZip))
            {
                return false;
            }
            // File.Create replaces any existing archive with that name before packing starts.
            ZipOutputStream s = new ZipOutputStream(File.Create(ZipedFile));
            s.SetLevel(6);
            s.Password = Password;
            // An empty parent name makes the selected folder itself the top-level entry in the
            // archive. The archive is closed even when a folder cannot be read.
            bool res = false;
            try
            {
                res = ZipFileDirectory(FolderToZip, s, "");
            }
            finally
            {
                s.Finish();
                s.Close();
            }

            return res;

        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="FileToZip">要压缩的文件全名</param>
        /// <param name="ZipedFile">压缩后的文件名</param>
        /// <param name="Password">密码</param>
        /// <returns>压缩结果</returns>
        private static bool ZipFile(string FileToZip, string ZipedFile, string Password)
        {

            if (!File.Exists(FileToZip))
            {
                throw new FileNotFoundException("指定要压缩的文件: " + FileToZip + " 不存在!");
            }

            FileStream fs = null;
            ZipOutputStream zipStream = null;
            ZipEntry entry = null;
            bool res = true;
            try
            {



                //读要压缩的文件，FileToZip
                fs = File.OpenRead(FileToZip);
                // The single entry is named after the file alone, with no folder part. Any error
                // while reading or writing turns into a false result.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();

                //创建压缩文件，ZipedFile
                fs = File.Create(ZipedFile);
                zipStream = new ZipOutputStream(fs);
                zipStream.Password = Password;
                entry = new ZipEntry(Path.GetFileName(FileToZip));

                zipStream.PutNextEntry(entry);
                zipStream.SetLevel(6);
                zipStream.Write(buffer, 0, buffer.Length);



            }
            catch
            {

                res = false;
            }
            finally
            {
                // Finish writes the archive's closing records before Close, and fs is closed after
                // that.
                if (zipStream != null)
                {
                    zipStream.Finish();
                    zipStream.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            return res;



        }

        /// <summary>
        /// 压缩文件或文件夹
        /// </summary>
        /// <param name="FileToZip">要压缩的路径</param>
        /// <param name="ZipedFile">压缩后的文件名</param>
        /// <param name="Password">密码</param>
        /// <returns>压缩结果</returns>
        public static bool Zip(string FileToZip, string ZipedFile, string Password)
        {

            if (Directory.Exists(FileToZip))
                return ZipFileDirectory(FileToZip, ZipedFile, Password);

            else if (File.Exists(FileToZip))

                return ZipFile(FileToZip, ZipedFile, Password);



            // A path that is neither an existing folder nor an existing file returns false and
            // creates no archive.
            return false;

        }



    }

}
