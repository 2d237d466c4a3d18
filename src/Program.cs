/*
 * Starts the desktop app by loading the OxyPlot module, registering the Avalonia implementations
 * of the shared dialog interfaces, and then running App under the classic desktop lifetime.
 */
namespace Valmetix.Avalonia
{
    using global::Avalonia;
    using Valmetix.Avalonia.PatientBrowser;
    using Valmetix.DialogInterfaces;
    using OxyPlot.Avalonia;
    class Program
    {
        static void Main(string[] args)
        {
            OxyPlotModule.EnsureLoaded();

            // Both wrappers are assigned before startup, so any UIDialogs call made while the app
            // runs finds them set.
            UIDialogs.messageBox = new MessageBoxWrapper();
            UIDialogs.patDialog = new PatdialogWrapper();

            BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }

        // Avalonia configuration, don't remove; also used by visual designer.
        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect();
    }
}
