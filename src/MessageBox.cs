namespace Valmetix.Avalonia
{
    using global::Avalonia.Controls;
    using global::Avalonia.Markup.Xaml;
    using System;
    using System.Numerics;

    public class MessageBox : Window
    {
        /// <summary>
        /// The button clicked; None while the box is open or when it was closed otherwise.
        /// </summary>
        public MessageBoxButtons result;

        public MessageBox(string text, MessageBoxStyle style, MessageBoxButtons buttons)
        {
            AvaloniaXamlLoader.Load(this);
            Title = style.ToString();
            this.FindControl<TextBlock>("text").Text = text;
            var panel = this.FindControl<StackPanel>("buttons");
            // One button for each single-bit flag set, in the enum's order.
            foreach (MessageBoxButtons button in Enum.GetValues<MessageBoxButtons>())
            {
                if (BitOperations.IsPow2((int)button) && buttons.HasFlag(button))
                {
                    var control = new Button { Content = button.ToString() };
                    control.Click += (sender, e) => { result = button; Close(); };
                    panel.Children.Add(control);
                }
            }
        }

        public static void Show(string text, MessageBoxStyle style, MessageBoxButtons buttons)
        {
            new MessageBox(text, style, buttons).ShowDialog(MainWindow.instance);
        }
    }
}
