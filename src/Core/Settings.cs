namespace Valmetix
{
    using System.Collections.Generic;

    /// <summary>
    /// What settings.json holds; a new instance gives the defaults.
    /// </summary>
    public class Settings
    {
        public string CustomerReportLogoPath { get; set; }

        /// <summary>
        /// Index of ddRefPol: 0 positive, 1 negative.
        /// </summary>
        public int ReflexPolarity { get; set; }

        public string LanguageIdentifier { get; set; } = "en";

        public string GdtPath { get; set; }

        public List<Protocol> Protocols { get; set; } = new List<Protocol>
        {
            new Protocol { Name = "Adult", TympProbeTone = 226 },
            new Protocol { Name = "Infant", TympProbeTone = 1000 },
        };
    }

    public class Protocol
    {
        public string Name { get; set; }

        public int TympProbeTone { get; set; }
    }
}
