/*
 * Turns imported .doc, .txt, .htm and .html files into a mirrored html folder tree and builds a
 * FileData record for each one (path, title, encoding, batch, valid or invalid state, year). It
 * later packs those files into a single binary data file. ConvertToHtml drives the import: it
 * counts files for the progress form and walks the two category folders through MoreFileConvert,
 * and SingleFileConvert copies or converts each file and records it. CreatHtmlData appends every
 * file to the binary file at a running offset that starts at 1024, so each record keeps a begin
 * position and length, and CreatTempHtml copies such a slice back out to a temporary .mhtml.
 * Lists, counters, the offset and the progress form are static fields shared by all these methods,
 * so each entry point resets them before it runs. The remaining methods export text to txt, Word
 * or html files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Security;
using LawSearchSystem.Core.Index;

namespace LawSearchSystem.Core
{
    public class HtmlHelp
    {
        //记录数据库文件所包含的文件信息
        private static List<FileData> fileDataList;
        /// <summary>
        /// 建立Binary数据库时的起止位置
        /// </summary>
        private static long seek=0;
        
        /// <summary>
        /// 内容编码格式
        /// </summary>
        private static Encoding code=Encoding.GetEncoding("gb2312");

        /// <summary>
        /// 创建序列化数据库时使用的文件copy
        /// </summary>
        private static BinaryFileCopy bfc = new BinaryFileCopy();

        /// <summary>
        /// 存放数据库中所有文件信息的字典
        /// </summary>
        private static Dictionary<string, FileData> fileDataDic;

        /// <summary>
        /// 进度条
        /// </summary>
        private static ProgressForm progressForm;

        /// <summary>
        /// 当前完成文件数
        /// </summary>
        private static int currentCount = 0;

        /// <summary>
        /// 文件总数
        /// </summary>
        private static int totalCount = 0;
        /// <summary>
        /// Never returns null: a missing or disposed form is replaced by a new one, so after
        /// ExportDataCallback clears the field the next access builds a fresh form.
        /// </summary>
        protected static ProgressForm Progress
        {
            get
            {
                if (progressForm == null || progressForm.IsDisposed)
                    progressForm = new ProgressForm();
                return progressForm;
            }
            set { progressForm = value; }
        }

        /// <summary>
        /// Depth of the folder MoreFileConvert is currently in, counted from a category root; reset
        /// by each ConvertToHtml.
        /// </summary>
        private static int dirDepth=0;

        /// <summary>
        /// 文件转换
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="flag">0 单文件  1多文件</param>
        /// <returns></returns>
        public static List<FileData> ConvertToHtml(string filePath,int flag,string fileSavePath,ProgressForm progressForm)
        {
            // The caller's form replaces the stored one, and the counters are reset because they
            // live in static fields that CreatHtmlData also uses.
            Progress = progressForm;
            currentCount = 0;
            totalCount = 0;
            dirDepth = 0;
            //每次重新建立新的，防止重复
            string savePath="";

            fileDataList = new List<FileData>();
            dirDepth = 0;

            try
            {
                // With flag 0, filePath is one file and fileSavePath its target folder; any other
                // value treats filePath as an import root and ignores fileSavePath, writing under
                // the configured HtmlPath instead.
                if (flag == 0)
                {
                    totalCount = 1;
                    Progress.Maximum = totalCount;
                    SingleFileConvert(filePath, fileSavePath);
                }
                else
                {
                    // Only this branch resets faildFileList; its first item is a header line, and
                    // MoreFileConvert appends the full name of each unsupported file after it.
                    faildFileList=new List<string>();
                    faildFileList.Add("不支持类型文件信息：");
                    // The count takes every file under the root, of any type and at any depth, so
                    // Maximum can exceed the number of files actually converted.
                    GetFileCountInit(filePath);
                    Progress.Maximum = totalCount;
                    savePath = Application.StartupPath + ConfigManager.GetValue("HtmlPath");
                    // Only these two category folders are imported, each mirrored under the same
                    // name below savePath; other folders and loose files at the root are left
                    // alone.
                    if (System.IO.Directory.Exists(filePath + "\\政策法规"))
                    {
                        MoreFileConvert(filePath + "\\政策法规", savePath + "\\政策法规");
                    }
                    if (System.IO.Directory.Exists(filePath + "\\失效废止文件"))
                    {
                        MoreFileConvert(filePath + "\\失效废止文件", savePath + "\\失效废止文件");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure that reaches here, including a bad batch setting, is logged and
                // shown, and null is returned instead of the partial list.
                LogHelp.WriteLog("ConvertToHtml():"+ex.Message);
                MessageBox.Show(ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            return fileDataList;
        }

        /// <summary>
        /// 获取路径下的文件数量
        /// </summary>
        /// <param name="filePath"></param>
        private static int GetFileCountInit(string filePath)
        {
            // The shared total is cleared first because GetFileCount only adds to it.
            totalCount = 0;
            GetFileCount(filePath);
            return totalCount;
        }

        /// <summary>
        /// 遍历目录
        /// </summary>
        /// <param name="filePath"></param>
        private static void GetFileCount(string filePath)
        {
            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(filePath);
            try
            {
                // Subfolders are counted before this folder's files; an access error is logged and
                // rethrown at every level, ending the whole count.
                foreach (System.IO.DirectoryInfo d in Dir.GetDirectories())
                {
                    GetFileCount(filePath + "\\" + d.Name);
                }

                foreach (System.IO.FileInfo f in Dir.GetFiles())
                {
                    totalCount++;
                }
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("GetFileCount():"+ex.Message);
                throw new Exception(ex.Message);
            }
        }

        private static void SingleFileConvert(string filePath, string savePath)
        {
            
            // Updated before the file is processed, so the text shows files finished so far, not
            // counting this one.
            Progress.Text = "导入数据中(" + currentCount + "/" + totalCount + ")";
            Progress.Value1 = currentCount;

            // The extension is the text after the last dot, lower-cased; a path with no dot yields
            // the whole path, which matches no case.
            string fileExtend = filePath.Substring(filePath.LastIndexOf(".") + 1).ToLower();
            switch (fileExtend)
            {
                case "doc":
                    //临时doc文件以"~"开头，不作处理
                    if (filePath.Substring(filePath.LastIndexOf("\\") + 1, 1) != "~")
                    {
                        // The .doc itself is copied across and also converted to a .mhtml beside
                        // it; the record built below points at the copied .doc.
                        Html2Html(filePath, savePath);
                        Doc2html(filePath, savePath);
                    }
                    else
                    {
                        // Word temporary files leave before any record is made, so currentCount
                        // does not count them.
                        return;
                    }
                    break;
                case "txt":
                    Txt2Html( filePath,  savePath);
                    break;
                case "htm":
                    Html2Html(filePath, savePath);
                    break;
                case "html":
                    Html2Html(filePath, savePath);
                    break;
                // An .mhtml can get here only through the single-file path, since CheckFileType
                // rejects that extension in MoreFileConvert.
                case "mhtml":
                    Html2Html(filePath, savePath);
                    break;
                // Other extensions are neither copied nor converted, yet a record is still built
                // for them below.
                default://else
                    break;
            }
            FileData fileData = new FileData();
            //获取文件名称
            if (fileExtend == "txt")
            {
                // For ...\a.txt the substring runs from after the last backslash through the dot,
                // giving "a.", so the path ends in \a.html, the name Txt2Html writes.
                fileData.Path = savePath + "\\" + filePath.Substring(filePath.LastIndexOf("\\") + 1, filePath.LastIndexOf(".") - filePath.LastIndexOf("\\")) + "html";
            }
            else
            {
                fileData.Path = savePath + "\\" + filePath.Substring(filePath.LastIndexOf("\\") + 1);
            }
            fileData.Type = FileDataHelper.GetFileType(fileData.Path);
            // Title is the file name without its extension, e.g. ...\2010\a.html gives "a".
            fileData.Title = fileData.Path.Substring(fileData.Path.LastIndexOf("\\") + 1, fileData.Path.LastIndexOf(".") - fileData.Path.LastIndexOf("\\") - 1);

            //获取编码
            fileData.EnCode = TextHelper.GetFileCode(fileData.Path).BodyName;

            //获取文件批次
            try
            {
                // The batch number comes from the InputCount setting; a non-numeric value is
                // rethrown outside the next try, reaches ConvertToHtml and stops the import.
                fileData.Group = Convert.ToInt32(ConfigManager.GetValue("InputCount"));
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("SingleFileConvert():"+ex.Message);
                throw new Exception("导入的批次设置有误，请确认程序配置文件是否被更改！");
            }

            try
            {
                //判断是否为失效文件
                int len = fileData.Path.LastIndexOf(ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("InValidFile"));
                // The state comes from where the converted path sits: below HtmlPath+InValidFile
                // gives 0, below HtmlPath+ValidFile gives 1, so these settings must name the
                // category folders ConvertToHtml writes into.
                if (len == -1)
                {
                    fileData.State = 1;
                    //判断是否为有效文件
                    len = fileData.Path.LastIndexOf(ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("ValidFile"));
                    if (len == -1)
                    {
                        // A path in neither category is dropped: no record is added and
                        // currentCount does not advance.
                        return;
                    }
                    
                    // The year is read just after the marker and one separator, YearLength
                    // characters long; with YearLength 4, a path ending in the marker then
                    // \2010\a.html gives "2010" and Time becomes 1 January 2010.
                    string time = fileData.Path.Substring(len + (ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("ValidFile")).Length + 1, int.Parse(ConfigManager.GetValue("YearLength")));
                    try
                    {
                        fileData.Time = new DateTime(int.Parse(time), 1, 1);
                    }
                    catch (Exception ex)
                    {
                        LogHelp.WriteLog("SingleFileConvert():"+ex.Message);
                        // An unreadable year in a valid file falls back to 1 January of year 1,
                        // and the file is still recorded.
                        fileData.Time = new DateTime(1, 1, 1);
                    }
                }
                else
                {
                    fileData.State = 0;
                    // A bad year here is not caught locally: the outer catch logs it and the file
                    // gets no record.
                    string time = fileData.Path.Substring(len + (ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("InValidFile")).Length + 1,int.Parse(ConfigManager.GetValue("YearLength")));
                    fileData.Time = new DateTime(int.Parse(time), 1, 1);
                }

                // Reached only when a record is complete, so currentCount counts recorded files,
                // and the next progress update shows that number.
                fileDataList.Add(fileData);
                currentCount++;
            }
            catch (Exception ex)
            {
                // Errors from the state and year steps are logged and swallowed, so the import
                // moves on to the next file.
                LogHelp.WriteLog("SingleFileConvert():"+ex.Message);
            }
        }

        /// <summary>
        /// 多文件转换
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static void MoreFileConvert(string filePath, string savePath)
        {
            // Called with a category folder; each year subfolder is entered with savePath extended
            // by the same folder name, so the output tree mirrors the input.
            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(filePath);
            foreach (System.IO.DirectoryInfo d in Dir.GetDirectories())
            {
                // Depth counts folders below a category root; only the year folder (depth 1) is
                // entered and anything deeper is reported and skipped. Each folder counts one
                // level down and back up, so a skipped folder leaves the next ones their depth.
                dirDepth++;

                if (dirDepth < 2)
                {
                    MoreFileConvert(filePath + "\\" + d.Name, savePath + "\\" + d.Name);
                }
                else
                {
                    // Each too-deep folder raises its own dialog, and its files stay unconverted
                    // although GetFileCount counted them.
                    MessageBox.Show(filePath + "  文件夹下存在错误的文件夹   " + d.Name + "，请注意导入窗体上的路径提示！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                dirDepth--;
            }

            // Files are handled after all subfolders, each written into the savePath that mirrors
            // this folder.
            System.IO.FileInfo[] files = Dir.GetFiles();
            foreach (System.IO.FileInfo f in files)
            {
                // The extension is compared in lower case, as SingleFileConvert reads it.
                if (CheckFileType(f.Extension.ToLower()))
                {
                    SingleFileConvert(filePath + "\\" + f.Name, savePath);
                }
                else
                {
                    // Unsupported files are only listed by full name; nothing is copied for them.
                    faildFileList.Add(f.FullName);
                }
            }
        }

        /// <summary>
        /// 获取路径下的文件信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<FileData> GetFileInfoInit(string filePath)
        {
            // Starts a new shared list, which GetFileInfo fills through the static field.
            fileDataList = new List<FileData>();
            GetFileInfo(filePath);
            return fileDataList;

        }

        /// <summary>
        /// 遍历目录
        /// </summary>
        /// <param name="filePath"></param>
        public static void GetFileInfo(string filePath)
        {
            // Builds records for files already in place, without converting anything; every file
            // is taken whatever its extension, and Type and Group are not set here.
            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(filePath);

            FileData fileData = null;
            foreach (System.IO.DirectoryInfo d in Dir.GetDirectories())
            {
                GetFileInfo(filePath + "\\" + d.Name);
            }

            foreach (System.IO.FileInfo f in Dir.GetFiles())
            {
                fileData = new FileData();
                string fullName = filePath + "\\" + f.Name;
                //获取文件名称
                fileData.Path = fullName;
                fileData.Title = fullName.Substring(fullName.LastIndexOf("\\") + 1, fullName.LastIndexOf(".") - fullName.LastIndexOf("\\") - 1);
                //获取编码
                fileData.EnCode = TextHelper.GetFileCode(fullName).BodyName;

                int len = fullName.LastIndexOf(ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("InValidFile"));
                if (len == -1)
                {
                    fileData.State = 1;
                    //判断是否为有效文件
                    len = fullName.LastIndexOf(ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("ValidFile"));
                    if (len == -1)
                    {
                        // Unlike SingleFileConvert, a file outside both categories stops the whole
                        // walk, and the message describes the expected folder layout; nothing in
                        // this class catches it.
                        throw new Exception("导入目录有错，请按照  文件夹名称\\政策法规(或失效废止文件)\\年份\\具体文件  的格式放置文件再进行导入！");
                    }
                    string time = fullName.Substring(len + (ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("ValidFile")).Length + 1, int.Parse(ConfigManager.GetValue("YearLength")));

                    try
                    {
                        fileData.Time = new DateTime(int.Parse(time), 1, 1);
                    }
                    catch (Exception ex)
                    {
                        LogHelp.WriteLog("GetFileInfo():"+ex.Message);
                        fileData.Time = new DateTime(1, 1, 1);
                    }
                }
                else
                {
                    fileData.State = 0;
                    string time = fullName.Substring(len + (ConfigManager.GetValue("HtmlPath") + ConfigManager.GetValue("InValidFile")).Length + 1, int.Parse(ConfigManager.GetValue("YearLength")));
                    // A bad year here propagates out of GetFileInfo, since no try surrounds it.
                    fileData.Time = new DateTime(int.Parse(time), 1, 1);
                }

                fileDataList.Add(fileData);
            }
        }

        /// <summary>
        /// 检测文件类型是否支持
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static bool CheckFileType(string fileType)
        {
           
            // Matching is exact and case-sensitive, so callers pass a lower-cased extension with
            // its dot; .mhtml and .docx are not accepted.
            string[] types = { ".doc", ".txt", ".htm", ".html" };
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i].Equals(fileType)) return true;
            }
            return false;
        }

        /// <summary>
        /// 获取数据库中所有的文件信息的字典，并且建立Binary数据库
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, FileData> CreatHtmlData(ProgressForm progressForm)
        {
            // Packs the whole html tree; Maximum and totalCount are the count of all files, though
            // only supported types are written.
            string htmlDataPath = Application.StartupPath + ConfigManager.GetValue("HtmlPath");
            currentCount = 0;
            Progress = progressForm;
            progressForm.Maximum = GetFileCountInit(htmlDataPath);
            // The first record's begin position is 1024.
            seek = 1024;
            fileDataDic = new Dictionary<string, FileData>();
            // The setting's first character is dropped before it is joined to the base directory.
            string binaryPath = AppDomain.CurrentDomain.BaseDirectory + ConfigManager.GetValue("BinaryHtmlPath").Substring(1);
            // Deleted first because every record is written in Append mode, so the binary file is
            // rebuilt from scratch on each call.
            if (File.Exists(binaryPath))
                File.Delete(binaryPath);
            CreatBinary(htmlDataPath, binaryPath);
            return fileDataDic;
        }

        /// <summary>
        /// 根据文件名列表更新数据
        /// </summary>
        /// <param name="filePathList"></param>
        /// <returns></returns>
        public static Dictionary<string, FileData> CreatHtmlData(List<string> filePathList, ProgressForm progressForm)
        {
            // Rebuilds the binary file from just the given files, in list order, keyed by the path
            // as passed; a repeated path throws on Add only after its bytes were already appended.
            currentCount = 0;
            Progress = progressForm;
            totalCount = filePathList.Count;
            progressForm.Maximum = totalCount;
            seek = 1024;
            fileDataDic = new Dictionary<string, FileData>();
            // Here the full setting is joined to StartupPath, unlike the other overload.
            string binaryPath = Application.StartupPath + ConfigManager.GetValue("BinaryHtmlPath");
            if (File.Exists(binaryPath))
                File.Delete(binaryPath);
            foreach (string item in filePathList)
            {
                FileData fileData = WriteToBinary(item, binaryPath);
                fileDataDic.Add(item, fileData);
            }
            return fileDataDic;
        }

        public static void CreatBinary(string filePath, string saveHtmlPath)
        {
             System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(filePath);
             
             try
             {
                 // Subfolders are written first, so files deeper in the tree get lower offsets
                 // than their folder's own files.
                 foreach (System.IO.DirectoryInfo d in Dir.GetDirectories())
                 {
                     CreatBinary(filePath + "\\" + d.Name, saveHtmlPath);
                 }

                 foreach (System.IO.FileInfo f in Dir.GetFiles())
                 {
                     // Only supported types are packed; the .mhtml that WriteToBinary leaves
                     // beside each .doc is skipped here, so it is not packed a second time.
                     if (CheckFileType(f.Extension.ToLower()))
                     {
                         FileData fileData = WriteToBinary(filePath + "\\" + f.Name, saveHtmlPath);
                         if (fileData != null)
                         {
                             // Keyed by the full source path.
                             fileDataDic.Add(fileData.Path, fileData);
                         }
                     }
                 }
             }
             catch (Exception ex)
             {
                // One failing file aborts the rest of the walk; the error is logged and rethrown
                // again at each recursion level.
                LogHelp.WriteLog("CreatBinary():"+ex.Message);
                throw new Exception(ex.Message);
             }
         }

        /// <summary>
        /// 写Binary的具体方法
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="saveHtmlPath"></param>
        /// <returns></returns>
         private static FileData WriteToBinary(string filePath, string saveHtmlPath)
         {
             Progress.Text = "更新数据中(" + currentCount + "/" + totalCount + ")";
             Progress.Value1 = currentCount;

             FileData fileData = new FileData();
             // The encoding is detected from the source file and passed to the copier with the
             // record.
             fileData.EnCode = TextHelper.GetFileCode(filePath).BodyName;
             string fileType = filePath.Substring(filePath.LastIndexOf(".") + 1).ToLower();
             int htmlLength = 0;
             string tempHtml = "";
             // A .doc is first converted to an .mhtml of the same name in its own folder, and that
             // file's bytes are packed; the record still keeps the .doc path.
             if (fileType == "doc")
             {
                 tempHtml = filePath.Substring(0, filePath.LastIndexOf(".") + 1) + "mhtml";
                 // An earlier .mhtml is removed because Doc2html returns at once when its target
                 // exists, which would pack the old conversion.
                 if (File.Exists(tempHtml))
                     File.Delete(tempHtml);
                 HtmlHelp.Doc2html(filePath, tempHtml.Substring(0, tempHtml.LastIndexOf("\\")));

                 htmlLength = bfc.Copy(tempHtml, saveHtmlPath, 0, seek, FileMode.Append, "byte", -1, fileData.EnCode);
                 
             }
             else if (fileType == "mhtml")
             {
                 htmlLength = bfc.Copy(filePath, saveHtmlPath, 0, seek, FileMode.Append, "byte", -1, fileData.EnCode);
             }
             else
             {
                 // Converted .doc files and .mhtml are copied in "byte" mode; every other type in
                 // "string" mode with the detected encoding.
                 htmlLength = bfc.Copy(filePath, saveHtmlPath, 0, seek, FileMode.Append, "string", -1, fileData.EnCode);
             }
             // BeginPos is the offset before this record and seek then moves past it: a first
             // record of 5000 bytes gets BeginPos 1024 and Length 5000, and the next one starts at
             // 6024.
             fileData.BeginPos = seek;
             fileData.Path = filePath;
             fileData.Type = FileDataHelper.GetFileType(filePath);
             fileData.Title = filePath.Substring(filePath.LastIndexOf("\\") + 1, filePath.LastIndexOf(".") - filePath.LastIndexOf("\\") - 1);
             fileData.Length = htmlLength;
             seek = seek + htmlLength;
             currentCount++;
             return fileData;
         }

         /// <summary>
         /// txt转html
         /// </summary>
         /// <param name="filePath"></param>
         /// <param name="savePath"></param>
         public static void Txt2Html(string filePath, string savePath)
         {
             // Overwrites the shared code field with the source's detected encoding, used both to
             // read the text and to write the html.
             code = TextHelper.GetFileCode(filePath);
             StreamWriter sw = null;
             StreamReader sr = null;
             FileStream fs = null;
             //html模型
             string htmlModel = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\" > \r\n" +
             "<HTML> \r\n" +
             "<HEAD> \r\n" +
             "<title>#titleModel</title> \r\n" +
             "<META http-equiv=Content-Type content='text/html; charset=gb2312'> \r\n" +
             "<body> \r\n" +
             "<br>\r\n" +
             "<br>\r\n " +
             "#content" +
             "</body> \r\n" +
             "</HTML>";
             //生成的html文件地址
             string htmlPath = htmlModel;
             // The html keeps the text file's name, with .html in place of its extension.
             string htmlName = filePath.Substring(filePath.LastIndexOf("\\"), filePath.LastIndexOf(".") - filePath.LastIndexOf("\\")) + ".html";
             string content = "";
             try
             {
                 fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                 sr = new StreamReader(fs, code);
                 sr.BaseStream.Seek(0, SeekOrigin.Begin);
                 string line = sr.ReadLine();
                 while (line != null)
                 {
                     // Lines are rejoined with \n alone, so \r\n line ends in the source become \n
                     // before escaping.
                     content = content + line + "\n";
                     line = sr.ReadLine();
                 }
             }
             catch (Exception ex)
             {
                 LogHelp.WriteLog("Txt2Html():"+ex.Message);
                 throw new Exception(ex.Message);
             }
             finally
             {
                 if (fs != null) fs.Close();
                 if (sr != null) sr.Close();
             }

             // The title placeholder is filled first, then the escaped body goes into #content.
             htmlPath = htmlPath.Replace("#titleModel", filePath.Substring(filePath.LastIndexOf("\\") + 1, filePath.LastIndexOf(".") - filePath.LastIndexOf("\\") - 1));
             string strHtml = FormatToHTML(content);
             htmlPath = htmlPath.Replace("#content", strHtml);

             try
             {
                 //保存html文件
                 if (!System.IO.Directory.Exists(savePath))
                 {
                     System.IO.Directory.CreateDirectory(savePath);
                 }
                 // FileMode.Create overwrites an earlier html of the same name.
                 fs = new FileStream(savePath + "\\" + htmlName, FileMode.Create, FileAccess.Write);
                 sw = new StreamWriter(fs, code);
                 sw.Write(htmlPath);
                 sw.Flush();
             }
             catch (Exception ex)
             {
                 LogHelp.WriteLog("Txt2Html():"+ex.Message);
                 throw new Exception(ex.Message);
             }
             finally
             {
                 if (sw != null) sw.Close();
             }
         }

        /// <summary>
        /// doc转mhtml
        /// </summary>
        /// <param name="filePath"></param>
         /// <param name="savePath"></param>
         public static void Doc2html(string filePath, string savePath)
         {
             // Target is savePath plus the source name with .mhtml, e.g. D:\in\a.doc with savePath
             // D:\out gives D:\out\a.mhtml.
             object mhtmlPath =
                savePath + filePath.Substring(filePath.LastIndexOf("\\"), filePath.LastIndexOf(".") - filePath.LastIndexOf("\\")) + ".mhtml";
            // An existing target is kept as it is, and no Word instance is started for it.
            if (File.Exists(mhtmlPath.ToString()))
                {
                    return;
                }
            // Each call starts its own Word instance, which finally closes again.
            Microsoft.Office.Interop.Word.ApplicationClass WordApp = new Microsoft.Office.Interop.Word.ApplicationClass();  
             object path = filePath;
             object missing = System.Reflection.Missing.Value;
             Microsoft.Office.Interop.Word.Document WordDoc = null;
             object readOnly = false;
             object doNotSave = false;
             try
             {
                 WordDoc = WordApp.Documents.Open(ref path, ref missing, ref readOnly, 
                     ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, 
                     ref missing, ref missing, ref readOnly, ref missing, ref missing, ref missing, ref missing);
                 if (!System.IO.Directory.Exists(savePath))
                 {
                     System.IO.Directory.CreateDirectory(savePath);
                 }

                 // wdFormatWebArchive saves the document as a single-file web page, the .mhtml
                 // format.
                 object fileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatWebArchive;
                 WordDoc.SaveAs(ref mhtmlPath, ref fileFormat, ref missing, 
                     ref missing, ref missing, ref missing, 
                     ref missing, ref missing, ref missing, ref missing, ref missing, 
                     ref missing, ref missing, ref missing, ref missing, ref missing);

             }
             catch (Exception ex)
             {
                 // Conversion errors are shown but not rethrown, so callers carry on with their
                 // next step.
                 LogHelp.WriteLog("Doc2html():"+ex.Message);
                 MessageBox.Show(ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
             }
             finally
             {
                 if (WordDoc != null)
                 {
                     WordDoc.Close(ref doNotSave, ref missing, ref missing);
                 }
                 if (WordApp != null)
                 {
                     // Marking the Normal template saved keeps Quit from prompting to save it; the
                     // document was already closed without saving.
                     WordApp.NormalTemplate.Saved = true;
                     WordApp.Quit(ref doNotSave, ref missing, ref missing);
                 }
             }
         }

        /// <summary>
        /// 如果是html，复制该文件到指定目录
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="savePath"></param>
        public static void Html2Html(string filePath, string savePath)
        {
            if (!System.IO.Directory.Exists(savePath))
            {
                System.IO.Directory.CreateDirectory(savePath);
            }
            // The copy keeps the source's name and overwrites a file of that name in savePath.
            System.IO.File.Copy(filePath, savePath + "\\" +filePath.Substring(filePath.LastIndexOf("\\")+1), true);
        }

         /// <summary>
         /// 生成临时的Html文件
         /// </summary>
         /// <param name="seekRead"></param>
         /// <param name="guid"></param>
         /// <param name="fileLength"></param>
         /// <returns></returns>
        public static string CreatTempHtml(long seekRead, string guid, long fileLength, string ecode)
        {
            // Both settings are joined to the base directory; the temp setting has its first
            // character dropped, the binary one does not.
            string tempPath = ConfigManager.GetValue("TempHtmlPath");
            string savePath = AppDomain.CurrentDomain.BaseDirectory + tempPath.Substring(1);
            string binaryPath = AppDomain.CurrentDomain.BaseDirectory + ConfigManager.GetValue("BinaryHtmlPath");

            // The guid names the temp file, so each extracted record gets its own .mhtml.
            string tempHtmlPath = savePath + "\\" + guid + ".mhtml";

            // Copies fileLength bytes starting at seekRead in the binary file into a new file at
            // offset 0; the BeginPos and Length that WriteToBinary stores describe such a slice.
            bfc.Copy(binaryPath, tempHtmlPath, seekRead, 0, FileMode.Create, "byte", fileLength, ecode);

            return tempHtmlPath;
        }

        /// <summary>
        /// HTML8输出到txt
        /// </summary>
        /// <param name="strTxt"></param>
        /// <param name="savePath"></param>
        /// 
        public static void HtmlOutPutTxt(string strTxt, string savePath)
        {
            StreamWriter sw = null;
            try
            {
                // false overwrites any existing file, and with no encoding given StreamWriter
                // writes UTF-8.
                sw = new StreamWriter(savePath, false);
                sw.Write(strTxt);
                sw.Flush();
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("HtmlOutPutTxt():"+ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
        /// <summary>
        /// HTML8输出到Word
        /// </summary>
        /// <param name="strTxt"></param>
        /// <param name="savePath"></param>
        public static void HtmlOutPutWord(string strTxt, string savePath)
        {
            Microsoft.Office.Interop.Word.ApplicationClass WordApp = new Microsoft.Office.Interop.Word.ApplicationClass();
            object path = savePath;
            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Word.Document WordDoc = null;
            object fileName = savePath;
            try
            {
                // A blank document gets the whole text as its last paragraph and is saved under
                // savePath with no format argument.
                WordDoc = WordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                WordDoc.Paragraphs.Last.Range.Text = strTxt;
                WordDoc.SaveAs(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }
            catch (Exception ex)
            {
                // The cleanup in finally closes the document and quits Word on failure too.
                LogHelp.WriteLog("HtmlOutPutWord():"+ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                if (WordDoc != null)
                {
                    //关闭WordDoc对象
                    WordDoc.Close(ref missing, ref missing, ref missing);
                }
                if (WordApp != null)
                {
                    //关闭WordApp对象
                    WordApp.NormalTemplate.Saved = true;
                    WordApp.Quit(ref missing, ref missing, ref missing);
                }
            }
        }
        /// <summary>
        /// HTML8输出到Html
        /// </summary>
        /// <param name="strTxt"></param>
        /// <param name="savePath"></param>
        /// 
        public static void HtmlOutPutHtml(string strTxt, string savePath)
        {
            StreamWriter sw = null;
            //html模型
            string htmlModel = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\" > \r\n" +
            "<HTML> \r\n" +
            "<head> \r\n" +
            "<title>titleModel</title> \r\n" +
            "</head> \r\n" +
            "<body>\r\n" +
            "<br>\r\n" +
            "<br>\r\n" +
            " content" +
            "</body> \r\n" +
            "</HTML>";
            //生成的html文件地址
            string htmlPath = htmlModel;
            //写入Html文件
            // The body goes in first, while "content" stands only there, so a title holding the
            // word keeps it.
            htmlPath = htmlPath.Replace("content", strTxt);
            // Title is the file name in savePath without its extension.
            htmlPath = htmlPath.Replace("titleModel", savePath.Substring(savePath.LastIndexOf("\\") + 1, savePath.LastIndexOf(".") - savePath.LastIndexOf("\\") - 1));
            //保存html文件
            try
            {
                // Written in gb2312; strTxt goes in without escaping, so it is read as markup.
                sw = new StreamWriter(savePath, false, Encoding.GetEncoding("gb2312"));
                sw.Write(htmlPath);
                sw.Flush();
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("HtmlOutPutHtml():"+ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
        /// <summary>
        /// 匹配空格,回车,TAB,双引号,&<>
        /// </summary>
        /// <param name="normalStr"></param>
        /// <returns></returns>   
        public static string FormatToHTML(string normalStr)
        {
            // Order matters: & is escaped first so that entities added later are not escaped
            // again, and line breaks become <br /> only after spaces and angle brackets are
            // replaced, so the tag's own characters survive.
            StringBuilder result = new StringBuilder(normalStr);
            // The appended space comes out as a trailing "&nbsp;".
            result.Append(' ');
            //替换字符串  
            result.Replace("&", "&amp;");
            result.Replace(" ", "&nbsp;");
            result.Replace("<", "&lt;");
            result.Replace(">", "&gt;");
            // \r\n goes before \n so a Windows line end becomes one <br />; e.g. "a <b>\r\n"
            // becomes "a&nbsp;&lt;b&gt;<br />&nbsp;".
            result.Replace("\r\n", "<br />");
            result.Replace("\n", "<br />");
            result.Replace("\"", "&quot;");
            return result.ToString();
        }

        /// <summary>
        /// 导入进度条的回调
        /// </summary>
        /// <param name="iar"></param>
        public static void ExportDataCallback(IAsyncResult iar)
        {
            // Matches AsyncCallback so it can end an asynchronous import; off the UI thread it
            // re-invokes itself on the form's thread, where the form is disposed and the field
            // cleared.
            try
            {
                if (null != Progress)
                {
                    if (Progress.InvokeRequired)
                    {
                        Progress.Invoke(new AsyncCallback(ExportDataCallback), new object[] { iar });
                    }
                    else
                    {
                        Progress.Dispose();
                        Progress = null;
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(1000);
                }

            }
            catch (Exception)
            {
                // Any failure is swallowed after a one-second pause.
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Null until a multi-file ConvertToHtml runs; it then holds a header line followed by the
        /// full names of the unsupported files.
        /// </summary>
        public static List<string> faildFileList=null;
    }
}
