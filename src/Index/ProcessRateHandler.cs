using System;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 定义回调：生成进度条的回调逻辑
    /// </summary>
    /// <param name="maxRate">进度条的最大值</param>
    /// <param name="rate">当前进度值</param>
    public delegate void ProcessRateHandler(int maxRate,int rate);
}
