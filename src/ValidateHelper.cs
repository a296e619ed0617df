/*
 * Provides static input checks: a digit-string parser, pattern tests for Latin letters, symbols
 * and numbers, and a network probe that counts any response within five seconds as success, which
 * IsConnectedInternet reuses as an online check. Empty input gets a neutral result (-1, false or
 * null) rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
namespace LawSearchSystem.Core
{
    /// <summary>
    /// 输入验证的辅助类
    /// </summary>
    public class ValidateHelper
    {
        /// <summary>
        /// IsConnectedInternet counts a response from this site within five seconds as being
        /// online, unless the TestURL setting names another address.
        /// </summary>
        private const string URL_TEST = "http://www.baidu.com";
        /// <summary>
        /// 判断是否为数字
        /// </summary>
        /// <param name="str">待判断的字符串</param>
        /// <returns></returns>
        public static int IsNumeric(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -1;
            }
            str = str.Trim();
            // Only a run of digits without sign or decimal point passes after trimming, so " 0012
            // " gives 12 while "-5" or "1.5" gives -1. A run too long for int makes int.Parse
            // throw.
            if (null != str && System.Text.RegularExpressions.Regex.IsMatch(str, @"^\d+$"))
                return int.Parse(str);
            else
                return -1;
        }

        /// <summary>
        /// 判断URL的合法性
        /// </summary>
        /// <param name="URL">返回结果</param>
        /// <returns>成功返回true失败返回false</returns>
        public static bool IsValidateURL(string URL)
        {
            WebResponse wrs = null;
            WebRequest wrq = null;
            bool ret = true;
            try
            {
                // Any failure yields false, whether an invalid URL, a timeout or an error status
                // that GetResponse raises as an exception. A received response is closed at once.
                wrq = WebRequest.Create(URL);
                // 5秒延迟
                wrq.Timeout = 5000;
                wrs = wrq.GetResponse();
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                if (null != wrs)
                {
                    wrs.Close();
                }
                wrq = null;
                wrs = null;
            }
            return ret;
        }

        /// <summary>
        /// 计算机是否连接互联网。
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectedInternet()
        {
            return IsValidateURL(ConfigManager.GetValue("TestURL") ?? URL_TEST);
        }

        /// <summary>
        /// 判断某个字符串是否含有英文字母
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public static bool IsEnlishWord(string word)
        {
            if (string.IsNullOrEmpty(word))
            {
                return false;
            }
            // True if at least one ASCII letter appears anywhere, so "法律A" is true and "123" is
            // false.
            bool isE = Regex.IsMatch(word.Trim(), @"[a-zA-Z]+");
            return isE;
        }

        /// <summary>
        /// 判断字符串中是否含有特殊符号
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public static bool HasSpecialCharacter(string word)
        {

            if (string.IsNullOrEmpty(word))
            {
                return false;
            }
            // The class holds ASCII and full-width punctuation, ASCII and full-width letters and
            // full-width digits, but no ASCII digits. So "合同１" and "合同A" match, while "合同123" does
            // not.
            string regText = ".*[~!@#$%^&*()_+{}:\"|<>?～！＃￥％……—＊（）——＋｛｝：“｜《》？a-zA-Z１２３４５６７８９０ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ].*";
            bool isE = Regex.IsMatch(word.Trim(), regText);
            return isE;
        }


        /// <summary>
        /// 获取字符串中的数字
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static List<string> ExtractNumbersFromString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            List<string> numbers = new List<string>();
            // The first alternative takes signed decimals with an optional lower-case exponent,
            // the second signed integers. Each match is printed and kept once, in first-seen
            // order, so "3条、3条、-1.5e+2" gives ["3", "-1.5e+2"].
            foreach (Match m in Regex.Matches(input, @"(\+|\-)?(\d+)?\.\d+((\+|\-)?e(\+|\-)?\d+)?|(\+|\-)?\d+"))
            {
                Console.WriteLine(m.Value);
                if (!numbers.Contains(m.Value))
                {
                    numbers.Add(m.Value);
                }
            }
            return numbers;
        }
    }
}
