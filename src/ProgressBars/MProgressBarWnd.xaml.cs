/*
 * Progress window that implements IProgressDialog. Its WPF DataContext doubles as the dialog's
 * IProgressManager. The Buttons setter shows or collapses each action button by flag, and a click
 * raises OnProgressAction with the action stored in that button's Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPFCustomControlLibrary.ProgressBars;

namespace WPFUserControlLibrary.ProgressBars
{
    /// <summary>
    /// Progress dialog over an IProgressManager (its DataContext). Buttons shows the buttons whose
    /// flags are set; none by default, as for the spinner.
    /// </summary>
    public partial class MProgressBarWnd : Window, IProgressDialog
    {
        private ProgressDialogButton buttons;

        public MProgressBarWnd()
        {
            InitializeComponent();
        }

        public event EventHandler<ProgressDialogActionEventArgs> OnProgressAction;

        IProgressManager IProgressDialog.DataContext
        {
            // Null when the DataContext is not an IProgressManager.
            get => DataContext as IProgressManager;
            set => DataContext = value;
        }

        public ProgressDialogButton Buttons
        {
            get => buttons;
            set
            {
                buttons = value;
                // Each flag is tested on its own; for example, Start_Pause | Stop shows those two
                // buttons and collapses Cancel.
                StartPauseButton.Visibility = value.HasFlag(ProgressDialogButton.Start_Pause) ? Visibility.Visible : Visibility.Collapsed;
                StopButton.Visibility = value.HasFlag(ProgressDialogButton.Stop) ? Visibility.Visible : Visibility.Collapsed;
                CancelButton.Visibility = value.HasFlag(ProgressDialogButton.Cancel) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag is cast to a ProgressDialogAction, so every button wired to
            // this handler must carry one.
            OnProgressAction?.Invoke(this, new ProgressDialogActionEventArgs((ProgressDialogAction)((Button)sender).Tag));
        }
    }
}
