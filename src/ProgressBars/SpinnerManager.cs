/*
 * Shows an indeterminate progress dialog on a separate STA thread and closes it later through that
 * dialog's own dispatcher, so the calling thread is never blocked by the dialog's modal loop.
 * Start builds the worker thread and blocks on a reset event until the worker has created the
 * StepProgressDialogManager. The worker then stays inside ShowDialog until the dialog closes. Stop
 * reads the progressDialog field that the worker thread set, so it depends on a prior Start.
 */
using System.Windows;
using System.Windows.Threading;

using WPFUserControlLibrary.Properties;

using System.Threading;

namespace WPFUserControlLibrary.ProgressBars
{
   /// <summary>
   /// Indeterminate progress spinner manager
   /// </summary>
   public class SpinnerManager
   {

      #region Threading

      /// <summary>
      /// Holds the worker thread that runs the dialog; each Start replaces it with a new thread.
      /// </summary>
      private Thread thread;

      private StepProgressDialogManager progressDialog;

      private readonly ManualResetEventSlim progressDialogCreated = new ManualResetEventSlim();

      #endregion

      public SpinnerManager() { }

      public void Start()
      {
         thread = new Thread(ThreadProc);
         // WPF windows need an STA thread, and the apartment state can only be set before the
         // thread starts.
         thread.SetApartmentState(ApartmentState.STA);
         // Resetting before the thread starts clears any Set left over from an earlier Start,
         // which would otherwise release the Wait below at once.
         progressDialogCreated.Reset();
         thread.Start();

         // Waits until the new thread has created progressDialog, so Stop always finds it.
         progressDialogCreated.Wait();
      }

      private void ThreadProc()
      {
         progressDialog = new StepProgressDialogManager(additionalText: Resources.PleaseWait);
         // Signals before ShowDialog because ShowDialog blocks until the dialog closes; signalling
         // after it would keep Start waiting until Stop ran.
         progressDialogCreated.Set();
         progressDialog.ShowDialog();
      }

      /// <summary>
      /// Closes the progress dialog on the thread that owns it
      /// </summary>
      public void Stop()
      {
         // Any exception from the cast or the dispatch is caught and ignored, for example when
         // progressDialog is still null because Start was never called.
         try
         {
            ((Window)progressDialog.ProgressDialog).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(
                                                                                                              () =>
                                                                                                              {
                                                                                                                 // BeginInvoke queues Close on the dialog's own
                                                                                                                 // thread and returns at once, so Stop does not wait
                                                                                                                 // for the window to close.
                                                                                                                 progressDialog.Close();
                                                                                                              }));
         }
         catch {}
      }
   }
}
