/*
 * Turns a list of search hits into a set of static, paged HTML files on disk. The constructor
 * reads two templates, one for the whole page and one for each hit's table block, and fixes the
 * output folder once. CreateStaticFiles empties that folder and fills one table block per hit with
 * the highlighted title and summary. It then puts pageSize blocks into the page template together
 * with a pager from CreateLinkButton and writes each page through WriteHtmlFile. Afterwards Url
 * gives the file name of the first page. Templates are plain text whose #-prefixed placeholders
 * are filled by ordinal string replacement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using LawSearchSystem.Core.Index;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 将搜索结果生成静态HTML分页文件。
    /// </summary>
    public class HtmlSearchResult
    {

        #region 模版状态区
        /// <summary>
        /// 标题区的HTML模版
        /// </summary>
        private readonly string HTML_TEMPLATE_PATH;

        /// <summary>
        /// 正文区的HTML模版
        /// </summary>
        private readonly string TABLE_TEMPLATE_PATH;

        /// <summary>
        /// 生成静态文件所在的物理路径
        /// </summary>
        private readonly string OUTPUT_PATH;

        /// <summary>
        /// table模版
        /// </summary>
        private readonly string TABLE_TEMPLATE;

        /// <summary>
        /// html 页面模版，将搜索结果嵌入到该模版中
        /// </summary>
        private readonly string HTML_TEMPLATE;

        /// <summary>
        /// 日志分页条的字符串内容。
        /// </summary>
        private StringBuilder buttonLink;
        #endregion

        #region 需要用到的字符串常量
        //html 模板参数
        /// <summary>
        /// 主内容区 html 参数字符串
        /// </summary>
        private const string MAIN_BODY = "#body";


        /// <summary>
        /// 主标题区 html 参数字符串
        /// </summary>
        private const string MAIN_TITLE = "#title";

        /// <summary>
        /// 主分页按钮区 html 参数字符串
        /// </summary>
        private const string MAIN_BUTTON = "#button";

        /// <summary>
        /// 文章标题区 html 参数字符串
        /// </summary>
        private const string DOC_TITLE = "#doc_title";


        /// <summary>
        /// 文档时间区 html 参数字符串
        /// </summary>
        private const string DOC_TIME = "#doc_time";

        /// <summary>
        /// 文档链接区 html 参数字符串
        /// </summary>
        private const string DOC_AHREF = "#doc_href";

        /// <summary>
        /// 文档内容区 html 参数字符串
        /// </summary>
        private const string DOC_CONTENT = "#doc_content";

        /// <summary>
        /// 分页按钮集参数
        /// </summary>
        private const string PAGE_COUNT = "#pageCount";

        /// <summary>
        /// 分页按钮集参数
        /// </summary>
        private const string PAGE_TEXT = "#pageText";

        /// <summary>
        /// 关键字区
        /// </summary>
        private const string KEY_WORDS = "#key_word";
        /// <summary>
        /// 关键字显示区
        /// </summary>
        private const string HIGHT_LIGHT = "<span class=\"adKeyword\">#key_word</span>";

        /// <summary>
        /// 当前页前后显示的页码按钮数
        /// </summary>
        private const int TOP_BUTTON_COUNT_MAX = 5;

        #endregion

        #region 构造函数
        /// <summary>
        /// Every path is built by plain concatenation of Application.StartupPath and a configured
        /// value, so each configured value must begin with its own separator. Both templates are
        /// read here in GB2312 and kept for the life of the object, so a template edited on disk
        /// takes effect only in a new instance. A missing template file gives an empty string.
        /// </summary>
        public HtmlSearchResult()
        {
            //初始化成员变量
            this.HTML_TEMPLATE_PATH = Application.StartupPath + ConfigManager.GetHtmlTemplatePath();
            this.TABLE_TEMPLATE_PATH = Application.StartupPath + ConfigManager.GetTableTemplatePath();
            // OUTPUT_PATH is both the folder that CreateStaticFiles empties and the base of every
            // pager link, so pager hrefs are absolute file-system paths.
            this.OUTPUT_PATH = Application.StartupPath + ConfigManager.GetStaticHtmlPath();
            this.TABLE_TEMPLATE = TextHelper.Txt2Text(this.TABLE_TEMPLATE_PATH);
            this.HTML_TEMPLATE = TextHelper.Txt2Text(this.HTML_TEMPLATE_PATH);
        }
        #endregion


        #region private 成员

        /// <summary>
        /// 静态模板页面生成
        /// </summary>
        /// <param name="fileList"></param>
        /// <param name="pageSize"></param>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public bool CreateStaticFiles(List<FileData> fileList, int pageSize, string[] keyWords)
        {
            //先删除原有的搜索内容；
            DeleteFiles(OUTPUT_PATH, true);
            // Writes one GB2312 HTML file per page into OUTPUT_PATH and sets Url to the first
            // page. All files and subfolders in OUTPUT_PATH have already been cleared above.
            // Returns false only for the "not found" case. The keywords go into a copy of the
            // prefix, so each call names its pages afresh.
            string filePrifix = this.filePrifix;
            // keysEtend holds the raw keywords joined by commas. Unlike the page prefix it is not
            // cleaned for file names, and it goes only into each hit's #doc_href value.
            string keysEtend = "";
            int pageCount = 0;
            int count = 0;
            int fileCount = 1;
            StringBuilder strBHtmlTables = new StringBuilder(string.Empty);
            StringBuilder tableContent = null;
            StringBuilder htmlContent = null;
            string linkButton = string.Empty;
            // A null or empty list, or a pageSize of zero or less, yields one placeholder page and
            // false, even when the list itself has hits. Keywords are not appended in this branch,
            // so that page is always named 搜索_1.html.
            if (null == fileList || 0 == fileList.Count || pageSize <= 0)
            {
                //判断如果搜索结果无任何结果的时候，生成一个静态的内容；
                fileCount = 1;
                tableContent = new StringBuilder(TABLE_TEMPLATE);
                tableContent.Replace(DOC_TITLE, "搜索结束，未搜索到您要的信息。");
                tableContent.Replace(DOC_CONTENT, "");
                tableContent.Replace(DOC_AHREF, "#");
                strBHtmlTables.Append(tableContent);
                htmlContent = new StringBuilder(HTML_TEMPLATE);
                htmlContent.Replace(MAIN_BODY, strBHtmlTables.ToString());
                htmlContent.Replace(MAIN_BUTTON, "");
                //抽象化静态化处理
                WriteHtmlFile(htmlContent.ToString(), filePrifix + fileCount.ToString() + ".html");
                _url = filePrifix + fileCount.ToString() + ".html";
                return false;
            }
            else
            {
                //创建静态内容
                //计算总页数
                pageCount = fileList.Count / pageSize;
                // This is ceiling division: 23 hits at pageSize 10 give 23 / 10 = 2, plus one for
                // the remainder of 3, so 3 pages, while 20 hits give exactly 2. The count must be
                // known before any page is written, because every pager links to the last page.
                if (fileList.Count % pageSize > 0)
                {
                    pageCount++;
                }

                // Keywords are joined with commas and no trailing comma. {"合同","违约"} appends
                // "合同,违约" to filePrifix, so the pages are named "搜索_合同,违约1.html",
                // "搜索_合同,违约2.html", and so on. In the page names a character that a file
                // name cannot hold, a path separator among them, becomes "_", so every page stays
                // in OUTPUT_PATH.
                for (int wordCount = 0; keyWords != null && wordCount < keyWords.Length; wordCount++)
                {
                    string fileWord = string.Join("_", keyWords[wordCount].Split(Path.GetInvalidFileNameChars())).Replace('\\', '_');
                    if (wordCount + 1 != keyWords.Length)
                    {
                        filePrifix += fileWord + ",";
                        keysEtend += keyWords[wordCount] + ",";

                    }
                    else
                    {
                        filePrifix += fileWord;
                        keysEtend += keyWords[wordCount];
                    }
                }

                count = 0;

                // Pages are flushed lazily. When the hit about to be added starts a new page
                // (count 10, 20, … at pageSize 10), the blocks collected so far are written as
                // page fileCount and the buffer is reset. The last page is therefore never written
                // inside the loop.
                foreach (FileData file in fileList)
                {
                    //如果count等于0，表示本页的最后一个条目，需要将内容写到文件
                    if (count > 0 && 0 == count % pageSize)
                    {
                        //生成html
                        htmlContent = new StringBuilder(HTML_TEMPLATE);
                        htmlContent.Replace(MAIN_BODY, strBHtmlTables.ToString());
                        linkButton = CreateLinkButton(fileCount, pageCount, filePrifix);
                        htmlContent.Replace(MAIN_BUTTON, linkButton);
                        if (1 == fileCount)
                        {
                            _url = filePrifix + fileCount.ToString() + ".html";
                        }
                        //写文件操作
                        WriteHtmlFile(htmlContent.ToString(), filePrifix + fileCount.ToString() + ".html");
                        //重新初始化对应项
                        strBHtmlTables = new StringBuilder(string.Empty);
                        fileCount++;
                    }
                    //开始循环处理
                    tableContent = new StringBuilder(TABLE_TEMPLATE);
                    // Content is rewritten in place on the caller's FileData objects, formatted
                    // first and then highlighted. The list comes back changed, and a second run
                    // over the same list would format and highlight it again.
                    file.Content = HtmlHelp.FormatToHTML(file.Content);
                    file.Content = KeyWordHighLight(new StringBuilder(file.Content), keyWords);
                    // The link value is the hit's ID followed by the raw keywords: ID 42 with
                    // {"合同","违约"} gives "42,合同,违约", and with no keywords it is "42,".
                    tableContent.Replace(DOC_AHREF, file.ID.ToString() + "," + keysEtend);
                    //对接下来的内容进行关键字查找
                    tableContent.Replace(DOC_CONTENT, KeyWordHighLight(new StringBuilder(file.Summary), keyWords));
                    tableContent.Replace(DOC_TITLE, KeyWordHighLight(new StringBuilder(file.Title), keyWords));
                    strBHtmlTables.Append(tableContent);
                    count++;
                }

                // After the loop the buffer holds the last 1 to pageSize blocks. With 23 hits and
                // pageSize 10, pages 1 and 2 were flushed at counts 10 and 20, fileCount is 3, and
                // hits 21–23 become page 3.
                if (fileCount <= pageCount)
                {
                    //生成html
                    htmlContent = new StringBuilder(HTML_TEMPLATE);
                    htmlContent.Replace(MAIN_BODY, strBHtmlTables.ToString());
                    linkButton = CreateLinkButton(fileCount, pageCount, filePrifix);
                    htmlContent.Replace(MAIN_BUTTON, linkButton);
                    //写文件操作
                    WriteHtmlFile(htmlContent.ToString(), filePrifix + fileCount.ToString() + ".html");
                }

                // This also covers a one-page result, where nothing is flushed inside the loop.
                // _url holds the bare file name without OUTPUT_PATH.
                if (fileCount >= 1)
                {
                    _url = filePrifix + "1.html";
                }
                return true;
            }
        }



        //关键字高亮
        public static string KeyWordHighLight(StringBuilder htmlInput, string[] keys)
        {
            // Wraps every occurrence of each key in the adKeyword span, editing the passed
            // StringBuilder in place and returning its text. Keys are applied in array order with
            // case-sensitive ordinal matching, so "违约金" with key "违约" becomes <span
            // class="adKeyword">违约</span>金. A null or empty key array returns the text unchanged,
            // or "" for null input. A null or empty key inside the array makes
            // StringBuilder.Replace throw.
            if (null == keys || 0 == keys.Length)
            {
                if (null == htmlInput) { return string.Empty; }
                else return htmlInput.ToString();
            }
            else
            {
                StringBuilder showKeyWords = new StringBuilder(HIGHT_LIGHT);
                for (int i = 0; i < keys.Length;i++)
                {
                    // A fresh copy of the span template is needed for each key, because the
                    // previous Replace consumed its #key_word placeholder.
                    showKeyWords = new StringBuilder(HIGHT_LIGHT);
                    showKeyWords.Replace(KEY_WORDS, keys[i]);
                    htmlInput.Replace(keys[i], showKeyWords.ToString());
                }
                return htmlInput.ToString();
            }
        }

        /// <summary>
        /// 定义一个可以静态化文件的方式
        /// </summary>
        /// <param name="content">静态化之后的文件内容</param>
        /// <param name="htmlfilename">需要静态化的文件名</param>
        private void WriteHtmlFile(string content, string htmlfilename)
        {
            // Pages are written in GB2312, the same encoding Txt2Text uses to read the templates.
            // A null or empty name writes nothing and returns without error.
            Encoding code = Encoding.GetEncoding("gb2312");
            StreamWriter sw = null;
            if (string.IsNullOrEmpty(htmlfilename))
            {
                return;
            }
            // The 200-character limit counts the whole name, keywords and the .html ending
            // included, and a longer name is cut at that count.
            if (htmlfilename.Length > MAX_TITLE_LENGTH)
            {
                htmlfilename = htmlfilename.Substring(0, MAX_TITLE_LENGTH);
            }
            try
            {
                // append is false, so a page with the same name is overwritten. The path is joined
                // with a literal backslash.
                sw = new StreamWriter(OUTPUT_PATH + @"\" + htmlfilename, false, code);
                sw.Write(content);
                sw.Flush();
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception carrying only the message,
                // not the original exception type. The finally block still closes the writer.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (null != sw) { sw.Close(); }
            }
        }

        /// <summary>
        /// 删除某目录下的所有文件
        /// </summary>
        /// <param name="targetDir">制定删除的目录</param>
        /// <param name="delSubDir">是否删除子目录下的所有文件</param>
        private void DeleteFiles(string targetDir, bool delSubDir)
        {
            // Creating a missing folder here guarantees that the output folder exists before
            // WriteHtmlFile opens files in it.
            if (!Directory.Exists(targetDir)) { Directory.CreateDirectory(targetDir); }
            string dirName;
            string[] fileList = Directory.GetFiles(targetDir);
            for (int i = 0; i < fileList.Length; i++)
            {
                dirName = fileList[i];
                try
                {
                    // Resetting attributes to Normal clears read-only, which File.Delete would
                    // refuse. A file that still cannot be deleted is skipped silently and stays in
                    // place.
                    File.SetAttributes(dirName, FileAttributes.Normal);
                    File.Delete(dirName);
                }
                catch (Exception)
                {
                    //不能删除给的对应目录，无权处理；
                }
            }
            if (delSubDir)
            {
                DirectoryInfo di = new DirectoryInfo(targetDir);
                DirectoryInfo[] fileList2 = di.GetDirectories();
                for (int i = 0; i < fileList2.Length; i++)
                {
                    di = fileList2[i];
                    //删除该目录下的子目录和文件
                    DeleteFiles(di.FullName, true);
                    // Each subfolder is emptied recursively first, because DirectoryInfo.Delete()
                    // with no arguments removes only an empty folder. An exception from it is not
                    // caught here and propagates out of CreateStaticFiles.
                    di.Delete();
                }
            }
        }


        #endregion


        #region 对外接口
        /// <summary>
        /// Empty until CreateStaticFiles runs. After that it holds the file name of page 1 relative
        /// to OUTPUT_PATH, such as 搜索_合同,违约1.html, or 搜索_1.html for the no-result page.
        /// </summary>
        public string Url
        {
            get { return _url; }
        }
        private string _url = "";

        /// <summary>
        /// 获取分页条的HTML代码、不包含样式
        /// </summary>
        /// <param name="currentPage">当前页码</param>
        /// <param name="pageCount">总页码数</param>
        /// <param name="commonUrl">通用链接(只需要根目录下的文件名称)</param>
        /// <returns>分页字符串HTML表达</returns>
        public string CreateLinkButton(int currentPage, int pageCount, string commonUrl)
        {
            // Returns an empty string for a negative page or page count, a blank commonUrl, or a
            // current page past the last one. Each link points to OUTPUT_PATH, a backslash,
            // commonUrl, the page number and .html, matching the names CreateStaticFiles writes.
            // The current page is a bare <a>[n]</a> with no href.
            if (currentPage < 0 || pageCount < 0 || string.IsNullOrEmpty(commonUrl) || string.IsNullOrEmpty(commonUrl.Trim()) || currentPage > pageCount)
            {
                return string.Empty;
            }
            StringBuilder sp = new StringBuilder(string.Empty);
            StringBuilder sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
            // buttonLink is a class field used as scratch space and rebuilt for each button, so
            // after a call it holds only the last button built.
            buttonLink = new StringBuilder("<a#url>[#pageText]</a>");

            // With a single page the pager is just an unlinked [1], whatever currentPage is.
            if (1 == pageCount)
            {
                //如果是只有一页的情况,不管有多少数据，如果为单页，那么只有一个分页链接；
                buttonLink.Replace("#url", string.Empty);
                buttonLink.Replace(PAGE_TEXT, pageCount.ToString());
                sp.Append(buttonLink);
                return sp.ToString();
            }
            //当前日志链接与不是此链接差别是不会有href这个标签
            else if (1 == currentPage && pageCount >= 2)
            {
                //如果是当前页码=1的情况
                int topPage = 0;
                //显示当前页
                buttonLink.Replace("#url", string.Empty);
                buttonLink.Replace(PAGE_TEXT, currentPage.ToString());
                sp.Append(buttonLink);
                // 显示5个页面
                if (pageCount - currentPage > TOP_BUTTON_COUNT_MAX)
                {
                    // On the first page the numbered links run from 2 up to at most currentPage +
                    // 5. With 10 pages that is [1], links 2–6, 下一页 to 2 and 最后一页 to 10; with 4
                    // pages the links are 2–4.
                    topPage = currentPage + TOP_BUTTON_COUNT_MAX;
                }
                else
                {
                    topPage = pageCount;
                }
                for (int i = currentPage + 1; i <= topPage; i++)
                {
                    sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                    buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                    sC.Replace(PAGE_COUNT, i.ToString());
                    buttonLink.Replace(PAGE_TEXT, i.ToString());
                    buttonLink.Replace("#url", sC.ToString());
                    sp.Append(buttonLink);
                }
                //显示下一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, (currentPage + 1).ToString());
                buttonLink.Replace(PAGE_TEXT, "下一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                //显示最后一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, pageCount.ToString());
                buttonLink.Replace(PAGE_TEXT, "最后一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                return sp.ToString();
            }
            else if (currentPage == pageCount)
            {
                //如果是当前页码合起始页码相等
                //显示首页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                // On the last page come 第一页 and 上一页, then every earlier page number with no cap of
                // five, then the unlinked current number. With 3 pages that is 第一页→1, 上一页→2, 1, 2,
                // [3].
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, "1");
                buttonLink.Replace(PAGE_TEXT, "第一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);

                //显示上一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, (currentPage - 1).ToString());
                buttonLink.Replace(PAGE_TEXT, "上一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                // 显示之前的所有页面
                for (int i = 1; i < pageCount; i++)
                {
                    sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                    buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                    sC.Replace(PAGE_COUNT, i.ToString());
                    buttonLink.Replace(PAGE_TEXT, i.ToString());
                    buttonLink.Replace("#url", sC.ToString());
                    sp.Append(buttonLink);
                }
                //显示当前页  
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                buttonLink.Replace("#url", string.Empty);
                buttonLink.Replace(PAGE_TEXT, pageCount.ToString());
                sp.Append(buttonLink);
                return sp.ToString();
            }
            else if (currentPage < pageCount)
            {
                // A middle page shows up to five numbers on each side. At page 8 of 20, startPage
                // is 3, so links 3–7, an unlinked [8], links 9–13, then 下一页 to 9 and 最后一页 to 20.
                // At page 3 of 4 the neighbours are 1–2 and 4.
                int startPage;
                //如果是当前页码在首页码和终点页码之间
                int topPage = 0;
                //显示首页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, "1");
                buttonLink.Replace(PAGE_TEXT, "第一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                //显示上一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, (currentPage - 1).ToString());
                buttonLink.Replace(PAGE_TEXT, "上一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                // 显示5个页面
                if (currentPage > TOP_BUTTON_COUNT_MAX)
                {
                    startPage = currentPage - TOP_BUTTON_COUNT_MAX;
                }
                else
                {
                    startPage = 1;
                }
                for (int i = startPage; i < currentPage; i++)
                {
                    sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                    buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                    sC.Replace(PAGE_COUNT, i.ToString());
                    buttonLink.Replace(PAGE_TEXT, i.ToString());
                    buttonLink.Replace("#url", sC.ToString());
                    sp.Append(buttonLink);
                }
                //显示当前页    
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                buttonLink.Replace("#url", string.Empty);
                buttonLink.Replace(PAGE_TEXT, currentPage.ToString());
                sp.Append(buttonLink);
                //显示之后的页面

                if (pageCount - currentPage > TOP_BUTTON_COUNT_MAX)
                {
                    topPage = currentPage + TOP_BUTTON_COUNT_MAX;
                }
                else
                {
                    topPage = pageCount;
                }

                for (int i = currentPage + 1; i <= topPage; i++)
                {
                    sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                    buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                    sC.Replace(PAGE_COUNT, i.ToString());
                    buttonLink.Replace(PAGE_TEXT, i.ToString());
                    buttonLink.Replace("#url", sC.ToString());
                    sp.Append(buttonLink);
                }
                //显示下一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, (currentPage + 1).ToString());
                buttonLink.Replace(PAGE_TEXT, "下一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);
                //显示最后一页
                sC = new StringBuilder(" href=\"" + OUTPUT_PATH + @"\" + commonUrl + "#pageCount.html\"");
                buttonLink = new StringBuilder("<a#url>[#pageText]</a>");
                sC.Replace(PAGE_COUNT, pageCount.ToString());
                buttonLink.Replace(PAGE_TEXT, "最后一页");
                buttonLink.Replace("#url", sC.ToString());
                sp.Append(buttonLink);

                return sp.ToString();
            }

            return string.Empty;
        }


        #endregion

        /// <summary>
        /// WriteHtmlFile cuts longer file names to this length.
        /// </summary>
        private const int MAX_TITLE_LENGTH = 200;
        /// <summary>
        /// Prefix of every generated page name; CreateStaticFiles appends the keywords to a copy
        /// of it.
        /// </summary>
        private readonly string filePrifix = "搜索_";
    }
}
