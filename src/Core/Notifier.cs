namespace Valmetix
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Raises PropertyChanged for the views that bind to the core.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// A flag that views can bind to through its val.
    /// </summary>
    public class NotifyBool : Notifier
    {
        private bool value;

        public bool val
        {
            get => value;
            set { this.value = value; Notify(); }
        }
    }
}
