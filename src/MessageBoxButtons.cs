/*
 * Button choices as distinct bit flags that combine with bitwise OR; All sets all five flags.
 */
using System;

namespace Valmetix.Avalonia
{
    [Flags]
    public enum MessageBoxButtons
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 4,
        No = 8,
        Retry = 16,
        All = Ok | Cancel | Yes | No | Retry,
    }
}
