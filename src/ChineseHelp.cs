/*
 * Tests whether a string consists only of CJK ideographs in U+4E00–U+9FA5, and splits a string
 * into runs of such ideographs, digits and everything else.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LawSearchSystem.Core
{
    /// <summary>
    /// 中文字符的判断与切分
    /// </summary>
    public class ChineseHelp
    {
        /// <summary>
        /// 是否为汉字
        /// </summary>
        public static bool IsChina(string str)
        {
            // The anchors make any single other character fail, so 合同a gives false, as do null and
            // empty.
            return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[\u4e00-\u9fa5]+$");
        }

        /// <summary>
        /// 按同类字符切分：连续的汉字、连续的数字、连续的其他字符各为一段。
        /// For example, "2010年合同法.html" gives "2010", "年合同法" and ".html".
        /// </summary>
        public static List<string> SplitChineseSamely(string str)
        {
            List<string> parts = new List<string>();
            // The three alternatives together match every character, so joining the parts restores
            // the input; a null input throws.
            foreach (Match m in Regex.Matches(str, @"[\u4e00-\u9fa5]+|\d+|[^\u4e00-\u9fa5\d]+"))
            {
                parts.Add(m.Value);
            }
            return parts;
        }
    }
}
