/*
 * Sets up the example window: it gives each library control its view model or model, builds the
 * quick access toolbar from default XML shortcuts, and shows what each demo returns in the Status
 * text. The progress demo awaits between steps, so the window stays responsive. The spinner demo
 * runs its whole Start-to-Stop span on the calling thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using WPFUserControlLibrary.DbConfiguration;
using WPFUserControlLibrary.FileExplorer.ViewModel;
using WPFUserControlLibrary.ProgressBars;
using WPFUserControlLibrary.QuickAccessToolbar;

namespace WPFUserControlLibrary.Example
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Default shortcut settings: each command is named by its Id and lists its key gestures.
        /// The text is parsed below and handed to the toolbar.
        /// </summary>
        private const string DefaultShortcuts =
            "<ShortcutSettings><Commands>" +
            "<Command><Id>Open</Id><Shortcuts><Shortcut>Ctrl+O</Shortcut></Shortcuts></Command>" +
            "<Command><Id>Save</Id><Shortcuts><Shortcut>Ctrl+S</Shortcut></Shortcuts></Command>" +
            "</Commands></ShortcutSettings>";

        public MainWindow()
        {
            InitializeComponent();

            // A bare file name typed in the lookup is joined to its InitialFolder.
            FileBox.InitialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            // The database panel reaches SQL Server through SqlSupport, with the server name
            // preset to localhost.
            Database.DataContext = new DatabaseConfigurationVM(new SqlSupport()) { ServerName = "localhost" };
            // The filter uses the usual dialog form: a label followed by its patterns, with the
            // patterns separated by semicolons.
            Explorer.DataContext = new FileExplorerVM { Filter = "Text files|*.txt;*.log|All files|*.*" };
            TreeGrid.Model = new FolderTreeModel();
            Zoom.DataContext = new ZoomViewModel();

            var shortcuts = new XmlDocument();
            shortcuts.LoadXml(DefaultShortcuts);
            // The toolbar gets the ribbon, the app info, the items shown first, the items the user
            // may choose from, the default shortcuts and the window's InputBindings. The instance
            // itself is not stored.
            new ExtendedQuickAccessToolbar(MainRibbon, new AppInfoProvider(),
                defaultItems: new List<string> { "Open", "Save" },
                quickAccessList: new List<string> { "Open", "Save", "Print", "Exit" },
                defaultShortcutSettings: shortcuts,
                inputBindings: InputBindings);
        }

        /// <summary>
        /// Shows the text of whichever routed command ran; the cast requires the command to be a
        /// RoutedUICommand.
        /// </summary>
        private void Command_Executed(object sender, ExecutedRoutedEventArgs e) => Status.Text = ((RoutedUICommand)e.Command).Text;

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e) => Close();

        private void Lookup_SelectionChanged(object sender, RoutedEventArgs e) => Status.Text = ((FileLookup)sender).FileName;

        private void SelectItems_Click(object sender, RoutedEventArgs e)
        {
            var colors = new object[] { "Red", "Green", "Blue", "Cyan", "Magenta", "Yellow", "Black" };
            // Black is mandatory, so it stays selected and cannot be cleared. Green starts
            // selected, and each item is listed as, for example, "Color Red".
            var dialog = new ItemsSelectionWnd(colors, ItemsSelectionMode.Extended, preselectedItems: new object[] { "Green" },
                mandatoryItems: new object[] { "Black" }, funcItemToStringConverter: color => $"Color {color}", additionalFieldsAreVisible: true)
            {
                Owner = this,
                Label = "Choose the colors"
            };
            // ShowDialog returns a nullable bool; only true, not false or null, updates the
            // status.
            if (dialog.ShowDialog() == true)
                Status.Text = string.Join(", ", dialog.SelectedItems.Cast<string>());
        }

        private async void Progress_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new MProgressBarWnd { Owner = this, Buttons = ProgressDialogButton.Cancel };
            // Five determinate steps with a percentage label, shown in the window created above,
            // which has a Cancel button.
            var progress = new StepProgressDialogManager(5, StepProgressType.Determinate, StepProgressLabel.Percentage, dialog: dialog);
            var canceled = false;
            // The flag is checked only when the loop starts the next step, so a cancel during a
            // delay still lets that step's NextStep run once before the loop ends.
            progress.OnCancel += () => canceled = true;
            progress.Show();
            for (int step = 1; step <= 5 && !canceled; step++)
            {
                await Task.Delay(700);
                progress.NextStep($"Step {step} of 5");
            }
            // Reached both after all five steps and after a cancel.
            progress.Close();
        }

        private void Spinner_Click(object sender, RoutedEventArgs e)
        {
            var spinner = new SpinnerManager();
            spinner.Start();
            // Blocks the calling thread for two seconds between Start and Stop.
            Thread.Sleep(2000);
            spinner.Stop();
        }
    }
}
