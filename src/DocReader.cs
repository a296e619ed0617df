/*
 * Drives a hidden Word instance to read a document: openFile loads a file into doc, after which
 * readPar, readContent, getParCount, replaceChar and the SaveAs methods work on it, and closeFile
 * or quit release it. Word is started when a DocReader is built, so each instance owns its own
 * Word application. Most methods swallow exceptions. A failed open leaves doc unchanged, after
 * which the read methods return null, while getParCount and the SaveAs methods let errors through
 * to the caller.
 */
using System;
using Microsoft.Office.Interop.Word;
namespace LawSearchSystem.Core
{
    public class DocReader
    {
        /// <summary>
        /// Created together with the object, before any file is opened; quit is the only method
        /// here that calls Quit on it.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application app = new Microsoft.Office.Interop.Word.ApplicationClass();
        private Microsoft.Office.Interop.Word.Document doc = null;

        /// <summary>
        /// 打开文档
        /// </summary>
        /// <param name="fileName">文档完整文件名</param>
        public void openFile(object fileName)
        {
            try
            {
                // Missing.Value fills each optional COM argument, so Word applies its own defaults
                // to everything but the file name.
                object NullObj = System.Reflection.Missing.Value;
                app.Visible = false;
                doc = app.Documents.Open(ref fileName, ref NullObj, ref NullObj, ref NullObj, ref NullObj,
                                           ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj,
                                           ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj,
                                           ref NullObj);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 读取文档段落
        /// </summary>
        /// <returns>成功：返回段落数的字符串；失败：返回null</returns>
        public string readPar(int i)
        {
            try
            {
                // Word numbers paragraphs from 1, so i runs from 1 to getParCount(). An index
                // outside that range, or no open document, throws and yields null. Trim strips the
                // trailing paragraph mark and surrounding spaces.
                return doc.Paragraphs[i].Range.Text.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 读取整片文档
        /// </summary>
        /// <returns>成功：返回文档的字符串；失败：返回null</returns>
        public string readContent()
        {
            try
            {
                // Unlike readPar, the text is not trimmed, so the paragraph marks between
                // paragraphs stay in it.
                return doc.Content.Text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        ///<summary>
        ///取得文档段落数总和
        ///</summary>
        public int getParCount()
        {
            // Not guarded by try, so calling it with no document open throws instead of returning
            // a value.
            return doc.Paragraphs.Count;
        }
        
        /// <summary>
        /// 关闭文档
        /// </summary>
        public void closeFile()
        {
            try
            {
                object NullObj = System.Reflection.Missing.Value;
                // Acts on Word's active document and discards unsaved changes, since the hidden
                // Word could not show a prompt. doc is cleared, so quit does not close it again.
                object SaveObj = WdSaveOptions.wdDoNotSaveChanges;
                ((_Document)app.ActiveDocument).Close(ref SaveObj, ref NullObj, ref NullObj);
                doc = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 退出Word程序
        /// </summary>
        public void quit()
        {
            try
            {
                object NullObj = System.Reflection.Missing.Value;
                object IsSave = false;
                if (doc != null)
                {
                    // Closes without saving a document that is still open because closeFile was
                    // not called.
                    doc.Close(ref IsSave, ref NullObj, ref NullObj);
                }
                if (app != null)
                {
                    // Marking the Normal template as saved keeps Quit from saving it or prompting
                    // about it.
                    app.NormalTemplate.Saved = true;
                    app.Quit(ref IsSave, ref NullObj, ref NullObj);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 替换特殊字符
        /// </summary>
        public void replaceChar()
        {
            try
            {
                object RepObj = WdReplace.wdReplaceAll;
                object NullObj = System.Reflection.Missing.Value;

                app.Selection.Find.ClearFormatting();
                // ^l is Word's code for a manual line break and ^p for a paragraph mark. Replacing
                // all of them makes each line split by a manual break its own paragraph for
                // readPar and getParCount. It works through app.Selection, so it acts on Word's
                // active document rather than on doc by name.
                app.Selection.Find.Text = "^l";//我们查找的字符
                app.Selection.Find.Replacement.ClearFormatting();
                app.Selection.Find.Replacement.Text = "^p";//用来替换的字符        
                app.Selection.Find.Execute(ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj, ref RepObj, ref NullObj, ref NullObj, ref NullObj, ref NullObj);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 转换为Html文件
        /// </summary>
        /// <param name="strFileName">转换后的文档完整文件名</param>
        public void SaveAsHtml(string strFileName)
        {
            // There is no try here, so a missing document or a failed save throws to the caller.
            object missing = System.Reflection.Missing.Value;
            object fileName = strFileName;
            object fileFormat = WdSaveFormat.wdFormatHTML;
            doc.SaveAs(ref fileName, ref fileFormat, ref missing, ref missing,
            ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
            ref missing, ref missing, ref missing, ref missing, ref missing,
            ref missing);
        }

        /// <summary>
        /// 将文档另存为Mhtml文件
        /// </summary>
        /// <param name="strFileName"></param>
        public void SaveAsMhtml(string strFileName)
        {
            object missing = System.Reflection.Missing.Value;
            object fileName = strFileName;
            // The web archive format writes a single MHTML file instead of the HTML page that
            // SaveAsHtml produces.
            object fileFormat = WdSaveFormat.wdFormatWebArchive;
            doc.SaveAs(ref fileName, ref fileFormat, ref missing, ref missing,
            ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
            ref missing, ref missing, ref missing, ref missing, ref missing,
            ref missing);
        }
    }
}
