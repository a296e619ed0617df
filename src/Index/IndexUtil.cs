/*
 * Converts between DateTime and the compact digit strings yyyyMMdd and yyyyMMddHHmmss, and
 * computes derived dates. The two string parsers never throw: any input they cannot turn into a
 * valid date gives DateTime.Now instead.
 */
using System;
using System.Globalization;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 索引辅助类
    /// </summary>
    public class IndexUtil
    {
        public static string DateTime2String(DateTime dateTime)
        {
            // The invariant culture keeps the digits and the Gregorian calendar fixed, whatever
            // the user's settings.
            return dateTime.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo).Trim();
        }

        public static string DateTime2StringyyyyMMddHHmmss(DateTime dateTime)
        {
            
            return dateTime.ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo).Trim();
        }

        /// <summary>
        /// yyyymmdd格式字符串转化为datetime
        /// </summary>
        /// <param name="dateString"></param>
        /// <returns></returns>
        public static DateTime String2DateTime(string dateString)
        {
            DateTime time = DateTime.Now;
            string timeString = string.Empty;

            long lDateTime = 0;
            try
            {
                // Parsing comes first, so null, letters or an empty string fail here and return
                // now before the length check runs.
                lDateTime = long.Parse(dateString);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }

            if (lDateTime < 0)
            {
                return DateTime.Now;
            }

            // Only exactly eight characters are accepted, so a seven-digit value also returns now.
            if (string.IsNullOrEmpty(dateString) || dateString.Length != 8)
            {
                return DateTime.Now;
            }

            try
            {
                // Rebuilt as yyyy-MM-dd 00:00:00 for DateTime.Parse; a month of 13 or a day past
                // the end of the month fails there and returns now.
                timeString = dateString.Substring(0, 4) + "-" + dateString.Substring(4, 2) + "-" + dateString.Substring(6, 2) + " 00:00:00";
                time = DateTime.Parse(timeString);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }

            return time;
        }


        /// <summary>
        /// yyyymmddHHmmss格式字符串转化为datetime
        /// </summary>
        /// <param name="dateString"></param>
        /// <returns></returns>
        public static DateTime String2DateTimeyyyyMMddHHmmss(string dateString)
        {
            DateTime time = DateTime.Now;

            long lDateTime = 0;
            try
            {
                lDateTime = long.Parse(dateString);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }

            if (lDateTime < 0)
            {
                return DateTime.Now;
            }

            if (string.IsNullOrEmpty(dateString) || dateString.Length != 14)
            {
                return DateTime.Now;
            }

            try
            {
                int year = int.Parse(dateString.Substring(0, 4));
                int month = int.Parse(dateString.Substring(4, 2));
                int day = int.Parse(dateString.Substring(6, 2));
                int hour = int.Parse(dateString.Substring(8, 2));
                int minute = int.Parse(dateString.Substring(10, 2));
                int second = int.Parse(dateString.Substring(12, 2));
                // The constructor throws on any part out of range, such as hour 24 or second 60,
                // and that case returns now.
                time = new DateTime(year, month, day,hour,minute,second);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }

            return time;
        }

        /// <summary>
        /// 格式化为xxxx-01-01 00:00:00的日期格式
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime GetFormatDate(string date)
        {
            // Only the first four characters count, taken as the year, giving midnight on the
            // first of January. A shorter string throws, since this method catches nothing.
            string strDate = date.Substring(0, 4) + "-01-01 00:00:00";
            return DateTime.Parse(strDate);
        }


        /// <summary>
        /// 取得指定日期的N天前的时间
        /// </summary>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static DateTime GetBackDateTime(DateTime endDate, int count)
        {
            DateTime dt = DateTime.Now;
            if (count < 0)
            {
                return DateTime.Now;
            }
            // Negative counts are rejected above, so negating turns the count into the number of
            // days to subtract; a count of 0 returns midnight of endDate itself.
            count = -1 * count;
            try
            {
                // The round trip through yyyy-MM-dd drops the time of day, so a successful result
                // falls at midnight. A result before DateTime.MinValue throws and gives now.
                dt = DateTime.Parse(endDate.ToString("yyyy-MM-dd")).AddDays(count);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }

            return dt;
        }
    }
}
