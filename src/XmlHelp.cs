/*
 * Reads and edits small XML key files. In these files each child of the root holds a name element
 * first and a value element second, as AddXmlNode writes them under "subNode" with "nodeName" and
 * "nodeTag". Most methods load the whole file into an XmlDocument with XmlResolver set to null, so
 * no external resources are fetched while loading. The methods that change the document save it
 * back over the same path. SetValue instead edits the "add" entries of a config file in the
 * program folder, and ProjectnameOkCheck is a separate check on input text.
 */
using System;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 主要用于对Path.xml文件的操作
    /// </summary>
    public class XmlHelp
    {
        /// <summary>
        /// 根据关键字得到对应value
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ReadXml(string keys, string fileName)
        {
            // Returns the value of the first entry whose name matches keys exactly, or "" if none
            // does. Matching uses InnerXml, so escaped characters compare in their escaped form,
            // for example "a&amp;b". Every child of the root, comments included, must have at
            // least two children, or the indexing fails.
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;

            XmlDoc.Load(fileName);

            XmlElement XmlRoot = XmlDoc.DocumentElement;

            foreach (XmlNode xnf in XmlRoot.ChildNodes)
            {
                if (xnf.ChildNodes[0].InnerXml == keys)
                {
                    return xnf.ChildNodes[1].InnerXml;
                }
            }

            return "";
        }

        /// <summary>
        ///  通过Key关键字创建存储xml文件
        /// </summary>
        /// <param name="fileName"></param>
        public static bool WriteXml(string key, string value, string fileName)
        {
            // Changes only the first entry whose name matches. When none matches, the file is
            // saved unchanged and true is still returned. Errors are thrown again as a plain
            // Exception that carries only the message.
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            try
            {
                XmlDoc.Load(fileName);
                XmlElement XmlRoot = XmlDoc.DocumentElement;
                foreach (XmlNode xnf in XmlRoot.ChildNodes)
                {
                    if (xnf.ChildNodes[0].InnerXml == key)
                    {
                        //修改已有的key
                        xnf.ChildNodes[1].InnerXml = value;
                        break;
                    }
                }
                XmlDoc.Save(fileName);
            }
            catch(Exception e)
            {
                throw new Exception(e.Message);
            }

            return true;
        }

        /// <summary>
        /// 修改指定KEY
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fileName"></param>
        public static bool WriteXml(string key, string fileName)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;

            try
            {
                XmlDoc.Load(fileName);

                XmlElement XmlRoot = XmlDoc.DocumentElement;

                foreach (XmlNode xnf in XmlRoot.ChildNodes)
                {
                    if (xnf.ChildNodes[0].Name == key)
                    {
                        break;
                    }
                }
                XmlDoc.Save(fileName);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return true;
        }

        /// <summary>
        /// 创建静态文件
        /// </summary>
        /// <param name="fileName"></param>
        public static bool CreatXml(string fileName)
        {
            try
            {
                // An existing file is left as it is. Otherwise a document with an empty "rootNode"
                // root is written, and the null encoding makes XmlTextWriter write UTF-8.
                if (!File.Exists(fileName))
                {
                    XmlTextWriter tx = new XmlTextWriter(fileName, null);
                    //"底层格式化这个 XML，会自动添加一些格式(自动缩进)";
                    tx.Formatting = Formatting.Indented;
                    tx.WriteStartDocument();
                    tx.WriteStartElement("rootNode");
                    tx.WriteEndElement();
                    tx.WriteEndDocument();
                    tx.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return true;
        }

        /// <summary>
        /// 删除指定下Xml文件 
        /// </summary>
        /// <param name="fileName"></param>
        public static bool DelXml(string fileName)
        {
            // Returns true only when the file existed and was deleted. A missing file and a failed
            // delete both return false.
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;

        }

        /// <summary>
        /// 改变Xml文件名称
        /// </summary>
        /// <param name="oldFileName"></param>
        /// <param name="newFileName"></param>
        public static bool ReNameXml(string oldFileName, string newFileName)
        {
            // Returns false when the source file is missing. File.Move fails when the target
            // already exists, and that error is thrown again as a plain Exception.
            if (File.Exists(oldFileName))
            {
                try
                {
                    File.Move(oldFileName, newFileName);
                    return true;
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
            else
            return false;
            
        }

        /// <summary>
        ///  往文件里添加xml节点
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        /// <param name="fileName"></param>
        public static void AddXmlNode(string text, string value, string fileName)
        {
            // Appends a new entry at the end without checking for duplicates. Text and value are
            // set as InnerXml, so any markup in them is parsed as XML and must be well formed.
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(fileName);
            XmlElement XmlRoot = XmlDoc.DocumentElement;

            XmlElement xe1 = XmlDoc.CreateElement("subNode");//subNode
            XmlElement xesub1 = XmlDoc.CreateElement("nodeName");//text
            XmlElement xesub2 = XmlDoc.CreateElement("nodeTag");//value
            xesub1.InnerXml = text;
            xesub2.InnerXml = value;
            xe1.AppendChild(xesub1);//把text 加到subnode里面去
            xe1.AppendChild(xesub2);//把value 加到subnode里面去
            XmlRoot.AppendChild(xe1);//把subnode 加到root里面去

            XmlDoc.Save(fileName);
        }
        /// <summary>
        /// 从文件中删一个节点
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        /// <param name="fileName"></param>
        public static void DelXmlNode(string text, string value, string fileName)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(fileName);
            XmlElement XmlRoot = XmlDoc.DocumentElement;

            // Removes only the first entry whose name and value both match. Breaking right after
            // RemoveChild also stops iterating a collection that has just changed.
            foreach (XmlNode xnf in XmlRoot.ChildNodes)
            {
                if (xnf.ChildNodes[0].InnerXml == text && xnf.ChildNodes[1].InnerXml == value)
                {
                    XmlRoot.RemoveChild(xnf);
                    break;
                }
            }
            XmlDoc.Save(fileName);
        }
        /// <summary>
        /// 删除所有节点
        /// </summary>
        /// <param name="fileName"></param>
        public static void DelAllNode(string fileName)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(fileName);
            XmlElement XmlRoot = XmlDoc.DocumentElement;

            // The outer while repeats until the root is empty, because removing children inside
            // the foreach can end a pass before every child is visited.
            while (XmlRoot.ChildNodes.Count > 0)
            {
                foreach (XmlNode xnf in XmlRoot.ChildNodes)
                {
                    XmlRoot.RemoveChild(xnf);
                }
            }

            XmlDoc.Save(fileName);
        }
        /// <summary>
        ///  判断值是否已经存在
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fileName"></param>
        /// <param name="i">0,第一个   1，第二个</param>
        /// <returns></returns>
        public static bool IsExitNode(string value, string fileName, int i)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(fileName);
            XmlElement XmlRoot = XmlDoc.DocumentElement;

            // Returns true at the first match. An i larger than an entry's child count makes the
            // lookup fail.
            foreach (XmlNode xnf in XmlRoot.ChildNodes)
            {
                if (xnf.ChildNodes[i].InnerXml == value)
                {
                    return true;
                }
            }

            XmlDoc.Save(fileName);
            return false;
        }
        /// <summary>
		/// 功能:检测输入字符串是否合法
        /// </summary>
        /// <param name="str">待检测的字符串</param>
        /// <returns> 合法是返回 true </returns>
        public static bool ProjectnameOkCheck(string str)
        {
            // Only the first character is tested: a digit or a non-word character fails, so "a1"
            // and "_x" pass and "1a" fails. The string must not be empty.
            Regex regex = new Regex(@"\W|[0-9]");
            Match mc;
            
            mc = regex.Match(str[0].ToString());
            if (null != mc.ToString() && "" !=  mc.ToString())
            {
                return false;
            }
                return true;
        }

        /// <summary>
        ///  修改App.config文件value节点值
        /// </summary>
        /// <param name="AppKey">key的值</param>
        /// <param name="AppValue">value的值</param>
        /// <param name="fileName"></param>
        public static void SetValue(string AppKey, string AppValue, string fileName)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(Application.StartupPath + "\\" + fileName);

            XmlNode xNode;
            XmlElement xElem1;
            XmlElement xElem2;
            // The file must contain an appSettings element, or appending a new entry fails.
            xNode = xDoc.SelectSingleNode("//appSettings");

            xElem1 = null;
            // "//add" searches the whole document, not only appSettings, so the first add element
            // anywhere with a matching key gets the new value. If none matches, a new add element
            // is appended to appSettings.
            foreach (XmlNode addNode in xNode.SelectNodes("//add"))
            {
                XmlElement addElem = addNode as XmlElement;
                if (addElem != null && addElem.HasAttribute("key") && addElem.GetAttribute("key") == AppKey)
                {
                    xElem1 = addElem;
                    break;
                }
            }
            if (xElem1 != null) xElem1.SetAttribute("value", AppValue);
            else
            {
                xElem2 = xDoc.CreateElement("add");
                xElem2.SetAttribute("key", AppKey);
                xElem2.SetAttribute("value", AppValue);
                xNode.AppendChild(xElem2);
            }

            xDoc.Save(AppDomain.CurrentDomain.BaseDirectory + "\\" + fileName);
        }
    }
}
