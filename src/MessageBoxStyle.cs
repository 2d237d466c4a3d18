/*
 * Lists the three message box styles; Info is the default because its value is zero.
 */
namespace Valmetix.Avalonia
{
    public enum MessageBoxStyle
    {
        Info,
        Warning,
        Error,
    }
}
