/*
 * Implements IPatDialog by opening the patient browser over the main window with the given data
 * handler.
 */
namespace Valmetix.Avalonia.PatientBrowser
{
    using Valmetix.DialogInterfaces;
    using Valmetix.LocalDataStorage;

    internal class PatdialogWrapper : IPatDialog
    {
        public bool ShowPatientBrowserUI(LocalDataHandler handler)
        {
            PatientBrowser browser = new PatientBrowser(handler);
            browser.ShowDialog(MainWindow.instance);
            // The result is false in every case, whatever the user does in the browser.
            return false;
        }
    }
}
