/*
 * Declares the contract for a database connection settings view model and for the SQL helper it
 * relies on. The view model keeps the port as a nullable uint, while ISqlSupport takes it as a
 * string.
 */
namespace WPFUserControlLibrary.DbConfiguration
{
    public enum AuthenticationType
    {
        Windows,
        SqlServer
    }

    public interface IDatabaseConfigurationVM
    {
        /// <summary>
        /// The flag decides whether a connection is tested as part of loading the database list.
        /// </summary>
        void LoadDatabases(bool testConnection);

        string ServerName { get; set; }
        uint? TCPPort { get; set; }

        AuthenticationType Authentication { get; set; }

        /// <summary>
        /// Used when Authentication is SqlServer.
        /// </summary>
        string Username { get; set; }
        string Password { get; set; }
        string SelectedDatabase { get; set; }
        bool NewDbNameAllowed { get; set; }

        System.Collections.ObjectModel.ObservableCollection<string> DatabaseList { get; }
    }

    public interface ISqlSupport
    {
        bool TestConnection(string serverName, string databaseName, string userName, string password, string port);
        System.Collections.Generic.List<string> GetAllDatabases(string serverName, string userName, string password, string port);
        bool IsValidDatabase(string serverName, string databaseName, string userName, string password, string port);
    }
}
