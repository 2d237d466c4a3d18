using System;
using System.IO;
using Avalonia;
using Avalonia.Headless;
using Valmetix.Avalonia;

[assembly: AvaloniaTestApplication(typeof(Valmetix.Tests.TestAppBuilder))]

namespace Valmetix.Tests
{
    public class TestAppBuilder
    {
        public static AppBuilder BuildAvaloniaApp()
        {
            // The window's brain keeps its data in the user's folder; the tests get an empty one.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
            return AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
        }

        public static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "valmetix-tests", Guid.NewGuid().ToString());
        }
    }
}
