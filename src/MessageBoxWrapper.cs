/*
 * Routes IMessageBox calls to MessageBox.Show, displaying the text as an info message with an OK
 * button.
 */
namespace Valmetix.Avalonia
{
    using Valmetix.DialogInterfaces;

    internal class MessageBoxWrapper : IMessageBox
    {
        public void Show(string messageText, string captionText = null)
        {
            MessageBox.Show(messageText, MessageBoxStyle.Info, MessageBoxButtons.Ok);
        }
    }
}
