// Stand-in: the word segmenter that Extract/KeyWord.cs calls (SharpICTCLAS), with only the members it
// calls. The segmentation is handed on to the served Lucene.Net.Analysis.SmartCn; its own dictionary is
// used, so the dictionary folder is not read.
extern alias L48;

using System.Collections.Generic;
using L48::Lucene.Net.Analysis.Cn.Smart;
using L48::Lucene.Net.Analysis.TokenAttributes;
using L48::Lucene.Net.Util;

namespace SharpICTCLAS
{
    public class WordResult
    {
        public string sWord;
    }

    public class WordSegmentSample
    {
        /// <summary>Marks that open and close each segmentation, as the caller expects.</summary>
        private const string SENTENCE_BEGIN = "#BEGIN#";
        private const string SENTENCE_END = "#END#";

        public WordSegmentSample(string dictPath, int count)
        {
        }

        /// <summary>One segmentation of the input: its words between a begin and an end mark.</summary>
        public List<WordResult[]> Segment(string sentence)
        {
            var words = new List<WordResult> { new WordResult { sWord = SENTENCE_BEGIN } };
            using (var analyzer = new SmartChineseAnalyzer(LuceneVersion.LUCENE_48))
            using (var stream = analyzer.GetTokenStream("text", sentence))
            {
                var term = stream.AddAttribute<ICharTermAttribute>();
                stream.Reset();
                while (stream.IncrementToken())
                {
                    words.Add(new WordResult { sWord = term.ToString() });
                }
                stream.End();
            }
            words.Add(new WordResult { sWord = SENTENCE_END });
            return new List<WordResult[]> { words.ToArray() };
        }
    }
}
