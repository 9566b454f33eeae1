/*
 * Customize dialog window that closes itself when the CustomizeDlgVM in its DataContext raises
 * RequestClose. The handler follows the view model whenever the DataContext changes and is removed
 * when the window closes.
 */
using System.Windows;

using Talnonex.WPF.Helpers;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
   public partial class CustomizeDlg : Window
   {
      public CustomizeDlg()
      {
         InitializeComponent();

         // Removes Icon from Title bar
         SourceInitialized += (s, e) =>
         {
            // Both helpers run on SourceInitialized because the window handle exists only from
            // that point on.
            WindowHelper.RemoveIcon(s, e);
            WindowHelper.RemoveMinimizeAndMaximizeButtons(s, e);
         };

         DataContextChanged += (s, e) =>
         {
            // The old view model is unhooked before the new one is hooked, so a replaced view
            // model can no longer close this dialog.
            if (e.OldValue is CustomizeDlgVM oldViewModel)
            {
               oldViewModel.RequestClose -= Close;
            }

            if (e.NewValue is CustomizeDlgVM viewModel)
            {
               viewModel.RequestClose += Close;
            }
         };

         // The view model outlives the dialog, so a closed dialog lets go of it.
         Closed += (s, e) =>
         {
            if (ViewModel != null)
            {
               ViewModel.RequestClose -= Close;
            }
         };
      }

      /// <summary>
      /// Null whenever DataContext is not a CustomizeDlgVM.
      /// </summary>
      private CustomizeDlgVM ViewModel => DataContext as CustomizeDlgVM;
   }
}
