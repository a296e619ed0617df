namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 文件状态：0 失效废止，1 有效。Deleted..CurValid covers every state.
    /// </summary>
    public enum FileState
    {
        Deleted = 0,
        CurValid = 1
    }
}
