namespace LawSearchSystem.Core
{
    /// <summary>
    /// 首页分页委托
    /// </summary>
    /// <param name="searchResult"></param>
    public delegate void PageChangedDelegate(System.Collections.Generic.List<Index.FileData> searchResult);

    /// <summary>
    /// 定义进度完成后回调的委托
    /// </summary>
    public delegate void ProgressCompeleteHandler();
}
