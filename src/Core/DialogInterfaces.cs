namespace Valmetix.DialogInterfaces
{
    using Valmetix.LocalDataStorage;

    public interface IMessageBox
    {
        void Show(string messageText, string captionText = null);
    }

    public interface IPatDialog
    {
        bool ShowPatientBrowserUI(LocalDataHandler handler);
    }

    /// <summary>
    /// The front end's dialogs, set by the program before it starts.
    /// </summary>
    public static class UIDialogs
    {
        public static IMessageBox messageBox;
        public static IPatDialog patDialog;
    }
}
