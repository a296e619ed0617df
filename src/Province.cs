/*
 * Loads every line of a GB2312 text file into a list when constructed, then maps a title to the
 * first line that begins with the title's first two non-blank characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace LawSearchSystem.Core
{
    public class Province
    {
        private string _filePath;
        private List<string> _provinceDataSet;
        public List<string> ProvinceDataSet
        {
            get
            {
                return _provinceDataSet;
            }
        }
        public Province(string filePath)
        {
            // Fails with FileNotFoundException before any field is set. The file is read once
            // here, so later edits to it are not seen.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("省分数据不存在");
            }
            _filePath = filePath;
            GetALLProvinces();
        }
        private void GetALLProvinces()
        {
            _provinceDataSet = new List<string>();
            using (FileStream fs = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
            using (StreamReader streamReader = new StreamReader(fs, Encoding.GetEncoding("GB2312")))
            {
                string strLine = streamReader.ReadLine();
                while (strLine != null)
                {
                    _provinceDataSet.Add(strLine);
                    strLine = streamReader.ReadLine();
                }
            }
        }
        public string GetProvinceByTitle(string title)
        { 
            string partOfTitle = string.Empty;
            if (string.IsNullOrEmpty(title) || title.Trim().Length < 2)
            {
                return string.Empty;
            }
            // Leading spaces are trimmed first, so for "  AB cd" the prefix is "AB". A line "ABX"
            // matches but "XAB" does not, and the first match in file order wins.
            partOfTitle = title.Trim().Substring(0, 2);
            foreach (string province in _provinceDataSet)
            {
                if (0 == province.IndexOf(partOfTitle))
                {
                    return province;
                }
            }
            return string.Empty;
        }
    }
}
