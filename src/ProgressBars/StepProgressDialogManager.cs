/*
 * Links a StepProgressManager to a dialog view: the dialog gets this manager as its DataContext,
 * and the actions the user triggers in it come back through OnProgressAction. Those actions are
 * turned into three events. Stop and Cancel both call the base Cancel before raising their event,
 * so subscribers already see the cancelled state.
 */
using System;

namespace WPFUserControlLibrary.ProgressBars
{
   /// <summary>
   /// Carries which ProgressDialogAction the dialog reported to its OnProgressAction subscribers.
   /// </summary>
   public class ProgressDialogActionEventArgs : EventArgs
   {
      public ProgressDialogAction Action { get; }

      public ProgressDialogActionEventArgs(ProgressDialogAction action) => Action = action;
   }

   public class StepProgressDialogManager : StepProgressManager
   {
      #region Events

      public event Action OnStartPause;
      public event Action OnStop;
      public event Action OnCancel;

      #endregion

      public IProgressDialog ProgressDialog { get; }

      #region Initialization

      public StepProgressDialogManager(uint stepCount = 1, StepProgressType type = StepProgressType.Indeterminate, StepProgressLabel label = StepProgressLabel.None, string additionalText = null, IProgressDialog dialog = null) : base(stepCount, type, label, additionalText)
      {
         // When no dialog is passed, a new MProgressBarWnd is created, so a caller can inject any
         // IProgressDialog in its place.
         ProgressDialog = dialog ?? new MProgressBarWnd();
         ProgressDialog.DataContext = this;

         ProgressDialog.OnProgressAction += ProgressDialog_OnProgressAction;
      }

      /// <summary>
      /// Blocks until the dialog closes. SpinnerManager relies on this and calls it on its own
      /// worker thread.
      /// </summary>
      public void ShowDialog() => ProgressDialog.ShowDialog();

      public void Show() => ProgressDialog.Show();

      public void Close() => ProgressDialog.Close();

      #endregion

      #region Events

      private void ProgressDialog_OnProgressAction(object sender, ProgressDialogActionEventArgs e)
      {
         // Actions other than these three are ignored.
         switch (e.Action)
         {
            case ProgressDialogAction.Start_Pause:
               OnStartPause?.Invoke();
               break;
            case ProgressDialogAction.Stop:
               Cancel();
               OnStop?.Invoke();
               break;
            case ProgressDialogAction.Cancel:
               Cancel();
               OnCancel?.Invoke();
               break;
         }
      }

      #endregion

   }
}
