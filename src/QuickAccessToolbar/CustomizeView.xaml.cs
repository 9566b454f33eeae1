/*
 * Code-behind for the customize view. It forwards the view's load event and the selections of both
 * lists to the CustomizeDlgVM in its DataContext. It also opens the shortcut dialog on that view
 * model's CustomizeShortcutVM.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
   public partial class CustomizeView : UserControl
   {
      public CustomizeView()
      {
         InitializeComponent();
      }

      private CustomizeDlgVM ViewModel => DataContext as CustomizeDlgVM;

      private void ToolbarSettingsView_Loaded(object sender, RoutedEventArgs e)
      {
         // Unlike the other handlers here, this one has no null check, so DataContext must already
         // be a CustomizeDlgVM when the view loads.
         ViewModel.OnInitialize();
      }

      private void OnAvailableSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (ViewModel != null)
         {
            // Passes the list box's live SelectedItems collection, not a copy taken at this
            // moment.
            ViewModel.AvailableSelectedItems = LbAvailable.SelectedItems;
         }
      }

      private void OnCurrentSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (ViewModel != null)
         {
            ViewModel.CurrentSelectedItems = LbCurrent.SelectedItems;
         }
      }

      private void ShowCustomizeShortcut(object sender, RoutedEventArgs e)
      {
         if (ViewModel != null)
         {
            var dlg = new CustomizeShortcutDlg()
                      {
                         DataContext = ViewModel.CustomizeShortcutVM
                      };

            // Modal, so this handler returns only after the shortcut dialog closes.
            dlg.ShowDialog();
         }
      }
   }
}
