using System;
using System.IO;
using System.Windows.Forms;
using LawSearchSystem.Core.Index;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// Tree node tags hold "path|$guid"; a null or empty tag marks a folder node.
    /// </summary>
    public class FileHelp
    {
        /// <summary>
        /// One index helper shared for the application's lifetime.
        /// </summary>
        private static IndexHelper indexHelper = new IndexHelper(Application.StartupPath + ConfigManager.GetIndexDirectory());

        #region 剪切，复制，粘贴

        /// <summary>
        /// 移动文件（带目标节点）
        /// </summary>
        /// <param name="tv">移动来源</param>
        /// <param name="fromTn">来源节点</param>
        /// <param name="toTn">目标节点</param>
        public static void MoveFile(TreeView tv, TreeNode fromTn, TreeNode toTn)
        {
            //移动当前文件
            TreeNode tn = MoveSingleFile(fromTn, toTn);
            if (null != tn)
            {
                toTn.Nodes.Add(tn);
                //非记叶节点就循环查找并移动子文件                    
                if (fromTn.Nodes.Count != 0)
                {
                    MoveFiles(fromTn.Nodes, toTn.Nodes[toTn.Nodes.IndexOf(fromTn)]);
                }
            }
            // On failure tn is null, which clears the selection.
            tv.SelectedNode = tn;
        }

        /// <summary>
        /// 递归的移动文件
        /// </summary>
        /// <param name="nodes">当前节点集合</param>
        /// <param name="toTn">目标节点</param>
        public static void MoveFiles(TreeNodeCollection nodes, TreeNode toTn)
        {
            // The nodes are cut before the walk, as a cut in the tree does, so each is added to
            // toTn once, and a moved folder holds no old document to take its folder from.
            TreeNode[] fromTns = new TreeNode[nodes.Count];
            nodes.CopyTo(fromTns, 0);
            nodes.Clear();
            foreach (TreeNode fromTn in fromTns)
            {
                //移动子文件
                TreeNode tn = MoveSingleFile(fromTn, toTn);
                if (null != tn)
                {
                    toTn.Nodes.Add(tn);
                    //非记叶节点就循环查找并移动子文件                    
                    if (fromTn.Nodes.Count != 0)
                    {
                        MoveFiles(fromTn.Nodes, toTn.Nodes[toTn.Nodes.IndexOf(fromTn)]);
                    }
                }

            }
        }

        /// <summary>
        /// 移动单个文件
        /// </summary>
        /// <param name="fromTn">来源节点</param>
        /// <param name="toTn">目标节点</param>
        public static TreeNode MoveSingleFile(TreeNode fromTn, TreeNode toTn)
        {
            string[] paths = null; 
            // Folder nodes move no file; only the matching directory is created at the target.
            if (fromTn.Tag == null || "" == fromTn.Tag.ToString())
            {
                //当非根节点复制时
                try
                {
                    // The target directory comes from the tag of toTn's first child. If toTn has
                    // no children or that tag is missing, it falls back to the folder the tree
                    // gives toTn.
                    paths = toTn.Nodes[0].Tag.ToString().Split(new string[1] { "|$" }, StringSplitOptions.RemoveEmptyEntries);
                }
                catch (Exception)
                {
                    paths = new string[] { GetFolder(toTn) };
                }
                string toPath = paths[0] + "\\" + fromTn.Text;
                if (!Directory.Exists(toPath))
                {
                    Directory.CreateDirectory(toPath);
                }
                return fromTn;
            }

            // With RemoveEmptyEntries, "path|$guid" splits into paths[0], the file path, and
            // paths[1], the guid.
            paths = fromTn.Tag.ToString().Split(new string[1] { "|$" }, StringSplitOptions.RemoveEmptyEntries);
            string fromPath = paths[0];
            // The target directory, year and state are those of toTn's first document; a folder
            // that holds none gives its directory from the tree, and the file keeps its own year
            // and state.
            string[] toPaths = toTn.Nodes.Count == 0 ? null : toTn.Nodes[0].Tag.ToString().Split(new string[1] { "|$" }, StringSplitOptions.RemoveEmptyEntries);
            string toDir = null == toPaths ? GetFolder(toTn) : toPaths[0].Substring(0, toPaths[0].LastIndexOf(@"\"));
            string path = toDir + fromPath.Substring(fromPath.LastIndexOf(@"\"));

            try
            {
                //通过tag Guid获取FileData
                FileData fromFD = indexHelper.Searcher(new Guid(paths[1]));
                fromFD.Path = path;
                if (null != toPaths)
                {
                    FileData toFD = indexHelper.Searcher(new Guid(toPaths[1]));
                    fromFD.Time = toFD.Time;
                    fromFD.State = toFD.State;
                }
                // The file is moved first, so the index takes the text from its new path.
                File.Move(fromPath, path);
                indexHelper.Update(fromFD);

                // The tag is rewritten in the same "path|$guid" form so later moves and deletes
                // can split it again.
                fromTn.Tag = path + "|$" + paths[1];
                return fromTn;

            }
            catch (Exception ex)
            {
                MessageBox.Show(fromPath.Substring(fromPath.LastIndexOf(@"\") + 1) + "文件黏贴失败：" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Returns null so callers skip adding the node.
                return null;
            }
        }

        /// <summary>
        /// The folder a node stands for: the tree mirrors the folders below HtmlPath (root,
        /// category, year, as TreeHelp.InitTreeView builds it).
        /// </summary>
        private static string GetFolder(TreeNode tn)
        {
            string folder = "";
            for (; null != tn.Parent; tn = tn.Parent)
            {
                folder = "\\" + tn.Text + folder;
            }
            return Application.StartupPath + ConfigManager.GetValue("HtmlPath") + folder;
        }

        /// <summary>
        /// 删除节点所对应的文件和索引记录
        /// </summary>
        /// <param name="tn">树节点</param>
        public static bool DelSingleFile(TreeNode tn)
        {
            try
            {
                string[] paths = tn.Tag.ToString().Split(new string[1] { "|$" }, StringSplitOptions.RemoveEmptyEntries);
                string path = paths[0];
                // The file is removed first, then the index entry, so a file that cannot be
                // deleted keeps its entry. An exception in either step returns false.
                File.Delete(path);

                indexHelper.Delete(new Guid(paths[1]));

                
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除文件失败：" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }
        #endregion
    }
}
