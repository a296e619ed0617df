/*
 * Rewrites or removes bookmark entries in a favorites XML file under the application's startup
 * folder, matching each entry by the path text in its nodeTag element. Each ...Init method reloads
 * the whole file into one shared static XmlDocument. It then hands each child of the root to a
 * recursive helper that also descends into subNode elements, and saves the document back, so edits
 * made to the file between calls are picked up. When the file is absent both do nothing. Errors
 * while loading, walking or saving are logged and rethrown as a plain Exception carrying only the
 * message.
 */
using System;
using System.Linq;
using System.Xml;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 收藏夹xml文件帮助类
    /// </summary>
    public class BookMarkHelp
    {
        /// <summary>
        /// Set from the document element on each load and used only within that call.
        /// </summary>
        private static XmlElement root;

        private static string filePath = System.Windows.Forms.Application.StartupPath + "\\Data\\xml\\bookMark.xml";

        /// <summary>
        /// One document serves both edit paths; Load replaces its whole content, so nothing from an
        /// earlier call carries over.
        /// </summary>
        private static XmlDocument xmldoc = new XmlDocument();

        /// <summary>
        /// 检测收藏夹是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsFileExit()
        {
            return System.IO.File.Exists(filePath);
        }

        /// <summary>
        /// 重命名xml中的文件名
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        public static void EditPathInit(string oldPath, string newPath)
        {
            if (!IsFileExit())
            {
                return;
            }
            try
            {
                xmldoc.Load(filePath);
                root = xmldoc.DocumentElement;
                {
                    // The root's own children are passed over and their children are searched, so
                    // a nodeTag is looked for one level below the root and below each subNode.
                    foreach(XmlNode item in root.ChildNodes)
                    {
                        EditPath(item.ChildNodes, oldPath, newPath);
                    }
                }
                xmldoc.Save(filePath);
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("EditPathInit():" + ex.Message);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 修改收藏夹文件节点路径
        /// </summary>
        /// <param name="xnList"></param>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        public static void EditPath(XmlNodeList xnList, string oldPath, string newPath)
        {
            foreach(XmlNode item in xnList)
            {
                if (item.Name == "nodeTag")
                {
                    // InnerXml is the node's markup text, so the stored path must equal oldPath
                    // exactly, character for character and case included.
                    if (item.InnerXml == oldPath)
                    {
                        item.InnerXml = newPath;
                        // Return ends only this list: siblings after the match, including any
                        // later subNode, are not visited, while callers higher up keep walking
                        // their own lists.
                        return;
                    }
                    
                }else{
                    if (item.Name == "subNode")
                    {
                        EditPath(item.ChildNodes, oldPath, newPath);
                    }
                }
            }
        }


        /// <summary>
        /// 删除收藏夹中的文件
        /// </summary>
        /// <param name="oldPath"></param>
        public static void DelBookMarkInit(string oldPath)
        {
            if (!IsFileExit())
            {
                return;
            }
            try
            {
                xmldoc.Load(filePath);
                root = xmldoc.DocumentElement;
                {
                    // Walked as a copy so that an entry removed further down does not disturb this
                    // loop.
                    foreach (XmlNode item in root.ChildNodes.Cast<XmlNode>().ToList())
                    {
                        DelBookMark(item.ChildNodes, oldPath);
                    }
                }
                xmldoc.Save(filePath);
            }
            catch (Exception ex)
            {
                LogHelp.WriteLog("DelBookMarkInit():" + ex.Message);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 删除收藏夹文件节点
        /// </summary>
        /// <param name="xnList"></param>
        /// <param name="oldPath"></param>
        public static void DelBookMark(XmlNodeList xnList, string oldPath)
        {
            // The list is walked as a copy, so removing an entry does not end the walk of its
            // folder.
            foreach (XmlNode item in xnList.Cast<XmlNode>().ToList())
            {
                if (item.Name == "nodeTag")
                {
                    if (item.InnerXml == oldPath)
                    {
                        // Removes the whole bookmark entry (the nodeTag's parent), not just the
                        // tag, whose list holds no other bookmark.
                        item.ParentNode.ParentNode.RemoveChild(item.ParentNode);
                        // Once removed, the entry's children are detached from the document, so
                        // the walk of this list stops here.
                        return;
                    }

                }
                else
                {
                    if (item.Name == "subNode")
                    {
                        DelBookMark(item.ChildNodes, oldPath);
                    }
                }
            }
        }
    }
}
