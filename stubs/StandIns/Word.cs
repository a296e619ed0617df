// Stand-in: a plain replacement for Word's COM interop (Microsoft.Office.Interop.Word), which cannot run
// here. Only the types and members DocReader, TextHelper and HtmlHelp call. A document is text: Open
// reads a file's lines as paragraphs, SaveAs writes them as a plain HTML page (wdFormatHTML,
// wdFormatWebArchive) or as text (any other format).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatHTML = 8, wdFormatWebArchive = 9 }

    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }

    public enum WdReplace { wdReplaceAll = 2 }

    public class Application
    {
        private readonly Documents documents;
        private readonly Selection selection;

        public Application()
        {
            documents = new Documents(this);
            selection = new Selection(this);
        }

        public bool Visible { get; set; }

        public Documents Documents { get { return documents; } }

        public Document ActiveDocument { get; internal set; }

        public Selection Selection { get { return selection; } }

        public Template NormalTemplate { get; } = new Template();

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            // This stub only forgets the active document and ignores every argument; real Word
            // closes the application and acts on saveChanges.
            ActiveDocument = null;
        }
    }

    public class ApplicationClass : Application { }

    public class Template
    {
        public bool Saved { get; set; }
    }

    public class Documents
    {
        private readonly Application app;

        internal Documents(Application app)
        {
            this.app = app;
        }

        /// <summary>Reads the file as GB2312 text (a byte order mark wins); each line is a paragraph.</summary>
        public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
            ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            var doc = new Document();
            // This stub reads every file as line text, GB2312 unless a byte order mark says
            // otherwise, and ignores the other arguments; real Word parses the file's own format.
            using (var reader = new StreamReader(fileName.ToString(), Encoding.GetEncoding("GB2312"), true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    doc.Text.Add(line);
                }
            }
            if (doc.Text.Count == 0)
            {
                doc.Text.Add("");
            }
            app.ActiveDocument = doc;
            return doc;
        }

        /// <summary>A new document holds one empty paragraph.</summary>
        public Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible)
        {
            var doc = new Document();
            doc.Text.Add("");
            app.ActiveDocument = doc;
            return doc;
        }
    }

    public class _Document
    {
        /// <summary>The paragraphs' text, without their marks.</summary>
        internal readonly List<string> Text = new List<string>();

        public Paragraphs Paragraphs { get { return new Paragraphs(this); } }

        /// <summary>The whole text: each paragraph followed by its mark, "\r".</summary>
        public Range Content { get { return new Range(() => string.Join("", Text.ConvertAll(p => p + "\r")), null); } }

        /// <summary>
        /// The body is empty here, whereas real Word closes the document and honours saveChanges.
        /// </summary>
        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }

        public void SaveAs(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
            ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended, ref object embedTrueTypeFonts,
            ref object saveNativePictureFormat, ref object saveFormsData, ref object saveAsAOCELetter, ref object encoding,
            ref object insertLineBreaks, ref object allowSubstitutions, ref object lineEnding, ref object addBiDiMarks)
        {
            string text;
            if (fileFormat is WdSaveFormat format && (format == WdSaveFormat.wdFormatHTML || format == WdSaveFormat.wdFormatWebArchive))
            {
                var page = new StringBuilder("<html>\r\n<head><meta http-equiv=Content-Type content='text/html; charset=gb2312'></head>\r\n<body>\r\n");
                foreach (string paragraph in Text)
                {
                    page.Append("<p>").Append(paragraph.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")).Append("</p>\r\n");
                }
                text = page.Append("</body>\r\n</html>").ToString();
            }
            else
            {
                // Any non-HTML format, .doc included, is written here as GB2312 lines joined by
                // CRLF; real Word writes the requested file format.
                text = string.Join("\r\n", Text);
            }
            File.WriteAllText(fileName.ToString(), text, Encoding.GetEncoding("GB2312"));
        }

        /// <summary>Replaces every match in the whole document; "^l" is a manual line break, "^p" a paragraph mark.</summary>
        internal void ReplaceAll(string find, string replacement)
        {
            string all = string.Join("\r", Text).Replace(Special(find), Special(replacement));
            Text.Clear();
            Text.AddRange(all.Split('\r'));
        }

        private static string Special(string text)
        {
            return text.Replace("^l", "\v").Replace("^p", "\r");
        }
    }

    public class Document : _Document { }

    public class Paragraphs
    {
        private readonly _Document doc;

        internal Paragraphs(_Document doc)
        {
            this.doc = doc;
        }

        public int Count { get { return doc.Text.Count; } }

        /// <summary>Numbered from 1, as in Word.</summary>
        public Paragraph this[int index] { get { return new Paragraph(doc, index - 1); } }

        public Paragraph Last { get { return this[Count]; } }
    }

    public class Paragraph
    {
        private readonly _Document doc;
        private readonly int index;

        internal Paragraph(_Document doc, int index)
        {
            this.doc = doc;
            this.index = index;
        }

        public Range Range
        {
            get { return new Range(() => doc.Text[index] + "\r", value => doc.Text[index] = value.TrimEnd('\r')); }
        }
    }

    public class Range
    {
        private readonly Func<string> get;
        private readonly Action<string> set;

        internal Range(Func<string> get, Action<string> set)
        {
            this.get = get;
            this.set = set;
        }

        public string Text
        {
            get { return get(); }
            set { set(value); }
        }
    }

    public class Selection
    {
        private readonly Find find;

        internal Selection(Application app)
        {
            find = new Find(app);
        }

        public Find Find { get { return find; } }
    }

    public class Replacement
    {
        public string Text { get; set; }

        public void ClearFormatting()
        {
        }
    }

    public class Find
    {
        private readonly Application app;

        internal Find(Application app)
        {
            this.app = app;
        }

        public string Text { get; set; }

        public Replacement Replacement { get; } = new Replacement();

        public void ClearFormatting()
        {
        }

        /// <summary>Only the Replace argument counts: wdReplaceAll replaces Text by Replacement.Text in the active document.</summary>
        public bool Execute(ref object findText, ref object matchCase, ref object matchWholeWord, ref object matchWildcards,
            ref object matchSoundsLike, ref object matchAllWordForms, ref object forward, ref object wrap, ref object format,
            ref object replaceWith, ref object replace, ref object matchKana, ref object matchDiacritics,
            ref object matchAlefHamza, ref object matchControl)
        {
            // The findText and replaceWith arguments and every match option are ignored here in
            // favour of Text and Replacement.Text; in real Word a passed findText overrides Text
            // and the options shape the search.
            if (app.ActiveDocument == null || !(replace is WdReplace mode) || mode != WdReplace.wdReplaceAll || string.IsNullOrEmpty(Text))
            {
                return false;
            }
            app.ActiveDocument.ReplaceAll(Text, Replacement.Text ?? "");
            return true;
        }
    }
}
