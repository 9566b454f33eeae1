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

      private Thread thread;

      private StepProgressDialogManager progressDialog;

      #endregion

      public SpinnerManager() { }

      public void Start()
      {
         thread = new Thread(ThreadProc);
         // WPF windows need an STA thread. ShowDialog runs its own message loop there, so the
         // spinner keeps animating while the calling thread is busy.
         thread.SetApartmentState(ApartmentState.STA);
         thread.Start();

         // Gives the new thread time to create progressDialog before Start returns.
         Thread.Sleep(100);
      }

      private void ThreadProc()
      {
         progressDialog = new StepProgressDialogManager(additionalText: Resources.PleaseWait);
         progressDialog.ShowDialog();
      }

      /// <summary>
      /// Closes the progress dialog on the thread that owns it
      /// </summary>
      public void Stop()
      {
         // The window belongs to the spinner thread, so Close must be queued on its dispatcher.
         // ProgressDialog must be a Window for this cast.
         try
         {
            ((Window)progressDialog.ProgressDialog).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(
                                                                                                              () =>
                                                                                                              {
                                                                                                                 progressDialog.Close();
                                                                                                              }));
         }
         catch {}
      }
   }
}
