/*
 * Holds the reflex measurement state and links it to the device, settings.json and the patient
 * store. The constructor reads the settings, sets the UI language, activates the first protocol
 * and routes loaded sessions into ReflexRows through LoadSession. The step methods choose ear,
 * frequency and level. RefPresent writes a level into the grid, which enables storing, and Store
 * copies the grid into a session of the current patient. Settings are written back only by
 * PrepareExit.
 */
namespace Valmetix
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using Nati.CommunicationLayer;
    using Valmetix.DialogInterfaces;
    using Valmetix.LocalDataStorage;

    /// <summary>
    /// The program's core: the main window's DataContext.
    /// </summary>
    public class MainBrain : Notifier
    {
        // An admittance change of at least this many ml counts as a reflex.
        private const double ReflexCriterion = 0.02;
        /// <summary>
        /// Levels run from 70 to 110 in steps of 5, nine in all; RefLevelInc and RefLevelDec clamp
        /// at the ends.
        /// </summary>
        private const int MinLevel = 70;
        private const int MaxLevel = 110;
        private const int LevelStep = 5;

        private readonly string settingsPath;
        private readonly Device device = new Device();
        private Protocol protocol;
        /// <summary>
        /// Index into Global.reflexFrequencies, kept between 0 and 3 by StepRefFreq; it also picks
        /// the column that RefPresent fills.
        /// </summary>
        private int refFreqIndex;
        private int refLevel = MinLevel;
        private int refEar = -1;
        private string cavityHit;

        public MainBrain()
            : this(StorageHelper.DataFolder)
        {
        }

        public MainBrain(string folder)
        {
            settingsPath = Path.Combine(folder, "settings.json");
            if (File.Exists(settingsPath))
                Settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(settingsPath));
            else
                Settings = new Settings();
            // Sets the UI language from the settings, so resource strings read afterwards follow
            // it.
            CultureInfo.CurrentUICulture = new CultureInfo(Settings.LanguageIdentifier);
            // Requires at least one protocol; an empty list in settings.json makes this index
            // throw.
            protocol = Protocols[0];
            DataHandler = new LocalDataHandler(folder);
            // Subscribed only after DataHandler exists; LoadSessionByIndex then fills ReflexRows
            // through LoadSession.
            DataHandler.SessionLoaded += LoadSession;
        }

        public Settings Settings { get; }

        public List<Protocol> Protocols => Settings.Protocols;

        public Protocol Protocol
        {
            get => protocol;
            private set { protocol = value; Notify(); }
        }

        /// <summary>
        /// True while a measurement is not stored.
        /// </summary>
        public NotifyBool StoreButtonEnable { get; } = new NotifyBool();

        public LocalDataHandler DataHandler { get; }

        public ReflexRow[] ReflexRows { get; } = { new ReflexRow("Left"), new ReflexRow("Right") };

        public int RefFreq => Global.reflexFrequencies[refFreqIndex];

        public int RefLevel
        {
            get => refLevel;
            private set { refLevel = value; Notify(); }
        }

        /// <summary>
        /// The selected row of the reflex grid: 0 left, 1 right, -1 none.
        /// </summary>
        public int RefEar
        {
            get => refEar;
            // RefStimulus is derived from refEar, so listeners are told that it changed too.
            set { refEar = value; Notify(); Notify(nameof(RefStimulus)); }
        }

        public Stimuli RefStimulus => refEar switch
        {
            0 => Stimuli.LEFT_EAR_PULSE_TONE,
            1 => Stimuli.RIGHT_EAR_PULSE_TONE,
            _ => Stimuli.NONE,
        };

        public string CavityHit
        {
            get => cavityHit;
            private set { cavityHit = value; Notify(); }
        }

        public void ActivateProtocol(int index)
        {
            // A cleared selection keeps the active protocol.
            if (index >= 0)
                Protocol = Protocols[index];
        }

        public void PrepareExit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
            File.WriteAllText(settingsPath, JsonSerializer.Serialize(Settings));
        }

        public void RefFreqDec() => StepRefFreq(-1);

        public void RefFreqInc() => StepRefFreq(1);

        public void RefLevelDec() => RefLevel = Math.Max(MinLevel, refLevel - LevelStep);

        public void RefLevelInc() => RefLevel = Math.Min(MaxLevel, refLevel + LevelStep);

        public void RefPresent()
        {
            if (refEar < 0)
                return;
            // With the Device shown here, level 90 gives 0.02 + 5 × 0.004 = 0.04 ml, which meets
            // the criterion and writes "90"; level 80 gives 0 and leaves the cell as it was.
            if (device.Present(RefStimulus, RefFreq, refLevel) >= ReflexCriterion)
            {
                ReflexRows[refEar].Values[refFreqIndex] = refLevel.ToString(CultureInfo.InvariantCulture);
                StoreButtonEnable.val = true;
            }
        }

        public void PrepareCalibrate()
        {
            // The volume becomes invariant text such as "0.5"; the null set by EndCalibrate means
            // no cavity.
            CavityHit = device.MeasureCavityVolume().ToString(CultureInfo.InvariantCulture);
        }

        public void EndCalibrate()
        {
            device.EndCalibration();
            CavityHit = null;
        }

        public void SelectPatient()
        {
            UIDialogs.patDialog.ShowPatientBrowserUI(DataHandler);
        }

        public void Store()
        {
            // Without a patient, the grid and StoreButtonEnable stay as they are, so storing can
            // be retried after a patient is chosen.
            if (DataHandler.CurrentPatient == null)
            {
                UIDialogs.messageBox.Show(Strings.MainWindow.MainWindow.NoPatientSelected);
                return;
            }
            // ToArray copies each row, so later edits of the grid don't change the stored session.
            DataHandler.StoreSession(new Session
            {
                Date = DateTime.Now,
                Protocol = Protocol.Name,
                Reflex = ReflexRows.Select(row => row.Values.ToArray()).ToArray(),
            });
            StoreButtonEnable.val = false;
        }

        private void StepRefFreq(int step)
        {
            // For example, at index 3 (4000 Hz) a step of +1 stays at 3. RefFreq has no setter, so
            // its change is announced here.
            refFreqIndex = Math.Clamp(refFreqIndex + step, 0, Global.reflexFrequencies.Length - 1);
            Notify(nameof(RefFreq));
        }

        private void LoadSession(Session session)
        {
            // Cells are overwritten one by one, keeping the same ObservableCollections and their
            // change events. The session needs an array for each of the two ears, and a shorter
            // array leaves the remaining cells unchanged.
            for (int ear = 0; ear < ReflexRows.Length; ear++)
                for (int i = 0; i < session.Reflex[ear].Length; i++)
                    ReflexRows[ear].Values[i] = session.Reflex[ear][i];
        }
    }

    /// <summary>
    /// A row of the reflex grid: the ear and one text a reflex frequency.
    /// </summary>
    public class ReflexRow
    {
        public ReflexRow(string ear)
        {
            Ear = ear;
            // One empty text for each reflex frequency, four in all.
            Values = new ObservableCollection<string>(Global.reflexFrequencies.Select(f => string.Empty));
        }

        public string Ear { get; }

        public ObservableCollection<string> Values { get; }
    }
}
