/*
 * Appends timestamped entries to per-day text files in two folders, uploads finished day files
 * from them over HTTP PUT, and downloads files by URI. Both folder paths are static fields
 * computed once from the startup path and config values, and WriteLog and SearchLog share the same
 * yyMMdd.txt naming. UploadLog checks connectivity and a logDate/logDay interval, then calls
 * UpMoreFile once per folder. UpMoreFile skips the current day's file, calls UploadFile for each
 * other file, and moves a file into an upLoad subfolder only when that upload returns true.
 */
using System;
using System.Text;
using System.IO;

namespace LawSearchSystem.Core
{
    using System.Net;
    using System.Windows.Forms;
    using ixsavo.radarVerify;

    public class LogHelp
    {
        /// <summary>
        /// The config value is appended to the startup path with no separator added, so it must
        /// carry its own leading backslash.
        /// </summary>
        private static string logDir = Application.StartupPath + ConfigManager.GetValue("logDir");
        private static string searchDir = Application.StartupPath + ConfigManager.GetValue("searchDir");
        static public void WriteLog(string strLog)
        {
            string sFilePath = logDir;
            // yyMMdd gives six digits, so there is one file per calendar day, and UpMoreFile
            // compares against this same format to find the current day's file.
            string sFileName = sFilePath + "\\" + DateTime.Now.ToString("yyMMdd") + ".txt";
            if (!Directory.Exists(sFilePath))
            {
                Directory.CreateDirectory(sFilePath);
            }
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                fs = new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.GetEncoding("GB2312"));
                // OpenOrCreate does not append by itself, so this seek to the end keeps earlier
                // entries from being overwritten from position 0.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                // Each entry is a blank line, then the current time in the default culture format,
                // then the text on its own line.
                sw.WriteLine("\r\n" + DateTime.Now);
                sw.WriteLine(strLog);
                sw.Close();
                fs.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // This covers a failure between opening and the explicit Close calls; closing a
                // stream that is already closed has no effect.
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// Does the same as WriteLog but writes into searchDir, with the stamp and text on a single
        /// line.
        /// </summary>
        static public void SearchLog(string strLog)
        {
            string sFilePath = searchDir;
            string sFileName = sFilePath + "\\" + DateTime.Now.ToString("yyMMdd") + ".txt";
            if (!Directory.Exists(sFilePath))
            {
                Directory.CreateDirectory(sFilePath);
            }
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                fs = new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.GetEncoding("GB2312"));
                sw.BaseStream.Seek(0, SeekOrigin.End);
                // HH is the 24-hour clock, and the entry follows the stamp with no separator.
                sw.WriteLine(("\r\n" + DateTime.Now.ToString("yyMMddHHmmss")) + strLog);
                sw.Close();
                fs.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null) fs.Close();
            }
        }
        public static void UploadLog()
        {
            // Without a connection the method returns before reading or writing any config value.
            if (!ValidateHelper.IsConnectedInternet())
            {
                return;
            }
            string logDateStr = ConfigManager.GetValue("logDate");
            // An empty logDate skips the interval check entirely, so the upload runs.
            if (logDateStr != "")
            {
                // The value 3 is used when logDay is missing or not an integer, and the catch also
                // writes 3 back to the config file.
                int logDay = 3;
                try
                {
                    logDay = int.Parse(ConfigManager.GetValue("logDay"));

                }
                catch (Exception)
                {
                    ConfigManager.SaveAppConfig("logDay", "3", "LawSearchSystem.exe.config");
                }
                DateTime logDate;
                try
                {
                    logDate = DateTime.Parse(logDateStr);
                    // Days counts whole days only. For example, with logDay 3 and logDate 2 days
                    // 23 hours ago, Days is 2, so the method returns without uploading.
                    if ((DateTime.Now - logDate).Days < logDay)
                        return;
                }
                catch (Exception)
                {
                    // An unparsable logDate is replaced with the current time, and the upload
                    // still goes ahead on this call.
                    ConfigManager.SaveAppConfig("logDate", DateTime.Now.ToString(), "LawSearchSystem.exe.config");
                }
            }
            try
            {
                // Each server folder is the DecryptStr result of its config value. An exception in
                // the first call skips the second and is only logged.
                UpMoreFile(logDir, (new Encrypt()).DecryptStr(ConfigManager.GetValue("ExceptionlogUpLoadPath")));
                UpMoreFile(searchDir, (new Encrypt()).DecryptStr(ConfigManager.GetValue("SearchlogUpLoadPath")));
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog(ex.Message);
            }
        }
        private static void UpMoreFile(string fileDir, string serverDir)
        {
            if (Directory.Exists(fileDir))
            {
                // Uploaded files go into this subfolder. GetFiles lists only top-level files, so
                // files that have been moved are not offered again.
                string moveDir = fileDir + @"\upLoad\";
                if (!Directory.Exists(moveDir))
                {
                    Directory.CreateDirectory(moveDir);
                }
                DirectoryInfo logDi = new DirectoryInfo(fileDir);
                foreach (FileInfo fileinfo in logDi.GetFiles())
                {
                    string ff = DateTime.Now.ToString("yyMMdd");
                    // The name without its extension is compared to today's stamp, leaving today's
                    // file, which WriteLog and SearchLog may still append to, in place.
                    if (fileinfo.Name.Substring(0, fileinfo.Name.LastIndexOf(".")) == ff)
                    {
                        continue;
                    }
                    // A failed upload leaves the file where it is, so it is tried again on a later
                    // run.
                    if (UploadFile(fileDir + "\\" + fileinfo.Name, serverDir, true))
                    {
                        File.Move(fileinfo.FullName, moveDir + fileinfo.Name);
                    }
                }
            }
        }
        /// <summary>
        /// 通过HTTP 的PUT方法发送上传文件请求
        /// </summary>
        /// <param name="localFilePath">需要上传的文件的路径</param>
        /// <param name="serverFolder">文件上传到服务器的路径</param>
        public static bool UploadFile(string localFilePath, string serverFolder, bool reName)
        {
            //得到文件名
            string fileName;
            if (reName)
            {
                // With reName set, a local file named yyMMdd.txt is sent as the GetHardId result,
                // then "$$$", then yyMMdd.txt.
                fileName = BaseMethod.GetHardId() + "$$$" + localFilePath.Substring(localFilePath.LastIndexOf("\\") + 1);
            }
            else
            {
                fileName = localFilePath.Substring(localFilePath.LastIndexOf("\\") + 1);
            }
            // Adds a separator so the folder and the file name do not run together; for example,
            // "logs" becomes "logs/".
            if (!serverFolder.EndsWith("/") && !serverFolder.EndsWith("\\"))
            {
                serverFolder += "/";
            }

            string serverFileFullPath = serverFolder + fileName;
            WebClient wc = new WebClient();
            // DefaultCredentials sends the Windows credentials of the current process.
            wc.Credentials = CredentialCache.DefaultCredentials;
            try
            {
                wc.UploadFile(serverFileFullPath, "PUT", localFilePath);
            }
            catch (Exception ex)
            {
                // Returning false here is what stops UpMoreFile from moving the file.
                WriteLog(ex.Message);
                return false;
            }
            return true;
        }

        public static bool Download(string uri, string savePath)
        {
            string fileName;
            // The name is taken after the last backslash if the URI has one, otherwise after the
            // last forward slash.
            if (uri.IndexOf("\\") > -1)
            {
                fileName = uri.Substring(uri.LastIndexOf("\\") + 1);
            }
            else
            {
                fileName = uri.Substring(uri.LastIndexOf("/") + 1);
            }
            if (!savePath.EndsWith("/") && !savePath.EndsWith("\\"))
            {
                savePath += "/";
            }
            savePath += fileName;
            WebClient wc = new WebClient();
            try
            {
                wc.DownloadFile(uri, savePath);
            }
            catch
            {
                // Any failure returns false without logging, unlike UploadFile.
                return false;
            }
            return true;
        }
    }
}
