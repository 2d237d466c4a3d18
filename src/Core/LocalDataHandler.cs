namespace Valmetix.LocalDataStorage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text.Json;

    /// <summary>
    /// The patients and their sessions, kept in patients.json in the data folder.
    /// </summary>
    public class LocalDataHandler : Notifier
    {
        private readonly string path;
        private ValmetixPatient browsed;
        private ValmetixPatient currentPatient;

        public LocalDataHandler(string folder)
        {
            path = Path.Combine(folder, "patients.json");
            if (File.Exists(path))
                Patients = JsonSerializer.Deserialize<ObservableCollection<ValmetixPatient>>(File.ReadAllText(path));
            else
                Patients = new ObservableCollection<ValmetixPatient>();
        }

        /// <summary>
        /// Raised with the session that LoadSessionByIndex loads.
        /// </summary>
        public event Action<Session> SessionLoaded;

        public ObservableCollection<ValmetixPatient> Patients { get; }

        /// <summary>
        /// The sessions of the patient last browsed.
        /// </summary>
        public ObservableCollection<Session> Sessions { get; } = new ObservableCollection<Session>();

        public ValmetixPatient CurrentPatient
        {
            get => currentPatient;
            private set { currentPatient = value; Notify(); }
        }

        public void AddPatient(ValmetixPatient patient)
        {
            Patients.Add(patient);
            Save();
            CurrentPatient = patient;
        }

        public void GetSessionsForPatient(ValmetixPatient patient)
        {
            browsed = patient;
            Sessions.Clear();
            foreach (Session session in patient.Sessions)
                Sessions.Add(session);
        }

        public void SelectExistingPatient()
        {
            CurrentPatient = browsed;
        }

        public void LoadSessionByIndex(int index)
        {
            CurrentPatient = browsed;
            SessionLoaded?.Invoke(Sessions[index]);
        }

        public void StoreSession(Session session)
        {
            CurrentPatient.Sessions.Add(session);
            Save();
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Patients));
        }
    }

    public class ValmetixPatient
    {
        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public DateTime DateOfBirth { get; set; }

        /// <summary>
        /// Index of the browser's gender box: 0 female, 1 male, -1 none chosen.
        /// </summary>
        public int Gender { get; set; }

        public string PatientId { get; set; }

        public List<Session> Sessions { get; set; } = new List<Session>();
    }

    public class Session
    {
        public DateTime Date { get; set; }

        public string Protocol { get; set; }

        /// <summary>
        /// The reflex grid's texts: one array an ear, one text a reflex frequency.
        /// </summary>
        public string[][] Reflex { get; set; }
    }
}
