/*
 * Runs the whole library pipeline once as a console demo. It writes five small GB2312 sample files
 * under the import folder, converts and packs them, and indexes the list that conversion returns.
 * It then searches that index, writes paged result pages and prints the document tree built from
 * the same list. One progress form is passed to every step.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LawSearchSystem.Core;
using LawSearchSystem.Core.Index;

/// <summary>
/// Imports a few documents of its own, packs and indexes them, searches for the keyword on the
/// command line (合同 when none is given), writes the result pages and prints the document tree.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        // Only the first argument is used as the keyword.
        string key = args.Length > 0 ? args[0] : "合同";
        // Paths are joined with backslashes throughout, and Write depends on that to find each
        // file's folder.
        string import = Application.StartupPath + "\\import";
        Encoding gb2312 = Encoding.GetEncoding("GB2312");
        Write(import + "\\政策法规\\2011\\合同法.txt", "当事人一方不履行合同义务的，应当承担继续履行、采取补救措施或者赔偿损失等违约责任。", gb2312);
        Write(import + "\\政策法规\\2012\\劳动合同.txt", "建立劳动关系，应当订立书面劳动合同。", gb2312);
        Write(import + "\\政策法规\\2012\\通知.html", "<html><body><p>关于做好合同备案工作的通知。</p></body></html>", gb2312);
        // This .doc holds plain GB2312 text, not a Word binary.
        Write(import + "\\政策法规\\2013\\备忘录.doc", "合同签订备忘录\r\n双方应当按期履行。", gb2312);
        Write(import + "\\失效废止文件\\2005\\旧条例.txt", "本条例中的合同条款已经废止。", gb2312);

        ProgressForm progress = new ProgressForm();
        // The returned list of converted documents is what both the index and the tree are built
        // from.
        var documents = HtmlHelp.ConvertToHtml(import, 1, "", progress);
        HtmlHelp.CreatHtmlData(progress);
        // GetIndexDirectory gives \Data\index, so the index ends up in Data\index under the
        // program folder.
        var index = new IndexHelper(Application.StartupPath + ConfigManager.GetIndexDirectory());
        index.Index(documents, progress);

        var hits = index.Searcher(new[] { key });
        Console.WriteLine("搜索“" + key + "”：" + hits.Count + " 条");
        foreach (FileData hit in hits)
        {
            // Summary is trimmed because it can carry leading or trailing whitespace from the
            // source text.
            Console.WriteLine(hit.Title + "（" + hit.Time.Year + "）：" + hit.Summary.Trim());
        }
        var pages = new HtmlSearchResult();
        // The hits are split two to a page, so three hits would give two pages.
        pages.CreateStaticFiles(hits, 2, new[] { key });
        // Url names only the first page, such as 搜索_合同1.html for 合同, so it is joined to the pages
        // folder here.
        Console.WriteLine("结果页：" + Application.StartupPath + ConfigManager.GetStaticHtmlPath() + "\\" + pages.Url);

        Print(TreeHelp.InitTreeView(documents, "default", 0, "全部文件", progress), "");
    }

    static void Write(string path, string text, Encoding encoding)
    {
        // The folder part is everything before the last backslash, so path must contain one;
        // without it LastIndexOf gives -1 and Substring throws.
        Directory.CreateDirectory(path.Substring(0, path.LastIndexOf('\\')));
        File.WriteAllText(path, text, encoding);
    }

    /// <summary>
    /// Each level is indented two more spaces than its parent: the root sits at column 0,
    /// categories at 2, years at 4.
    /// </summary>
    static void Print(TreeNode node, string indent)
    {
        Console.WriteLine(indent + node.Text);
        foreach (TreeNode child in node.Nodes)
        {
            Print(child, indent + "  ");
        }
    }
}
