namespace Valmetix.Avalonia
{
    /// <summary>
    /// Named by MainWindow.cs's using static; holds no member that is called.
    /// </summary>
    public static class AvaloniaHelpers
    {
    }
}
