/*
 * The main window connects its tab controls, protocol list, logo and GDT folder buttons, reflex
 * grid headers and settings combo boxes to a MainBrain taken from its DataContext. Tab and list
 * changes reach the brain only when the selected index differs from the one cached in a field.
 * While the brain reports unsaved data, closing is held back by a confirmation dialog, and
 * PrepareExit runs before the window actually closes. The value converters below turn stimuli,
 * logo paths, cavity hit strings and probe tones into what the bindings show.
 */
using Avalonia;
using Avalonia.Controls;
using System;
using Avalonia.Markup.Xaml;
using Avalonia.Input;
using Avalonia.Data;
using System.Collections.Generic;
using static Valmetix.Avalonia.AvaloniaHelpers;
using static Valmetix.Strings.MainWindow.MainWindow;
using Avalonia.Media.Imaging;
using Avalonia.Interactivity;
using Avalonia.Data.Converters;
using Avalonia.Platform;
using System.ComponentModel;
using Stimuli = Nati.CommunicationLayer.Stimuli;
using System.IO;
using System.Linq;
using System.Text;
using Nati.CommunicationLayer;
using Avalonia.Controls.Primitives;

namespace Valmetix.Avalonia
{
    public class MainWindow : Window
    {
        /// <summary>
        /// Assigned as the last step of the constructor, so it stays null until a window has
        /// finished setting up, and a later window replaces it.
        /// </summary>
        public static MainWindow instance; 

        private MainBrain brain;

        public MainWindow()
        {
            InitializeComponent();
            Title = StorageHelper.GetSoftwareNameVersion(useAssemblyVersion: false);
            // Read after InitializeComponent; the as-cast gives null if the DataContext is not a
            // MainBrain, and the handlers below use brain without a null check.
            brain = DataContext as MainBrain;
            this.FindControl<TabControl>("tabControlSidebar").SelectionChanged += Sidebar_SelectionChanged;
            this.FindControl<TabControl>("tabControlMain").SelectionChanged += MainTab_SelectionChanged;

            this.FindControl<ListBox>("listProtocols").SelectionChanged += ListView_SelectionChanged;

            // report
            Button btnReportLogo = this.FindControl<Button>("btnReportLogo");
            btnReportLogo.Click += BtnReport_Click;

            // storage
            Button btnGDT = this.FindControl<Button>("btnGDT");
            btnGDT.Click += BtnGDT_Click;

            // refference reflex

            DataGrid reflexDataGrid = this.FindControl<DataGrid>("reflexDataGrid");
            // Column 0 is skipped and column i+1 gets the label of frequency i, so the grid needs
            // at least reflexFrequencies.Length + 1 columns or Columns[i + 1] throws.
            for (int i = 0; i < Global.reflexFrequencies.Length; i++)
                reflexDataGrid.Columns[i + 1].Header = Freqs.GetText(Global.reflexFrequencies[i], alwaysDouble: false);


            // Prompt for save on exit if something is changed
            Closing += Handle_Closing;

            // Settings.ReflexPolarity
            var cbRefPol = this.FindControl<ComboBox>("ddRefPol");
            // Binding paths resolve against the DataContext; TwoWay writes the chosen index back
            // into Settings.ReflexPolarity.
            cbRefPol.Bind(SelectingItemsControl.SelectedIndexProperty, new Binding("Settings.ReflexPolarity", BindingMode.TwoWay));

            // Settings.LanguageIdentifier
            var cbLanguage = this.FindControl<ComboBox>("ddLanguage");
            cbLanguage.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("Settings.LanguageIdentifier", BindingMode.TwoWay));

            // Frequency related
            var cbFreq = this.FindControl<ComboBox>("cbFreq");
            // SelectedItem is one of these strings, while the probe tone is bound through
            // FormattedIntConverter with the format "{0} Hz", so a tone of 1000 lines up with the
            // item "1000 Hz".
            cbFreq.ItemsSource = new List<string>() { "226 Hz", "1000 Hz" };
            Binding binding = new Binding("Protocol.TympProbeTone", BindingMode.TwoWay);
            binding.Converter = new FormattedIntConverter();
            binding.ConverterParameter = "{0} Hz";
            cbFreq.Bind(SelectingItemsControl.SelectedItemProperty, binding);

            // Set last so other code never sees a half-built window through instance.
            instance = this;
        }



        private void MainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With the tab at index 1 selected, the arrow keys and Space become hotkeys for the
            // five btnRef buttons; on any other tab they are cleared so those keys do not press
            // the buttons there.
            bool refFocus = (sender as TabControl)?.SelectedIndex == 1;
            if (refFocus)
            {
                this.FindControl<Button>("btnRefFreqDec").HotKey = new KeyGesture(Key.Left);
                this.FindControl<Button>("btnRefFreqInc").HotKey = new KeyGesture(Key.Right);
                this.FindControl<Button>("btnRefLevelDec").HotKey = new KeyGesture(Key.Down);
                this.FindControl<Button>("btnRefLevelInc").HotKey = new KeyGesture(Key.Up);
                this.FindControl<Button>("btnRefPresent").HotKey = new KeyGesture(Key.Space);
            }
            else
            {
                this.FindControl<Button>("btnRefFreqDec").HotKey = null;
                this.FindControl<Button>("btnRefFreqInc").HotKey = null;
                this.FindControl<Button>("btnRefLevelDec").HotKey = null;
                this.FindControl<Button>("btnRefLevelInc").HotKey = null;
                this.FindControl<Button>("btnRefPresent").HotKey = null;
            }

        }

        /// <summary>
        /// Starts at 0, so an initial selection of index 0 does not call ActivateProtocol; a change
        /// to -1, when nothing is selected, is passed on.
        /// </summary>
        private int psIndex;
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listView = sender as ListBox;
            if (listView != null && listView.SelectedIndex != psIndex)
            {
                psIndex = listView.SelectedIndex;
                brain.ActivateProtocol(psIndex);
            }
        }

        /// <summary>
        /// The handler returns at its first await, so e.Cancel has to be set before the dialog is
        /// shown. On Yes the handler is detached first so the repeated Close does not prompt again;
        /// on No the window stays open.
        /// </summary>
        private async void Handle_Closing(object sender, CancelEventArgs e)
        {
            if (brain.StoreButtonEnable.val)
            {
                e.Cancel = true;
                var dialog = new MessageBox(UnsavedDataExitQuestion, MessageBoxStyle.Info, MessageBoxButtons.Yes | MessageBoxButtons.No);
                await dialog.ShowDialog(this);
                if (dialog.result == MessageBoxButtons.Yes)
                {
                    brain.PrepareExit();
                    Closing -= Handle_Closing;
                    Close();
                }
            }
            else
                brain.PrepareExit();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Starts at 0; returning to index 0 calls EndCalibrate, and any other index calls
        /// PrepareCalibrate, including a move between two non-zero tabs.
        /// </summary>
        private int tcIndex;
        private void Sidebar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            if (tabControl != null && tabControl.SelectedIndex != tcIndex)
            {
                tcIndex = tabControl.SelectedIndex;
                if (tcIndex == 0)
                    brain.EndCalibrate();
                else
                    brain.PrepareCalibrate();
            }
            
        }

        private async void BtnReport_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filters.Add(new FileDialogFilter() { Name = "Image", Extensions = { "gif", "png", "bmp", "jpg", "jpeg" } });
            dialog.AllowMultiple = false;
            // A cancelled dialog gives no usable result[0], which throws inside the try and clears
            // an existing logo just like an unreadable file.
            var result = await dialog.ShowAsync(this);
            var image = this.FindControl<Image>("image");
            try
            {
                // The bitmap is built before the path is stored, so a file that fails to load
                // never reaches CustomerReportLogoPath.
                Bitmap bitmap = new Bitmap(result[0]);
                brain.Settings.CustomerReportLogoPath = result[0];
                image.Source = bitmap;
            }
            catch
            {
                brain.Settings.CustomerReportLogoPath = string.Empty;
                image.Source = null;
            }
        }

        private async void BtnGDT_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFolderDialog();
            var path = await dialog.ShowAsync(this);
            var box = this.FindControl<TextBox>("tbGDT");
            // A cancelled dialog gives a null path, for which Directory.Exists is false, so the
            // box is emptied.
            if (Directory.Exists(path))
            {
                box.Text = path;
            }
            else
            {
                box.Text = string.Empty;
            }
        }
    }

    public class PlayBtnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path;
            
            // The cast throws if the bound value is not a Stimuli; both pulse-tone stimuli get
            // their ear icon and every other value gets the stop icon.
            switch ((Stimuli)value)
            {
                case Stimuli.LEFT_EAR_PULSE_TONE:
                    path = "resm:Valmetix.Avalonia.icons.play_left_ear.png";
                    break;
                case Stimuli.RIGHT_EAR_PULSE_TONE:
                    path = "resm:Valmetix.Avalonia.icons.play_right_ear.png";
                    break;
                default:
                    path = "resm:Valmetix.Avalonia.icons.play_stop.png";
                    break;
            }

            // A new Bitmap is loaded from the embedded asset on every conversion.
            var uri = new Uri(path, UriKind.RelativeOrAbsolute);
            using (Stream stream = AssetLoader.Open(uri))
                return new Bitmap(stream);
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings using this converter must be one-way, since writing back throws.
            throw new NotImplementedException();
        }
    }

    public class ReportLogoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-string value, or a path that cannot be loaded, yields a null bitmap,
            // as every exception is swallowed.
            string path = value as string;
            Bitmap bitmap = null;

            try { bitmap = new Bitmap(path); }
            catch { }
            return bitmap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter for Cavity Open and Cavity Easy Check arrow showings
    /// </summary>
    public class CavityArrowVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parameter "0" shows its arrow when hit holds both '0' and '5', "1" when it holds
            // '2', and "2" when it holds '5' but no '0'; hit "05" shows arrow 0 only, "5" shows
            // arrow 2 only. A null hit or any other parameter gives false.
            bool visible = false;
            string hit = value as string;
            string index = parameter as string;

            if (hit != null)
                switch (index)
                {
                    case "0":
                        if (hit.Contains("0"))
                            visible = hit.Contains("5");
                        break;
                    case "1":
                        visible = hit.Contains("2");
                        break;
                    case "2":
                        if (hit.Contains("5"))
                            visible = !hit.Contains("0");
                        break;
                }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class FormattedIntConverter : FormattedIntConverterBase, IValueConverter
    {
        /// <summary>
        /// Explicit interface members forward to the base class, so the binding pipeline reaches
        /// the base Convert and ConvertBack through IValueConverter.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }

}
