/*
 * Levels run from None (0) to Error (4). Information aliases Info (2), so Warning follows as 3.
 */
namespace Norvator.Common.Utils
{
    public enum ErrorLevel
    {
        None = 0,
        Debug,
        Info,
        Information = Info,
        Warning,
        Error
    }
}
