/*
 * Reads document files into plain strings. Word files go through a DocReader or through Word
 * automation, text files are read line by line in a given encoding (GB2312 by default), and HTML
 * is read as text and stripped of markup by a chain of regular expressions. GetFileCode chooses
 * between UTF-8 and GB2312 by trying a strict UTF-8 decode of the whole file. The text readers
 * return an empty string for a missing or unreadable file, while Doc2Text2 and GetFileCode let
 * exceptions reach the caller.
 */
using System;
using System.Text;
using Microsoft.Office.Interop.Word;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
namespace LawSearchSystem.Core
{
    public class TextHelper
    {
        #region 文件转换
        /// <summary>
        /// 读取Word文档的文本内容；
        /// </summary>
        /// <param name="docFileName"></param>
        public static string Doc2Text(string docFileName)
        {
            // The reader is opened, read and quit in that order, and the text is captured before
            // quit.
            DocReader reader = new DocReader();
            reader.openFile(docFileName);
            string ret = reader.readContent();
            reader.quit();
            return ret;
        }

        public static string Doc2Text2(string docFileName)
        {
            Microsoft.Office.Interop.Word.ApplicationClass msWordApp = new ApplicationClass();
            object filename = docFileName;
            object Nothing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Word.Document doc = null;
            object ReadOnly = false;
            object Visible = false;
            object SaveWithDocument = false;
            try
            {

                // Word runs with Visible false. The text is read while the document is open, and
                // the finally block runs after the return value has been taken.
                doc = msWordApp.Documents.Open(ref filename, ref Nothing, ref ReadOnly, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Visible, ref Nothing, ref Nothing, ref Nothing, ref Nothing);

                //从doc中读出文本
                return doc.Content.Text;
            }
            catch (Exception ex)
            {
                // The references are kept, so finally closes the document and quits Word.
                throw new Exception(ex.Message);
            }
            finally
            {

                //关闭doc
                if (null != doc)
                {
                    doc.Close(ref SaveWithDocument, ref Nothing, ref Nothing);
                }
                //关闭msword
                if (null != msWordApp)
                {
                    // Marking the Normal template as saved and quitting with SaveWithDocument
                    // false lets Word close without a save prompt. The document itself was already
                    // closed unsaved.
                    msWordApp.NormalTemplate.Saved = true;
                    msWordApp.Quit(ref SaveWithDocument, ref Nothing, ref Nothing);
                }
                
            }
        }

        /// <summary>
        /// 解析txt文件的内容，以字符串的形式返回
        /// </summary>
        /// <param name="filePath">文件完整路径，包含文件名</param>
        /// <returns>Txt文件字段内容</returns>
        public static string Txt2Text(string filePath)
        {
            // GB2312 is the default here, and HtmlSearchResult reads its templates through this
            // overload.
            return  Txt2Text(filePath, Encoding.GetEncoding("GB2312"));
        }

        /// <summary>
        /// 读取TXT文件的内容，返回一个字符串
        /// </summary>
        /// <param name="filePath">文件的完整路径</param>
        /// <param name="code">编码格式</param>
        /// <returns>返回一个字符串</returns>
        public static string Txt2Text(string filePath,Encoding code)
        {
            string context = "";
            // A missing file returns an empty string, and so does any read error, whose message
            // goes to the console. A null encoding falls back to GB2312.
            if (!File.Exists(filePath)) return string.Empty;
            if (null == code)
            {
                code = Encoding.GetEncoding("GB2312");
            }
            StreamReader sr = null;
            try
            {
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs, code);
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                context = "";
                // Lines are rejoined with \n and each line, the last included, gets a trailing \n,
                // so "a\r\nb" reads as "a\nb\n" and an empty file gives "".
                string line = sr.ReadLine();
                while (line != null)
                {
                    context = context + line + "\n";
                    line = sr.ReadLine();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return string.Empty;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            return context;
        }

        /// <summary>
        /// 解析HTML文件，返回文件的正文内容。内部使用Txt2Text方法
        /// </summary>
        /// <param name="filePath">HTML文件的全路径名称</param>
        /// <param name="code">文件编码格式</param>
        /// <returns>返回解析的正文内容</returns>
        public static string HTML2Text(string filePath,Encoding code)
        {
            string input = Txt2Text(filePath, code);
            // A missing file gives an empty string, which passes through the stripping unchanged.
            return HTMLString2Text(input);
        }

        /// <summary>
        /// 解析HTML字段，返回文件的正文内容
        /// </summary>
        /// <param name="html">输入的HTML结构的字符串</param>
        /// <returns>返回解析的正文内容</returns>
        public static string HTMLString2Text(string html)
        {
            // The patterns run in order, each paired with the replacement at the same index in
            // strReplace, so both arrays must keep the same length and order. Script, style and
            // <%= %> blocks are removed before the general tag pattern so their inner text goes
            // too. &nbsp; becomes a space, the other named entities become their Latin-1
            // characters, and remaining numeric entities are dropped.
            string[] aryReg ={
            //去除<%=    %>
            @"<%=[\w\W]*?%>",
            //去除   <script></script> 标记
			@"<script[\w\W]*?</script>",
            //去除<style   </style>>样式支出 
			@"<style[\w\W]*?</style>",
            //去除HTML标记   <[^>]+>
			@"<[/]?[\w\W]*?>",
            //去除空行
			@"([\r\n])[\s]+",
            //替换
			@"&(nbsp|#160);",
			@"&(iexcl|#161);",
			@"&(cent|#162);",
			@"&(pound|#163);",
			@"&(copy|#169);",
			@"&#(\d+);",
			@"-->",
			@"<!--.*\n"
            };

            string[] strReplace ={ "",
                                     "",
                                     "",
                                     "",
                                     "",
                                     " ",
                                     "\xa1",//chr(161),
                                     "\xa2",//chr(162),
                                     "\xa3",//chr(163),
                                     "\xa9",//chr(169),
                                     "",
                                     "\r\n",
                                     "" };
            // Matching ignores case, so <SCRIPT> is removed like <script>. If any pattern throws,
            // the original html is returned with nothing stripped.
            string strOutput = html;
            try
            {
                for (int i = 0; i < aryReg.Length; i++)
                {
                    Regex regex = new Regex(aryReg[i], RegexOptions.IgnoreCase);
                    strOutput = regex.Replace(strOutput, strReplace[i]);
                }

            }
            catch (Exception)
            {
                return html;
            }
            // CRLF pairs and tabs are removed last, including the \r\n put in for -->. A lone \n
            // followed by text survives.
            strOutput = strOutput.Replace("\r\n", "");
            strOutput = strOutput.Replace("\t", "");
            return strOutput;
        }

        /// <summary>
        /// 获取文件的编码
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static Encoding GetFileCode(string filePath)
        {
            //读文件的源代码编码是GB2312
            Encoding code = Encoding.GetEncoding("GB2312");
            // Opened for reading before the try, so a missing or locked file throws to the caller
            // instead of falling back to GB2312.
            BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read));
            try
            {
                //定位文件流从开头开始
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                // A file whose bytes are all valid UTF-8, with or without the EF BB BF mark, is
                // UTF-8; GB2312 text is not valid UTF-8 and keeps GB2312.
                new UTF8Encoding(false, true).GetString(br.ReadBytes((int)br.BaseStream.Length));
                // An empty file decodes without error and is reported as UTF-8.
                code = Encoding.UTF8;
            }
            catch
            {
                //文件异常、防止空指针异常处理
            }
            finally
            {
                br.Close();
                br = null;
            }
            return code;
        }
        #endregion
    }
}
