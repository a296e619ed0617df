/*
 * Runs each job of the library end to end, as a calling program would, from importing and indexing
 * documents through searching, tree editing, XML files, logs and small helpers. Documents and
 * indexes come from the Sample helper, so tests that read its folders depend on what Import and
 * Indexed write there. The log and input tests start a local FileServer on port 18231 and stop it
 * in finally, so the port is free for the next test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LawSearchSystem.Core;
using LawSearchSystem.Core.Extract;
using LawSearchSystem.Core.Index;
using Xunit;

/// <summary>One test a job of the library, as a calling program joins it.</summary>
public class JobTests
{
    [Fact]
    public void Import_documents()
    {
        // The records are keyed by title, so ToDictionary throws if two imported documents share a
        // title.
        var byTitle = Sample.Import().ToDictionary(f => f.Title);

        Assert.Equal(new[] { "劳动合同", "合同法", "旧合同条例", "通知" }, byTitle.Keys.OrderBy(k => k));
        FileData law = byTitle["合同法"];
        // Converted documents land under HtmlDir by category and year as .html files: 合同法 of 2010
        // sits in the valid category.
        Assert.Equal(Sample.HtmlDir + "\\政策法规\\2010\\合同法.html", law.Path);
        Assert.Contains("违约责任", File.ReadAllText(law.Path, Sample.GB));
        // Year, State, Group and encoding are compared as one array, so a failure shows all four
        // together.
        Assert.Equal(new object[] { 2010, 1, 1, "gb2312" }, new object[] { law.Time.Year, law.State, law.Group, law.EnCode });
        FileData repealed = byTitle["旧合同条例"];
        // A document in the repealed category gets State 0.
        Assert.Equal(new[] { 2008, 0 }, new[] { repealed.Time.Year, repealed.State });
        Assert.Contains("书面形式", File.ReadAllText(byTitle["劳动合同"].Path, Sample.GB));
        // The .doc source also gets a .mhtml file beside it that holds its text.
        Assert.Contains("按期备案", File.ReadAllText(Sample.HtmlDir + "\\政策法规\\2012\\通知.mhtml", Sample.GB));
        // The spreadsheet cannot be converted; it is recorded in the failed list, and the import
        // still returns the other four.
        Assert.Contains(HtmlHelp.faildFileList, f => f.EndsWith("表格.xls"));
    }

    [Fact]
    public void Pack_and_read_back_the_data_file()
    {
        Sample.Import();
        string doc = Sample.HtmlDir + "\\政策法规\\2012\\通知.doc";
        string html = Sample.HtmlDir + "\\政策法规\\2010\\合同法.html";

        // Packing returns the records keyed by source path, each carrying its offset and length in
        // the data file.
        var packed = HtmlHelp.CreatHtmlData(new List<string> { doc, html }, new ProgressForm());

        FileData d = packed[doc], h = packed[html];
        // The first file starts at byte 1024 and the second follows with no gap: if 通知.doc took
        // 500 bytes, 合同法.html would begin at 1524.
        Assert.Equal(new long[] { 1024, d.BeginPos + d.Length }, new[] { d.BeginPos, h.BeginPos });
        // Extracting the packed .doc gives a temp file byte-for-byte equal to its .mhtml, so the
        // .mhtml is what was packed for it.
        string extracted = HtmlHelp.CreatTempHtml(d.BeginPos, d.ID.ToString(), d.Length, d.EnCode);
        Assert.Equal(File.ReadAllBytes(Sample.HtmlDir + "\\政策法规\\2012\\通知.mhtml"), File.ReadAllBytes(extracted));
        // ReadFromBinary returns the text with every line, the last included, ending in \n,
        // whatever line ends the file used.
        string text = string.Concat(File.ReadAllLines(html, Sample.GB).Select(l => l + "\n"));
        Assert.Equal(text, BinaryFileCopy.ReadFromBinary(h.BeginPos, 0, h.EnCode));
    }

    [Fact]
    public void Export_text()
    {
        string dir = Sample.Clean("export");

        // Text export writes the string unchanged, CRLF included.
        HtmlHelp.HtmlOutPutTxt("第一行\r\n第二行", dir + "\\a.txt");
        HtmlHelp.HtmlOutPutHtml("导出的正文", dir + "\\标题.html");
        HtmlHelp.HtmlOutPutWord("导出的正文", dir + "\\b.doc");

        Assert.Equal("第一行\r\n第二行", File.ReadAllText(dir + "\\a.txt"));
        string page = File.ReadAllText(dir + "\\标题.html", Sample.GB);
        // The page title is the file name without its extension.
        Assert.Contains("<title>标题</title>", page);
        Assert.Contains("导出的正文", page);
        // The Word export holds just the text, readable as GB2312.
        Assert.Equal("导出的正文", File.ReadAllText(dir + "\\b.doc", Sample.GB));
    }

    [Fact]
    public void Read_document_text()
    {
        string dir = Sample.Clean("read");
        string txt = Sample.Write(dir + "\\a.txt", "甲\r\n乙");
        string html = Sample.Write(dir + "\\b.html", "<html><body><p>正文</p>&nbsp;内容</body></html>");
        string doc = Sample.Write(dir + "\\c.doc", "第一段\r\n第二段");

        // Txt2Text ends every line with \n, the last one too.
        Assert.Equal("甲\n乙\n", TextHelper.Txt2Text(txt));
        // HTML2Text drops the tags, turns &nbsp; into a space and ends with \n.
        Assert.Equal("正文 内容\n", TextHelper.HTML2Text(html, Sample.GB));
        // Doc2Text gives each paragraph followed by \r, its paragraph mark.
        Assert.Equal("第一段\r第二段\r", TextHelper.Doc2Text(doc));
        var reader = new DocReader();
        reader.openFile(doc);
        Assert.Equal(2, reader.getParCount());
        // Paragraphs are numbered from 1, so paragraph 2 is the second line.
        Assert.Equal("第二段", reader.readPar(2));
        reader.quit();
        // With a null second argument GetFileData still fills in the type, the path and the text
        // content.
        FileData data = new FileDataHelper().GetFileData(txt, null);
        Assert.Equal(new object[] { FileType.TXT, txt, "甲\n乙\n" }, new object[] { data.Type, data.Path, data.Content });
    }

    [Fact]
    public void Build_and_keep_the_index()
    {
        IndexHelper ih = Sample.Indexed(out var list);
        Assert.True(ih.Exist());
        Assert.True(IndexHelper.Exist(Sample.IndexDir));
        FileData law = list.Single(f => f.Title == "合同法");
        // Searcher with a Guid finds a single record by ID, or null when none matches.
        Assert.Equal(law.Path, ih.Searcher(law.ID).Path);

        var again = new FileData { Path = law.Path, Title = law.Title, Time = law.Time, State = 1, EnCode = law.EnCode };
        // Appending a record with the path of an indexed document replaces the old entry: the old
        // ID disappears, the count stays at 4 and only the new ID matches 违约.
        ih.AppendIndex(new List<FileData> { again }, new ProgressForm());

        Assert.Null(ih.Searcher(law.ID));
        Assert.Equal(4, ih.SearchALL().Count);
        Assert.Equal(again.ID, Assert.Single(ih.Searcher(new[] { "违约" })).ID);
        // Delete by ID removes the entry, so the count drops from 4 to 3.
        ih.Delete(again.ID);
        Assert.Null(ih.Searcher(again.ID));
        Assert.Equal(3, ih.SearchALL().Count);
    }

    [Fact]
    public void Search()
    {
        IndexHelper ih = Sample.Indexed(out _);

        // This phrase matches the contract law alone.
        FileData law = Assert.Single(ih.Searcher(new[] { "违约责任" }));
        // With these arguments every document containing 合同 comes back, the newest year first.
        var all = ih.Searcher(new[] { "合同" }, "", "", 2);

        Assert.Equal("合同法", law.Title);
        Assert.Contains("应当承担违约责任", law.Summary);
        // The summary is a short excerpt around the match, under 40 characters, not the whole
        // text.
        Assert.True(law.Summary.Length < 40);
        Assert.Equal(new[] { 2012, 2012, 2010, 2008 }, all.Select(f => f.Time.Year));
    }

    [Fact]
    public void Result_pages()
    {
        // Three hits at two per page give two pages.
        var hits = new[] { "甲", "乙", "丙" }.Select(t => new FileData { Title = "合同" + t, Summary = "关于合同的摘要" }).ToList();
        var pages = new HtmlSearchResult();

        Assert.True(pages.CreateStaticFiles(hits, 2, new[] { "合同" }));

        // Url names the first page: the prefix 搜索_, then the key, then page number 1.
        Assert.Equal("搜索_合同1.html", pages.Url);
        string dir = Sample.Dir + ConfigManager.GetStaticHtmlPath();
        string first = File.ReadAllText(dir + "\\搜索_合同1.html", Sample.GB);
        string second = File.ReadAllText(dir + "\\搜索_合同2.html", Sample.GB);
        // The key is wrapped in a highlight span inside each title; 合同乙 is the second hit, so it
        // is on page 1.
        Assert.Contains("<span class=\"adKeyword\">合同</span>乙", first);
        // The first page links to the second.
        Assert.Contains("搜索_合同2.html", first);
        // The page holding two hits has two tables, and the page holding one has one.
        Assert.Equal(new[] { 2, 1 }, new[] { first, second }.Select(p => p.Split(new[] { "<table" }, StringSplitOptions.None).Length - 1));
        // The third hit's entry carries its ID followed by a comma and the key.
        Assert.Contains(hits[2].ID + ",合同", second);
        // No empty third page is written.
        Assert.False(File.Exists(dir + "\\搜索_合同3.html"));

        // A second search names its pages by its own keys; separators in a key stay out of the names.
        Assert.True(pages.CreateStaticFiles(hits, 2, new[] { "..\\违约/责任" }));
        // Backslash and slash become underscores while the dots stay, so ..\违约/责任 gives
        // 搜索_.._违约_责任1.html.
        Assert.Equal("搜索_.._违约_责任1.html", pages.Url);
        Assert.Contains("搜索_.._违约_责任2.html", File.ReadAllText(dir + "\\" + pages.Url, Sample.GB));
    }

    [Fact]
    public void Paging()
    {
        // 25 items at ten to a page make 3 pages of 10, 10 and 5.
        var items = Enumerable.Range(0, 25).Select(i => new FileData()).ToList();
        var pager = new Pager();
        List<FileData> shown = null;
        pager.PageChanged += page => shown = page;

        // InitDataSet raises PageChanged with the first page, so shown holds items 0 to 9.
        pager.InitDataSet(items);

        Assert.Equal(3, pager.PageCount);
        Assert.Equal(items.Take(10), shown);
    }

    [Fact]
    public void Document_tree()
    {
        var list = Sample.Import();

        // The root is titled 全部; below it come the categories, then the years, then the documents.
        TreeNode root = TreeHelp.InitTreeView(list, "default", 0, "全部", new ProgressForm());

        Assert.Equal(new[] { "失效废止文件", "政策法规" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        TreeNode year = Sample.Child(Sample.Child(root, "政策法规"), "2012");
        Assert.Equal(new[] { "劳动合同", "通知" }, year.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        FileData notice = list.Single(f => f.Title == "通知");
        TreeNode leaf = Sample.Child(year, "通知");
        // A leaf's Tag joins the document path and its ID with |$; later code recovers the ID by
        // splitting at $.
        Assert.Equal(notice.Path + "|$" + notice.ID, leaf.Tag);
        // The image key follows the source type, and 通知 came from a .doc.
        Assert.Equal("doc", leaf.ImageKey);
    }

    [Fact]
    public void Tree_to_XML_and_back()
    {
        // Only the holder's child nodes are written, so the file's top level is 政策法规 and the
        // holder itself does not come back.
        var holder = new TreeNode();
        TreeNode root = holder.Nodes.Add("政策法规");
        TreeNode year = root.Nodes.Add("2010");
        year.Nodes.Add(TreeHelp.CreatNode("合同法", "a.html|$1", "html"));
        // A title with < and & and a tag with & check that the XML round trip escapes them.
        year.Nodes.Add(TreeHelp.CreatNode("<劳动&合同>", "b&c.html|$2", "html"));
        string file = Sample.Clean("treexml") + "\\tree.xml";

        TreeHelp.TreeToXML(holder.Nodes, file);
        var view = new TreeView();
        TreeHelp.XMLToTree(file, view);

        TreeNode back = Assert.Single(view.Nodes.Cast<TreeNode>());
        Assert.Equal("政策法规", back.Text);
        TreeNode leaf = Sample.Child(Sample.Child(back, "2010"), "合同法");
        Assert.Equal("a.html|$1", leaf.Tag);
        Assert.Equal("b&c.html|$2", Sample.Child(Sample.Child(back, "2010"), "<劳动&合同>").Tag);
    }

    [Fact]
    public void Move_and_delete_documents()
    {
        IndexHelper ih = Sample.Indexed(out var list);
        TreeNode root = TreeHelp.InitTreeView(list, "default", 0, "全部", new ProgressForm());
        TreeNode valid = Sample.Child(root, "政策法规");
        TreeNode law = Sample.Child(Sample.Child(valid, "2010"), "合同法");
        Guid id = list.Single(f => f.Title == "合同法").ID;
        string target = Sample.HtmlDir + "\\政策法规\\2012\\合同法.html";

        var view = new TreeView();
        view.Nodes.Add(root);
        law.Remove();
        // MoveFile moves the file into the target year's folder and rewrites the index record's
        // path and year. It also updates the node's Tag, adds the node under the target and
        // selects it.
        FileHelp.MoveFile(view, law, Sample.Child(valid, "2012"));
        Assert.True(File.Exists(target));
        Assert.False(File.Exists(Sample.HtmlDir + "\\政策法规\\2010\\合同法.html"));
        FileData moved = ih.Searcher(id);
        Assert.Equal(new object[] { target, 2012 }, new object[] { moved.Path, moved.Time.Year });
        Assert.Equal(target + "|$" + id, law.Tag);
        Assert.Same(law, view.SelectedNode);
        Assert.Contains(law, Sample.Child(valid, "2012").Nodes.Cast<TreeNode>());
        // The moved record keeps its ID and text, so it still matches 违约.
        Assert.Equal(id, Assert.Single(ih.Searcher(new[] { "违约" })).ID);

        // A repealed document among valid ones, then into a folder that holds no document, then a
        // whole year folder into the other category, each cut first as the program does.
        TreeNode repealed = Sample.Child(Sample.Child(root, "失效废止文件"), "2008").Nodes[0];
        // Reads a node's index record using the ID after the $ in its Tag.
        Func<TreeNode, FileData> record = node => ih.Searcher(new Guid(node.Tag.ToString().Split('$')[1]));
        repealed.Remove();
        FileHelp.MoveFile(view, repealed, Sample.Child(valid, "2012"));
        // Moving into the valid category sets State 1 and takes the target's year.
        Assert.Equal(new[] { 1, 2012 }, new[] { record(repealed).State, record(repealed).Time.Year });
        repealed.Remove();
        FileHelp.MoveFile(view, repealed, Sample.Child(valid, "2010"));
        Assert.Equal(Sample.HtmlDir + "\\政策法规\\2010\\旧合同条例.html", record(repealed).Path);
        TreeNode year = Sample.Child(valid, "2012");
        year.Remove();
        // Moving a year node moves every document below it into 失效废止文件\2012, both on disk and in
        // the index.
        FileHelp.MoveFile(view, year, Sample.Child(root, "失效废止文件"));
        string moved2012 = Sample.HtmlDir + "\\失效废止文件\\2012\\";
        Assert.Equal(new[] { "劳动合同.html", "合同法.html", "通知.doc" }.Select(f => moved2012 + f),
            year.Nodes.Cast<TreeNode>().Select(n => record(n).Path).OrderBy(p => p));
        Assert.All(year.Nodes.Cast<TreeNode>(), n => Assert.True(File.Exists(record(n).Path)));

        // DelSingleFile on the moved node removes the file at its new path and the index entry.
        Assert.True(FileHelp.DelSingleFile(law));
        Assert.False(File.Exists(moved2012 + "合同法.html"));
        Assert.Null(ih.Searcher(id));
    }

    [Fact]
    public void Viewing_history()
    {
        var history = new HistoryHelp(Sample.Clean("history") + "\\history.xml");
        Guid first = Guid.NewGuid(), second = Guid.NewGuid();

        history.UpdateViewTime(first);
        history.UpdateViewTime(second);
        // Viewing an ID again adds no second entry and moves that ID to the end, so the list runs
        // from the least recently viewed.
        history.UpdateViewTime(first);

        Assert.Equal(new[] { second, first }, history.GetHistoryList().Select(h => h.ID));
        Assert.Equal(2, history.Length);
    }

    [Fact]
    public void Bookmarks()
    {
        string file = Sample.Dir + "\\Data\\xml\\bookMark.xml";
        // The file holds two bookmarks to b.html, one of them nested in the 旧 subfolder.
        File.WriteAllText(file, "<rootNode><subNode><nodeName>收藏</nodeName><nodeTag></nodeTag>"
            + "<subNode><nodeName>甲</nodeName><nodeTag>a.html</nodeTag></subNode>"
            + "<subNode><nodeName>乙</nodeName><nodeTag>b.html</nodeTag></subNode>"
            + "<subNode><nodeName>旧</nodeName><nodeTag></nodeTag><subNode><nodeName>乙</nodeName><nodeTag>b.html</nodeTag></subNode></subNode>"
            + "</subNode></rootNode>");

        Assert.True(BookMarkHelp.IsFileExit());
        // Every a.html tag becomes c.html.
        BookMarkHelp.EditPathInit("a.html", "c.html");
        // Every node tagged b.html is removed, nested ones too, but the 旧 folder that held one
        // stays.
        BookMarkHelp.DelBookMarkInit("b.html");

        Assert.Equal("<rootNode><subNode><nodeName>收藏</nodeName><nodeTag></nodeTag>"
            + "<subNode><nodeName>甲</nodeName><nodeTag>c.html</nodeTag></subNode>"
            + "<subNode><nodeName>旧</nodeName><nodeTag></nodeTag></subNode></subNode></rootNode>",
            File.ReadAllText(file).Replace("\r", "").Replace("\n", "").Replace(" ", ""));
    }

    [Fact]
    public void Annotations()
    {
        string file = Sample.Dir + "\\Data\\xml\\annotation.xml";
        File.WriteAllText(file, "<rootNode />");

        AnnotationHelp.AddAnnotation("a.html", "旧的批注", file);
        AnnotationHelp.AddAnnotation("b.html", "另一条", file);
        // Writing to a path that already has an annotation replaces its text.
        AnnotationHelp.WriteAnnotation("a.html", "新的批注", file);
        // EditPath moves the annotation to the new path, so c.html reads it and a.html no longer
        // exists.
        AnnotationHelp.EditPath("a.html", "c.html");
        AnnotationHelp.DelAnnotation("b.html");

        Assert.Equal("新的批注", XmlHelp.ReadXml("c.html", file));
        // A path with no annotation reads as an empty string.
        Assert.Equal("", XmlHelp.ReadXml("b.html", file));
        Assert.False(XmlHelp.IsExitNode("a.html", file, 0));
    }

    [Fact]
    public void XML_files_and_settings()
    {
        string file = Sample.Clean("xml") + "\\path.xml";

        Assert.True(XmlHelp.CreatXml(file));
        XmlHelp.AddXmlNode("key", "value", file);
        // WriteXml with a value overwrites the one AddXmlNode stored.
        XmlHelp.WriteXml("key", "changed", file);

        Assert.Equal("changed", XmlHelp.ReadXml("key", file));
        // With 1 as its last argument, IsExitNode finds the node by its value, changed.
        Assert.True(XmlHelp.IsExitNode("changed", file, 1));
        Assert.True(XmlHelp.WriteXml("key", file));
        XmlHelp.AddXmlNode("other", "value", file);
        // DelXmlNode removes only the named node, so other keeps its value.
        XmlHelp.DelXmlNode("key", "changed", file);
        Assert.Equal(new[] { "", "value" }, new[] { XmlHelp.ReadXml("key", file), XmlHelp.ReadXml("other", file) });
        XmlHelp.DelAllNode(file);
        Assert.Equal("", XmlHelp.ReadXml("other", file));
        Assert.True(XmlHelp.ReNameXml(file, file + ".bak"));
        Assert.True(XmlHelp.DelXml(file + ".bak"));
        // Deleting a file that is already gone gives false.
        Assert.False(XmlHelp.DelXml(file + ".bak"));
        // A project name may not begin with a digit or a minus sign.
        Assert.Equal(new[] { true, false, false }, new[] { "name", "1name", "-name" }.Select(XmlHelp.ProjectnameOkCheck));

        ConfigManager.SaveAppConfig("SavedKey", "saved", "LawSearchSystem.Tests.exe.config");
        // The setting is written into the named config file in Sample.Dir as an add element.
        Assert.Contains("<add key=\"SavedKey\" value=\"saved\" />", File.ReadAllText(Sample.Dir + "\\LawSearchSystem.Tests.exe.config"));
        // Configured paths start with a backslash and are appended to the program folder.
        Assert.Equal(new[] { "\\Data\\index", "\\Data\\ICTCLAS\\", "\\Data\\xml\\history.xml" },
            new[] { ConfigManager.GetIndexDirectory(), ConfigManager.GetICTCLASDataPath(), ConfigManager.GetHistoryPath() });
    }

    [Fact]
    public void Versions()
    {
        // The test starts with no version list.
        File.Delete(Sample.Dir + "\\Data\\xml\\version.xml");
        string package = Sample.Write(Sample.Clean("version") + "\\v1.zip", "包");
        string md5 = VersionHelp.GetFileMd5(package);

        VersionHelp.CreatVersionXml("v1.zip", "1", md5);
        // A version 0 package with no MD5.
        VersionHelp.CreatVersionXml("v1-extra.zip", "0", "");

        // Only versions above the one given are listed: asking with 0 lists version 1, and asking
        // with 1 lists none.
        VersionData version = Assert.Single(VersionHelp.GetVersionList("0"));
        // url is the package name under \Data\xml.
        Assert.Equal(new[] { "1", "\\Data\\xml\\v1.zip", "v1.zip" }, new[] { version.ver, version.url, version.fileName });
        // The stored MD5 verifies the package.
        Assert.True(VersionHelp.CheckMd5(package, version.fileMd5));
        Assert.Empty(VersionHelp.GetVersionList("1"));
    }

    [Fact]
    public void Zip_and_unzip()
    {
        string dir = Sample.Clean("zip");
        Sample.Write(dir + "\\laws\\a.txt", "甲");
        Sample.Write(dir + "\\laws\\sub\\b.txt", "乙");

        // Forward slashes in the source path are accepted, and both archives unzip with the same
        // password.
        Assert.True(ZipClass.Zip(dir + "/laws", dir + "\\laws.zip", "secret"));
        Assert.True(ZipClass.Zip(dir + "/laws/a.txt", dir + "\\a.zip", "secret"));
        UnZipClass.UnZip(dir + "\\laws.zip", dir + "\\out", "secret");
        UnZipClass.UnZip(dir + "\\a.zip", dir + "\\single", "secret");

        // A folder archive keeps the folder name as its top entry, while a file archive holds just
        // the file.
        Assert.Equal("乙", File.ReadAllText(dir + "\\out\\laws\\sub\\b.txt", Sample.GB));
        Assert.Equal("甲", File.ReadAllText(dir + "\\out\\laws\\a.txt", Sample.GB));
        Assert.Equal("甲", File.ReadAllText(dir + "\\single\\a.txt", Sample.GB));
    }

    [Fact]
    public void Logs()
    {
        string logDir = Sample.Clean("log\\exception");
        Sample.Clean("log\\search");
        // Logs are named yyMMdd, so 000101 is an older day's finished log while today's files stay
        // local.
        string finished = Sample.Write(logDir + "\\000101.txt", "昨天的日志");
        string serverDir = Sample.Clean("server");
        var server = new LogServer.FileServer(18231, serverDir);
        server.Start();
        try
        {
            LogHelp.WriteLog("今天的错误");
            LogHelp.SearchLog("今天的搜索");
            // UploadLog sends each finished log to the server under exception, with a prefix
            // ending in $$$ before its file name, and moves the local copy into upLoad.
            LogHelp.UploadLog();

            string today = "\\" + DateTime.Now.ToString("yyMMdd") + ".txt";
            Assert.Contains("今天的错误", File.ReadAllText(logDir + today, Sample.GB));
            Assert.Contains("今天的搜索", File.ReadAllText(Sample.Dir + "\\log\\search" + today, Sample.GB));
            Assert.False(File.Exists(finished));
            Assert.True(File.Exists(logDir + "\\upLoad\\000101.txt"));
            string uploaded = Path.GetFileName(Assert.Single(Directory.GetFiles(serverDir + "/exception")));
            Assert.EndsWith("$$$000101.txt", uploaded);

            string down = Sample.Clean("download");
            // Download saves the URL's file into the folder under its own name.
            Assert.True(LogHelp.Download("http://127.0.0.1:18231/exception/" + uploaded, down));
            Assert.Contains("昨天的日志", File.ReadAllText(down + "\\" + uploaded, Sample.GB));
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Licence()
    {
        // None of the licence checks pass here, and the ID queries give empty strings, or unknow
        // for the board serial.
        Assert.False(RightHelp.IsFormalUser());
        Assert.False(RightHelp.CheckRegId());
        Assert.False(RightHelp.SaveInfo());
        Assert.False(RightHelp.LoginOutNet());
        Assert.False(RightHelp.BoundRegId(Sample.Dir + "\\Data\\html.dat"));
        Assert.Equal("", RightHelp.GetHardDiskID());
        Assert.Equal("", RightHelp.GetRegId());
        Assert.Equal(new[] { "", "unknow" }, new[] { RightHelp.GetCpuID(), RightHelp.GetBaseBoardSerialnumber() });
    }

    [Fact]
    public void Keywords()
    {
        string text = "我们应当遵守合同法。我们应当承担违约责任。合同法规定我们的责任。";

        // GetMaxKey lists keywords, each with a bracketed number and a trailing space; GetMaxKey2
        // gives the same words without the numbers.
        Assert.Equal("合同法[1] 责任[1] 遵守[0] 承担[0] 违约[0] ", KeyWord.GetMaxKey(text));
        Assert.Equal("合同法 责任 遵守 承担 违约 ", KeyWord.GetMaxKey2(text));
        // Eleven copies of one sentence yield just two words, 遵守 and 合同.
        Assert.Equal("遵守 合同 ", KeyWord.GetMaxKey2(string.Concat(Enumerable.Repeat("我们应当遵守合同。", 11))));
    }

    [Fact]
    public void Province()
    {
        string file = Sample.Write(Sample.Clean("province") + "\\province.txt", "天津市\r\n北京市\r\n河北省\r\n");
        var provinces = new Province(file);

        // Leading spaces do not stop 北京市 from being found in the title.
        Assert.Equal("北京市", provinces.GetProvinceByTitle("  北京市合同条例"));
        // A title naming no listed province gives an empty string.
        Assert.Equal("", provinces.GetProvinceByTitle("合同法"));
    }

    [Fact]
    public void Input_checks()
    {
        var server = new LogServer.FileServer(18231, Sample.Clean("server"));
        server.Start();
        try
        {
            // IsConnectedInternet is true only while the server on 18231 runs; after Stop it gives
            // false.
            Assert.True(ValidateHelper.IsConnectedInternet());
            // A URL is valid when it answers 200: the root does, while a missing file gets 404.
            Assert.True(ValidateHelper.IsValidateURL("http://127.0.0.1:18231/"));
            Assert.False(ValidateHelper.IsValidateURL("http://127.0.0.1:18231/none.txt"));
        }
        finally
        {
            server.Stop();
        }
        Assert.False(ValidateHelper.IsConnectedInternet());
        // IsNumeric trims spaces and returns -1 for text that is not a whole number, empty text
        // included.
        Assert.Equal(new[] { 123, -1, -1 }, new[] { ValidateHelper.IsNumeric(" 123 "), ValidateHelper.IsNumeric("12a"), ValidateHelper.IsNumeric("") });
        // A Latin letter among Chinese characters makes the answer true.
        Assert.Equal(new[] { true, false }, new[] { ValidateHelper.IsEnlishWord("合同a"), ValidateHelper.IsEnlishWord("合同") });
        // The full-width ！ counts as special, while digits do not.
        Assert.Equal(new[] { true, false }, new[] { ValidateHelper.HasSpecialCharacter("合同！"), ValidateHelper.HasSpecialCharacter("合同123") });
        // A sign, a decimal point and an exponent stay within one number, and the repeated 7 is
        // listed once.
        Assert.Equal(new[] { "-2.5e3", "7" }, ValidateHelper.ExtractNumbersFromString("-2.5e3 x 7 7"));
    }

    [Fact]
    public void Progress_window()
    {
        var form = new ProgressForm { Minimum = 0, Maximum = 10 };
        int completed = 0;
        form.Complete += () => completed++;
        form.Show();
        Application.DoEvents();

        form.Text = "导入数据中";
        form.Value1 = 5;
        Assert.Equal(new object[] { 5f, "导入数据中", 0 }, new object[] { form.Value1, form.Text, completed });
        // Complete fires once, when Value1 reaches Maximum: 5 of 10 leaves the count at 0, and 10
        // raises it to 1.
        form.Value1 = 10;
        Assert.Equal(1, completed);

        // The first control is the bar, and a pixel in its filled left part must be mostly green.
        Control bar = form.Controls[0];
        var bitmap = new Bitmap(bar.Width, bar.Height);
        bar.DrawToBitmap(bitmap, new Rectangle(0, 0, bar.Width, bar.Height));
        Color filled = bitmap.GetPixel(10, form.Height / 2);
        Assert.True(filled.G > filled.R && filled.G > filled.B);

        // Handing the form to GetHistoryList and then calling the callback closes and disposes it.
        new HistoryHelp(Sample.Clean("history") + "\\history.xml").GetHistoryList(form);
        HistoryHelp.GetHistoryListCallback(null);
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void Date_helpers()
    {
        var day = new DateTime(2024, 1, 10, 15, 30, 45);

        // DateTime2String keeps only yyyyMMdd.
        Assert.Equal("20240110", IndexUtil.DateTime2String(day));
        Assert.Equal(day, IndexUtil.String2DateTimeyyyyMMddHHmmss(IndexUtil.DateTime2StringyyyyMMddHHmmss(day)));
        Assert.Equal(day.Date, IndexUtil.String2DateTime("20240110"));
        // GetFormatDate gives the first of January of that year.
        Assert.Equal(new DateTime(2024, 1, 1), IndexUtil.GetFormatDate("20240110"));
        // Seven days back from the 10th is the 3rd, at midnight.
        Assert.Equal(new DateTime(2024, 1, 3), IndexUtil.GetBackDateTime(day, 7));
    }

    [Fact]
    public void ComboBox_items()
    {
        var box = new ComboBox();
        box.Items.Add(new ComboBoxItem("北京市", 11));

        // The list shows the item's text and keeps 11 as its Value.
        Assert.Equal("北京市", box.GetItemText(box.Items[0]));
        Assert.Equal(11, ((ComboBoxItem)box.Items[0]).Value);
    }
}
