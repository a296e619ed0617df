/*
 * Builds and queries a Lucene full-text index of document records, storing each record's text and
 * metadata as stored, tokenized fields and turning search hits back into FileData objects. Writes
 * go one of two ways: a full rebuild from a record list or a folder listing, or a per-record
 * change that deletes the document with a matching guid and adds a fresh one. Most search
 * overloads assemble a query string of required clauses and store their keywords in _keys for
 * summaries. They then pass the string to a reader that opens a searcher, maps the hits and clears
 * _keys when it finishes. The progress form and the two counters are static, so every instance
 * shares them, and the bulk indexing paths advance them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using LawSearchSystem.Core.Index;
using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using System.Threading;
using System.Globalization;

using Lucene.Net.Documents;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.QueryParsers;
using System.Windows.Forms;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// Instances carry per-search state: a search overload fills _keys just before calling a
    /// reader, and the reader consumes it, so an overload and the reader it calls must run as a
    /// pair on the same instance.
    /// </summary>
    public class IndexHelper
    {
        /// <summary>
        /// Field names shared by AddDocument, the query builders and the hit readers. Every
        /// document gets all of them, each stored and tokenized. If a name is changed, documents
        /// already in the index keep the old name, so queries and readers no longer find them.
        /// </summary>
        private const string CONTENT = "content";
        private const string TITLE = "title";
        private const string PATH = "path";
        private const string TAG = "tag";
        private const string TIME = "time";
        private const string ID = "guid";
        private const string STATE = "state";
        private const string AREA = "area";
        private const string BEGIN_POS = "beginPosition";
        private const string TYPE = "type";
        private const string LENGTH = "length";
        private const string NOTE = "note";
        private const string ENCODE = "code";
        private const string GROUP = "gruop";

        /// <summary>
        /// GetFlagQueryString filters on the flag field. The createTime and latestViewTime ranges,
        /// held as 14-digit yyyyMMddHHmmss text, drive SearchNew, SearchByCreateDate and
        /// SearchLatestView.
        /// </summary>
        private const string FLAG = "flag";
        private const string CREATE_TIME = "createTime";
        private const string LATEST_VIEWTIME = "latestViewTime";

        /// <summary>
        /// 索引文件夹目录
        /// </summary>
        private readonly string DIR;

        /// <summary>
        /// 进度条
        /// </summary>
        private static ProgressForm progressForm = null;

        /// <summary>
        /// 文件存放目录
        /// </summary>
        private string _filePath;

        /// <summary>
        /// 文件存放目录
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 搜索属性
        /// </summary>
        private SortField[] sf = null;
        /// <summary>
        /// 搜索排序。
        /// </summary>
        private Sort sort = null;

        /// <summary>
        /// Keywords of the current search, passed to GenerateSummary for each hit. Readers reset it
        /// to null after mapping hits successfully, so a search that sets nothing normally builds
        /// its summaries with null keys.
        /// </summary>
        private string[] _keys = null;

        /// <summary>
        /// Records the source folder that Index() lists and the folder that holds the index,
        /// creating either one when missing. It also sets the default sort that every reader uses
        /// when given none: the time field read as a long, newest first.
        /// </summary>
        public IndexHelper(string sourceFileDir, string indexFileDir)
        {
            this.FilePath = sourceFileDir;
            this.DIR = indexFileDir;
            sf = new SortField[1] { new SortField(TIME, SortField.LONG, true) };
            sort = new Sort(sf);

            if (!Directory.Exists(sourceFileDir))
            {
                Directory.CreateDirectory(sourceFileDir);
            }
            if (!Directory.Exists(indexFileDir))
            {
                Directory.CreateDirectory(indexFileDir);
            }
        }

        /// <summary>
        /// Leaves FilePath unset; among the members here, only Index() reads FilePath, and all the
        /// others work on the index folder alone.
        /// </summary>
        public IndexHelper(string indexFileDir)
        {
            if (!Directory.Exists(indexFileDir))
            {
                Directory.CreateDirectory(indexFileDir);
            }
            this.DIR = indexFileDir;
            sf = new SortField[1] { new SortField(TIME, SortField.LONG, true) };
            sort = new Sort(sf);
        }

        /// <summary>
        /// The getter never returns null: it replaces a null or disposed form with a new
        /// ProgressForm, so reading Progress after the form was disposed quietly creates another
        /// one. Because the backing field is static, setting the property replaces the form for
        /// every IndexHelper.
        /// </summary>
        protected static ProgressForm Progress
        {
            get
            {
                if (progressForm == null || progressForm.IsDisposed)
                    progressForm = new ProgressForm();
                return progressForm;
            }
            set
            {
                progressForm = value;
            }
        }

        /// <summary>
        /// 创建索引。
        /// </summary>
        public void Index()
        {
            // Full rebuild from the source folder. The writer is opened with create set to true,
            // so whatever index DIR held is replaced. Each listed file is read with a null
            // encoding argument and added exactly as GetFileData returns it, with no metadata
            // taken from elsewhere.
            Analyzer analyzer = new StandardAnalyzer();
            IndexWriter writer = new IndexWriter(DIR, analyzer, true);

            FileDataHelper fdh = new FileDataHelper();

            List<string> fileData = fdh.GetFileNameList(FilePath);

            FileData fd;
            foreach (string item in fileData)
            {
                // Skips names containing "~$", and paths that no longer exist by the time they are
                // read.
                if (-1 != item.IndexOf("~$") || !File.Exists(item))
                {
                    continue;
                }
                fd = fdh.GetFileData(item, null);
                AddDocument(fd, writer);

            }

            // Optimize merges the segments into one before Close commits the new index and
            // releases the write lock.
            writer.Optimize();
            writer.Close();
        }

        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="fileDataSet">用于创建索引的数据集</param>
        ///  <param name="progressForm">进度条</param>
        public void Index(List<FileData> fileDataSet, ProgressForm progressForm)
        {
            // Installs the caller's form as the shared progress form and resets the shared
            // counters so the private Index can report n/total. The index is then rebuilt from
            // scratch, so documents not in fileDataSet are dropped. A null fileDataSet throws at
            // Count.
            Progress = progressForm;

            //分析时的进度初始化
            currentCount = 0;
            totalCount = fileDataSet.Count;
            Progress.Maximum = totalCount;

            this.Index(fileDataSet, true);


        }

        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="fileDataSet">用于创建索引的数据集</param>
        public void Index(List<FileData> fileDataSet)
        {
            // With no form argument, the private Index still reports to Progress, whose getter
            // creates a form if none is set. The shared counters also carry on from wherever the
            // last run left them.
            this.Index(fileDataSet, true);
        }

        /// <summary>
        /// 向现有索引中存储值
        /// </summary>
        /// <param name="fileDataSet">用于增加的数据集</param> 
        /// <param name="progressForm">进度条</param>
        public void AppendIndex(List<FileData> fileDataSet, ProgressForm progressForm)
        {
            // Exist() is checked before the null and empty test. When no usable index is found,
            // even an empty list takes the rebuild path and produces a new, empty index.
            FileData fileData = null;

            if (!Exist())//如果不存在索引则重新创建索引
            {
                this.Index(fileDataSet, progressForm);
                return;
            }

            if (null == fileDataSet || 0 == fileDataSet.Count)
            {
                return;
            }

            Progress = progressForm;
            //分析时的进度初始化
            currentCount = 0;
            totalCount = fileDataSet.Count;
            Progress.Maximum = totalCount;
            Progress.Value1 = 0;

            // Each record replaces its old document instead of being added twice: the document
            // whose path matches the record's short path is found, deleted by its guid, and the
            // record is added. Every Delete and Add opens and closes the index on its own, and
            // Delete also optimizes, so each record costs two opens plus a merge.
            foreach (FileData fd in fileDataSet)
            {
                // Records flagged Delete are skipped before any progress update, so the bar does
                // not advance for them.
                if (fd.Flag == (int)FileFlag.Delete)
                {
                    continue;
                }

                Progress.Text = "正在更新索引中(" + currentCount + "/" + totalCount + ")";
                // GetShortPath keeps the last three path parts; for example,
                // C:\law\area\2008\a.txt gives area\2008\a.txt. SearchByDIR returns null when the
                // short path does not have three parts or no hit has that exact file name, and the
                // record is then treated as new.
                fileData = SearchByDIR(IndexHelper.GetShortPath(fd.Path));
                if (null == fileData)
                {
                    Add(fd);
                }
                else
                {
                    // Deletes the found document's guid, not fd.ID, so the old document is removed
                    // even when the incoming record carries a different guid.
                    Delete(fileData.ID);
                    Add(fd);
                }
                // Value1 is set before the increment, so the first record shows 0, and after the
                // last one the bar stands at the number of processed records minus one.
                Progress.Value1 = currentCount;
                currentCount++;
            }

        }

        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="fileDataSet">索引集合</param>
        /// <param name="isRewrite">是否重现创建</param>
        private void Index(List<FileData> fileDataSet, bool isRewrite)
        {
            // Writes every record in fileDataSet into DIR. Every caller passes isRewrite true, so
            // the writer starts a new index and the earlier documents are dropped.
            Analyzer analyzer = new StandardAnalyzer();
            IndexWriter writer = new IndexWriter(DIR, analyzer, isRewrite);

            FileDataHelper fdh = new FileDataHelper();


            FileData fileDataTemp;

            // A record that fails aborts the writer, which releases its write lock and leaves
            // the index as it was.
            try
            {
                //批量索引。
                foreach (FileData fd in fileDataSet)
                {
                    // fd.Path is dereferenced here, so it must not be null. Records whose path
                    // contains "~$" or whose file is gone are skipped without moving the progress
                    // counter.
                    if (-1 != fd.Path.IndexOf("~$") || !File.Exists(fd.Path))
                    {
                        continue;
                    }
                    fileDataTemp = null;
                    // Tries the stored encoding name first. Encoding.GetEncoding throws for a name
                    // it does not know, and any failure while reading with that encoding falls
                    // back to GetFileData with a null encoding.
                    try
                    {
                        fileDataTemp = fdh.GetFileData(fd.Path, Encoding.GetEncoding(fd.EnCode));
                    }
                    catch (Exception)
                    {
                        fileDataTemp = fdh.GetFileData(fd.Path, null);
                    }

                    // Fields not copied below, such as Content, Path and Type, keep what
                    // GetFileData read from the file. The listed ones come from the caller's
                    // record, so guid, title, times, state, flag and the rest survive a rebuild
                    // unchanged.
                    fileDataTemp.BeginPos = fd.BeginPos;
                    fileDataTemp.ID = fd.ID;
                    fileDataTemp.Length = fd.Length;
                    fileDataTemp.State = fd.State;
                    fileDataTemp.Area = fd.Area;
                    fileDataTemp.Title = fd.Title;
                    fileDataTemp.Time = fd.Time;
                    fileDataTemp.Length = fd.Length;
                    fileDataTemp.TAG = fd.TAG;
                    fileDataTemp.Note = fd.Note;
                    fileDataTemp.EnCode = fd.EnCode.Trim();
                    fileDataTemp.Group = fd.Group;

                    fileDataTemp.CreateTime = fd.CreateTime;
                    fileDataTemp.LatestViewTime = fd.LatestViewTime;
                    fileDataTemp.Flag = fd.Flag;

                    // The progress text shows the count before this record is counted, so the
                    // first added record reads 0/total.
                    AddDocument(fileDataTemp, writer);
                    Progress.Text = "更新索引中(" + currentCount + "/" + totalCount + ")";
                    Progress.Value1 = currentCount;
                    currentCount++;

                }
                writer.Optimize();
            }
            catch (Exception)
            {
                writer.Abort();
                throw;
            }
            writer.Close();
        }



        /// <summary>
        /// 增加索引文档。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="writer"></param>
        private static void AddDocument(FileData item, IndexWriter writer)
        {
            // Every field is stored and tokenized with the writer's analyzer, so guid, path and
            // state are matched by their tokens rather than as single exact terms. Time goes
            // through DateTime2String, while the creation and view times use the 14-digit form
            // that the range searches compare. Note, TAG and Group are converted with ToString,
            // and a null value reaching the Field constructor makes it throw.
            Document doc = new Document();
            doc.Add(new Field(TITLE, item.Title, Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(CONTENT, item.Content, Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(PATH, item.Path, Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(STATE, item.State.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(ID, item.ID.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(AREA, item.Area, Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(TIME, IndexUtil.DateTime2String(item.Time), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(BEGIN_POS, item.BeginPos.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(TYPE, item.Type.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(LENGTH, item.Length.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(NOTE, item.Note.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(TAG, item.TAG.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(ENCODE, item.EnCode.Trim(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(GROUP, item.Group.ToString(), Field.Store.YES, Field.Index.TOKENIZED));

            doc.Add(new Field(FLAG, item.Flag.ToString(), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(CREATE_TIME, IndexUtil.DateTime2StringyyyyMMddHHmmss(item.CreateTime), Field.Store.YES, Field.Index.TOKENIZED));
            doc.Add(new Field(LATEST_VIEWTIME, IndexUtil.DateTime2StringyyyyMMddHHmmss(item.LatestViewTime), Field.Store.YES, Field.Index.TOKENIZED));

            writer.AddDocument(doc);
        }


        /// <summary> 
        /// 删除指定的文档(写模式)。
        /// </summary> 
        /// <param name="writer">索引写入器</param> 
        private static void DeleteDocument(IndexWriter writer, string title)
        {
            // Deletes the documents whose title field contains exactly the term title. Titles were
            // tokenized when indexed, so a match needs title to equal one stored token. The writer
            // applies the delete when it commits.
            Document doc = new Document();
            doc.Add(new Field(TITLE, title, Field.Store.YES, Field.Index.TOKENIZED));
            writer.DeleteDocuments(new Term(TITLE, title));
        }


        /// <summary>
        /// 按内容搜索，并返回在搜索结果列表。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string key)
        {
            // Content search for one key. A null or empty key returns null rather than an empty
            // list. Only the characters that ChineseHelp.IsChina accepts survive into the phrase,
            // so other characters in key do not constrain the query.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            string queryString = this.GetQueryString(key, CONTENT);
            _keys = new string[] { key };
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按内容搜索，并返回在搜索结果列表。
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys)
        {
            // Unlike the single-key overload, the keys go through the array builder, which keeps
            // every character. Numeric keys become bare terms and the others become phrases, and
            // every clause is required.
            if (keys == null || 0 == keys.Length)
            {
                return null;
            }
            this.UpdateKeys(keys, null);
            string queryString = this.GetQueryString(keys, CONTENT);
            return SearchIndex(queryString);
        }

        /// <summary>
        /// Copies keys and then titleKeys into a new _keys array; for example, keys {"a"} and
        /// titleKeys {"b","c"} give {"a","b","c"}. When both are null or empty, _keys keeps its
        /// current value instead of being cleared.
        /// </summary>
        private void UpdateKeys(string[] keys, string[] titleKeys)
        {
            if (keys == null || 0 == keys.Length)//keys没有
            {
                if (titleKeys != null && 0 != titleKeys.Length)
                {
                    this._keys = new string[titleKeys.Length];
                    for (int i = 0; i < titleKeys.Length; i++)
                    {
                        _keys[i] = titleKeys[i];
                    }
                }
            }
            else
            {
                if (titleKeys == null || 0 == titleKeys.Length)//titleKeys没有
                {
                    this._keys = new string[keys.Length];
                    for (int i = 0; i < keys.Length; i++)
                    {
                        _keys[i] = keys[i];
                    }
                }
                else
                {
                    _keys = new string[keys.Length + titleKeys.Length];
                    for (int i = 0; i < keys.Length; i++)
                    {
                        _keys[i] = keys[i];
                    }
                    for (int i = 0; i < titleKeys.Length; i++)
                    {
                        _keys[i + keys.Length] = titleKeys[i];
                    }
                }
            }

        }

        /// <summary>
        /// 按Guid搜索；如果查到了，那么就返回包含该Guid的FileData ；
        /// 如果没有搜到，那么返回null。
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public FileData Searcher(Guid guid)
        {
            // Looks up a document by its guid field, parsing the query with StandardAnalyzer just
            // as the field was tokenized at indexing time. Returns the first hit in time order, or
            // null. Exist() also runs this as a probe and counts any exception it throws as a
            // missing index.
            string queryString;

            queryString = ID + ":" + guid.ToString() ;
            return SearchIndexSingle(queryString);
        }

        /// <summary>
        /// 按标题搜索，并返回在搜索结果列表。
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public List<FileData> Searcher2(string province, string title, int state)
        {
            // Title search. A null or empty title returns null. Title and province each add a
            // required title-field phrase built from their Chinese characters only, and a null or
            // empty province adds nothing.
            if (string.IsNullOrEmpty(title))
            {
                return null;
            }
            title.Trim();
            string queryString = this.GetQueryString(title, TITLE);
            queryString += this.GetQueryString(province, TITLE);

            // State 0 or 1 requires that exact state. Any other value accepts the inclusive range
            // from FileState.Deleted to FileState.CurValid. Lucene range queries compare terms as
            // text, so this range behaves numerically only while the bounds and stored states have
            // the same number of digits.
            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";

            }
            _keys = new string[] { title };
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按标题搜索，并返回在搜索结果列表。
        /// </summary>
        /// <param name="titles"></param>
        /// <returns></returns>
        public List<FileData> Searcher2(string province, string[] titles, int state)
        {
            // Nothing checks titles here. Null or empty titles make GetQueryString return null,
            // which concatenates as nothing, and the query then filters by province and state
            // alone.
            string queryString = this.GetQueryString(titles, TITLE);
            queryString += this.GetQueryString(province, TITLE);

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";

            }
            this.UpdateKeys(null, titles);
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按地域搜索
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public List<FileData> SearcherByArea(string area)
        {
            // Area search: a required phrase on the area field made of the Chinese characters of
            // area. _keys is not set, so summaries use whatever _keys holds, normally null.
            if (string.IsNullOrEmpty(area))
            {
                return null;
            }
            area.Trim();
            string queryString = this.GetQueryString(area, AREA);
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 获取索引中id和title
        /// </summary>
        /// <returns></returns>
        public List<FileData> SearchALLGuidAndTitle()
        {
            // Returns every document whose state lies in the Deleted..CurValid range, mapped by
            // SearchIndexThin, which fills metadata but neither Content nor Summary.
            string queryString = "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            return SearchIndexThin(queryString);
        }

        /// <summary>
        /// Uses the same state range, but SearchIndexALL also fills Content and Summary for every
        /// hit, so the entire stored text of the index is loaded into memory.
        /// </summary>
        public List<FileData> SearchALL()
        {
            string queryString = "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            return SearchIndexALL(queryString);
        }

        /// <summary>
        /// With isALL false, the flag range from GetFlagQueryString is added; with isALL true,
        /// documents of every flag value are returned.
        /// </summary>
        public List<FileData> SearchALLGuidAndTitle(bool isALL)
        {
            string queryString = "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            if (!isALL)
            {
                queryString += GetFlagQueryString();
            }
            return SearchIndexThin(queryString);
        }

        /// <summary>
        /// Full-content counterpart of the overload above, with the same isALL rule for the flag
        /// filter.
        /// </summary>
        public List<FileData> SearchALL(bool isALL)
        {
            string queryString = "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            if (!isALL)
            {
                queryString += GetFlagQueryString();
            }
            return SearchIndexALL(queryString);
        }

        /// <summary>
        /// 按搜索条件搜索；必须以关键字和地域组合搜索
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="province"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys, string title, string province, int state)
        {
            // Content keys go through the array builder, while title and province both become
            // title-field phrases. Each piece is a required clause, so a hit must match all of
            // them. _keys receives only the content keys, so summaries are built around those and
            // not the title words.
            string queryString = this.GetQueryString(keys, CONTENT);//内容
            queryString += this.GetQueryString(title, TITLE);//标题
            _keys = keys;
            queryString += ' ';
            queryString += this.GetQueryString(province, TITLE);//区域

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按搜索条件搜索；必须至少有其中一个关键词和地域组合搜索
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="province"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys, string[] titles, string province, int state)
        {
            // Adds the province clause only when province is non-empty, and builds titles with the
            // array builder. _keys again receives only the content keys.
            string queryString = this.GetQueryString(keys, CONTENT);//内容
            queryString += this.GetQueryString(titles, TITLE);//标题
            _keys = keys;
            if (!string.IsNullOrEmpty(province))
            {
                queryString += ' ';
                queryString += this.GetQueryString(province, TITLE);//区域
            }

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按搜索条件搜索；必须以关键字、时间和地域范围组合搜索
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="province"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys, string title, string province, DateTime begin, DateTime end, int state)
        {
            // Time bounds use only the years: the lower bound is begin's year minus one followed
            // by 9999, and the upper bound is end's year followed by 9999. For example, begin
            // 2005-06-01 and end 2008-03-15 give time:[ 20049999 TO 20089999 ], so the month and
            // day of begin and end have no effect. In this overload, province filters the area
            // field, and the flag filter is always added.
            string queryString = this.GetQueryString(keys, CONTENT);
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";
            queryString += this.GetQueryString(province, AREA);
            queryString += this.GetQueryString(title, TITLE);
            queryString += " +";
            queryString = queryString + "time:[ " + s_begin + " TO " + s_end + " ]";

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += " +";
                queryString = queryString + "state:[ " + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + " ]";
            }
            queryString += GetFlagQueryString();
            _keys = keys;
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按搜索条件搜索；必须至少有其中一个标题和地域范围组合搜索
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="province"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys, string[] titles, string province, DateTime begin, DateTime end, int state)
        {
            // Uses the same year-based time bounds as the overload above. Province, when given, is
            // matched against the title field, and UpdateKeys puts both content keys and titles
            // into _keys.
            string queryString = this.GetQueryString(keys, CONTENT);
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";
            if (!string.IsNullOrEmpty(province))
            {
                queryString += this.GetQueryString(province, TITLE);
            }
            queryString += this.GetQueryString(titles, TITLE);
            queryString += " +";
            queryString = queryString + "time:[ " + s_begin + " TO " + s_end + " ]";

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += " +";
                queryString = queryString + "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            queryString += GetFlagQueryString();
            UpdateKeys(keys, titles);
            return SearchIndex(queryString);
        }

        /// <summary>
        /// Time-and-area search with no keywords: the year bounds as above, province on the area
        /// field when non-empty, then the state and flag filters. _keys is not set.
        /// </summary>
        public List<FileData> Searcher(string province, DateTime begin, DateTime end, int state)
        {
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";
            string queryString = "+time:[" + s_begin + " TO " + s_end + "]";
            if (!string.IsNullOrEmpty(province))
            {
                queryString += this.GetQueryString(province, AREA);
            }

            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString += "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";

            }
            queryString += GetFlagQueryString();
            return SearchIndex(queryString);
        }

        /// <summary>
        /// 按搜索条件搜索；必须以关键字、时间和地域范围组合搜索
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="province"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<FileData> Searcher(string[] keys, string province, DateTime begin, DateTime end, int state)
        {
            // Province, when given, is matched against the title field. Null or empty keys add no
            // content clause, so the time, state and flag clauses alone decide the hits.
            string queryString = "";
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";

            if (!string.IsNullOrEmpty(province))
            {
                queryString += this.GetQueryString(province, TITLE);
            }
            queryString += this.GetQueryString(keys, CONTENT);
            queryString += " +";
            queryString = queryString + "time:[ " + s_begin + " TO " + s_end + " ]";
            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString = queryString + "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            queryString += GetFlagQueryString();
            _keys = keys;
            return SearchIndex(queryString);

        }


        /// <summary>
        /// Title and province both become title-field phrases. Unlike most of the time overloads,
        /// this one adds no flag filter, so records of any flag value come back. A null or empty
        /// title adds no clause instead of returning null.
        /// </summary>
        public List<FileData> Searcher2(string province, string title, DateTime begin, DateTime end, int state)
        {
            string queryString = "";
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";
            queryString += this.GetQueryString(title, TITLE);
            queryString += " +";
            queryString = queryString + "time:[ " + s_begin + " TO " + s_end + " ]";

            queryString += this.GetQueryString(province, TITLE);
            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {
                queryString = queryString + "+state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            _keys = new string[] { title };
            return SearchIndex(queryString);

        }

        /// <summary>
        /// Here province is matched against the area field and titles against the title field, and
        /// the flag filter is added. _keys receives the titles only.
        /// </summary>
        public List<FileData> Searcher2(string province, string[] titles, DateTime begin, DateTime end, int state)
        {
            string queryString = "";
            //时间
            int i_begin = int.Parse(begin.ToString("yyyy", DateTimeFormatInfo.InvariantInfo));
            i_begin--;
            string s_begin = i_begin.ToString();
            s_begin += "9999";
            string s_end = end.ToString("yyyy", DateTimeFormatInfo.InvariantInfo);
            s_end += "9999";

            queryString += this.GetQueryString(titles, TITLE);
            queryString += " +";
            queryString = queryString + "time:[ " + s_begin + " TO " + s_end + " ]";
            queryString += this.GetQueryString(province, AREA);
            if (state == 0 || state == 1)
            {
                queryString += this.GetQueryString(state, STATE);
            }
            else
            {

                queryString += "+";
                queryString = queryString + "state:[" + (int)FileState.Deleted + " TO " + (int)FileState.CurValid + "]";
            }
            queryString += GetFlagQueryString();
            this.UpdateKeys(null, titles);
            return SearchIndex(queryString);

        }

        /// <summary>
        /// 搜索数字类型的函数
        /// </summary>
        /// <param name="keyNumber"></param>
        /// <returns></returns>
        public List<FileData> Searcher(long keyNumber)
        {
            // Numeric content search: the number becomes a bare required term; for example, 2008
            // gives +content:2008 followed by the flag filter. _keys holds its text for the
            // summary.
            string queryString = this.GetQueryString(keyNumber, CONTENT);
            queryString += GetFlagQueryString();
            _keys = new string[] { keyNumber.ToString() };
            return SearchIndex(queryString);
        }

        /// <summary>
        /// Finds the document for a short path of the form area\number\file name, as made by
        /// GetShortPath. The first part adds a phrase of its Chinese characters on the path field,
        /// and the second must parse as an int and adds a term. The file name is split into pieces,
        /// each adding its own clause. Because path is tokenized, several files can match, so the
        /// final step keeps only an exact file-name match.
        /// </summary>
        public FileData SearchByDIR(string shortPath)
        {

            /// <summary> 按短路径搜索，最后一级(文件名)需要先分词
            /// </summary>

            string[] pathes = shortPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string queryString = string.Empty;
            string chinese = string.Empty;

            // Any count other than exactly three non-empty parts returns null. Empty parts from
            // doubled or leading backslashes are removed before counting.
            if (null == pathes || 3 != pathes.Length)
            {
                return null;
            }

            // Parse failures, such as a non-numeric middle part, and any search error are shown in
            // a message box and returned as null, so AppendIndex then adds the record as new.
            try
            {

                queryString += this.GetQueryString(pathes[0], PATH);
                queryString += this.GetQueryString(int.Parse(pathes[1]), PATH);

                /// <summary>
                /// pathes[2]进行分词.且之间加上空格
                /// </summary>
                List<string> keys = ChineseHelp.SplitChineseSamely(pathes[2]);
                // Each non-empty piece of the file name becomes a required clause, so every piece
                // must appear among the path tokens. Numeric pieces go through int.Parse, so a
                // digit run beyond int range throws and ends in the catch below.
                for (int i = 0; i < keys.Count; i++)
                {
                    chinese = keys[i].Trim();
                    if (string.IsNullOrEmpty(chinese))
                    {
                        continue;
                    }
                    if (-1 != ValidateHelper.IsNumeric(chinese))
                    {
                        queryString += this.GetQueryString(int.Parse(chinese), PATH);
                    }
                    else
                    {
                        queryString += this.GetQueryString(chinese, PATH);
                    }
                }
                // Passes the third part on so the hits can be narrowed to the one whose stored
                // file name equals it exactly.
                return SearchIndexSingle(queryString, pathes[2]);
            }
            catch (Exception e)
            {
                MessageBox.Show("文件的路径格式不正确:" + shortPath + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 按照范围搜索
        /// </summary>
        /// <param name="endDate">结束日期</param>
        /// <param name="backDaySpan">向前</param>
        /// <returns></returns>
        public List<FileData> SearchNew(DateTime endDate, int backDaySpan)
        {
            // Returns documents created in the backDaySpan days ending on endDate, newest
            // createTime first, with the flag filter applied. A negative span returns null.
            if (backDaySpan < 0)
            {
                return null;
            }

            string begin = string.Empty;
            string end = string.Empty;

            //排序 倒序。
            SortField[] myCreateTimeSort = { new SortField(CREATE_TIME, SortField.LONG, true) };
            Sort mySort = new Sort(myCreateTimeSort);

            string queryString = string.Empty;
            DateTime beginDate = IndexUtil.GetBackDateTime(endDate, backDaySpan);

            // HHmmss is appended to the day strings so the bounds cover whole days in the 14-digit
            // form stored in createTime. For example, a span of 7 days ending 20240110 gives
            // [20240103000000 TO 20240110235959].
            begin = IndexUtil.DateTime2String(beginDate) + "000000";
            end = IndexUtil.DateTime2String(endDate) + "235959";

            queryString = "+createTime:[" + begin + " TO " + end + "]";
            queryString += GetFlagQueryString();

            return SearchIndex(queryString, mySort, long.MaxValue);
        }

        /// <summary>
        ///最近查看文档
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<FileData> SearchLatestView(int count)
        {
            // Returns up to count documents, most recently viewed first; a count of zero or less
            // returns null. The range runs from a fixed lower bound to the current moment, so view
            // times later than now or below that bound are excluded, and the flag filter applies.
            if (count <= 0)
            {
                return null;
            }
            string begin = string.Empty;
            string end = string.Empty;

            //排序 倒序。
            SortField[] myLatestViewTimeSort = { new SortField(LATEST_VIEWTIME, SortField.LONG, true) };
            Sort mySort = new Sort(myLatestViewTimeSort);

            string queryString = string.Empty;

            begin = "19511122112222";
            end = IndexUtil.DateTime2StringyyyyMMddHHmmss(DateTime.Now);

            queryString = "+latestViewTime:[" + begin + " TO " + end + "]";
            queryString += GetFlagQueryString();
            return SearchIndex(queryString, mySort, count);
        }

        /// <summary>
        /// 仅按照创建时间查询
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<FileData> SearchByCreateDate(DateTime date)
        {
            // Returns documents created on the calendar day of date. Both bounds use the same day
            // string, padded to 000000 and 235959, and results are sorted by createTime descending
            // with the flag filter.
            string begin = string.Empty;
            string end = string.Empty;

            SortField[] myCreateTimeSort = { new SortField(CREATE_TIME, SortField.LONG, true) };
            Sort mySort = new Sort(myCreateTimeSort);
            begin = IndexUtil.DateTime2String(date) + "000000";
            end = IndexUtil.DateTime2String(date) + "235959";

            string queryString = "+createTime:[" + begin + " TO " + end + "]";
            queryString += GetFlagQueryString();
            return SearchIndex(queryString, mySort, long.MaxValue);
        }

        /// <summary>
        /// 查询索引库方法
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        public List<FileData> SearchIndex(string queryString)
        {
            // Entry point for a raw query string: uses the instance's time sort and returns every
            // hit.
            return SearchIndex(queryString, null, long.MaxValue);
        }

        /// <summary>
        /// Core reader. A negative top returns null. Otherwise it parses the query with content as
        /// the default field, sorts by sortInput or the time sort, and maps the first top hits into
        /// FileData, each with a summary built from content, _keys, 3 and the title length. Content
        /// itself is not copied into the results. Parse and search errors propagate to the caller.
        /// </summary>
        private List<FileData> SearchIndex(string queryString, Sort sortInput, long top)
        {
            if (top < 0)
            {
                return null;
            }
            List<FileData> list = new List<FileData>();
            //先对搜索的关键词进行分词操作，中文常用的是盘古分词和“特易”分词；英文分词器比较多，但我只知道两个：一个是StandardAnalyzer，另一个WhitespaceAnalyzer
            Analyzer analyzer = new StandardAnalyzer();
            //IndexSearcher是用来在建立索引之后从索引中搜索信息的。但在创建IndexSearcher的时候需要读Directory比较费时，通过多次搜索共享同一个IndexSearcher可取得提高性能的效果。
            IndexSearcher searcher = new IndexSearcher(DIR);
            //QueryParser是一个用于分析查询字符串的查询分析器。可以通过构造函数的第二个参数设置默认的搜索关键词所在的字段的名称。
            QueryParser parserKey = new QueryParser(CONTENT, analyzer);
            Query query = parserKey.Parse(queryString);
            Hits hits = null;
            if (null == sortInput)
            {
                hits = searcher.Search(query, this.sort);
            }
            else
            {
                hits = searcher.Search(query, sortInput);
            }

            FileData info = null;
            int count = hits.Length();

            // Unlimited searches pass long.MaxValue, which is cut to the hit count; for example,
            // top 10 with 4 hits maps 4.
            if (top > count)
            {
                top = count;
            }
            try
            {
                for (int i = 0; i < top; i++)
                {
                    info = new FileData();
                    info.Title = hits.Doc(i).Get(TITLE);
                    info.Summary = FileDataHelper.GenerateSummary(hits.Doc(i).Get(CONTENT), _keys, 3, info.Title.Length);
                    info.Path = hits.Doc(i).Get(PATH);
                    info.Time = IndexUtil.GetFormatDate(hits.Doc(i).Get(TIME));
                    info.ID = new Guid(hits.Doc(i).Get(ID));
                    info.BeginPos = long.Parse(hits.Doc(i).Get(BEGIN_POS));
                    info.State = int.Parse(hits.Doc(i).Get(STATE));
                    info.Area = hits.Doc(i).Get(AREA);
                    info.Type = FileDataHelper.GetFileType2(hits.Doc(i).Get(TYPE));
                    info.Length = long.Parse(hits.Doc(i).Get(LENGTH));
                    info.Note = hits.Doc(i).Get(NOTE);
                    info.TAG = hits.Doc(i).Get(TAG);
                    info.EnCode = hits.Doc(i).Get(ENCODE);
                    info.Group = int.Parse(hits.Doc(i).Get(GROUP));
                    info.Flag = int.Parse(hits.Doc(i).Get(FLAG));

                    info.CreateTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(CREATE_TIME));
                    info.LatestViewTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(LATEST_VIEWTIME));

                    list.Add(info);

                }
                searcher.Close();
                // Runs only on success. If mapping fails, _keys keeps its value for the next
                // search on this instance.
                if (_keys != null && _keys.Length > 0)
                {
                    _keys = null;
                }
                return list;
            }
            catch (Exception e)
            {
                // An error while mapping any hit, such as a stored number that fails to parse,
                // returns null instead of a partial list.
                searcher.Close();
                return null;
            }

        }

        /// <summary>
        /// 查询索引库方法
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        private List<FileData> SearchIndex(string queryString, int number)
        {
            return SearchIndex(queryString, null, number);
        }

        /// <summary>
        /// Maps every hit in time order, including the full Content and a summary. There is no
        /// catch here, so an error in a stored field propagates to the caller.
        /// </summary>
        private List<FileData> SearchIndexALL(string queryString)
        {
            List<FileData> list = new List<FileData>();
            //先对搜索的关键词进行分词操作，中文常用的是盘古分词和“特易”分词；英文分词器比较多，但我只知道两个：一个是StandardAnalyzer，另一个WhitespaceAnalyzer
            Analyzer analyzer = new StandardAnalyzer();
            //IndexSearcher是用来在建立索引之后从索引中搜索信息的。但在创建IndexSearcher的时候需要读Directory比较费时，通过多次搜索共享同一个IndexSearcher可取得提高性能的效果。
            IndexSearcher searcher = new IndexSearcher(DIR);
            //QueryParser是一个用于分析查询字符串的查询分析器。可以通过构造函数的第二个参数设置默认的搜索关键词所在的字段的名称。
            QueryParser parserKey = new QueryParser(CONTENT, analyzer);
            Query query = parserKey.Parse(queryString);
            Hits hits = searcher.Search(query, this.sort);

            FileData info = null;
            for (int i = 0; i < hits.Length(); i++)
            {
                info = new FileData();
                info.Content = hits.Doc(i).Get(CONTENT);
                info.Title = hits.Doc(i).Get(TITLE);
                info.Summary = FileDataHelper.GenerateSummary(hits.Doc(i).Get(CONTENT), _keys, 3, info.Title.Length);
                info.Path = hits.Doc(i).Get(PATH);
                info.Time = IndexUtil.GetFormatDate(hits.Doc(i).Get(TIME));
                info.ID = new Guid(hits.Doc(i).Get(ID));
                info.BeginPos = long.Parse(hits.Doc(i).Get(BEGIN_POS));
                info.State = int.Parse(hits.Doc(i).Get(STATE));
                info.Area = hits.Doc(i).Get(AREA);
                info.Type = FileDataHelper.GetFileType2(hits.Doc(i).Get(TYPE));
                info.Length = long.Parse(hits.Doc(i).Get(LENGTH));
                info.Note = hits.Doc(i).Get(NOTE);
                info.TAG = hits.Doc(i).Get(TAG);
                info.EnCode = hits.Doc(i).Get(ENCODE);
                info.Group = int.Parse(hits.Doc(i).Get(GROUP));
                info.Flag = int.Parse(hits.Doc(i).Get(FLAG));

                info.CreateTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(CREATE_TIME));
                info.LatestViewTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(LATEST_VIEWTIME));

                list.Add(info);

            }
            searcher.Close();
            if (_keys != null && _keys.Length > 0)
            {
                _keys = null;
            }
            return list;
        }


        /// <summary>
        /// 查询索引库方法
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        private List<FileData> SearchIndexThin(string queryString)
        {
            // Maps each hit's metadata but neither Content nor Summary, so _keys plays no part in
            // the result, though it is still cleared.
            List<FileData> list = new List<FileData>();
            //先对搜索的关键词进行分词操作，中文常用的是盘古分词和“特易”分词；英文分词器比较多，但我只知道两个：一个是StandardAnalyzer，另一个WhitespaceAnalyzer
            Analyzer analyzer = new StandardAnalyzer();
            //IndexSearcher是用来在建立索引之后从索引中搜索信息的。但在创建IndexSearcher的时候需要读Directory比较费时，通过多次搜索共享同一个IndexSearcher可取得提高性能的效果。
            IndexSearcher searcher = new IndexSearcher(DIR);
            //QueryParser是一个用于分析查询字符串的查询分析器。可以通过构造函数的第二个参数设置默认的搜索关键词所在的字段的名称。
            QueryParser parserKey = new QueryParser(CONTENT, analyzer);
            Query query = parserKey.Parse(queryString);
            Hits hits = searcher.Search(query, this.sort);

            FileData info = null;
            for (int i = 0; i < hits.Length(); i++)
            {
                info = new FileData();
                info.Title = hits.Doc(i).Get(TITLE);
                info.Path = hits.Doc(i).Get(PATH);
                info.ID = new Guid(hits.Doc(i).Get(ID));
                info.Type = FileDataHelper.GetFileType2(hits.Doc(i).Get(TYPE));
                info.Length = long.Parse(hits.Doc(i).Get(LENGTH));
                info.Area = hits.Doc(i).Get(AREA);
                info.Time = IndexUtil.GetFormatDate(hits.Doc(i).Get(TIME));
                info.State = int.Parse(hits.Doc(i).Get(STATE));
                info.Note = hits.Doc(i).Get(NOTE);
                info.TAG = hits.Doc(i).Get(TAG);
                info.EnCode = hits.Doc(i).Get(ENCODE);
                info.Group = int.Parse(hits.Doc(i).Get(GROUP));
                info.BeginPos = int.Parse(hits.Doc(i).Get(BEGIN_POS));
                info.Flag = int.Parse(hits.Doc(i).Get(FLAG));
                info.CreateTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(CREATE_TIME));
                info.LatestViewTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(LATEST_VIEWTIME));
                list.Add(info);

            }
            searcher.Close();
            if (_keys != null && _keys.Length > 0)
            {
                _keys = null;
            }
            return list;
        }

        /// <summary>
        /// Returns the first hit in time order, or null when nothing matches. Content is set to
        /// empty, so Add reloads the text from the file when such a record is written back.
        /// </summary>
        private FileData SearchIndexSingle(string queryString)
        {
            //先对搜索的关键词进行分词操作，中文常用的是盘古分词和“特易”分词；英文分词器比较多，但我只知道两个：一个是StandardAnalyzer，另一个WhitespaceAnalyzer
            Analyzer analyzer = new StandardAnalyzer();
            //IndexSearcher是用来在建立索引之后从索引中搜索信息的。但在创建IndexSearcher的时候需要读Directory比较费时，通过多次搜索共享同一个IndexSearcher可取得提高性能的效果。
            IndexSearcher searcher = new IndexSearcher(DIR);
            //QueryParser是一个用于分析查询字符串的查询分析器。可以通过构造函数的第二个参数设置默认的搜索关键词所在的字段的名称。
            QueryParser parserKey = new QueryParser(CONTENT, analyzer);
            Query query = parserKey.Parse(queryString);
            Hits hits = searcher.Search(query, this.sort);

            FileData info = null;
            if (null == hits || hits.Length() <= 0)
            {
                searcher.Close();
                return null;
            }

            info = new FileData();
            info.Content = "";
            info.Title = hits.Doc(0).Get(TITLE);
            info.Summary = FileDataHelper.GenerateSummary(hits.Doc(0).Get(CONTENT), _keys, 3, info.Title.Length);
            info.Path = hits.Doc(0).Get(PATH);
            info.Time = IndexUtil.GetFormatDate(hits.Doc(0).Get(TIME));
            info.ID = new Guid(hits.Doc(0).Get(ID));
            info.BeginPos = long.Parse(hits.Doc(0).Get(BEGIN_POS));
            info.State = int.Parse(hits.Doc(0).Get(STATE));
            info.Area = hits.Doc(0).Get(AREA);
            info.Type = FileDataHelper.GetFileType2(hits.Doc(0).Get(TYPE));
            info.Length = long.Parse(hits.Doc(0).Get(LENGTH));
            info.TAG = hits.Doc(0).Get(TAG);
            info.Note = hits.Doc(0).Get(NOTE);
            info.EnCode = hits.Doc(0).Get(ENCODE);
            info.Group = int.Parse(hits.Doc(0).Get(GROUP));
            info.Flag = int.Parse(hits.Doc(0).Get(FLAG));

            info.CreateTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(0).Get(CREATE_TIME));
            info.LatestViewTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(0).Get(LATEST_VIEWTIME));
            searcher.Close();
            if (_keys != null && _keys.Length > 0)
            {
                _keys = null;
            }
            return info;
        }

        /// <summary>
        /// 仅用于SearchByDIR函数.由于shortPath是作为QueryString.可能每个文件有重复的地方
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        private FileData SearchIndexSingle(string queryString, string titleInput)
        {

            // Walks the hits in time order and returns the first whose stored path ends in a file
            // name equal to titleInput, using case-sensitive ordinal Equals. Returns null when no
            // hit matches.
            Analyzer analyzer = new StandardAnalyzer();
            //IndexSearcher是用来在建立索引之后从索引中搜索信息的。但在创建IndexSearcher的时候需要读Directory比较费时，通过多次搜索共享同一个IndexSearcher可取得提高性能的效果。
            IndexSearcher searcher = new IndexSearcher(DIR);
            //QueryParser是一个用于分析查询字符串的查询分析器。可以通过构造函数的第二个参数设置默认的搜索关键词所在的字段的名称。
            QueryParser parserKey = new QueryParser(CONTENT, analyzer);
            Query query = parserKey.Parse(queryString);
            Hits hits = searcher.Search(query, this.sort);

            FileData info = null;
            FileInfo fileInfo = null;

            if (null == hits || hits.Length() <= 0)
            {
                searcher.Close();
                return null;
            }

            for (int i = 0; i < hits.Length(); i++)
            {
                info = new FileData();
                info.Content = "";
                info.Title = hits.Doc(i).Get(TITLE);
                info.Path = hits.Doc(i).Get(PATH);
                fileInfo = new FileInfo(info.Path);
                // Hits with a different file name reset info to null, so a loop that ends without
                // a match returns null.
                if (!fileInfo.Name.Equals(titleInput))
                {
                    info = null;
                    continue;
                }
                info.Summary = FileDataHelper.GenerateSummary(hits.Doc(i).Get(CONTENT), _keys, 3, info.Title.Length);
                info.Time = IndexUtil.GetFormatDate(hits.Doc(i).Get(TIME));
                info.ID = new Guid(hits.Doc(i).Get(ID));
                info.BeginPos = long.Parse(hits.Doc(i).Get(BEGIN_POS));
                info.State = int.Parse(hits.Doc(i).Get(STATE));
                info.Area = hits.Doc(i).Get(AREA);
                info.Type = FileDataHelper.GetFileType2(hits.Doc(i).Get(TYPE));
                info.Length = long.Parse(hits.Doc(i).Get(LENGTH));
                info.TAG = hits.Doc(i).Get(TAG);
                info.Note = hits.Doc(i).Get(NOTE);
                info.EnCode = hits.Doc(i).Get(ENCODE);
                info.Group = int.Parse(hits.Doc(i).Get(GROUP));
                info.Flag = int.Parse(hits.Doc(i).Get(FLAG));
                info.CreateTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(CREATE_TIME));
                info.LatestViewTime = IndexUtil.String2DateTimeyyyyMMddHHmmss(hits.Doc(i).Get(LATEST_VIEWTIME));
                break;
            }
            searcher.Close();
            if (_keys != null && _keys.Length > 0)
            {
                _keys = null;
            }
            return info;
        }

        /// <summary>
        /// Turns each key into a required clause on field. When IsNumeric returns -1 for a key such
        /// as xyz, the key becomes +content:"x y z", a phrase of its single characters. Otherwise
        /// it becomes a bare term followed by a space, such as +content:2008. Null or empty keys
        /// give null.
        /// </summary>
        public string GetQueryString(string[] keys, string field)
        {
            if (keys == null || 0 == keys.Length)
            {
                return null;
            }

            string queryString = "";
            string temp = "";
            for (int i = 0; i < keys.Length; i++)
            {
                if (-1 == ValidateHelper.IsNumeric(keys[i]))//不是数字形式【字母也不是】
                {
                    temp = "+" + field + ":";
                    temp += "\"";
                    for (int j = 0; j < keys[i].Length - 1; j++)
                    {
                        temp += keys[i][j];
                        temp += ' ';
                    }
                    temp += keys[i][keys[i].Length - 1];
                    temp += "\"";
                }
                else
                {
                    temp = "+" + field + ":" + keys[i] + " ";
                }
                queryString += temp;
            }
            return queryString;
        }

        #region 搜索


        /// <summary>
        /// A bare required term followed by a space; for example, 1 on the state field gives
        /// +state:1.
        /// </summary>
        private string GetQueryString(long input, string field)
        {
            return "+" + field + ":" + input.ToString() + " ";
        }

        /// <summary>
        /// A bare required clause with no trailing space and no check on input.
        /// </summary>
        private string GetQueryString2(string input, string field)
        {
            return "+" + field + ":" + input;
        }

        /// <summary>
        /// Builds a required phrase from only the characters ChineseHelp.IsChina accepts, each
        /// followed by a space. For example, if IsChina accepts 北 and 京 but not a or b, input 北京ab
        /// on title gives +title:"北 京 ". Null or empty input gives an empty string, so the caller
        /// adds no clause.
        /// </summary>
        private string GetQueryString(string input, string field)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            string queryString = "+" + field + ":";
            string testChinese = string.Empty;
            queryString += "\"";

            //进行分词
            for (int i = 0; i < input.Length; i++)
            {
                testChinese = input.Substring(i, 1);
                if (ChineseHelp.IsChina(testChinese))
                {
                    queryString += testChinese;
                    queryString += ' ';
                }
            }
            queryString += "\"";
            return queryString;

        }

        /// <summary>
        /// 虚拟文件状态查询。标记为删除的则不进行查询。
        /// </summary>
        /// <returns></returns>
        private string GetFlagQueryString()
        {
            // The leading space and plus sign make this a separate required clause appended to a
            // query. It keeps flag values from FileFlag.Normal to FileFlag.NewFolder, inclusive,
            // compared as text like state.
            string queryString = " +flag:[" + (int)FileFlag.Normal + " TO " + (int)FileFlag.NewFolder + "]";
            return queryString;
        }
        #endregion

        #region 删除索引

        /// <summary>
        /// Removes every document whose guid field holds the term guid.ToString(), then optimizes
        /// and closes, so every call merges segments. Create is false, so the existing index is
        /// opened rather than replaced.
        /// </summary>
        public void Delete(Guid guid)
        {
            Term term = new Term(ID, guid.ToString());
            IndexModifier modifier = new IndexModifier(DIR, new StandardAnalyzer(), false);
            modifier.DeleteDocuments(term);
            modifier.Optimize();
            modifier.Close();
        }
        #endregion

        #region 更新索引
        /// <summary>
        /// 更新文件。
        /// </summary>
        /// <param name="fd"></param>
        public void Update(FileData fd)
        {
            // The old document is removed before the new one is written, in separate opens of the
            // index, so a failing Add leaves the guid with no document.
            Delete(fd.ID);
            Add(fd);
        }
        #endregion

        /// <summary>
        /// Appends one record. When Exist() finds no usable index, a new index is built from this
        /// record alone through Index(list). Otherwise a writer opened with create false adds one
        /// document, and Close commits it. Nothing checks for an existing document with the same
        /// guid, so adding a record twice stores two documents.
        /// </summary>
        public void Add(FileData fd)
        {
            Analyzer analyzer = null;
            IndexWriter writer = null;
            List<FileData> list = null;
            if (!Exist())//如果不存在索引则重新创建索引
            {
                list = new List<FileData>();
                list.Add(fd);
                this.Index(list);
                return;
            }
            // A record without text, as the searches hand them out, takes it from its file as
            // Index does.
            if (string.IsNullOrEmpty(fd.Content) && File.Exists(fd.Path))
            {
                fd.Content = new FileDataHelper().GetFileData(fd.Path, null).Content;
            }
            try
            {
                analyzer = new StandardAnalyzer();
                writer = new IndexWriter(DIR, analyzer, false);
                AddDocument(fd, writer);
                writer.Close();
            }
            catch (Exception e)
            {
                // The writer is aborted first, so its write lock is released. Any failure to write
                // is reported as another process holding the index, and only the original message
                // is kept.
                if (null != writer)
                {
                    writer.Abort();
                }
                throw new Exception("写索引出现异常：已有一个进程在写索引。详细信息：" + e.Message);
            }
        }
        /// <summary>
        /// Counts DIR as holding an index only when it is set, has exactly one *.gen file and at
        /// least one segments* file, and a probe search by a fresh guid runs without throwing.
        /// </summary>
        public bool Exist()
        {

            bool exist = false;
            if (string.IsNullOrEmpty(DIR))
            {
                return false;
            }
            DirectoryInfo info = new DirectoryInfo(DIR);
            FileInfo[] files = info.GetFiles("*.gen");
            if (null == files || 1 != files.Length)
            {
                return false;
            }
            files = info.GetFiles("segments*");

            if (null == files || 0 == files.Length)
            {
                return false;
            }

            // The probe parses and runs a real query, so an index whose files are present but
            // cannot be opened or read counts as absent. The probe's result is ignored.
            try
            {
                Searcher(Guid.NewGuid());
                exist = true;
            }
            catch (Exception e)
            {
                exist = false;
            }
            return exist;

        }

        /// <summary>
        /// Applies the same file checks to any folder, without the probe search; a folder that does
        /// not exist returns false.
        /// </summary>
        public static bool Exist(string indexFileDirectory)
        {

            if (!Directory.Exists(indexFileDirectory))
            {
                return false;
            }
            else
            {
                DirectoryInfo info = new DirectoryInfo(indexFileDirectory);
                FileInfo[] files = info.GetFiles("*.gen");
                if (null == files || 1 != files.Length)
                {
                    return false;
                }
                files = info.GetFiles("segments*");

                if (null == files || 0 == files.Length)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Resets the view time of every document that SearchLatestView returns, up to int.MaxValue
        /// of them. Each one is updated by deleting its guid and re-adding it, with Add reloading
        /// its text from the file.
        /// </summary>
        public void ClearLatestView()
        {
            List<FileData> fileDataSet = SearchLatestView(int.MaxValue);
            for (int i = 0; i < fileDataSet.Count; i++)
            {
                fileDataSet[i].LatestViewTime = new DateTime(1950, 1, 1);
                Update(fileDataSet[i]);
            }
        }

        /// <summary>
        /// Scans dir from the end, counting backslashes, and returns the text after the third one;
        /// for example, C:\law\area\2008\a.txt gives area\2008\a.txt. Index 0 is never examined,
        /// and with fewer than three backslashes the result is empty, which SearchByDIR turns into
        /// null.
        /// </summary>
        public static string GetShortPath(string dir)
        {
            string shortPath = string.Empty;
            int count = 0;
            for (int i = dir.Length - 1; i > 0; i--)
            {
                if (dir[i].Equals('\\'))
                {
                    count++;
                }
                if (3 == count)
                {
                    shortPath = dir.Substring(i + 1);
                    break;
                }
            }
            return shortPath;
        }

        /// <summary>
        /// Shared by all instances: the private Index and AppendIndex advance currentCount and show
        /// it against totalCount on Progress.
        /// </summary>
        private static int currentCount = 0;
        private static int totalCount = 0;
        /// <summary>
        /// Matches the AsyncCallback signature. When called off the form's UI thread, it re-invokes
        /// itself on that thread through Invoke. On the UI thread it disposes the shared form and
        /// clears the field, so the next read of Progress creates a new form. Any exception is
        /// swallowed after a one-second sleep.
        /// </summary>
        public static void ExportDataCallback(IAsyncResult iar)
        {
            try
            {
                if (null != Progress)
                {
                    if (Progress.InvokeRequired)
                        Progress.Invoke(new AsyncCallback(ExportDataCallback), new object[] { iar });
                    else
                    {
                        Progress.Dispose();
                        Progress = null;
                    }
                }
                else
                {
                    Thread.Sleep(1000);
                }
            }
            catch (Exception)
            {
                Thread.Sleep(1000);
            }
        }
    }
}
