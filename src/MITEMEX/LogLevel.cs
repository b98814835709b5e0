/*
 * Lists three log severities; implicit values run Debug 0, Info 1, Error 2.
 */
namespace MITEMEX
{
    public enum LogLevel
    {
        Debug,
        Info,
        Error
    }
}
