namespace Valmetix
{
    using System.Globalization;

    public static class Global
    {
        public static readonly int[] reflexFrequencies = { 500, 1000, 2000, 4000 };
    }

    public static class Freqs
    {
        /// <summary>
        /// The frequency in kHz, "0.5 kHz"; alwaysDouble keeps a decimal on whole numbers, "1.0 kHz".
        /// </summary>
        public static string GetText(int hz, bool alwaysDouble)
        {
            return (hz / 1000.0).ToString(alwaysDouble ? "0.0##" : "0.###", CultureInfo.InvariantCulture) + " kHz";
        }
    }
}
