/*
 * Keeps a history of viewed document ids in an XML file, where each view is a historyInfo element
 * with a guid and a time attribute, appended after the older ones. Every method loads the file,
 * changes it and saves it, so nothing but the path is kept between calls. UpdateViewTime moves an
 * id to the end and holds the list at MAX_SIZE, and GetHistoryList reads it back in file order.
 * The ProgressForm overload reports progress on a static form that GetHistoryListCallback later
 * disposes. That form and the counters are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace LawSearchSystem.Core
{
    public class HistoryHelp
    {
        private string _historyPath = string.Empty;

        /// <summary>
        /// Shared by all instances and advanced by both GetHistoryList overloads; only the
        /// ProgressForm overload resets it.
        /// </summary>
        static int currentCount = 0;

        static int totalCount = 0;

        public const int MAX_SIZE = 100;

        private const string COL_GUID = "guid";
        private const string COL_TIME = "time";

        private static ProgressForm progressForm;

        /// <summary>
        /// Never returns null: reading it replaces a missing or disposed form with a new one.
        /// </summary>
        protected static ProgressForm Progress
        {
            get
            {
                if (null == progressForm || progressForm.IsDisposed)
                    progressForm = new ProgressForm();
                return progressForm;
            }
            set { progressForm = value; }
        }

        public string Path
        {
            get { return _historyPath; }
            set {
                // A missing file is created, together with its folder (the part up to the last
                // backslash), before the path is stored. The parameterless constructor does none
                // of this, so its file must already exist.
                if (!File.Exists(value))
                {
                    if (!Directory.Exists(value.Substring(0, value.LastIndexOf(@"\") + 1)))
                    {
                        Directory.CreateDirectory(value.Substring(0, value.LastIndexOf(@"\") + 1));
                    }
                    XmlHelp.CreatXml(value);
                }
                _historyPath = value;
            }
        }

        public int Length
        {
            get
            {
                int count = 0;

                XmlDocument doc = new XmlDocument();
                // Counts every child of the root, one per recorded view.
                doc.Load(_historyPath);
                XmlElement root = doc.DocumentElement;
                try
                {
                    foreach (XmlNode xn in root.ChildNodes)
                    {
                        count++;
                    } 
                    return count;
                }
                catch (Exception)
                {
                    throw new Exception("下载版本信息文件异常，请与技术支持联系！");
                }
            }
        }
        
        public HistoryHelp(string path)
        {
            if (!File.Exists(path))
            {
                if (!Directory.Exists(path.Substring(0, path.LastIndexOf(@"\") + 1)))
                {
                    Directory.CreateDirectory(path.Substring(0, path.LastIndexOf(@"\") + 1));
                }
                XmlHelp.CreatXml(path);
            }
            _historyPath = path;
        }

        public HistoryHelp()
        {
            _historyPath = Application.StartupPath + ConfigManager.GetHistoryPath();
        }

        private void AddHistoryInfo(HistoryInfo hisInfo)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(_historyPath);
            XmlElement root = doc.DocumentElement;


            XmlNode node = doc.CreateElement("historyInfo");

            XmlAttribute attr = null;
            attr = doc.CreateAttribute(COL_GUID);
            attr.Value = hisInfo.ID.ToString();
            node.Attributes.SetNamedItem(attr);

            attr = doc.CreateAttribute(COL_TIME);
            // Written in the current culture's format and read back by DateTime.Parse, so writing
            // and reading must run under the same culture.
            attr.Value = hisInfo.Time.ToString();
            node.Attributes.SetNamedItem(attr);

            // Appending keeps the file in oldest-first order, which UpdateViewTime relies on when
            // it removes the first entry.
            root.AppendChild(node);

            doc.Save(_historyPath);
        }

        public void UpdateViewTime(Guid id)
        {
            int historyLen = Length;
            // At exactly MAX_SIZE entries a new id removes the oldest element, the first in view
            // order, before appending, which keeps the count at MAX_SIZE; an id already listed
            // moves to the end as below.
            if (historyLen == MAX_SIZE && !GetHistoryList().Exists(h => h.ID == id))
            {
                List<HistoryInfo> lsHistoryInfos = GetHistoryList();
                DeleteHistoryInfo(lsHistoryInfos[0].ID);
                AddHistoryInfo(new HistoryInfo(id));

            }
            else
            {
                // For a missing id, DeleteHistoryInfo returns false and changes nothing. This
                // branch therefore both adds a new id below the cap and moves an existing one to
                // the end.
                DeleteHistoryInfo(id);
                AddHistoryInfo(new HistoryInfo(id));
            }
        }

        public bool DeleteHistoryInfo(Guid id)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(_historyPath);
            XmlElement root = doc.DocumentElement;
            bool result = false;
            try
            {
                // Only the first matching element is removed. The break is needed because the loop
                // is enumerating ChildNodes, which RemoveChild changes.
                foreach (XmlNode xn in root.ChildNodes)
                {
                    // Attributes are read by position, guid first and time second, matching the
                    // order in which AddHistoryInfo writes them.
                    Guid idTemp = new Guid(xn.Attributes[0].Value);
                    if (id.Equals(idTemp))
                    {
                        root.RemoveChild(xn);
                        doc.Save(_historyPath);
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including a malformed guid, comes out as this generic exception.
                throw new Exception("删除历史信息错误.");
            }
            return result;
        }

        public List<HistoryInfo> GetHistoryList()
        {
            List<HistoryInfo> lsHistoryInfos = new List<HistoryInfo>();

            XmlDocument doc = new XmlDocument();
            doc.Load(_historyPath);
            XmlElement root = doc.DocumentElement;
            try
            {
                foreach (XmlNode xn in root.ChildNodes)
                {
                    HistoryInfo hisInfo = new HistoryInfo();
                    hisInfo.ID = new Guid(xn.Attributes[0].Value);
                    hisInfo.Time = DateTime.Parse(xn.Attributes[1].Value);
                    currentCount++;
                    lsHistoryInfos.Add(hisInfo);
                }
                return lsHistoryInfos;
            }
            catch (Exception)
            {
                throw new Exception("下载版本信息文件异常，请与技术支持联系！");
            }
        }

        public List<HistoryInfo> GetHistoryList(ProgressForm progressForm)
        {
            List<HistoryInfo> lsHistoryInfos = new List<HistoryInfo>();

            Progress = progressForm;
            currentCount = 0;
            // The maximum is ten above the entry count. With 40 entries the bar reaches 40 during
            // the loop and is then set to 49, one short of full.
            totalCount = Length + 10;
            Progress.Maximum = totalCount;
            Progress.Value1 = 0;


            XmlDocument doc = new XmlDocument();
            doc.Load(_historyPath);
            XmlElement root = doc.DocumentElement;
            try
            {
                foreach (XmlNode xn in root.ChildNodes)
                {
                    HistoryInfo hisInfo = new HistoryInfo();
                    hisInfo.ID = new Guid(xn.Attributes[0].Value);
                    hisInfo.Time = DateTime.Parse(xn.Attributes[1].Value);
                    currentCount++;
                    lsHistoryInfos.Add(hisInfo);
                    Progress.Value1 = currentCount;
                }
                currentCount = totalCount - 1;
                Progress.Value1 = currentCount;
                return lsHistoryInfos;
            }
            catch (Exception)
            {
                throw new Exception("更新历史文件异常.");
            }
        }

        public void DeleteALLHistoryInfo()
        {
            // The list is read once up front, so deleting entries does not disturb this loop; each
            // deletion loads and saves the file again.
            List<HistoryInfo> lsHistoryInfos = GetHistoryList();
            foreach (HistoryInfo hInfo in lsHistoryInfos)
            {
                DeleteHistoryInfo(hInfo.ID);
            }
        }

        public static void GetHistoryListCallback(IAsyncResult iar)
        {
            try
            {
                if (null != Progress)
                {
                    // When called off the form's thread, the method reposts itself onto that
                    // thread through Invoke and returns, so the code below runs on the UI thread.
                    if (Progress.InvokeRequired)
                    {
                        Progress.Invoke(new AsyncCallback(GetHistoryListCallback), new object[] { iar });
                        return;
                    }
                    else if (!Progress.IsHandleCreated && System.Threading.SpinWait.SpinUntil(() => Progress.IsHandleCreated, 1000))
                    {
                        // Waits up to a second for the form's window handle, because Invoke needs
                        // one; a form that gets none (never shown, or closed) has no window and is
                        // disposed below.
                        Progress.Invoke(new AsyncCallback(GetHistoryListCallback), new object[] { iar });
                        return;
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(1000);
                    Progress.Invoke(new AsyncCallback(GetHistoryListCallback), new object[] { iar });
                    return;
                }

                // Disposing the form and clearing the field lets the next read of Progress create
                // a fresh form.
                Progress.Dispose();
                Progress = null;
            }
            catch (Exception)
            {
                // Errors are swallowed after a one-second pause.
                System.Threading.Thread.Sleep(1000);
            }
        } 
    }
    
}
