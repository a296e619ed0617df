/*
 * Reads files from disk into FileData records and builds short excerpts around search keys. A
 * folder scan first builds a WinForms TreeNode tree whose leaves are .html, .doc, .txt and .mhtml
 * files, each leaf's Tag holding the file's full path. A second recursive pass walks that tree and
 * turns every leaf into a FileData, with or without its text, or into a path string. The result
 * lists and the tree are instance fields: the lists are created once in the constructor and never
 * cleared, so results from several scans on one instance pile up. GenerateSummary is static and
 * uses none of this state.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 读取数据，将数据读入fileDate实例中
    /// </summary>
    public class FileDataHelper
    {
        /// <summary>
        /// Filled by the recursive passes and returned by reference from GetFileDataSet and
        /// GetFileDataSetWithoutContents, so the caller and this instance share one list.
        /// </summary>
        private List<FileData> fileDataList = null;
        /// <summary>
        /// Root of the most recent scan's tree, replaced at each scan. The root has no path of its
        /// own; only the nodes below it carry names and paths.
        /// </summary>
        private TreeNode treenode = null;
        private List<string> fileNameList = null;
        public FileDataHelper()
        {
            fileDataList = new List<FileData>();
            fileNameList = new List<string>();
        }
        /// <summary>
        ///  输入文件路径，获得文件的title、内容、时间、路径等
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public FileData GetFileData(string strPath, Encoding code)
        {
            FileInfo file = null;

            //如果文件不存在
            if (!File.Exists(strPath) || string.IsNullOrEmpty(strPath))
            {
                // File.Exists is false for null and empty paths, so any of these, or a path that
                // does not exist, returns null before FileInfo is built.
                return null;
            }

            file = new FileInfo(strPath);

            // Title is the file name without its last extension, and Time is the last write time.
            var fileData = new FileData
            {
                Type = GetFileType(strPath),
                Title = System.IO.Path.GetFileNameWithoutExtension(file.Name),
                Time = file.LastWriteTime,
                Path = strPath
            };

            // Only WORD, TXT and HTML have their text read through TextHelper, and the encoding
            // goes only to the TXT and HTML readers. EXCEL, MHTML and OTHER all get an empty
            // string.
            switch (fileData.Type)
            {
                case FileType.WORD:
                    fileData.Content = TextHelper.Doc2Text(strPath);
                    break;
                case FileType.TXT:
                    fileData.Content = TextHelper.Txt2Text(strPath, code);
                    break;
                case FileType.HTML:
                    fileData.Content = TextHelper.HTML2Text(strPath, code);
                    break;
                default:
                    fileData.Content = string.Empty;
                    break;
            }

            return fileData;
        }
        /// <summary>
        /// Builds the same record as GetFileData but sets Content to "" and opens no file for
        /// reading. Returns null under the same conditions.
        /// </summary>
        public FileData GetFileDataWithoutContent(string strPath)
        {
            FileInfo file = null;

            if (!File.Exists(strPath) || string.IsNullOrEmpty(strPath))
            {
                return null;
            }

            file = new FileInfo(strPath);

            var fileData = new FileData
            {
                Type = GetFileType(strPath),
                Title = System.IO.Path.GetFileNameWithoutExtension(file.Name),
                Time = file.LastWriteTime,
                Path = strPath,
                Content = ""
            };

            return fileData;
        }

        /// <summary>
        /// 根据文件路径获取文件类型
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static FileType GetFileType(string path)
        {
            // The type is decided from the name alone, so the file does not need to exist.
            FileInfo file = new FileInfo(path);
            string[] nameParts = file.Name.Split(char.Parse("."));
            // The last dot-separated part is taken as the extension. For example, "law.v2.doc"
            // yields "DOC", which maps to WORD.
            string strTail = nameParts.Length > 1 ? nameParts[nameParts.Length - 1] : string.Empty;
            FileType fileType = FileType.OTHER;

            if (!string.IsNullOrEmpty(strTail))
            {
                // Matching ignores case through ToUpper, so "a.Htm" gives HTML. Extensions not
                // listed here, such as "docx" or "xlsx", give OTHER.
                switch (strTail.ToUpper())
                {
                    case "DOC":
                        fileType = FileType.WORD;
                        break;
                    case "XLS":
                        fileType = FileType.EXCEL;
                        break;
                    case "TXT":
                        fileType = FileType.TXT;
                        break;
                    case "HTML":
                        fileType = FileType.HTML;
                        break;
                    case "HTM":
                        fileType = FileType.HTML;
                        break;
                    case "XHTML":
                        fileType = FileType.HTML;
                        break;
                    case "MHTML":
                        fileType = FileType.MHTML;
                        break;                   
                    default:
                        fileType = FileType.OTHER;
                        break;
                }

                return fileType;
            }
            else
            {
                return FileType.OTHER;
            }


        }
        /// <summary>
        /// Maps a type name to the FileType member of that name, ignoring case, so "word" gives
        /// WORD. Any value Enum.Parse rejects, null and empty included, gives OTHER.
        /// </summary>
        public static FileType GetFileType2(string strType)
        {
            try
            {
                return (FileType)Enum.Parse(typeof(FileType), strType, true);
            }
            catch
            {
                return FileType.OTHER;
            }

        }

        /// <summary>
        /// 获取文件夹所有文件信息,并加载到列表中
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public List<FileData> GetFileDataSet(string filePath)
        {
            // Each call builds a fresh tree and then reads every leaf with its contents. Only the
            // four scanned extensions can ever appear in the list.
            treenode = new TreeNode();
            GetFileInfo(filePath, treenode);
            GetFileDataList(treenode);

            return fileDataList;
        }

        /// <summary>
        /// 获取文件夹所有文件信息,并加载到列表中，不读取文档内容
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public List<FileData> GetFileDataSetWithoutContents(string filePath)
        {
            treenode = new TreeNode();
            GetFileInfo(filePath, treenode);
            GetFileDataListWithoutContents(treenode);

            return fileDataList;
        }
        
        /// <summary>
        /// 获取文件夹所有文件名称列表
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public List<string> GetFileNameList(string filePath)
        {
            // Returns the full paths of the scanned files. After the names are collected,
            // ClearTree empties the folder nodes and the root's Tag is set to the scanned folder.
            // Neither step changes the returned list.
            treenode = new TreeNode();
            GetFileInfo(filePath, treenode);
            GetFileNameList(treenode);
            ClearTree(treenode);
            treenode.Tag = filePath;

            return fileNameList;
        }

        #region 私有方法
        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="node"></param>
        private void GetFileInfo(string filePath, TreeNode node)
        {
            // Any exception while listing, including a folder that does not exist, is written to
            // the console and ends this folder's scan. Nodes added before the error are kept, and
            // the caller sees no error.
            DirectoryInfo dir = new DirectoryInfo(filePath);

            try
            {
                foreach (DirectoryInfo directoryinfo in dir.GetDirectories())
                {

                    TreeNode tn = new TreeNode(directoryinfo.Name);//加载文件名称
                    // A folder node's Tag holds only its name. Full paths are built by joining
                    // with "\\" and are stored only on file leaves.
                    tn.Tag = directoryinfo.Name;//文件路径
                    // The child is filled before it is added, and a folder that holds no listed
                    // file is left out, so every leaf is a file.
                    GetFileInfo(filePath + "\\" + directoryinfo.Name, tn);
                    if (0 != tn.Nodes.Count)
                    {
                        node.Nodes.Add(tn);
                    }

                }
                //添加文件到节点
                foreach (FileInfo fileinfo in dir.GetFiles("*.html"))
                {
                    // Files are added in groups by pattern: html first, then doc, txt and mhtml,
                    // each group in the order GetFiles returns them.
                    TreeNode fc = new TreeNode();
                    // The extension is cut at its last occurrence, in any case: "x.html" and
                    // "x.HTML" give "x".
                    fc.Text = fileinfo.Name.Substring(0, fileinfo.Name.LastIndexOf(".html", StringComparison.OrdinalIgnoreCase));
                    fc.Tag = filePath + "\\" + fileinfo.Name;
                    node.Nodes.Add(fc);
                }

                // On Windows a three-letter pattern also matches longer extensions, so "*.doc"
                // returns .docx files too. Their Text is still cut at ".doc", and GetFileType
                // later gives them OTHER.
                foreach (FileInfo fileinfo in dir.GetFiles("*.doc"))
                {
                    TreeNode fc = new TreeNode();
                    fc.Text = fileinfo.Name.Substring(0, fileinfo.Name.LastIndexOf(".doc", StringComparison.OrdinalIgnoreCase));
                    fc.Tag = filePath + "\\" + fileinfo.Name;
                    node.Nodes.Add(fc);
                }

                foreach (FileInfo fileinfo in dir.GetFiles("*.txt"))
                {
                    TreeNode fc = new TreeNode();
                    fc.Text = fileinfo.Name.Substring(0, fileinfo.Name.LastIndexOf(".txt", StringComparison.OrdinalIgnoreCase));
                    fc.Tag = filePath + "\\" + fileinfo.Name;
                    node.Nodes.Add(fc);
                }

                foreach (FileInfo fileinfo in dir.GetFiles("*.mhtml"))
                {
                    TreeNode fc = new TreeNode();
                    fc.Text = fileinfo.Name.Substring(0, fileinfo.Name.LastIndexOf(".mhtml", StringComparison.OrdinalIgnoreCase));
                    fc.Tag = filePath + "\\" + fileinfo.Name;
                    node.Nodes.Add(fc);
                }



            }
            catch (Exception ex)
            {
                Console.WriteLine("读取文件：" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="tn"></param>
        private void GetFileDataList(TreeNode tn)
        {
            // GetFileData returns null for a file that has disappeared since the scan, and that
            // null is added to the list as it is.
            if (null == tn) return;;
            foreach (TreeNode subt in tn.Nodes)
            {
                // Any node without children is a file, since GetFileInfo leaves out folders that
                // hold none.
                if (subt.Nodes.Count != 0)
                {
                    GetFileDataList(subt);
                }
                else
                {
                    // The encoding is passed as null, so TXT and HTML text is read with whatever
                    // TextHelper does when no encoding is given.
                    fileDataList.Add(GetFileData(subt.Tag.ToString().Trim(), null));
                }
            }
        }

        /// <summary>
        /// 获取文件信息，不读取文档内容字段
        /// </summary>
        /// <param name="tn"></param>
        private void GetFileDataListWithoutContents(TreeNode tn)
        {
            if (null == tn) return; ;
            foreach (TreeNode subt in tn.Nodes)
            {
                if (subt.Nodes.Count != 0)
                {
                    GetFileDataListWithoutContents(subt);
                }
                else
                {
                    fileDataList.Add(GetFileDataWithoutContent(subt.Tag.ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Collects each leaf's Tag, which is the file's full path. Trim removes any spaces around
        /// it.
        /// </summary>
        private void GetFileNameList(TreeNode tn)
        {
            if (null == tn) return;
            foreach (TreeNode subt in tn.Nodes)
            {
                if (subt.Nodes.Count != 0)
                {
                    GetFileNameList(subt);
                }
                else
                {
                    fileNameList.Add(subt.Tag.ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Works depth first and then empties each node that has children. The root's own direct
        /// children stay, but every folder below it ends up with no children.
        /// </summary>
        private void ClearTree(TreeNode tn)
        {
            if (null == tn) return;
            foreach (TreeNode subt in tn.Nodes)
            {
                if (subt.Nodes.Count != 0)
                {
                    ClearTree(subt);
                    subt.Nodes.Clear();
                }
            }
        }

        /// <summary>
        /// 生成摘要
        /// </summary>
        /// <param name="content"></param>
        /// <param name="keys"></param>
        /// <param name="times"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static string GenerateSummary(string content, string[] keys, int times, int startIndex)
        {
            // Returns "" when there are no keys, when times is below 1 or startIndex is negative,
            // and for null or empty content. Content shorter than 200 characters is returned
            // whole, with no excerpts.
            if (null == keys || 0 ==  keys.Length || times < 1 || startIndex < 0)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            if (content.Length < 200)
            {
                return content;
            }

            // For each key in turn, takes up to times windows reaching 10 characters either side
            // of successive hits and puts "..." after each. Example: a 300-character text with the
            // key "法" at 50 and 120, times 2, startIndex 0. The first window is 40..61, the next
            // search starts at 61, and the second window is 110..131.
            string strResult = string.Empty;

            int pos = 0;
            int startPos = 0;
            int endPos = startIndex;

            for (int i = 0; i < keys.Length; i++)//一共打印多少个关键字
            {
                for (int j = 0; j < times; j++)//每个关键字在摘要中显示的次数
                {
                    // The search begins at the previous window's end, but not past the end of the
                    // content, so hits do not repeat. The first search starts at startIndex.
                    pos = content.IndexOf(keys[i], Math.Min(endPos, content.Length));//indexOf返回值介于 0 和 length-1 之间
                    // When a key has no further hit, its loop stops early with fewer than times
                    // excerpts, and the search position goes back to startIndex.
                    if (pos == -1 || (pos > content.Length))
                    {
                        pos = 0;
                        startPos = 0;
                        endPos = startIndex;
                        break;
                    }

                    startPos = pos - 10;
                    endPos = pos + keys[i].Length + 10;
                    if (startPos < 0)
                    {
                        startPos = 0;
                    }
                    // Clamped to Length, so a key at the very end keeps its last character.
                    if (endPos > content.Length)
                    {
                        endPos = content.Length;
                    }
                    //取得摘要内容
                    strResult += content.Substring(startPos, endPos - startPos);
                    strResult += "...";
                }
                // Every key is searched from the same startIndex, so excerpts for different keys
                // may overlap or repeat the same text.
                pos = 0;
                startPos = 0;
                endPos = startIndex;
            }

            return strResult;
        }
        #endregion
    }

}
