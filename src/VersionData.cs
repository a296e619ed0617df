/*
 * Holds six plain string properties with no validation or conversion, so a value such as isNeed or
 * updateTime stays a string rather than a bool or date.
 */
namespace LawSearchSystem.Core
{
    /// <summary>
    /// 版本信息；
    /// </summary>
    public class VersionData
    {
        private string _ver;

        public string ver
        {
            get { return _ver; }
            set { _ver = value; }
        }
        private string _url;

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        private string _isNeed;

        public string isNeed
        {
            get { return _isNeed; }
            set { _isNeed = value; }
        }
        private string _updateTime;

        public string updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        private string _fileName;

        public string fileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// fileMd5 is only stored here; nothing in this class computes or compares it.
        /// </summary>
        private string _fileMd5;

        public string fileMd5
        {
            get { return _fileMd5; }
            set { _fileMd5 = value; }
        }
    }
}
