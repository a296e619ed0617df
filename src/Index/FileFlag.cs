namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 虚拟文件标志。The index compares flags as text, so each value is a single digit; searches keep
    /// Normal..NewFolder, and Delete lies outside that range.
    /// </summary>
    public enum FileFlag
    {
        Normal = 0,
        NewFolder = 1,
        Delete = 2
    }
}
