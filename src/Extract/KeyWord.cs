/*
 * Finds the most frequent words in a text. SplitWords cleans the input, segments it with
 * SharpICTCLAS and drops one-character words and stop words. GetMaxKey then counts what remains
 * and returns the five highest counts as "word[count] " pairs. All state is static and shared by
 * every call: Init reloads _stopWords from a file, _hashlist gathers the counts for one call and
 * is then cleared, and _orderlist keeps the last call's counts. GetMaxKey2 strips whitespace first
 * and returns only the words.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Linq;
using System.IO;
using SharpICTCLAS;

namespace LawSearchSystem.Core.Extract
{
    public class KeyWord
    {
        private static Dictionary<string, int> _hashlist = new Dictionary<string, int>(10240);

        /// <summary>
        /// Holds the unsorted counts of the most recent GetMaxKey call, copied just before
        /// _hashlist is cleared.
        /// </summary>
        private static List<KeyValuePair<string, int>> _orderlist = null;

        private static List<string> _stopWords = new List<string>();

        /// <summary>
        /// Joined directly to ICTCLASDataPath with no separator between them, so that setting has
        /// to begin with one.
        /// </summary>
        private static string datapath = Application.StartupPath;
        /// <summary>
        /// Dictionary路径
        /// </summary>
        private static readonly string ICTCLASDataPath = ConfigManager.GetICTCLASDataPath();

        /// <summary>  
        /// 简单分词，返回出现次数最多的词  
        /// </summary>  
        /// <param name="input"></param>  
        /// <returns></returns>  
        public static string GetMaxKey(string input)
        {
            // Stop words are reread on every call; if the file cannot be opened, the exception
            // leaves GetMaxKey.
            Init();

            var words = SplitWords(input);

            foreach (string word in words)
            {
                if (_hashlist.ContainsKey(word))
                {
                    // Counts start at 0 on first sight, so a word seen three times shows 2.
                    _hashlist[word] = _hashlist[word] + 1;// 计数等于存储的次数  
                }
                else
                {
                    //// 第一次存储计数等于0  
                    _hashlist.Add(word, 0);
                }
            }

            string result = "";
            // OrderByDescending is stable, so words with equal counts keep the dictionary's order.
            // With counts A=2 and B=0 the result is "A[2] B[0] ".
            foreach (var p in _hashlist.OrderByDescending(p => p.Value).Take(5))
            {
                Thread.Sleep(0);
                result += p.Key;
                result += "[" + p.Value + "] ";
            }

            _orderlist = new List<KeyValuePair<string, int>>(_hashlist);
            // Cleared so that the next call starts from empty counts.
            _hashlist.Clear();

            return (result);
        }

        /// <summary>  
        /// 简单分词，返回出现次数最多的词  
        /// </summary>  
        /// <param name="input"></param>  
        /// <returns></returns>  
        public static string GetMaxKey2(string input)
        {
            string result = GetMaxKey(input.Replace(" ", "").Replace("\n", "").Replace("\r", ""));

            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }

            string words = "";

            if (string.IsNullOrEmpty(result))
            {
                return null;
            }

            int iStart = 0;
            int iEnd = 0;

            // Tracing "A[2] B[0] ": the first pass takes "A" up to index 1 and jumps to index 5.
            // The second takes "B", then moves past the end. The result is "A B ".
            for (iStart = 0; iStart < result.Length; iStart++)
            {
                iEnd = result.IndexOf("[", iStart);

                if (-1 == iEnd)
                {
                    break;
                }

                words += result.Substring(iStart, iEnd - iStart);
                words += " ";
                // Together with the loop's increment, this skips past the "] " that ends "[n] ",
                // whatever the count's digits.
                iStart = result.IndexOf("] ", iEnd) + 1;
            }
            return words;
        }


        public static void Init()
        {
            _stopWords.Clear();
            using (StreamReader sr = new StreamReader(datapath+ICTCLASDataPath + "\\StopWords.txt", System.Text.Encoding.Default))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    _stopWords.Add(line);
                }
            }
        }

        /// <summary>
        /// 分词
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static IEnumerable<string> SplitWords(string input)
        {
            input = input.Replace("/", "");
            input = input.Replace(".", "");
            input = input.Replace("(", "");
            input = input.Replace("（", "");
            input = input.Replace(")", "");
            input = input.Replace("）", "");
            input = input.Replace("！", "");
            input = input.Replace("，", "");
            input = input.Replace("：", "");
            input = input.Replace(":", "");

            List<string> words = new List<string>();
            try
            {
                 // The segmenter is built again from the dictionary folder on each call.
                 WordSegmentSample ws = new WordSegmentSample(datapath+ICTCLASDataPath  + Path.DirectorySeparatorChar, 2);

                 //分词
                 List<WordResult[]> wordResultList = ws.Segment(input);

                for (int i = 0; i < wordResultList.Count; i++)
                {
                    // Starting at 1 and stopping before the last entry skips the first and last
                    // item of each segmented sentence.
                    for (int j = 1; j < wordResultList[i].Length - 1; j++)
                    {
                        string w = wordResultList[i][j].sWord;
                        if (w.Length > 1)
                        {
                            words.Add(w);
                        }
                    }
                }

                List<string> removeList = new List<string>();
                foreach (string word in words)
                {
                    foreach (string stopw in _stopWords)
                    {
                        // A case-sensitive, exact match against each line of the stop-word file.
                        if (string.Compare(stopw, word, false) == 0)
                        {
                            removeList.Add(word);
                            break;
                        }
                    }
                }

                foreach (string word in removeList)
                {
                    // removeList holds one entry per occurrence, and Remove drops one occurrence
                    // each time, so every copy of a stop word is removed.
                    words.Remove(word);
                }
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception carrying only the message, so the original type
                // and stack trace are lost.
                throw new Exception(ex.Message);
            }
            return words;
        }
    }
}
