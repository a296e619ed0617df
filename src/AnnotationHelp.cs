/*
 * Keeps entries in an XML file at Data\xml\annotation.xml under the application's startup folder,
 * and every method does nothing when that file is missing. Adding and writing pass a
 * caller-supplied file name on to XmlHelp. EditPath and DelAnnotation load the fixed file
 * themselves, find the first top-level element whose first child's inner XML equals the given
 * text, change or remove it, and save the whole document back.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace LawSearchSystem.Core
{
    public class AnnotationHelp
    {
        /// <summary>
        /// Fixed once, when the type is first used, from the folder the executable was started in;
        /// IsFileExit checks this path and no other.
        /// </summary>
        private static string filePath = Application.StartupPath + "\\Data\\xml\\annotation.xml"; 
        /// <summary>
        /// 增加纠错信息
        /// </summary>
        /// <param name="text">节点名称</param>
        /// <param name="value"></param>
        /// <param name="fileName"></param>
        public static void AddAnnotation(string text, string value, string fileName)
        {
            if (IsFileExit())
            {
                XmlHelp.AddXmlNode(text, value, fileName);
            }
        }

        /// <summary>
        /// 更改纠错信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="fileName"></param>
        public static void WriteAnnotation(string key, string value, string fileName)
        {
            if (IsFileExit())
            {
                XmlHelp.WriteXml(key, value, fileName);
            }
        }

        /// <summary>
        /// 路径
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        public static void EditPath(string oldPath,string newPath)
        {
            if (!IsFileExit())
                return;

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities the file may refer
            // to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(filePath);
                XmlElement root = doc.DocumentElement;
                foreach (XmlNode node in root.ChildNodes)
                {
                    // The first child of each top-level element holds the path. Only the first
                    // element that matches is edited, because of the break.
                    if (node.ChildNodes[0].InnerXml == oldPath)
                    {
                        node.ChildNodes[0].InnerXml = newPath;
                        break;
                    }
                }
                doc.Save(filePath);
            }
            catch (Exception e)
            {
                // Any failure, a bad or unreadable file included, comes out as a plain Exception
                // carrying only the message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 删除纠错信息
        /// </summary>
        /// <param name="text">节点名称</param>
        public static void DelAnnotation(string text)
        {
            if (!IsFileExit())
                return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            XmlElement root = doc.DocumentElement;
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.ChildNodes[0].InnerXml == text)
                {
                    // The loop stops right after the removal, so enumeration never goes on over
                    // the child list it just changed.
                    root.RemoveChild(node);
                    break;
                }
            }            
            // The document is saved even when no element matched, rewriting the file unchanged.
            doc.Save(filePath);
        }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsFileExit()
        {
            return File.Exists(filePath);
        }
    }
}
