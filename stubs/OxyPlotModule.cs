// Stand-in for OxyPlot.Avalonia, which no registry here serves: the program only asks it to load.
namespace OxyPlot.Avalonia
{
    public static class OxyPlotModule
    {
        public static void EnsureLoaded()
        {
        }
    }
}
