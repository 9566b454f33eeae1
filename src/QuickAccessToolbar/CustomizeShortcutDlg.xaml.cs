/*
 * Code-behind for a window that loads its XAML content and closes itself from a click handler.
 */
using System.Windows;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    /// <summary>
    /// Interaction logic for CustomizeShortcutDlg.xaml
    /// </summary>
    public partial class CustomizeShortcutDlg : Window
    {
        public CustomizeShortcutDlg()
        {
            InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
