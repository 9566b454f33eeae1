/*
 * Keeps the password box and the view model's Password in step in both directions, and re-hooks
 * the view model's OnPasswordChanged event whenever the DataContext changes. The password_changing
 * flag stops the box from being rewritten while its own edit is being pushed to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using WPFUserControlLibrary.DbConfiguration;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for DatabaseConfiguration.xaml
    /// </summary>
    public partial class DatabaseConfiguration : UserControl
    {
        public DatabaseConfiguration()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        public IDatabaseConfigurationVM ViewModel
        {
            get { return DataContext as IDatabaseConfigurationVM; }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the concrete DatabaseConfigurationVM type exposes OnPasswordChanged here, so a
            // DataContext that only implements the interface is read and written but never pushes
            // changes back to the box.
            var oldVM = e.OldValue as DatabaseConfigurationVM;
            if (oldVM != null)
                oldVM.OnPasswordChanged -= VM_OnPasswordChanged;

            var newVM = e.NewValue as DatabaseConfigurationVM;
            if (newVM != null)
                newVM.OnPasswordChanged += VM_OnPasswordChanged;

            // Loads the new view model's password into the box at once; with a null or unrelated
            // DataContext, ViewModel is null and the box is cleared.
            VM_OnPasswordChanged();
        }

        private void VM_OnPasswordChanged()
        {
            // Skipped while PasswordCtrl_PasswordChanged is writing, so a notification raised by
            // that write cannot reset the box and its caret mid-edit.
            if (!password_changing)
                PasswordCtrl.Password = ViewModel?.Password;
        }

        private bool password_changing;

        private void PasswordCtrl_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                password_changing = true;
                // Clearing the box for a null DataContext leaves no view model to write to.
                if (ViewModel != null)
                    ViewModel.Password = PasswordCtrl.Password;
            }
            finally
            {
                // Reset in finally so a throwing Password setter cannot leave the box permanently
                // cut off from view model updates.
                password_changing = false;
            }
        }

        private void TestBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.LoadDatabases(true);
        }
    }
}
