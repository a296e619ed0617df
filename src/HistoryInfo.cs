/*
 * Holds a Guid and a timestamp for one history entry. The constructors that are not given a time
 * fill in DateTime.Now, local time, and the parameterless one also creates a new Guid.
 */
using System;

namespace LawSearchSystem.Core
{
    public class HistoryInfo
    {
        #region 字段
        private Guid id;
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        private DateTime time;
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
        #endregion

        #region 构造函数
        public HistoryInfo()
        {
            this.ID = Guid.NewGuid();
            this.Time = DateTime.Now;
        }

        public HistoryInfo(Guid guid, DateTime dt)
        {
            this.ID = guid;
            this.Time = dt;
        }

        public HistoryInfo(Guid guid)
        {
            this.ID = guid;
            this.Time = DateTime.Now;
        }
        #endregion
    }
}
