/*
 * Builds WinForms TreeNode hierarchies from FileData lists and saves or restores trees as XML.
 * InitTreeView picks a layout. The default mirrors each document's folder path below the
 * configured HtmlPath. Any other sort type first groups documents by year, area, batch, state or
 * days since viewing or creation, then fills each group through CreatNodeByFileDataList,
 * CreatNodeByYear or CreatNodeByLastUpdate. Those builders share the static currentCount and
 * Progress form, which InitTreeView resets and sizes before they run. TreeToXML and XMLToTree each
 * hand a shared static XmlDocument and file path to a recursive helper, so calls of the two must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.IO;
using System.Threading;
using LawSearchSystem.Core.Index;
using System.Drawing;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 处理目录树相关的操作
    /// </summary>
    public class TreeHelp
    {
        /// <summary>
        /// Running node total kept by GetNodesCount and CountNodes and raised by CreatNode;
        /// GetNodesCount resets it to 1 before counting.
        /// </summary>
        public static int nodeCount = 1;

        /// <summary>
        /// Created once when the class is first used, from the startup folder plus the configured
        /// index directory; TransXML looks documents up through it by id.
        /// </summary>
        private static IndexHelper indexHelper = new IndexHelper(Application.StartupPath + ConfigManager.GetIndexDirectory());

        /// <summary>
        /// Used by TreeToXML only to lay down an empty rootNode document before loading it.
        /// </summary>
        private static XmlTextWriter textWriter;

        /// <summary>
        /// Shared by TreeToXML with TransTreeSav and by XMLToTree with TransXML; each entry point
        /// replaces it before recursing.
        /// </summary>
        private static XmlDocument textdoc;

        /// <summary>
        /// Target file of the current XML conversion; TransTreeSav saves textdoc back to it.
        /// </summary>
        private static string xmlfilepath;

        private static ProgressForm progressForm;

        /// <summary>
        /// Reading this never yields null or a disposed form, because either case is replaced by a
        /// new ProgressForm first. Code that sets it to null therefore gets a fresh form on the
        /// next read.
        /// </summary>
        public static ProgressForm Progress
        {
            get 
            {
                if (progressForm == null || progressForm.IsDisposed)
                {
                  progressForm = new ProgressForm();
                }
                return progressForm; 
            }
            set { progressForm = value; }
        }

        /// <summary>
        /// Documents placed so far in the current build. The tree builders advance it and copy it
        /// into Progress.Value1, and the first two InitTreeView overloads reset it to 0.
        /// </summary>
        private static int currentCount=0;

        #region 根据FileData类型的集合初始化树结构

        /// <summary>
        /// 根据FileData集合初始化目录树
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="tn"></param>
        /// <returns></returns>
        public static TreeNode InitTreeView(List<FileData> fileDataList,string sortType,int flag,string rootNodeName,ProgressForm progressForm)
        {
            TreeNode rootNode = new TreeNode();
            rootNode.Text = rootNodeName;
            rootNode.ImageKey="close";
            try
            {
                // A null form passed in is replaced by a new one when Progress is read on the next
                // line.
                Progress =progressForm ;
                // The maximum is the document count because every builder advances the progress
                // once per document placed.
                Progress.Maximum = fileDataList.Count;
                currentCount = 0;
                // The value "default" lays documents out by folder path; any other value is passed
                // on as a grouping key to CreatNodeByType.
                if (sortType == "default")
                {
                    return CreatNodeByFileDataList(fileDataList, rootNode, flag);
                }
                else
                {
                    return CreatNodeByType(fileDataList, rootNode, sortType, flag);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null list, is logged and shown to the user instead of
                // being thrown.
                LogHelp.WriteLog("InitTreeView():" + ex.Message);
                MessageBox.Show("初始化文章目录出错，请清空数据后重新导入！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Reached only after an exception, returning the root with whatever nodes were added
            // before it.
            return rootNode;
        }

        /// <summary>
        /// 根据FileData集合初始化目录树
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="tn"></param>
        /// <returns></returns>
        public static void InitTreeView(TreeView tv,List<FileData> fileDataList, string sortType, int flag, string rootNodeName)
        {
            TreeNode rootNode = new TreeNode();
            rootNode.Text = rootNodeName;
            rootNode.ImageKey = "close";
            try
            {
                // This assigns the field to itself; the getter on the next line still supplies a
                // new form if the field is null or disposed.
                Progress = progressForm;
                Progress.Maximum = fileDataList.Count;
                currentCount = 0;
                // With flag 1 the registration check must pass. Application.Exit only asks the
                // message loops to end and then returns, so the tree below is still built.
                if (flag == 1 && !RightHelp.CheckRegId())
                {
                    MessageBox.Show("请支持正版，勿拷贝他人数据！");
                    Application.Exit();
                }
                if (sortType == "default")
                {
                    CreatNodeByFileDataList(fileDataList, rootNode, flag);
                }
                else
                {
                    CreatNodeByType(fileDataList, rootNode, sortType, flag);
                }
                // The root is added after it is filled, so the view receives the finished subtree
                // in one call.
                tv.Nodes.Add(rootNode);
                // Nodes[0] is this root only when tv had no nodes before. When that node has
                // children, every top-level node is expanded.
                if (tv.Nodes[0].Nodes.Count != 0)
                {
                    foreach (TreeNode node in tv.Nodes)
                    {
                        node.Expand();
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("InitTreeView():" + ex.Message);
                MessageBox.Show("初始化文章目录出错，请清空数据后重新导入！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 根据FileData集合初始化目录树(已历史操作类型自动分类)
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="tn"></param>
        /// <returns></returns>
        public static TreeNode InitTreeView(List<FileData> fileDataList, string rootNodeName)
        {
            TreeNode rootNode = new TreeNode();
            rootNode.Text = rootNodeName;
            rootNode.ImageKey="close";
            try
            {
                #region 已操作类型进行分类
                // Groups documents by calendar days since LatestViewTime without touching
                // currentCount or the progress form. sortList records keys in first-seen order
                // alongside the dictionary.
                List<string> sortList = new List<string>();
                Dictionary<string, List<FileData>> sortDic = new Dictionary<string, List<FileData>>();
                // Both sides are cut to midnight, so Days counts calendar days. A view at 23:59
                // yesterday checked at 00:01 today gives 1, which falls in 最近一周.
                DateTime today=DateTime.Now.Date;
                for (int i = 0; i < fileDataList.Count; i++)
                {
                    string key = "";
                    DateTime viewTime = fileDataList[i].LatestViewTime.Date;
                    TimeSpan span=today-viewTime;
                    int days = span.Days;
                    // Day counts map as follows: 0 or negative to 今天, 1 to 7 to 最近一周, 8 to 30 to
                    // 最近一月, and 31 upward to 更早. For example, 8 days lands in 最近一月.
                    if (days < 1)
                    {
                        key = "今天";
                    }
                    else if (days <= 7)
                    {
                        key = "最近一周";
                    }
                    else if (days <= 30)
                    {
                        key = "最近一月";
                    }
                    else
                    {
                        key = "更早";
                    }
                    if (!sortList.Contains(key))
                    {
                        sortList.Add(key);
                        List<FileData> dataList = new List<FileData>();
                        dataList.Add(fileDataList[i]);
                        sortDic.Add(key, dataList);
                    }
                    else
                    {
                        sortDic[key].Add(fileDataList[i]);
                    }
                }
                #endregion

                #region 根据FileData的类型在创建每个节点下的子节点
                // The first-seen order is dropped and the three groups are always laid out in this
                // fixed order; documents keyed 更早 get no node here.
                sortList.Clear();
                sortList.Add("今天");
                sortList.Add("最近一周");
                sortList.Add("最近一月");
                for (int i = 0; i < sortList.Count; i++)
                {
                    String sortName = sortList[i];
                    TreeNode tn = new TreeNode();
                    tn.Text = sortList[i];
                    tn.ImageKey = "close";
                    // Only the 今天 group is drawn red and gets a HistoryInfo made with no
                    // arguments; the others get a new Guid with a fixed 1950 date.
                    if (tn.Text == "今天")
                    {
                        tn.ForeColor = Color.Red;
                        tn.Tag=new HistoryInfo();
                    }
                    else
                    {
                        tn.Tag = new HistoryInfo(Guid.NewGuid(), new DateTime(1950, 1, 1));
                    }
                    // A group with no documents has no dictionary entry, so the lookup throws. The
                    // error is logged and that group's node is never added to the root.
                    try
                    {
                        FileData data=null;
                        TreeNode tempNode=null;
                        for (int j = 0; j < sortDic[sortName].Count; j++)
                        {
                            data = sortDic[sortName][j];
                            tempNode = new TreeNode();
                            tempNode.Text = data.Title;
                            // Each leaf carries the document ID and its last view time rather than
                            // a path.
                            tempNode.Tag = new HistoryInfo(data.ID, data.LatestViewTime); 
                            tn.Nodes.Add(tempNode);
                        }
                        rootNode.Nodes.Add(tn);
                    }
                    catch (Exception ex)
                    {
                        LogHelp.WriteLog("InitTreeView():" + ex.Message);
                    }
                }
                #endregion
                
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("InitTreeView():" + ex.Message);
                MessageBox.Show("初始化文章目录出错，请清空数据后重新导入！","错误提示",MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return rootNode;
        }

        /// <summary>
        /// 根据fileData的类型(状态、年份等)创建相应的目录树，同时就分类进行排序
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="node"></param>
        /// <param name="sortType"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static TreeNode CreatNodeByType(List<FileData> fileDataList, TreeNode node, string sortType, int flag)
        {
            // Buckets documents by a key chosen from sortType, then builds one child of node per
            // bucket. sortType is compared exactly, so any unrecognised value falls through to
            // grouping by State.
            List<string> sortList = new List<string>();
            Dictionary<string, List<FileData>> sortDic = new Dictionary<string, List<FileData>>();
            DateTime today=DateTime.Now.Date;
            foreach (FileData data in fileDataList)
            {
                string key = "";
                
                if (sortType == "year")
                {
                    // Year 1 is the year of a default DateTime, so documents without a set Time go
                    // under 未定义年份.
                    if (data.Time.Year.ToString() == "1")
                    {
                        key = "未定义年份";
                    }
                    else
                    {
                        key = data.Time.Year.ToString() + "年";
                    }
                }
                else if (sortType == "area")
                {
                    // A null or empty Area is grouped under 未定义地区.
                    key = data.Area;
                    if (key == null || "" == key)
                    {
                        key = "未定义地区";
                    }
                }
                else if (sortType == "inputCount")
                {
                    // Group becomes a batch label; for example, Group 3 gives 第3批.
                    key = "第" + data.Group.ToString() + "批";
                    if (key == null || "" == key)
                    {
                        key = "未定义批次";
                    }
                }
                else if (sortType == "history")
                {
                    DateTime viewTime = data.LatestViewTime.Date;
                    TimeSpan span=today-viewTime;
                    int days = span.Days;
                    if (days < 1)
                    {
                        key = "今天";
                    }
                    else if (days <= 7)
                    {
                        key = "最近一周";
                    }
                    else if (days <= 30)
                    {
                        key = "最近一月";
                    }
                    else
                    {
                        key = "更早";
                    }
                }
                else if (sortType == "lastUpdate")
                {
                    // Uses the same buckets as history but measures from CreateTime, so a document
                    // created 5 days ago lands in 最近一周.
                    DateTime createTime = data.CreateTime.Date;
                    TimeSpan span = today - createTime;
                    int days = span.Days;
                    if (days < 1)
                    {
                        key = "今天";
                    }
                    else if (days <= 7)
                    {
                        key = "最近一周";
                    }
                    else if (days <= 30)
                    {
                        key = "最近一月";
                    }
                    else
                    {
                        key = "更早";
                    }
                }
                else
                {
                    // State 1 maps to 政策法规; every other value, including 0, maps to 失效废止文件.
                    key = data.State.ToString();
                    if (key == "1")
                    {
                        key="政策法规";
                    }
                    else
                    {
                        key = "失效废止文件";
                    }
                }
                // The first document with a new key creates its list and later ones append,
                // keeping input order within each bucket.
                if (!sortList.Contains(key))
                {
                    sortList.Add(key);
                    List<FileData> dataList = new List<FileData>();
                    dataList.Add(data);
                    sortDic.Add(key, dataList);
                }
                else
                {
                    sortDic[key].Add(data);
                }
            }
            // Time-based groupings use the fixed three-group order and plain leaves from
            // CreatNodeByLastUpdate. flag is not used on this path, and 更早 documents are left out.
            if (sortType == "lastUpdate" || sortType == "history")
            {
                sortList.Clear();
                sortList.Add("今天");
                sortList.Add("最近一周");
                sortList.Add("最近一月");
                int count = 0;
                foreach (string text in sortList)
                {
                    TreeNode tn = new TreeNode();
                    // count walks sortList in step with the foreach, so tn.Text always equals
                    // text.
                    tn.Text = sortList[count];
                    tn.ImageKey = "close";
                    if (tn.Text == "今天")
                    {
                        tn.ForeColor = Color.Red;
                    }
                    count++;
                    // A group with no documents throws on the dictionary lookup; the error is
                    // logged and that group's node is skipped.
                    try
                    {
                        node.Nodes.Add(CreatNodeByLastUpdate(sortDic[text],  tn));
                    }
                    catch (Exception ex)
                    {
                        LogHelp.WriteLog("CreatNodeByType():" + ex.Message);
                    }
                }
            }
            else
            {
                // Other groupings create one node per key in the dictionary's enumeration order.
                // Year groups keep only the first folder level below HtmlPath, while the others
                // keep the full folder path.
                foreach (KeyValuePair<String, List<FileData>> item in sortDic)
                {
                    TreeNode tn = new TreeNode();
                    tn.Text = item.Key;
                    tn.ImageKey = "close";
                    if (sortType == "year")
                    {
                        node.Nodes.Add(CreatNodeByYear(item.Value, tn, flag));
                    }
                    else
                    {
                        node.Nodes.Add(CreatNodeByFileDataList(item.Value, tn, flag));
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// 根据fileDataList创建没有层级关系的目录树，只有一个根节点
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="node"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static TreeNode CreatNodeByFileDataList(List<FileData> fileDataList, TreeNode node, int flag)
        {
            // Null or empty input leaves node unchanged and does not move the progress.
            if (null == fileDataList || fileDataList.Count == 0)
            {
                return node;
            }
            // Sorts the caller's list in place by folder depth. Since every path shares the
            // HtmlPath prefix, a folder's own documents are placed before any document from its
            // subfolders, so they precede subfolder nodes created later.
            fileDataList.Sort(new PathSort());
            int leafCount = 0;
            foreach (FileData data in fileDataList)
            {
                TreeNode rootNode = node;

                // Read again for every document. The path is cut after HtmlPath plus one
                // separator: with HtmlPath Html, D:\App\Html\Law\2010\a.htm leaves Law\2010\a.htm.
                string htmlPath=ConfigManager.GetValue("HtmlPath");

                string tempPath = data.Path.Substring(data.Path.IndexOf(htmlPath) + htmlPath.Length+1);

                // Each pass peels one folder name off tempPath and steps into the child with that
                // text, creating it if absent. With Law\2010\a.htm the passes visit Law, then
                // 2010, then add the leaf.
                while (true)
                {
                    TreeNode childNode = new TreeNode();
                    if (tempPath.IndexOf("\\") != -1)
                    {
                        childNode.Text = tempPath.Substring(0, tempPath.IndexOf("\\"));
                        childNode.ImageKey = "close";
                        tempPath = tempPath.Substring(tempPath.IndexOf("\\") + 1);

                        // Matching is by exact text among the current node's direct children, so
                        // equal folder names under different parents stay separate.
                        int i = IsExitSubNode(rootNode, childNode);

                        if (i == -1)
                        {
                            rootNode.Nodes.Add(childNode);
                            rootNode = childNode;
                        }
                        else
                        {
                            rootNode = rootNode.Nodes[i];
                        }
                    }
                    else
                    {
                        // With no separator left, the remainder is the file name. The document
                        // becomes a leaf titled with its Title rather than that file name.
                        leafCount++;
                        childNode.Text = data.Title;
                        // flag 0 stores the full path and ID joined by |$, while any other flag
                        // stores the ID alone. The ID-only form is what TransXML tries to read as
                        // a Guid; a |$ tag fails that parse.
                        if (flag == 0)
                        {
                            childNode.Tag = data.Path + "|$" + data.ID;
                        }
                        else
                        {
                            childNode.Tag = data.ID;
                        }

                        // The text after the last dot picks the image, so a.htm gives htm; a path
                        // without a dot yields the whole path.
                        childNode.ImageKey = data.Path.Substring(data.Path.LastIndexOf(".") + 1);

                        rootNode.Nodes.Add(childNode);
                        break;
                    }
                }
                // Progress advances once per document, so the caption reads like (12/40) against
                // the Maximum set by InitTreeView.
                currentCount++;
                Progress.Value1 = currentCount;
                Progress.Text = "初始化目录中...(" + Progress.Value1 + "/" + Progress.Maximum + ")";
            }
            return node;
        }

        /// <summary>
        /// 根据fileDataList创建有年份层级关系的目录树，从根节点到子节点有两层关系
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static TreeNode CreatNodeByYear(List<FileData> fileDataList, TreeNode node, int flag)
        {
            // Same walk as CreatNodeByFileDataList, but only the first folder below HtmlPath
            // becomes a node. Deeper folder names are stripped and ignored, so Law\2010\x\a.htm
            // becomes a leaf directly under Law.
            if (null == fileDataList || fileDataList.Count == 0)
            {
                return node;
            }
            fileDataList.Sort(new PathSort());
            foreach (FileData data in fileDataList)
            {
                TreeNode rootNode = node;

                string htmlPath = ConfigManager.GetValue("HtmlPath");

                string tempPath = data.Path.Substring(data.Path.IndexOf(htmlPath) + htmlPath.Length+1);
                
                // Stays 0 until the first folder segment has been handled; after that, later
                // segments only shorten tempPath.
                int flagNum = 0;
                while (true)
                {
                    TreeNode childNode = new TreeNode();
                    if (tempPath.IndexOf("\\") != -1)
                    {
                        childNode.Text = tempPath.Substring(0, tempPath.IndexOf("\\"));
                        childNode.ImageKey = "close";
                        tempPath = tempPath.Substring(tempPath.IndexOf("\\") + 1);
                        // Computed for every segment but used only for the first.
                        int i = IsExitSubNode(rootNode, childNode);
                        if (flagNum == 0)
                        {
                            if (i == -1)
                            {
                                rootNode.Nodes.Add(childNode);
                                rootNode = childNode;
                            }
                            else
                            {
                                rootNode = rootNode.Nodes[i];
                            }
                        }
                        flagNum = 1;
                    }
                    else
                    {
                        flagNum++;
                        childNode.Text = data.Title;
                        if (flag == 0)
                        {
                            childNode.Tag = data.Path + "|$" + data.ID;
                        }
                        else
                        {
                            childNode.Tag = data.ID;
                        }

                        childNode.ImageKey = data.Path.Substring(data.Path.LastIndexOf(".") + 1);

                        rootNode.Nodes.Add(childNode);
                        break;
                    }
                }
                currentCount++;
                Progress.Value1 = currentCount;
                Progress.Text = "初始化目录中...(" + Progress.Value1 + "/" + Progress.Maximum + ")";
            }
            return node;
        }

        /// <summary>
        /// 更新目录：每次进行数据迁入结束时刷新目录
        /// </summary>
        /// <param name="fileDataList"></param>
        /// <param name="tn"></param>
        /// <returns></returns>
        public static TreeNode CreatNodeByLastUpdate(List<FileData> fileDataList, TreeNode tn)
        {
            // Adds one flat leaf per document under tn, tagged with the ID alone; leaves under the
            // 今天 group are drawn red.
            TreeNode childNode;
            foreach (FileData data in fileDataList)
            {
                childNode = new TreeNode();
                if (tn.Text == "今天")
                {
                    childNode.ForeColor = Color.Red;
                }
                childNode.Text = data.Title;
                childNode.Tag = data.ID;
                tn.Nodes.Add(childNode);
                currentCount++;
                Progress.Value1 = currentCount;
                // The caption shows a percentage here: 15 of 60 gives 25%. The float multiply
                // keeps integer division from yielding 0.
                Progress.Text = "初始化目录中..." + (int)(Progress.Value1 * 100f / Progress.Maximum) + "%";
            }
            return tn;
        }

        #endregion

        #region 树结构的判断

        /// <summary>
        /// 判断某个节点下面是否存在子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="childNode"></param>
        /// <returns></returns>
        public static int IsExitSubNode(TreeNode parentNode, TreeNode childNode)
        {
            // Linear scan of direct children only, comparing Text with ordinal string equality.
            // Returns the first matching index or -1, and never inserts childNode.
            for (int i = 0; i < parentNode.Nodes.Count; i++)
            {
                if (parentNode.Nodes[i].Text == childNode.Text)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取树中节点的总数
        /// </summary>
        /// <param name="tn"></param>
        /// <returns></returns>
        public static int GetNodesCount(TreeNode tn)
        {
            // Starts at 1 to count tn itself, and CountNodes then adds each node's child count. A
            // root with two children, one holding three, gives 1 + 3 + 2 = 6.
            nodeCount = 1;
            CountNodes(tn);
            return nodeCount;
        }

        /// <summary>
        /// Recurses only into children that have children of their own, since leaves add nothing;
        /// the result accumulates in the shared nodeCount.
        /// </summary>
        private static void CountNodes(TreeNode tn)
        {
            foreach (TreeNode node in tn.Nodes)
            {
                if (node.Nodes.Count != 0)
                {
                    CountNodes(node);
                }
            }
            nodeCount = nodeCount + tn.Nodes.Count;
        }

        #endregion

        #region 动态创建一个节点

        /// <summary>
        /// 动态创建一个节点
        /// </summary>
        /// <param name="nodeText"></param>
        /// <param name="nodeTag"></param>
        /// <param name="imgKey"></param>
        /// <returns></returns>
        public static TreeNode CreatNode(string nodeText, string nodeTag, string imgKey)
        {
            TreeNode node = new TreeNode();
            node.Text = nodeText;
            node.Tag = nodeTag;
            node.ImageKey = imgKey;
            // Raises the shared counter, which the next GetNodesCount call overwrites.
            nodeCount++;
            return node;
        }

        #endregion

        #region TreeNode和XML的相互转换

        /// <summary>
        /// 将TreeNode对象转换为XML
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="XMLFilePath"></param>
        public static void TreeToXML(TreeNodeCollection nodes, string XMLFilePath)
        {
            // textdoc and xmlfilepath are set first because TransTreeSav reads both.
            textdoc = new XmlDocument();
            xmlfilepath = XMLFilePath;
            // Writes a file holding only an empty rootNode element, overwriting any existing one,
            // then loads it so TransTreeSav can append to it. A null encoding makes XmlTextWriter
            // write UTF-8.
            textWriter = new XmlTextWriter(xmlfilepath, null);
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("rootNode");
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
            textdoc.Load(xmlfilepath);
            XmlNode newNode = textdoc.SelectSingleNode("rootNode");

            // Each tree node becomes a subNode element holding nodeName, nodeTag and then the
            // subNodes of its children.
            TransTreeSav(nodes, (XmlElement)newNode);

        }

        /// <summary>
        /// 具体的转换方法
        /// </summary>
        /// <param name="tn"></param>
        private static void TransTreeSav(TreeNodeCollection nodes, XmlElement parentElement)
        {
            foreach (TreeNode node in nodes)
            {
                XmlElement subNode = textdoc.CreateElement("subNode");

                XmlElement nodeName = textdoc.CreateElement("nodeName");

                XmlElement nodeTag = textdoc.CreateElement("nodeTag");

                // InnerText stores the text as text, so "<" or "&" in a node's text or tag is
                // escaped and XMLToTree reads it back unchanged.
                nodeName.InnerText = node.Text;
                // A null Tag leaves nodeTag empty. Any other Tag is stored through ToString, so
                // XMLToTree gets back a string rather than the original object.
                if (node.Tag != null)
                {
                    nodeTag.InnerText = node.Tag.ToString();
                }

                subNode.AppendChild(nodeName);
                subNode.AppendChild(nodeTag);
                parentElement.AppendChild(subNode);

                // Children nest inside the parent's subNode, after its nodeName and nodeTag.
                if (node.Nodes.Count > 0)
                    TransTreeSav(node.Nodes, subNode);
            }
            // Each recursive call saves the whole document; the outermost call saves last, after
            // every descendant has been appended.
            textdoc.Save(xmlfilepath);
        }

        /// <summary>
        /// 将XML转换为TreeNode对象
        /// </summary>
        /// <param name="XMLFilePath"></param>
        /// <param name="tv"></param>
        public static void XMLToTree(string XMLFilePath, TreeView tv)
        {
            xmlfilepath = XMLFilePath;
            textdoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            textdoc.XmlResolver = null;
            textdoc.Load(xmlfilepath);
            XmlNode node = textdoc.SelectSingleNode("rootNode");

            // Each top-level subNode becomes a new root of tv; nodes already in tv are kept.
            foreach (XmlNode xn in node.ChildNodes)
            {
                // tn is only a holder: TransXML adds a node built from xn's children under it, and
                // that node, not tn, goes into tv. The Text, Tag and ImageKey set here therefore
                // never reach the view.
                TreeNode tn = new TreeNode();
                tn.Text = xn.ChildNodes[0].InnerText;
                tn.Tag = xn.ChildNodes[1].InnerText;
                tn.ImageKey = "close";

                tv.Nodes.Add(TransXML(xn.ChildNodes, tn).Nodes[0]);
            }
        }

        /// <summary>
        /// 将XML节点集合转换为子节点并加入父节点
        /// </summary>
        /// <param name="xmlNodes"></param>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        private static TreeNode TransXML(XmlNodeList xmlNodes, TreeNode parentNode)
        {
            // Builds one node from a subNode's child elements: nodeName sets Text, nodeTag sets
            // Tag, and each nested subNode is built recursively under it. The node is added to
            // parentNode, which is returned.
            TreeNode subNode = new TreeNode();

            foreach (XmlNode xmlNode in xmlNodes)
            {
                if (xmlNode.Name == "nodeName")
                {
                    subNode.Text = xmlNode.InnerText;
                }
                else if (xmlNode.Name == "nodeTag")
                {
                    subNode.Tag = xmlNode.InnerText;

                    // A non-empty tag is tried as a Guid and looked up in the index, so the file
                    // extension can become the image key. Tags such as path|$id are not Guids, and
                    // any failure leaves the image key unset without notice.
                    if (xmlNode.InnerText != "")
                    {
                        try
                        {
                            Guid id=new Guid(xmlNode.InnerText);
                            FileData data=indexHelper.Searcher(id);
                            subNode.ImageKey = data.Path.Substring(data.Path.LastIndexOf(".") + 1);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // The recursive call adds the nested node under subNode and returns subNode
                    // itself. This reassignment therefore keeps the same node and marks it as a
                    // folder.
                    subNode = TransXML(xmlNode.ChildNodes, subNode);
                    subNode.ImageKey = "close";
                }
            }
            parentNode.Nodes.Add(subNode);
            return parentNode;
        }

        #endregion

        #region 跨线程调用控件

        //进度条回调
        public static void ExportDataCallback(IAsyncResult iar)
        {
            // Matches the AsyncCallback signature and disposes and clears the progress form on the
            // form's own thread.
            try
            {
                if (null != Progress)
                {
                    // InvokeRequired is false while the form has no handle, so that case reaches
                    // the else branch below.
                    if (Progress.InvokeRequired)
                    {
                        Progress.Invoke(new AsyncCallback(ExportDataCallback), new object[] { iar });
                    }
                    else
                    {
                        // A form without a window handle is waited for up to a second, then the
                        // callback is re-invoked on its thread. One that gets none (never shown,
                        // or closed) has no window and is disposed here.
                        if (!Progress.IsHandleCreated && SpinWait.SpinUntil(() => Progress.IsHandleCreated, 1000))
                        {
                            Progress.Invoke(new AsyncCallback(ExportDataCallback), new object[] { iar });
                            return;
                        }
                        Progress.Dispose();
                        // Clearing the field means the next read of Progress builds a new form.
                        Progress = null;
                    }
                }
                else
                {
                    Thread.Sleep(1000);
                    Progress.Invoke(new AsyncCallback(ExportDataCallback), new object[] { iar });
                }
            }
            catch (Exception)
            {
                // Any failure is swallowed after a one-second pause.
                Thread.Sleep(1000);
            }
        }

        #endregion

    }

    #region 树节点排序

    /// <summary>
    /// 按路径层级进行升序排序
    /// </summary>
    public class PathSort : IComparer<FileData>
    {
        /// <summary>
        /// Orders by the number of backslashes in Path, fewer first, then by culture-sensitive
        /// string.Compare. So a\b.htm (1) comes before a\b\c.htm (2); a null argument compares
        /// equal to anything.
        /// </summary>
        public int Compare(FileData x, FileData y)
        {
            if (x == null || null == y)
            {
                return 0;
            }
            int xCount = 0;
            int yCount = 0;
            int startIndex = 0;
            while (true)
            {
                // Each separator found moves startIndex past it, so the loop ends after counting
                // every backslash once.
                if (x.Path.IndexOf("\\", startIndex) != -1)
                {
                    xCount++;
                    startIndex = x.Path.IndexOf("\\",startIndex) + 1;
                }
                else
                {
                    break;
                }
            }
            startIndex = 0;
            while (true)
            {
                if (y.Path.IndexOf("\\", startIndex) != -1)
                {
                    yCount++;
                    startIndex = y.Path.IndexOf("\\",startIndex) + 1;
                }
                else
                {
                    break;
                }
            }

            if (xCount > yCount)
            {
                return 1;
            }
            else if (xCount < yCount)
            {
                return -1;
            }
            else
            {
                return string.Compare(x.Path, y.Path);
            }
        }
    }

    /// <summary>
    /// 按节点文本长度进行降序排序
    /// </summary>
    public class NodeSorterByDesc : IComparer
    {
        /// <summary>
        /// Longer Text comes first, so abc sorts before ab; equal lengths fall back to reverse
        /// string.Compare. Both arguments must be TreeNodes, since any other object becomes null
        /// and the Text access throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            TreeNode nodeX = x as TreeNode;
            TreeNode nodeY = y as TreeNode;
            if (nodeX.Text.Length != nodeY.Text.Length)
                return nodeY.Text.Length - nodeX.Text.Length;
            else
                return string.Compare(nodeY.Text, nodeX.Text);
        }
    }

    /// <summary>
    /// 按节点文本长度进行升序排序
    /// </summary>
    public class NodeSorterByAsc : IComparer
    {
        /// <summary>
        /// Shorter Text comes first, so ab sorts before abc, then ascending string.Compare breaks
        /// ties. The same TreeNode requirement applies.
        /// </summary>
        public int Compare(object x, object y)
        {
            TreeNode nodeX = x as TreeNode;
            TreeNode nodeY = y as TreeNode;
            if (nodeX.Text.Length != nodeY.Text.Length)
                return nodeX.Text.Length - nodeY.Text.Length;
            else
                return string.Compare(nodeX.Text, nodeY.Text);
        }
    }

    #endregion
}
