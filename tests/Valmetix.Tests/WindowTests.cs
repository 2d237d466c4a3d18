/*
 * Runs the main window and the message box on Avalonia's headless platform through AvaloniaFact.
 * The tests check the title, the reflex grid's frequency headers, the protocol list's link to the
 * brain and the message box's buttons.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Valmetix.Avalonia;
using Xunit;

namespace Valmetix.Tests
{
    public class WindowTests
    {
        [AvaloniaFact]
        public void MainWindowOpensWithTitleAndReflexHeaders()
        {
            var window = new MainWindow();
            window.Show();

            Assert.Equal("Valmetix 1.0.0", window.Title);
            var grid = window.FindControl<DataGrid>("reflexDataGrid");
            // Column 0 is not checked; columns 1 to 4 carry the kHz texts, where 1000 Hz shows as
            // "1 kHz" without a decimal.
            Assert.Equal(new object[] { "0.5 kHz", "1 kHz", "2 kHz", "4 kHz" },
                new[] { grid.Columns[1].Header, grid.Columns[2].Header, grid.Columns[3].Header, grid.Columns[4].Header });
        }

        [AvaloniaFact]
        public void ProtocolListActivatesProtocolAndProbeToneBoxEditsIt()
        {
            var window = new MainWindow();
            window.Show();
            var brain = (MainBrain)window.DataContext;
            var list = window.FindControl<ListBox>("listProtocols");
            var cbFreq = window.FindControl<ComboBox>("cbFreq");

            list.SelectedIndex = 1;
            Assert.Equal("1000 Hz", cbFreq.SelectedItem);
            // Choosing this text in the box writes 226 into the selected protocol, the second one.
            cbFreq.SelectedItem = "226 Hz";
            Assert.Equal(226, brain.Protocols[1].TympProbeTone);

            list.SelectedIndex = 0;
            Assert.Same(brain.Protocols[0], brain.Protocol);
            // A cleared selection keeps the active protocol.
            list.SelectedIndex = -1;
            Assert.Same(brain.Protocols[0], brain.Protocol);
        }

        [AvaloniaFact]
        public void MessageBoxShowsOneButtonPerFlagAndKeepsTheClickedOne()
        {
            var box = new MessageBox("Exit?", MessageBoxStyle.Info, MessageBoxButtons.Yes | MessageBoxButtons.No);
            box.Show();
            var buttons = box.FindControl<StackPanel>("buttons").Children;

            // Only the two set flags get buttons; clicking the first stores Yes in result and
            // closes the box, which leaves it invisible.
            Assert.Equal(new object[] { "Yes", "No" }, new[] { ((Button)buttons[0]).Content, ((Button)buttons[1]).Content });
            buttons[0].RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.Equal(MessageBoxButtons.Yes, box.result);
            Assert.False(box.IsVisible);
        }
    }
}
