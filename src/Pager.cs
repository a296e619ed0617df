/*
 * Splits a list of FileData into pages of PageSize items and hands the current page to PageChanged
 * handlers. InitDataSet sets the list, computes the counts and delivers the first page through
 * FillData.
 */
using System;
using LawSearchSystem.Core.Index;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LawSearchSystem.Core
{
    public class Pager
    {
        private int _pageSize = 10;

        /// <summary>
        /// The total item count, set by InitDataSet.
        /// </summary>
        private int _nMax = 0;

        private int _pageCount = 0;

        private int _pageCurrent = 0;

        private int _nCurrent = 0;

        private PageChangedDelegate _pageChanged;

        /// <summary>
        /// 在选择另外的页时发生
        /// </summary>
        public event PageChangedDelegate PageChanged
        {
            add { _pageChanged += value; }
            remove { _pageChanged -= value; }
        }

        List<FileData> dataSource = null;

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public int NMax
        {
            get { return _nMax; }
            set { _nMax = value; }
        }

        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; }
        }

        public int PageCurrent
        {
            get { return _pageCurrent; }
            set { _pageCurrent = value; }
        }
        
        public int NCurrent
        {
            get { return _nCurrent; }
            set { _nCurrent = value; }
        }

        public List<FileData> DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        public void InitDataSet(List<FileData> dt)
        {
            dataSource = dt;

            _nMax = dataSource.Count;

            // Rounds up: 25 items at 10 per page give 2 with a remainder, so 3 pages; an empty
            // list gives 0 pages.
            _pageCount = _nMax / _pageSize;
            if (_nMax % _pageSize > 0)
                _pageCount++;

            _pageCurrent = 1;
            _nCurrent = 0;

            FillData();
        }

        private void FillData()
        {
            List<FileData> fileDatas = new List<FileData>();

            int nStart = 0; //数据开始索引
            int nEnd = 0;   //数据结束索引

            // The last page ends at the item count rather than after a full page; with 7 items and
            // one page, nEnd is 7.
            if (_pageCurrent == _pageCount)
                nEnd = _nMax;
            else
                nEnd = _pageCurrent * _pageSize;

            nStart = _nCurrent;

            int nCount = 0;
            foreach(FileData data in dataSource)
            {
                if (nCount == nEnd)
                {
                    break;
                }
                if (nCount >= nStart)
                {
                    fileDatas.Add(data);
                }
                nCount++;

                // Advances once for each item walked, so after the first page it equals that
                // page's item count.
                _nCurrent++;
            }
            if (_pageChanged != null)
            {
                // Handlers get a freshly built list; an empty data source still raises the event,
                // with an empty page.
                _pageChanged(fileDatas);
            }
        }
    }
}
