/*
 * Holds one record of indexed file data: a title, body and tag, plus its path, type, timestamps,
 * and a position and length in a file. It is a plain mutable holder. Every property reads and
 * writes its own backing field with no checks, so null or negative values pass through unchanged.
 * The six constructors differ only in which fields they take from the caller. Each fills most of
 * the rest with fixed defaults (zero counters, empty strings and a 1950-01-01 view time), so a
 * record is usable without further setup.
 */
using System;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 文件数据，一条文件数据对应文件中的一部分数据
    /// </summary>
    public class FileData
    {
        /// <summary>
        /// 编码
        /// </summary>
        const string ENCODING_STRING = "GB2312";
        /// <summary>
        /// 标题
        /// </summary>
        private string _title;
        /// <summary>
        /// 文件标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 正文
        /// </summary>
        private string _content;
        /// <summary>
        /// 正文
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// 标签数据
        /// </summary>
        private string _tag;
        /// <summary>
        /// 文件标签，标签中包含识别文件是否属于本系统的代码
        /// </summary>
        public string TAG
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        private string _path;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        private FileType _type;
        /// <summary>
        /// 文件类型
        /// </summary>
        public FileType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// 文件的时间
        /// </summary>
        private DateTime _time;
        /// <summary>
        /// 文件的时间
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            // Holds the caller's file time where a constructor takes one; otherwise it is set to
            // DateTime.Now when the record is built.
            set { _time = value; }
        }
        /// <summary>
        /// 文件摘要
        /// </summary>
        private string _summary;
        /// <summary>
        /// 文件摘要
        /// </summary>
        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        /// <summary>
        /// 开始位置
        /// </summary>
        private long _beginpos;
        /// <summary>
        /// 文件开始位置
        /// </summary>
        public long BeginPos
        {
            // Only the id/begin/len constructor and the (title, begin) constructor take a value
            // here. The others leave it at 0, so 0 alone cannot tell a record at the start of a
            // file from one whose position was never set.
            get { return _beginpos; }
            set { _beginpos = value; }
        }

        /// <summary>
        /// 记录长度
        /// </summary>
        private long _length;
        /// <summary>
        /// 记录长度
        /// </summary>
        public long Length
        {
            // Set from the caller only by the id/begin/len constructor; all others start it at 0.
            // Nothing here checks that BeginPos plus Length stays within the file.
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// 记录标识
        /// </summary>
        private Guid _id;
        /// <summary>
        /// 记录标识
        /// </summary>
        public Guid ID
        {
            // The parameterless and (title, begin) constructors generate a fresh Guid, and the
            // id/begin/len constructor takes one from the caller. The three constructors built
            // from title, content, tag, path and type leave it at the default Guid value, so
            // records made that way share the same ID until a caller assigns one.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 标记
        /// </summary>
        private int _state = 0;
        /// <summary>
        /// 标记
        /// </summary>
        public int State
        {
            // Every constructor starts this at 0; the class gives no other value a meaning.
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// 标志位
        /// </summary>
        private int _flag;
        /// <summary>
        /// 标志位
        /// </summary>
        public int Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        /// <summary>
        /// 地区
        /// </summary>
        private string _area;
        /// <summary>
        /// 地区
        /// </summary>
        public string Area
        {
            get { return _area; }
            set { _area = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _note;
        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        private string _enCode;
        /// <summary>
        /// 加密字符串
        /// </summary>
        public string EnCode
        {
            get { return _enCode; }
            set { _enCode = value; }
        }

        /// <summary>
        /// 数据自动分组
        /// </summary>
        private int _group;
        /// <summary>
        /// 数据自动分组
        /// </summary>
        public int Group
        {
            // Every constructor starts the group at 0, and the class itself never assigns any
            // other group.
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        /// <summary>
        /// 浏览时间
        /// </summary>
        private DateTime _latestViewTime;
        /// <summary>
        /// 浏览时间
        /// </summary>
        public DateTime LatestViewTime
        {
            // Every constructor sets this to 1950-01-01 instead of the current time, unlike Time
            // and CreateTime, so a record whose view time was never updated keeps that fixed early
            // date.
            get { return _latestViewTime; }
            set { _latestViewTime = value; }
        }
        
        /// <summary>
        /// 文件数据
        /// </summary>
        /// <param name="title">文件标题</param>
        /// <param name="content">正文</param>
        /// <param name="tag">文件标签，标签中包含识别文件是否属于本系统的代码</param>
        /// <param name="path">文件路径</param>
        /// <param name="type">文件类型</param>
        public FileData(string title, string content, string tag, string path, FileType type)
        {
            // Time and CreateTime each read DateTime.Now separately, so the two can differ by a
            // few ticks. ID, BeginPos, Length and Note keep their type defaults here.
            _title = title;
            _content = content;
            _tag = tag;
            _path = path;
            _type = type;
            _summary = "";
            _area = string.Empty;
            _state = 0;
            _time = DateTime.Now;
            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _flag = 0;
            _enCode = "";
            _group = 0;
        }
        /// <summary>
        /// 文件数据
        /// </summary>
        /// <param name="title">文件标题</param>
        /// <param name="content">正文</param>
        /// <param name="tag">文件标签，标签中包含识别文件是否属于本系统的代码</param>
        /// <param name="path">文件路径</param>
        /// <param name="type">文件类型</param>
        /// <param name="time">文件的时间</param>
        public FileData(string title, string content, string tag, string path, FileType type, DateTime time)
        {
            _title = title;
            _content = content;
            _tag = tag;
            _path = path;
            _type = type;
            // Time comes from the caller while CreateTime is still the moment of construction, so
            // the two can differ widely, for example a file time from years earlier.
            _time = time;
            _summary = "";
            _area = string.Empty;

            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _state = 0;
            _flag = 0;
            _enCode = "";
            _group = 0;
        }
        /// <summary>
        /// 文件数据
        /// </summary>
        /// <param name="title">文件标题</param>
        /// <param name="content">正文</param>
        /// <param name="tag">文件标签，标签中包含识别文件是否属于本系统的代码</param>
        /// <param name="path">文件路径</param>
        /// <param name="type">文件类型</param>
        /// <param name="time">文件的时间</param>
        /// <param name="summary">摘要</param>
        public FileData(string title, string content, string tag, string path, FileType type, DateTime time, string summary)
        {
            _title = title;
            _content = content;
            _tag = tag;
            _path = path;
            _type = type;
            _time = time;
            // The summary is stored as given, so a null argument leaves Summary null, unlike the
            // shorter constructors, which set it to an empty string.
            _summary = summary;
            _area = string.Empty;
            _state = 0;
            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _enCode = "";
            _flag = 0;
            _group = 0;
        }
        /// <summary>
        /// 文件数据
        /// </summary>
        /// <param name="id">唯一标识</param>
        /// <param name="begin">开始位置</param>
        /// <param name="len">数据长度</param>
        /// <param name="title">文件标题</param>
        /// <param name="content">正文</param>
        /// <param name="tag">文件标签，标签中包含识别文件是否属于本系统的代码</param>
        /// <param name="path">文件路径</param>
        /// <param name="type">文件类型</param>
        /// <param name="time">文件的时间</param>
        /// <param name="summary">摘要</param>
        public FileData(Guid id, long begin, long len,
             string title, string content, string tag, string path, FileType type, DateTime time, string summary)
        {
            // Takes the identity and position from the caller instead of generating them.
            // Everything else matches the seven-argument constructor, including Note left null.
            _id = id;
            _beginpos = begin;
            _length = len;
            _title = title;
            _content = content;
            _tag = tag;
            _path = path;
            _type = type;
            _time = time;
            _summary = summary;
            _area = string.Empty;
            _state = 0;
            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _enCode = "";
            _flag = 0;
            _group = 0;
        }
        /// <summary>
        /// 文件数据
        /// </summary>
        public FileData()
        {
            // Every text field except Summary starts empty and the type is OTHER. Summary is left
            // null because this constructor does not assign it.
            _title = "";
            _content = "";
            _tag = "";
            _path = "";
            _type = FileType.OTHER;
            _time = DateTime.Now;
            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _beginpos = 0;
            _length = 0;
            // A new Guid per call gives each default-built record its own identity.
            _id = Guid.NewGuid();
            _area = string.Empty;
            _state = 0;
            _note = string.Empty;
            _enCode = "";
            _flag = 0;
            _group = 0;
        }
        /// <summary>
        /// Makes a record known only by its title and start position. Length stays 0, Summary and
        /// Note stay null, and a new Guid is generated.
        /// </summary>
        public FileData(string title, long begin)
        {
            _title = title;
            _beginpos = begin;
            _content = "";
            _tag = "";
            _path = "";
            _type = FileType.OTHER;
            _time = DateTime.Now;
            _createTime = DateTime.Now;
            _latestViewTime = new DateTime(1950, 1, 1);
            _length = 0;
            _id = Guid.NewGuid();
            _area = string.Empty;
            _state = 0;
            _enCode = "";
            _group = 0;
            _flag = 0;
        }
    }
}
