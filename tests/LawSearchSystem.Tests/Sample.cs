using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LawSearchSystem.Core;
using LawSearchSystem.Core.Index;
using Xunit;

// The library keeps its state in static fields and fixed folders, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Input the tests write under the program's folder, laid out as the import expects.</summary>
static class Sample
{
    public static readonly string Dir = Application.StartupPath;
    public static readonly Encoding GB = Encoding.GetEncoding("GB2312");
    public static readonly string HtmlDir = Dir + ConfigManager.GetValue("HtmlPath");
    public static readonly string IndexDir = Dir + ConfigManager.GetIndexDirectory();

    /// <summary>A text of over 200 characters with "违约责任" in its middle.</summary>
    public static readonly string LawText = string.Concat(Enumerable.Repeat("本法所称合同是平等主体之间设立变更终止民事权利义务关系的协议。", 4))
        + "当事人一方不履行合同义务的，应当承担违约责任。" + string.Concat(Enumerable.Repeat("依法成立的合同受法律保护对当事人具有法律约束力。", 4));

    public static string Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', '/')));
        File.WriteAllText(path, text, GB);
        return path;
    }

    /// <summary>An empty folder under the program's folder.</summary>
    public static string Clean(string name)
    {
        string dir = Dir + "\\" + name;
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Imports four documents, valid and repealed, and one file of a type the import refuses.</summary>
    public static List<FileData> Import()
    {
        Clean("Data\\html");
        string root = Clean("import");
        Write(root + "\\政策法规\\2010\\合同法.txt", LawText);
        Write(root + "\\政策法规\\2012\\劳动合同.html", "<html><head><title>劳动合同</title></head><body><p>劳动合同应当以书面形式订立。</p></body></html>");
        Write(root + "\\政策法规\\2012\\通知.doc", "关于合同备案的通知\r\n各单位应当于2012年按期备案。");
        Write(root + "\\失效废止文件\\2008\\旧合同条例.txt", "旧合同条例已经废止。");
        Write(root + "\\政策法规\\2010\\表格.xls", "x");
        return HtmlHelp.ConvertToHtml(root, 1, "", new ProgressForm());
    }

    /// <summary>The imported documents, indexed anew.</summary>
    public static IndexHelper Indexed(out List<FileData> list)
    {
        list = Import();
        Clean("Data\\index");
        var ih = new IndexHelper(IndexDir);
        ih.Index(list, new ProgressForm());
        return ih;
    }

    public static TreeNode Child(TreeNode node, string text)
    {
        return node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
    }
}
