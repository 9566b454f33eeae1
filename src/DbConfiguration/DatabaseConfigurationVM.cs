using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Talnonex.WPF.ComponentModel;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.DbConfiguration
{
    /// <summary>
    /// View model of the DatabaseConfiguration panel. The server is reached through the ISqlSupport
    /// that the application hands in. Windows authentication sends no user name or password.
    /// </summary>
    public class DatabaseConfigurationVM : NotifyPropertyChanged, IDatabaseConfigurationVM
    {
        private readonly ISqlSupport sqlSupport;
        private string serverName;
        private string tcpPortText;
        private AuthenticationType authentication;
        private string username;
        private string password;
        private string selectedDatabase;
        private bool newDbNameAllowed;
        private string connectionStatus;

        public DatabaseConfigurationVM(ISqlSupport sqlSupport)
        {
            this.sqlSupport = sqlSupport;
        }

        /// <summary>
        /// Raised when Password is set to another value, so the view can show it.
        /// </summary>
        public event Action OnPasswordChanged;

        public string ServerName
        {
            get => serverName;
            set => SetField(ref serverName, value);
        }

        /// <summary>
        /// The port as typed; empty for none.
        /// </summary>
        public string TCPPortText
        {
            get => tcpPortText;
            set
            {
                if (SetField(ref tcpPortText, value))
                    OnPropertyChanged(nameof(TCPPort));
            }
        }

        /// <summary>
        /// Null when no port, or no valid port, is given.
        /// </summary>
        public uint? TCPPort
        {
            get => uint.TryParse(TCPPortText, out var port) ? port : (uint?)null;
            set => TCPPortText = value?.ToString();
        }

        public AuthenticationType Authentication
        {
            get => authentication;
            set => SetField(ref authentication, value);
        }

        public string Username
        {
            get => username;
            set => SetField(ref username, value);
        }

        public string Password
        {
            get => password;
            set
            {
                if (SetField(ref password, value))
                    OnPasswordChanged?.Invoke();
            }
        }

        public string SelectedDatabase
        {
            get => selectedDatabase;
            set => SetField(ref selectedDatabase, value);
        }

        public bool NewDbNameAllowed
        {
            get => newDbNameAllowed;
            set => SetField(ref newDbNameAllowed, value);
        }

        public ObservableCollection<string> DatabaseList { get; } = new ObservableCollection<string>();

        /// <summary>
        /// The outcome of the last connection test, or what is wrong with the input.
        /// </summary>
        public string ConnectionStatus
        {
            get => connectionStatus;
            private set => SetField(ref connectionStatus, value);
        }

        /// <summary>
        /// Fills DatabaseList from the server. With testConnection the connection is tested first
        /// and its outcome shown; a failed test leaves the list empty. Input errors are shown
        /// instead, and the server is not asked.
        /// </summary>
        public void LoadDatabases(bool testConnection)
        {
            DatabaseList.Clear();

            var errors = Validate().ToList();
            if (errors.Count > 0)
            {
                ConnectionStatus = string.Join(Environment.NewLine, errors);
                return;
            }

            bool windows = Authentication == AuthenticationType.Windows;
            string user = windows ? null : Username;
            string pass = windows ? null : Password;
            string port = TCPPort?.ToString();

            bool connected;
            try
            {
                connected = !testConnection || sqlSupport.TestConnection(ServerName, null, user, pass, port);
                if (connected)
                {
                    foreach (var database in sqlSupport.GetAllDatabases(ServerName, user, pass, port))
                        DatabaseList.Add(database);
                }
            }
            catch (Exception)
            {
                connected = false;
            }

            if (testConnection)
            {
                ConnectionStatus = $"{Resources.DatabaseConnection} " +
                                   (connected ? Resources.DatabaseConnectionSucceeded : Resources.DatabaseConnectionFailed);
            }
        }

        private IEnumerable<string> Validate()
        {
            if (string.IsNullOrWhiteSpace(ServerName))
                yield return Resources.ValdiationError_NoServerName;
            if (!string.IsNullOrWhiteSpace(TCPPortText) && TCPPort == null)
                yield return Resources.ValdiationError_WrongTcpPortNumber;
            if (Authentication == AuthenticationType.SqlServer)
            {
                if (string.IsNullOrEmpty(Username))
                    yield return Resources.ValdiationError_NoUserName;
                if (string.IsNullOrEmpty(Password))
                    yield return Resources.ValdiationError_NoPassword;
            }
        }
    }
}
