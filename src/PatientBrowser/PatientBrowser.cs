/*
 * Lets the user pick an existing patient, load one of that patient's sessions, or create a new
 * patient, all through the LocalDataHandler that is also the window's data context. Selecting a
 * row in the patients grid asks the handler for that patient's sessions. Each load or create
 * button passes the choice to the handler and then closes the window, and cancel just closes it.
 */
namespace Valmetix.Avalonia.PatientBrowser
{
    using global::Avalonia.Controls;
    using global::Avalonia.Data;
    using global::Avalonia.Interactivity;
    using global::Avalonia.Markup.Xaml;
    using Valmetix.LocalDataStorage;
    using System;
    using OxyPlot.Avalonia;

    public class PatientBrowser : Window
    {
        private LocalDataHandler dataHandler;
        private DataGrid patientsGrid;
        private DataGrid sessionsGrid;

        public PatientBrowser()
            : this(null)
        {
        }

        public PatientBrowser(LocalDataHandler handler)
        {
            this.dataHandler = handler;
            this.DataContext = dataHandler;

            InitializeComponent();
            this.patientsGrid = this.FindControl<DataGrid>("patientsGrid");
            this.patientsGrid.SelectionMode = DataGridSelectionMode.Single;
            this.patientsGrid.IsReadOnly = true;
            this.patientsGrid.SelectionChanged += PatientsGrid_SelectionChanged;
            ((Binding)((DataGridTextColumn)this.patientsGrid.Columns[3]).Binding).Converter = new DoBConverter();

            this.sessionsGrid = this.FindControl<DataGrid>("sessionsGrid");
            this.sessionsGrid.SelectionMode = DataGridSelectionMode.Single;
            this.sessionsGrid.IsReadOnly = true;

            this.FindControl<Button>("btnCancel").Click += this.btnCancel_Click;
            this.FindControl<Button>("btnLoadPatient").Click += this.btnLoadPatient_Click;
            this.FindControl<Button>("btnLoadSession").Click += this.btnLoadSession_Click;
            this.FindControl<Button>("btnCreate").Click += this.btnCreate_Click;
            // Setting the birth-date picker to today means SelectedDate has a value when Create
            // reads it.
            this.FindControl<DatePicker>("dpDate").SelectedDate = new DateTimeOffset(DateTime.Now);
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            var patient = new ValmetixPatient()
            {
                Firstname = this.FindControl<TextBox>("tbFirst").Text ?? string.Empty,
                Lastname = this.FindControl<TextBox>("tbLast").Text ?? string.Empty,
                DateOfBirth = this.FindControl<DatePicker>("dpDate").SelectedDate.Value.LocalDateTime,
                Gender = this.FindControl<ComboBox>("cbGender").SelectedIndex,
                PatientId = this.FindControl<TextBox>("tbPatId").Text ?? string.Empty
            };

            this.dataHandler.AddPatient(patient);

            this.Close();
        }

        private void btnLoadSession_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 with no selection, so the click does nothing and the window
            // stays open.
            if (this.sessionsGrid.SelectedIndex > -1)
            {
                // The row index, not the row's item, is what goes to the handler.
                this.dataHandler.LoadSessionByIndex(this.sessionsGrid.SelectedIndex);
                this.Close();
            }
        }

        private void btnLoadPatient_Click(object sender, RoutedEventArgs e)
        {
            if (this.patientsGrid.SelectedIndex > -1)
            {
                // Only the presence of a selection is checked here, and no patient is passed to
                // the handler.
                this.dataHandler.SelectExistingPatient();
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PatientsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The pattern match skips the call when the selection is cleared or the item is not a
            // ValmetixPatient.
            if ((sender as DataGrid)?.SelectedItem is ValmetixPatient pat)
            {
                this.dataHandler.GetSessionsForPatient(pat);
            }
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
