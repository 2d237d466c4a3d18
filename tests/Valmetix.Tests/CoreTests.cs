/*
 * Checks the core without a window: the settings round trip through settings.json, the reflex
 * grid's threshold and limits, storing and reloading a session, and the calibration arrows. Each
 * test uses its own new temporary folder from TestAppBuilder.NewFolder, so files written by one
 * test are never read by another.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Valmetix.Avalonia;
using Valmetix.DialogInterfaces;
using Valmetix.LocalDataStorage;
using Xunit;

namespace Valmetix.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Records each message text instead of opening a dialog, so a test can count what the user
        /// would be told.
        /// </summary>
        private class RecordingMessageBox : IMessageBox
        {
            public List<string> Shown = new List<string>();

            public void Show(string messageText, string captionText = null) => Shown.Add(messageText);
        }

        /// <summary>
        /// Steps only upward from 500 Hz and level 70: two level steps give 80, and four give 90.
        /// </summary>
        private static MainBrain ReflexAt(MainBrain brain, int ear, int freqSteps, int levelSteps)
        {
            brain.RefEar = ear;
            for (int i = 0; i < freqSteps; i++)
                brain.RefFreqInc();
            for (int i = 0; i < levelSteps; i++)
                brain.RefLevelInc();
            return brain;
        }

        [Fact]
        public void SettingsWrittenOnExitComeBackAndSetTheLanguage()
        {
            string folder = TestAppBuilder.NewFolder();
            var brain = new MainBrain(folder);
            brain.Settings.ReflexPolarity = 1;
            brain.Settings.LanguageIdentifier = "de";
            brain.Settings.GdtPath = "/gdt";
            brain.Settings.CustomerReportLogoPath = "/logo.png";
            brain.Protocols[0].TympProbeTone = 1000;
            brain.PrepareExit();

            var settings = new MainBrain(folder).Settings;
            Assert.Equal((1, "de", "/gdt", "/logo.png", 1000),
                (settings.ReflexPolarity, settings.LanguageIdentifier, settings.GdtPath, settings.CustomerReportLogoPath, settings.Protocols[0].TympProbeTone));
            // The second brain's constructor set the UI culture from the saved "de".
            Assert.Equal("de", CultureInfo.CurrentUICulture.Name);
            var strings = new ResourceManager("Valmetix.Strings.MainWindow.MainWindow", typeof(MainBrain).Assembly);
            // GetString without a culture follows CurrentUICulture, so the German text must differ
            // from the English one.
            Assert.NotEqual(strings.GetString("UnsavedDataExitQuestion", new CultureInfo("en")), strings.GetString("UnsavedDataExitQuestion"));
        }

        [Fact]
        public void ReflexAboveThresholdFillsTheEarsCellAndBelowChangesNothing()
        {
            // Ear 1 at 1000 Hz and level 80, below the threshold of 85, so nothing is written.
            var brain = ReflexAt(new MainBrain(TestAppBuilder.NewFolder()), ear: 1, freqSteps: 1, levelSteps: 2);
            brain.RefPresent();
            Assert.Equal("", brain.ReflexRows[1].Values[1]);
            Assert.False(brain.StoreButtonEnable.val);

            brain.RefLevelInc();
            brain.RefLevelInc();
            // Two more steps reach 90, which counts as a reflex.
            brain.RefPresent();
            Assert.Equal(1000, brain.RefFreq);
            Assert.Equal("90", brain.ReflexRows[1].Values[1]);
            Assert.Equal("", brain.ReflexRows[0].Values[1]);
            Assert.True(brain.StoreButtonEnable.val);

            // With no ear row selected there is no stimulus.
            brain.RefEar = -1;
            // Index 2 is 2000 Hz; with no ear selected, RefPresent returns before the device is
            // asked.
            brain.RefFreqInc();
            brain.RefPresent();
            Assert.Equal(Nati.CommunicationLayer.Stimuli.NONE, brain.RefStimulus);
            Assert.All(brain.ReflexRows, row => Assert.Equal("", row.Values[2]));
        }

        [Fact]
        public void ReflexFrequencyAndLevelStopAtTheirEnds()
        {
            // Nine frequency steps and twenty level steps overshoot both ends; the values stop at
            // 4000 Hz and 110.
            var brain = ReflexAt(new MainBrain(TestAppBuilder.NewFolder()), ear: 0, freqSteps: 9, levelSteps: 20);
            Assert.Equal((4000, 110), (brain.RefFreq, brain.RefLevel));
            for (int i = 0; i < 20; i++)
            {
                brain.RefFreqDec();
                brain.RefLevelDec();
            }
            Assert.Equal((500, 70), (brain.RefFreq, brain.RefLevel));
        }

        [Fact]
        public void StoredSessionLoadsBackIntoTheReflexRows()
        {
            string folder = TestAppBuilder.NewFolder();
            var messages = new RecordingMessageBox();
            UIDialogs.messageBox = messages;
            // Four level steps give 90 at 500 Hz on the left, a reflex that enables storing.
            var brain = ReflexAt(new MainBrain(folder), ear: 0, freqSteps: 0, levelSteps: 4);
            brain.RefPresent();

            // Without a patient nothing is stored and the user is told.
            brain.Store();
            Assert.Single(messages.Shown);
            Assert.True(brain.StoreButtonEnable.val);

            brain.DataHandler.AddPatient(new ValmetixPatient { PatientId = "7", Lastname = "Berg" });
            brain.Store();
            Assert.False(brain.StoreButtonEnable.val);

            // A new brain on the same folder reads patients.json back.
            var loaded = new MainBrain(folder);
            var patient = loaded.DataHandler.Patients.Single();
            loaded.DataHandler.GetSessionsForPatient(patient);
            Assert.Equal("Adult", loaded.DataHandler.Sessions.Single().Protocol);
            loaded.DataHandler.LoadSessionByIndex(0);
            Assert.Equal("90", loaded.ReflexRows[0].Values[0]);
            // LoadSessionByIndex makes the browsed patient current.
            Assert.Same(patient, loaded.DataHandler.CurrentPatient);
        }

        [Fact]
        public void CalibrationShowsTheArrowOfEachCavityInTurnAndNoneAfter()
        {
            var brain = new MainBrain(TestAppBuilder.NewFolder());
            var converter = new CavityArrowVisibilityConverter();
            // Each cavity index is passed as the converter parameter; the assertions expect true
            // only at the index of the cavity measured last.
            bool[] Arrows() => new[] { "0", "1", "2" }
                .Select(p => (bool)converter.Convert(brain.CavityHit, typeof(bool), p, CultureInfo.InvariantCulture)).ToArray();

            for (int cavity = 0; cavity < 3; cavity++)
            {
                brain.PrepareCalibrate();
                Assert.Equal(Enumerable.Range(0, 3).Select(i => i == cavity), Arrows());
            }
            // EndCalibrate clears CavityHit, after which no index gives true.
            brain.EndCalibrate();
            Assert.DoesNotContain(true, Arrows());
        }
    }
}
