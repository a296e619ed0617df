/*
 * Names six file kinds, each pinned to an explicit integer value.
 */
using System;

namespace LawSearchSystem.Core.Index
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    { 
        WORD = 0,
        HTML = 1,
        EXCEL = 2,
        TXT = 3,
        OTHER = 4,
        MHTML=5
    }
}
