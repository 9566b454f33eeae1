/*
 * Declares a progress dialog contract whose buttons raise OnProgressAction, with the progress
 * state supplied through an IProgressManager data context.
 */
using System;
using WPFCustomControlLibrary.ProgressBars;

namespace WPFUserControlLibrary.ProgressBars
{
    public enum ProgressDialogAction
    {
        Start_Pause,
        Stop,
        Cancel
    }

    public interface IProgressDialog
    {
        event EventHandler<ProgressDialogActionEventArgs> OnProgressAction;
        IProgressManager DataContext { get; set; }
        /// <summary>
        /// The nullable result covers the dialog's accepted, rejected and undecided outcomes.
        /// </summary>
        bool? ShowDialog();
        void Show();
        void Close();
    }
}
