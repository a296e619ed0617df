/*
 * Runs xUnit facts over the library's import, data-file packing, text extraction, indexing,
 * search, paging, tree, history, version, unzip, log and date helpers, asserting exact outputs on
 * small inputs. Most facts build their inputs with the Sample helpers, and several start from
 * Sample.Import or Sample.Indexed. Results are compared through Titles or Texts, which sort before
 * joining, so the order the code under test returns items in does not matter. The progress-form
 * fact pairs each long-running call with its matching callback, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using LawSearchSystem.Core;
using LawSearchSystem.Core.Extract;
using LawSearchSystem.Core.Index;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Joins the titles in ordinal sort order, so a list holding 通知 twice yields both copies and
    /// any return order compares equal.
    /// </summary>
    private static string Titles(IEnumerable<FileData> list)
    {
        return string.Join(",", list.Select(f => f.Title).OrderBy(t => t));
    }

    /// <summary>
    /// Lists only the direct children's texts, sorted, so assertions check one level of the tree at
    /// a time.
    /// </summary>
    private static string Texts(TreeNode node)
    {
        return string.Join(",", node.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
    }

    /// <summary>
    /// Import derives the year from the last folder and the state from the category folder; a
    /// destination under neither category yields nothing.
    /// </summary>
    [Fact]
    public void Import_takes_year_and_state_from_the_folder_and_drops_files_outside()
    {
        string dir = Sample.Clean("single");
        string file = Sample.Write(dir + "\\法规.txt", Sample.LawText);
        // The first conversion writes the html; the source is then rewritten so the second run's
        // body can be told apart from the first.
        HtmlHelp.ConvertToHtml(file, 0, Sample.HtmlDir + "\\失效废止文件\\2009", new ProgressForm());
        Sample.Write(file, "正文");

        FileData repealed = Assert.Single(HtmlHelp.ConvertToHtml(file, 0, Sample.HtmlDir + "\\失效废止文件\\2009", new ProgressForm()));
        FileData noYear = Assert.Single(HtmlHelp.ConvertToHtml(file, 0, Sample.HtmlDir + "\\政策法规\\旧版", new ProgressForm()));

        Assert.Equal(new object[] { "法规", 2009, 0 }, new object[] { repealed.Title, repealed.Time.Year, repealed.State });
        // The html ends with the second run's body, so converting again to the same destination
        // replaces the earlier output.
        Assert.EndsWith("正文<br />&nbsp;</body> \r\n</HTML>", File.ReadAllText(repealed.Path, Sample.GB));
        // A folder name that is not a year leaves Time at year 1, and the 政策法规 category gives
        // State 1 where 失效废止文件 gave 0.
        Assert.Equal(new[] { 1, 1 }, new[] { noYear.Time.Year, noYear.State });
        Assert.Empty(HtmlHelp.ConvertToHtml(file, 0, dir + "\\other", new ProgressForm()));
        // The extension check is case-sensitive: ".doc" passes and ".DOC" fails, while ".mhtml" is
        // rejected.
        Assert.Equal(new[] { true, true, false, false }, new[] { ".doc", ".html", ".DOC", ".mhtml" }.Select(HtmlHelp.CheckFileType));
        // Worked case: the space and the appended tail both become &nbsp;, the three markup
        // characters and the quote are escaped, and "\n" becomes <br />.
        Assert.Equal("a&nbsp;&lt;b&gt;&amp;<br />&quot;&nbsp;", HtmlHelp.FormatToHTML("a <b>&\n\""));

        // A file in a category root and an upper-case extension, then the other category's years.
        string root = Sample.Clean("import2");
        Sample.Write(root + "\\政策法规\\说明.txt", "说明");
        Sample.Write(root + "\\政策法规\\2011\\大写.TXT", "正文");
        Sample.Write(root + "\\失效废止文件\\2008\\旧法.txt", "正文");
        // Mode 1 walks a whole root: files lying directly in a category folder and an upper-case
        // .TXT extension are both imported.
        Assert.Equal("大写,旧法,说明", Titles(HtmlHelp.ConvertToHtml(root, 1, "", new ProgressForm())));
    }

    [Fact]
    public void Listing_imported_files_reads_folders_and_refuses_a_stray_file()
    {
        Sample.Import();

        // Reads the imported html tree back into records, taking Path, year and State from each
        // file's folders.
        List<FileData> infos = HtmlHelp.GetFileInfoInit(Sample.HtmlDir);

        Assert.Equal("劳动合同,合同法,旧合同条例,通知,通知", Titles(infos));
        FileData repealed = infos.Single(f => f.Title == "旧合同条例");
        Assert.Equal(new object[] { Sample.HtmlDir + "\\失效废止文件\\2008\\旧合同条例.html", 2008, 0 }, new object[] { repealed.Path, repealed.Time.Year, repealed.State });
        Sample.Write(Sample.HtmlDir + "\\stray.txt", "x");
        // A loose file in the html root, outside any category and year folder, makes the listing
        // throw instead of being skipped.
        Assert.ThrowsAny<Exception>(() => HtmlHelp.GetFileInfoInit(Sample.HtmlDir));
    }

    [Fact]
    public void Data_file_entries_lie_end_to_end_and_merge_exactly()
    {
        List<FileData> imported = Sample.Import();
        string data = Sample.Dir + "\\Data\\html.dat";
        Func<string, FileData, byte[]> entry = (file, f) => File.ReadAllBytes(file).Skip((int)f.BeginPos).Take((int)f.Length).ToArray();

        // Packs every imported html into the data file and returns the new records keyed by their
        // old path.
        Dictionary<string, FileData> packed = HtmlHelp.CreatHtmlData(new ProgressForm());

        var entries = imported.Select(f => packed[f.Path]).OrderBy(f => f.BeginPos).ToList();
        Assert.Equal("劳动合同,合同法,旧合同条例,通知", Titles(entries));
        // Entries begin after a 1024-byte header, and each one ends exactly where the next begins;
        // the last ends at the file's end.
        Assert.Equal(1024, entries[0].BeginPos);
        Assert.Equal(entries.Skip(1).Select(f => f.BeginPos).Append(new FileInfo(data).Length), entries.Select(f => f.BeginPos + f.Length));
        using (var reader = new BinaryReader(File.OpenRead(data)))
        {
            foreach (FileData text in entries.Where(f => !f.Path.EndsWith(".doc")))
            {
                // Text entries are stored as length-prefixed strings, so ReadString from BeginPos
                // must stop at BeginPos + Length; .doc entries are left out of this check.
                reader.BaseStream.Position = text.BeginPos;
                reader.ReadString();
                Assert.Equal(text.BeginPos + text.Length, reader.BaseStream.Position);
            }
        }

        long end = new FileInfo(data).Length;
        // Appends a string at the current end; mode 0 reads it back as text and mode 1 returns the
        // raw bytes from that offset to the file's end.
        BinaryFileCopy.WritToBinary(data, end, "追加的文本", "gb2312");
        Assert.Equal("追加的文本", BinaryFileCopy.ReadFromBinary(end, 0, "gb2312"));
        Assert.Equal(new FileInfo(data).Length - end, ((byte[])BinaryFileCopy.ReadFromBinary(end, 1, "gb2312")).Length);

        string dir = Sample.Clean("merge");
        var before = entries.Select(f => entry(data, f)).ToList();
        // Merging rewrites each entry's BeginPos: into a new file the first entry lands at 1024
        // again, and back into the data file it lands at the old end, here dataEnd.
        BinaryFileCopy.MergeFile(dir + "\\merged.dat", data, entries, 1);
        Assert.Equal(1024, entries[0].BeginPos);
        // Only positions change in a merge; each entry's bytes compare equal to the copies taken
        // before.
        Assert.Equal(before, entries.Select(f => entry(dir + "\\merged.dat", f)));
        long dataEnd = new FileInfo(data).Length;
        BinaryFileCopy.MergeFile(data, dir + "\\merged.dat", entries, 1);
        Assert.Equal(dataEnd, entries[0].BeginPos);
        Assert.Equal(before, entries.Select(f => entry(data, f)));

        // Copy creates the missing target folder and returns true; a missing source returns false
        // rather than throwing.
        Assert.True(new BinaryFileCopy(data).Copy(dir + "\\new", "copy.dat"));
        Assert.Equal(File.ReadAllBytes(data), File.ReadAllBytes(dir + "\\new\\copy.dat"));
        Assert.False(new BinaryFileCopy(dir + "\\none.dat").Copy(dir, "copy.dat"));
        // A text entry written over the start of an existing file counts the bytes it wrote.
        int written = new BinaryFileCopy().Copy(Sample.Write(dir + "\\a.txt", "正文"), dir + "\\new\\copy.dat", 0, 1024, FileMode.Open, "string", -1, "gb2312");
        using (var reader = new BinaryReader(File.OpenRead(dir + "\\new\\copy.dat")))
        {
            reader.BaseStream.Position = 1024;
            reader.ReadString();
            Assert.Equal(1024 + written, reader.BaseStream.Position);
        }
    }

    [Fact]
    public void Text_reading_detects_encodings_types_and_markup()
    {
        string dir = Sample.Clean("text");
        File.WriteAllText(dir + "\\u.html", "\r\n<html>中文</html>", new UTF8Encoding(false));
        File.WriteAllText(dir + "\\bom.txt", "中文", new UTF8Encoding(true));
        File.WriteAllText(dir + "\\plain.txt", "中文", new UTF8Encoding(false));
        string doc = Sample.Write(dir + "\\d.doc", "一\v二\r\n三");

        // UTF-8 is detected with a BOM, without one, and in html whose text starts after a leading
        // line break.
        Assert.All(new[] { "u.html", "bom.txt", "plain.txt" }, f => Assert.Equal(Encoding.UTF8, TextHelper.GetFileCode(dir + "\\" + f)));
        Assert.Equal("gb2312", TextHelper.GetFileCode(doc).BodyName);
        // A missing file yields an empty string, not an exception.
        Assert.Equal("", TextHelper.Txt2Text(dir + "\\none.txt"));
        // Script and style blocks are removed with their contents before the remaining tags are
        // stripped.
        Assert.Equal("正文", TextHelper.HTMLString2Text("<script>var a;</script><style>p{}</style><p>正文</p>"));
        // Type comes from the last extension with case ignored, so "law.v2.doc" is WORD and a name
        // with no extension is OTHER.
        Assert.Equal(new[] { FileType.HTML, FileType.WORD, FileType.MHTML, FileType.EXCEL, FileType.OTHER },
            new[] { "a.HTM", "law.v2.doc", "a.mhtml", "a.xls", "a" }.Select(FileDataHelper.GetFileType).ToArray());
        Assert.Equal(new[] { FileType.WORD, FileType.OTHER }, new[] { "word", "nothing" }.Select(FileDataHelper.GetFileType2).ToArray());

        // Each "\r\n" becomes "\r", a trailing "\r" is added, and the vertical tab is kept as it
        // is.
        Assert.Equal("一\v二\r三\r", TextHelper.Doc2Text2(doc));
        var reader = new DocReader();
        reader.openFile(doc);
        reader.replaceChar();
        // After replaceChar the vertical tab counts as a paragraph break, giving three paragraphs;
        // the html output then holds 二 as its own paragraph.
        Assert.Equal(3, reader.getParCount());
        reader.SaveAsHtml(dir + "\\d.htm");
        reader.SaveAsMhtml(dir + "\\d.mhtml");
        reader.closeFile();
        reader.quit();
        // Both save formats are read back and must hold the same text.
        Assert.Equal(File.ReadAllText(dir + "\\d.htm"), File.ReadAllText(dir + "\\d.mhtml"));
        Assert.Contains("<p>二</p>", File.ReadAllText(dir + "\\d.htm", Sample.GB));
    }

    [Fact]
    public void File_lists_walk_the_folder_tree()
    {
        string dir = Sample.Clean("lists");
        Sample.Write(dir + "\\x\\b.txt", "乙");
        Sample.Write(dir + "\\c.html", "<p>丙</p>");
        Directory.CreateDirectory(dir + "\\empty");
        string[] paths = { dir + "\\c.html", dir + "\\x\\b.txt" };

        // Both walks find files in subfolders and skip empty folders; only the first reads
        // contents.
        var withContent = new FileDataHelper().GetFileDataSet(dir);
        var withoutContent = new FileDataHelper().GetFileDataSetWithoutContents(dir);

        Assert.Equal(paths, withContent.Select(f => f.Path).OrderBy(p => p));
        // Plain-text content gains a trailing "\n", so the one-character file reads back as two
        // characters.
        Assert.Equal("乙\n", withContent.Single(f => f.Type == FileType.TXT).Content);
        Assert.Equal(new[] { "b", "c" }, withoutContent.Select(f => f.Title).OrderBy(t => t));
        Assert.Equal(new[] { "b", "c" }, withContent.Select(f => f.Title).OrderBy(t => t));
        // Time is the file's last write time, and Title is the file name without its extension.
        Assert.All(withContent, f => Assert.Equal(File.GetLastWriteTime(f.Path), f.Time));
        Assert.All(withoutContent, f => Assert.Equal("", f.Content));
        Assert.Equal(paths, new FileDataHelper().GetFileNameList(dir).OrderBy(p => p));
    }

    [Fact]
    public void Index_from_a_folder_add_update_and_clear_views()
    {
        string source = Sample.Clean("source");
        Sample.Write(source + "\\2010\\甲.txt", "关于违约的规定");
        string dir = Sample.Clean("index2");
        var fromFolder = new IndexHelper(source, dir);
        // A folder-based index reports Exist as false until Index has built it.
        Assert.False(fromFolder.Exist());

        fromFolder.Index();

        Assert.True(fromFolder.Exist());
        FileData found = Assert.Single(fromFolder.Searcher(new[] { "违约" }));
        // The folder index keeps each file's full source path and its name as the title.
        Assert.Equal(new[] { "甲", source + "\\2010\\甲.txt" }, new[] { found.Title, found.Path });

        var ih = new IndexHelper(Sample.Clean("index3"));
        var fd = new FileData { Title = "甲", Path = source + "\\2010\\甲.txt", Time = new DateTime(2012, 1, 1) };
        // Add stores a record that is then found by its ID; the record carries no Content, yet the
        // later key search finds it through the text of the file at its Path.
        ih.Add(fd);
        Assert.Equal("甲", ih.Searcher(fd.ID).Title);
        fd.Title = "乙";
        fd.LatestViewTime = DateTime.Now.AddMinutes(-1);
        // Update replaces the stored record, so the new title and the view time set a minute ago
        // show up in SearchLatestView.
        ih.Update(fd);
        Assert.Equal("乙", Assert.Single(ih.SearchLatestView(10)).Title);
        // Clearing view times empties the history search but keeps the record findable by its
        // content.
        ih.ClearLatestView();
        Assert.Empty(ih.SearchLatestView(10));
        Assert.Equal("乙", Assert.Single(ih.Searcher(new[] { "违约" })).Title);

        // The constructors that take a time keep it and leave Note null; such a record fails, and
        // the index stays as it was and writable.
        var noNote = new FileData("丙", "", "", fd.Path, FileType.TXT, fd.Time);
        Assert.Equal(new[] { fd.Time, fd.Time, fd.Time }, new[] { noNote, new FileData("丙", "", "", fd.Path, FileType.TXT, fd.Time, ""),
            new FileData(Guid.NewGuid(), 0, 0, "丙", "", "", fd.Path, FileType.TXT, fd.Time, "") }.Select(f => f.Time));
        // A record whose Note is null makes both Add and a list Index throw; the following adds
        // then succeed and each index returns two matches.
        Assert.ThrowsAny<Exception>(() => ih.Add(noNote));
        Assert.ThrowsAny<Exception>(() => fromFolder.Index(new List<FileData> { noNote }));
        ih.Add(new FileData { Title = "丁", Path = fd.Path });
        fromFolder.Add(fd);
        Assert.Equal(new[] { 2, 2 }, new[] { ih, fromFolder }.Select(i => i.Searcher(new[] { "违约" }).Count));

        Assert.False(IndexHelper.Exist(dir + "\\none"));
        // GetShortPath keeps the last three path segments and returns an empty string when a path
        // has fewer.
        Assert.Equal(new[] { "docs\\12\\a.doc", "" }, new[] { "D:\\lib\\docs\\12\\a.doc", "a\\b.doc" }.Select(IndexHelper.GetShortPath));
    }

    [Fact]
    public void Searches_filter_by_years_state_flag_area_and_creation()
    {
        // Works on the indexed sample: 合同法 and 劳动合同 are in force in 2010 and 2012, 通知 in 2012, and
        // 旧合同条例 repealed in 2008.
        IndexHelper ih = Sample.Indexed(out _);
        string[] keys = { "合同" };
        DateTime from = new DateTime(2010, 6, 30), to = new DateTime(2012, 1, 1);

        // Each key becomes a required clause on the given field; Chinese text is split into
        // space-separated characters inside quotes, digits stay bare, and a trailing space
        // follows.
        Assert.Equal("+content:\"合 同\"+content:2010 ", ih.GetQueryString(new[] { "合同", "2010" }, "content"));
        // State 2 admits both states, so only the date range from mid-2010 to 2012 removes the
        // 2008 record; passing keys as the title filter also drops 通知.
        Assert.Equal("劳动合同,合同法,通知", Titles(ih.Searcher(keys, "", "", from, to, 2)));
        Assert.Equal("劳动合同,合同法", Titles(ih.Searcher(keys, keys, "", from, to, 2)));
        Assert.Equal("劳动合同,合同法,通知", Titles(ih.Searcher("", from, to, 1)));
        // State 0 selects repealed records, here only the 2008 one inside a one-day range.
        Assert.Equal("旧合同条例", Titles(ih.Searcher(keys, "", new DateTime(2008, 1, 1), new DateTime(2008, 1, 1), 0)));
        Assert.Equal("劳动合同,合同法", Titles(ih.Searcher2("", "合同", from, to, 2)));
        Assert.Equal("劳动合同,合同法", Titles(ih.Searcher2("", keys, from, to, 1)));
        Assert.Equal("旧合同条例", Titles(ih.Searcher2("", "合同", 0)));
        Assert.Equal("劳动合同,合同法", Titles(ih.Searcher2("", keys, 1)));
        Assert.Equal("劳动合同,合同法,旧合同条例", Titles(ih.Searcher(keys, "合同", "", 2)));
        Assert.Equal("旧合同条例", Titles(ih.Searcher(keys, keys, "", 0)));
        Assert.Equal("合同法", Titles(ih.Searcher("违约")));
        Assert.Equal("通知", Titles(ih.Searcher(2012L)));
        Assert.Equal("通知", Titles(ih.SearchIndex("+title:\"通 知\"")));
        Assert.All(ih.Searcher("违约").Concat(ih.Searcher2("", "合同", 0)).Concat(ih.Searcher2("", keys, 1)), f => Assert.NotEmpty(f.Summary));
        // The relative path must match exactly; a path that matches no record yields null.
        Assert.Equal("合同法", ih.SearchByDIR("政策法规\\2010\\合同法.html").Title);
        Assert.Null(ih.SearchByDIR("政策法规\\2010\\合同.html"));

        // A record flagged as deleted is counted by SearchALL and SearchALLGuidAndTitle by default
        // but left out when false is passed.
        ih.Add(new FileData { Title = "删除的合同", Path = "x", Area = "北京", Flag = (int)FileFlag.Delete });
        Assert.Equal(new[] { 5, 4, 5, 4 }, new[] { ih.SearchALL(), ih.SearchALL(false), ih.SearchALLGuidAndTitle(), ih.SearchALLGuidAndTitle(false) }.Select(l => l.Count));
        Assert.Equal("删除的合同", Titles(ih.SearcherByArea("北京")));
        // Records created now are found while the deleted one is excluded, giving four; a negative
        // span makes SearchNew return null.
        Assert.Equal(4, ih.SearchNew(DateTime.Now, 1).Count);
        Assert.Equal(4, ih.SearchByCreateDate(DateTime.Now).Count);
        Assert.Null(ih.SearchNew(DateTime.Now, -1));
    }

    [Fact]
    public void Summary_takes_excerpts_around_each_key()
    {
        // Worked case: 200 甲, a key, 30 乙, the key again, 30 丙, then 结尾.
        string text = new string('甲', 200) + "违约" + new string('乙', 30) + "违约" + new string('丙', 30) + "结尾";

        // Each hit yields up to ten characters on either side of the key followed by "...", so the
        // two hits give two excerpts and the 200 leading 甲 are cut to ten.
        Assert.Equal(new string('甲', 10) + "违约" + new string('乙', 10) + "..." + new string('乙', 10) + "违约" + new string('丙', 10) + "...",
            FileDataHelper.GenerateSummary(text, new[] { "违约" }, 3, 0));
        // A key near the end takes the ten characters before it and whatever is left after it,
        // here none.
        Assert.Equal(new string('丙', 10) + "结尾...", FileDataHelper.GenerateSummary(text, new[] { "结尾" }, 3, 0));
        // Text shorter than an excerpt comes back whole even without a hit; null keys yield an
        // empty string.
        Assert.Equal("短文", FileDataHelper.GenerateSummary("短文", new[] { "违约" }, 3, 0));
        Assert.Equal("", FileDataHelper.GenerateSummary(text, null, 3, 0));
    }

    [Fact]
    public void Link_buttons_and_the_empty_result_page()
    {
        var pages = new HtmlSearchResult();
        string output = Sample.Dir + ConfigManager.GetStaticHtmlPath();
        Func<int, string, string> link = (page, text) => "<a href=\"" + output + "\\p" + page + ".html\">[" + text + "]</a>";
        Func<int, int, string> links = (first, last) => string.Concat(Enumerable.Range(first, last - first + 1).Select(i => link(i, i.ToString())));

        // The current page is an <a> without href; a current page beyond the total yields an empty
        // string.
        Assert.Equal("<a>[1]</a>", pages.CreateLinkButton(1, 1, "p"));
        Assert.Equal("", pages.CreateLinkButton(3, 2, "p"));
        Assert.Equal("<a>[1]</a>" + links(2, 6) + link(2, "下一页") + link(20, "最后一页"), pages.CreateLinkButton(1, 20, "p"));
        // On page 8 of 20 the numbers run from 3 to 13, five on each side of the current page,
        // between first/previous and next/last links.
        Assert.Equal(link(1, "第一页") + link(7, "上一页") + links(3, 7) + "<a>[8]</a>" + links(9, 13) + link(9, "下一页") + link(20, "最后一页"),
            pages.CreateLinkButton(8, 20, "p"));
        Assert.Equal(link(1, "第一页") + link(19, "上一页") + links(1, 19) + "<a>[20]</a>", pages.CreateLinkButton(20, 20, "p"));

        // An empty result still writes a first page, named by Url, that shows the not-found
        // message, and returns false.
        Assert.False(pages.CreateStaticFiles(new List<FileData>(), 10, new[] { "合同" }));
        Assert.Equal("搜索_1.html", pages.Url);
        Assert.Contains("未搜索到您要的信息", File.ReadAllText(output + "\\搜索_1.html", Sample.GB));
    }

    [Fact]
    public void Paging_ends_the_last_page_at_the_end_of_the_list()
    {
        var items = Enumerable.Range(0, 5).Select(i => new FileData()).ToList();
        var pager = new Pager { PageSize = 10 };
        List<FileData> shown = null;
        pager.PageChanged += page => shown = page;

        // Five items with a page size of ten make one page, and PageChanged receives all five
        // rather than a page padded past the list's end.
        pager.InitDataSet(items);

        Assert.Equal(1, pager.PageCount);
        Assert.Equal(items, shown);
    }

    [Fact]
    public void Tree_groups_by_year_area_batch_state_and_view_time()
    {
        var list = Sample.Import().OrderBy(f => f.Title).ToList();
        list[0].Area = "北京";
        list[0].LatestViewTime = DateTime.Now;
        list[1].LatestViewTime = DateTime.Now.AddDays(-3);
        // Builds a tree over the imported records grouped by the given type, under a root labelled
        // 全部.
        Func<string, TreeNode> byType = type => TreeHelp.InitTreeView(list, type, 0, "全部", new ProgressForm());

        TreeNode years = byType("year");
        Assert.Equal("2008年,2010年,2012年", Texts(years));
        // Year nodes hold a category level below them before the records.
        Assert.Equal("劳动合同,通知", Texts(Sample.Child(Sample.Child(years, "2012年"), "政策法规")));
        // A record with no area falls under 未定义地区.
        Assert.Equal("北京,未定义地区", Texts(byType("area")));
        Assert.Equal("第1批", Texts(byType("inputCount")));
        Assert.Equal("失效废止文件,政策法规", Texts(byType("state")));
        TreeNode history = byType("history");
        Assert.Equal("今天,最近一周", Texts(history));
        // History groups hold nodes tagged with the record ID; a view three days old lands in
        // 最近一周.
        Assert.Equal(list[0].ID, Assert.Single(Sample.Child(history, "今天").Nodes.Cast<TreeNode>()).Tag);
        Assert.Equal("今天", Texts(byType("lastUpdate")));
        TreeNode viewed = TreeHelp.InitTreeView(list, "历史");
        Assert.Equal("今天,最近一周", Texts(viewed));
        // The two-argument overload tags its nodes with HistoryInfo objects instead of bare IDs.
        Assert.Equal(list[1].ID, ((HistoryInfo)Sample.Child(viewed, "最近一周").Nodes[0].Tag).ID);

        var view = new TreeView();
        TreeHelp.InitTreeView(view, list, "state", 0, "全部");
        Assert.Equal("失效废止文件,政策法规", Texts(view.Nodes[0]));
    }

    [Fact]
    public void Tree_nodes_count_and_sort()
    {
        var root = new TreeNode("根");
        root.Nodes.Add("甲").Nodes.AddRange(new[] { new TreeNode("一"), new TreeNode("二"), new TreeNode("三") });
        root.Nodes.Add(TreeHelp.CreatNode("乙", "tag", "close"));

        // The count includes the root itself: one root, two children and three grandchildren make
        // six.
        Assert.Equal(6, TreeHelp.GetNodesCount(root));
        // Returns the index of the child whose text matches, here 1 for 乙, and -1 when none does.
        Assert.Equal(new[] { 1, -1 }, new[] { "乙", "丙" }.Select(t => TreeHelp.IsExitSubNode(root, new TreeNode(t))));

        var files = new[] { "a\\b\\c.htm", "a\\b.htm", "a\\a.htm" }.Select(p => new FileData { Path = p }).ToList();
        files.Sort(new PathSort());
        Assert.Equal(new[] { "a\\a.htm", "a\\b.htm", "a\\b\\c.htm" }, files.Select(f => f.Path));

        var nodes = new[] { "ccc", "a", "bb", "ab" }.Select(t => new TreeNode(t)).ToArray();
        Array.Sort(nodes, new NodeSorterByAsc());
        Assert.Equal(new[] { "a", "ab", "bb", "ccc" }, nodes.Select(n => n.Text));
        Array.Sort(nodes, new NodeSorterByDesc());
        Assert.Equal(new[] { "ccc", "bb", "ab", "a" }, nodes.Select(n => n.Text));
    }

    [Fact]
    public void History_is_capped_at_MAX_SIZE_dropping_the_oldest()
    {
        string path = Sample.Clean("history2") + "\\history.xml";
        var history = new HistoryHelp { Path = path };
        var ids = Enumerable.Range(0, HistoryHelp.MAX_SIZE + 1).Select(i => Guid.NewGuid()).ToList();

        // Viewing MAX_SIZE + 1 new IDs pushes out the first one; this fact also needs MAX_SIZE
        // above 50 for ids[50].
        ids.ForEach(history.UpdateViewTime);

        Assert.Equal(ids.Skip(1), history.GetHistoryList().Select(h => h.ID));
        // A new instance reading the same path sees MAX_SIZE entries, so the list is saved on each
        // update.
        Assert.Equal(HistoryHelp.MAX_SIZE, new HistoryHelp(path).Length);
        history.UpdateViewTime(ids[50]);
        // Viewing an ID again moves it to the end of the list instead of adding a duplicate.
        Assert.Equal(ids.Skip(1).Where(i => i != ids[50]).Append(ids[50]), history.GetHistoryList().Select(h => h.ID));
        Assert.True(history.DeleteHistoryInfo(ids[5]));
        // Deleting an ID that was already dropped returns false.
        Assert.False(history.DeleteHistoryInfo(ids[0]));
        history.DeleteALLHistoryInfo();
        Assert.Equal(0, history.Length);
    }

    [Fact]
    public void Versions_list_newer_needed_ones_by_number_and_check_digests()
    {
        var encrypt = new Encrypt();
        File.WriteAllText(Sample.Dir + "\\Data\\xml\\version.xml", "<rootNode>" + string.Concat(new[] { "10", "2", "9" }.Select(v =>
            "<versionInfo ver=\"" + v + "\" url=\"" + encrypt.EncryptStr("u" + v) + "\" isNeed=\"1\" updateTime=\"\" fileName=\"\" fileMd5=\"\" />")) + "</rootNode>");
        string file = Sample.Clean("md5") + "\\abc.txt";
        File.WriteAllText(file, "abc");

        // Only versions above 2 are listed, ordered by number so 9 comes before 10, with each url
        // decrypted.
        Assert.Equal(new[] { "u9", "u10" }, VersionHelp.GetVersionList("2").Select(v => v.url));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", VersionHelp.GetFileMd5(file));
        // The digest is upper-case hex and the comparison is case-sensitive, so the lower-case
        // form fails; a missing file fails too.
        Assert.False(VersionHelp.CheckMd5(file, "900150983cd24fb0d6963f7d28e17f72"));
        Assert.False(VersionHelp.CheckMd5(file + ".none", "900150983CD24FB0D6963F7D28E17F72"));
    }

    [Fact]
    public void Unzip_skips_entries_outside_the_folder()
    {
        string dir = Sample.Clean("zip2");
        using (var zip = new ZipOutputStream(File.Create(dir + "/evil.zip")))
        {
            zip.Password = "secret";
            foreach (string name in new[] { "../outside.txt", "inside.txt", "sub/b.txt" })
            {
                zip.PutNextEntry(new ZipEntry(name));
                zip.Write(new byte[] { 65 }, 0, 1);
            }
        }

        // The entry naming a parent folder is not written outside the target, while entries in
        // subfolders are extracted with their folders created.
        UnZipClass.UnZip(dir + "/evil.zip", dir + "/out", "secret");

        Assert.Equal("A", File.ReadAllText(dir + "/out/inside.txt"));
        Assert.Equal("A", File.ReadAllText(dir + "/out/sub/b.txt"));
        Assert.False(File.Exists(dir + "/outside.txt"));
        // A wrong password makes extraction throw.
        Assert.ThrowsAny<Exception>(() => UnZipClass.UnZip(dir + "/evil.zip", dir + "/wrong", "wrong"));
    }

    [Fact]
    public void Logs_stay_when_the_log_server_is_offline()
    {
        string finished = Sample.Write(Sample.Clean("log\\exception") + "\\000101.txt", "日志");

        // With no log server listening, the finished log file is kept, and upload and download
        // both return false.
        LogHelp.UploadLog();

        Assert.True(File.Exists(finished));
        Assert.False(LogHelp.UploadFile(finished, "http://127.0.0.1:18231/exception", false));
        Assert.False(LogHelp.Download("http://127.0.0.1:18231/exception/000101.txt", Sample.Clean("download")));
    }

    [Fact]
    public void Province_and_dates_reject_bad_input()
    {
        // A missing province file throws FileNotFoundException; a partial name such as 北 does not
        // match 北京市.
        Assert.Throws<FileNotFoundException>(() => new Province(Sample.Dir + "\\none.txt"));
        Assert.Equal("", new Province(Sample.Write(Sample.Clean("province") + "\\p.txt", "北京市")).GetProvinceByTitle("北"));

        // A seven-digit string, month 13, hour 24 with minute and second 60, and a back offset of
        // -1 each yield the current time.
        foreach (DateTime now in new[] { IndexUtil.String2DateTime("2024011"), IndexUtil.String2DateTime("20241301"),
            IndexUtil.String2DateTimeyyyyMMddHHmmss("20240110246060"), IndexUtil.GetBackDateTime(DateTime.Today, -1) })
        {
            Assert.True(Math.Abs((DateTime.Now - now).TotalMinutes) < 1);
        }
    }

    [Fact]
    public void Progress_callbacks_dispose_the_form()
    {
        // The shown forms get window handles once DoEvents has run, so the callbacks can close
        // them.
        var forms = new[] { new ProgressForm(), new ProgressForm(), new ProgressForm() };
        Array.ForEach(forms, f => f.Show());
        Application.DoEvents();
        string file = Sample.Write(Sample.Clean("callback") + "\\法规.txt", "正文");

        var list = HtmlHelp.ConvertToHtml(file, 0, Sample.HtmlDir + "\\政策法规\\2011", forms[0]);
        // Each callback with a null argument must dispose the form handed to the preceding call.
        HtmlHelp.ExportDataCallback(null);
        new IndexHelper(Sample.Clean("index4")).Index(list, forms[1]);
        IndexHelper.ExportDataCallback(null);
        TreeHelp.InitTreeView(list, "default", 0, "全部", forms[2]);
        TreeHelp.ExportDataCallback(null);
        // Forms never shown have no window handle to wait for.
        var hidden = new[] { new ProgressForm(), new ProgressForm() };
        TreeHelp.InitTreeView(list, "default", 0, "全部", hidden[0]);
        TreeHelp.ExportDataCallback(null);
        new HistoryHelp(Sample.Clean("history") + "\\history.xml").GetHistoryList(hidden[1]);
        HistoryHelp.GetHistoryListCallback(null);

        // Shown and never-shown forms alike end up disposed.
        Assert.All(forms.Concat(hidden), f => Assert.True(f.IsDisposed));
    }
}
