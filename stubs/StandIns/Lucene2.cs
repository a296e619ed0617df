// Stand-in: the Lucene.Net 2.x API that Index/IndexHelper.cs calls, and no more. No registry serves
// Lucene.Net 2.x, so each type here hands the work on to the served Lucene.Net 4.8, which the
// project references under the alias L48 so that the library sees only these types.
extern alias L48;

using System;
using L48::Lucene.Net.Util;
using L4 = L48::Lucene.Net;

namespace Lucene.Net.Analysis
{
    public class Analyzer
    {
        internal L4.Analysis.Analyzer Inner;
    }
}

namespace Lucene.Net.Analysis.Standard
{
    /// <summary>The 2.x StandardAnalyzer tokenizing: each Chinese character is a token, a Guid stays one.</summary>
    public class StandardAnalyzer : Analyzer
    {
        public StandardAnalyzer()
        {
            Inner = new L4.Analysis.Standard.ClassicAnalyzer(LuceneVersion.LUCENE_48);
        }
    }
}

namespace Lucene.Net.Store
{
    internal static class FSDirectory
    {
        internal static L4.Store.Directory Open(string path)
        {
            return L4.Store.FSDirectory.Open(path);
        }
    }
}

namespace Lucene.Net.Documents
{
    public class Field
    {
        public sealed class Store
        {
            public static readonly Store YES = new Store();
        }

        public sealed class Index
        {
            public static readonly Index TOKENIZED = new Index();
        }

        internal readonly L4.Documents.Field Inner;

        /// <summary>A stored, tokenized text field: the only kind the callers make.</summary>
        public Field(string name, string value, Store store, Index index)
        {
            Inner = new L4.Documents.TextField(name, value, L4.Documents.Field.Store.YES);
        }
    }

    public class Document
    {
        internal readonly L4.Documents.Document Inner;

        public Document() : this(new L4.Documents.Document()) { }

        internal Document(L4.Documents.Document inner)
        {
            Inner = inner;
        }

        public void Add(Field field)
        {
            Inner.Add(field.Inner);
        }

        public string Get(string name)
        {
            return Inner.Get(name);
        }
    }
}

namespace Lucene.Net.Index
{
    using Lucene.Net.Analysis;
    using Lucene.Net.Documents;

    public class Term
    {
        internal readonly L4.Index.Term Inner;

        public Term(string field, string text)
        {
            Inner = new L4.Index.Term(field, text);
        }
    }

    public class IndexWriter
    {
        private readonly L4.Index.IndexWriter writer;

        /// <summary>create true starts a new index in path; false opens the one there, and fails when none is.</summary>
        public IndexWriter(string path, Analyzer analyzer, bool create)
        {
            var config = new L4.Index.IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer.Inner)
            {
                OpenMode = create ? L4.Index.OpenMode.CREATE : L4.Index.OpenMode.APPEND
            };
            writer = new L4.Index.IndexWriter(Lucene.Net.Store.FSDirectory.Open(path), config);
        }

        public void AddDocument(Document doc)
        {
            writer.AddDocument(doc.Inner);
        }

        public void DeleteDocuments(Term term)
        {
            writer.DeleteDocuments(term.Inner);
        }

        public void Optimize()
        {
            writer.ForceMerge(1);
        }

        public void Close()
        {
            writer.Dispose();
        }

        /// <summary>Closes the writer without committing what it did since it was opened.</summary>
        public void Abort()
        {
            writer.Rollback();
        }
    }

    public class IndexModifier
    {
        private readonly IndexWriter writer;

        public IndexModifier(string path, Analyzer analyzer, bool create)
        {
            writer = new IndexWriter(path, analyzer, create);
        }

        public void DeleteDocuments(Term term)
        {
            writer.DeleteDocuments(term);
        }

        public void Optimize()
        {
            writer.Optimize();
        }

        public void Close()
        {
            writer.Close();
        }
    }
}

namespace Lucene.Net.Search
{
    using Lucene.Net.Documents;

    public class Query
    {
        internal readonly L4.Search.Query Inner;

        internal Query(L4.Search.Query inner)
        {
            Inner = inner;
        }
    }

    /// <summary>The callers sort by LONG only: a stored text field of digits read as a long.</summary>
    public class SortField
    {
        public const int LONG = 6;
        internal readonly L4.Search.SortField Inner;

        public SortField(string field, int type, bool reverse)
        {
            Inner = new L4.Search.SortField(field, L4.Search.SortFieldType.INT64, reverse);
        }
    }

    public class Sort
    {
        internal readonly L4.Search.Sort Inner;

        public Sort(SortField[] fields)
        {
            Inner = new L4.Search.Sort(Array.ConvertAll(fields, f => f.Inner));
        }
    }

    /// <summary>All documents that matched, in sort order.</summary>
    public class Hits
    {
        private readonly L4.Search.IndexSearcher searcher;
        private readonly L4.Search.ScoreDoc[] docs;

        internal Hits(L4.Search.IndexSearcher searcher, L4.Search.ScoreDoc[] docs)
        {
            this.searcher = searcher;
            this.docs = docs;
        }

        public int Length()
        {
            return docs.Length;
        }

        public Document Doc(int n)
        {
            return new Document(searcher.Doc(docs[n].Doc));
        }
    }

    public class IndexSearcher
    {
        private readonly L4.Index.DirectoryReader reader;
        private readonly L4.Search.IndexSearcher searcher;

        public IndexSearcher(string path)
        {
            reader = L4.Index.DirectoryReader.Open(Lucene.Net.Store.FSDirectory.Open(path));
            searcher = new L4.Search.IndexSearcher(reader);
        }

        public Hits Search(Query query, Sort sort)
        {
            var top = searcher.Search(query.Inner, Math.Max(1, reader.MaxDoc), sort.Inner);
            return new Hits(searcher, top.ScoreDocs);
        }

        public void Close()
        {
            reader.Dispose();
        }
    }
}

namespace Lucene.Net.QueryParsers
{
    using Lucene.Net.Analysis;
    using Lucene.Net.Search;

    public class QueryParser
    {
        private readonly L4.QueryParsers.Classic.QueryParser parser;

        /// <summary>The classic parser; a term that analyzes to several tokens becomes a phrase, as in 2.x.</summary>
        public QueryParser(string field, Analyzer analyzer)
        {
            parser = new L4.QueryParsers.Classic.QueryParser(LuceneVersion.LUCENE_48, field, analyzer.Inner)
            {
                AutoGeneratePhraseQueries = true
            };
        }

        public Query Parse(string query)
        {
            return new Query(parser.Parse(query));
        }
    }
}
