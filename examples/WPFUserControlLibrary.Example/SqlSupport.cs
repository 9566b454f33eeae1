/*
 * Implements the database panel's server calls with SqlClient. Each call builds its own connection
 * string, opens a fresh connection and disposes it before returning. TestConnection turns a
 * SqlException into false. The other two methods let exceptions pass to the caller, which in
 * DatabaseConfigurationVM turns them into a failed connection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using WPFUserControlLibrary.DbConfiguration;

namespace WPFUserControlLibrary.Example
{
    /// <summary>
    /// The host's part of the database panel: talks to SQL Server. No user name means Windows
    /// authentication.
    /// </summary>
    public class SqlSupport : ISqlSupport
    {
        /// <summary>
        /// A null port uses the server name alone; otherwise the port is appended after a comma, as
        /// in "localhost,1433". A null database leaves the catalog empty, so the login's default
        /// database is used. Opening gives up after 5 seconds.
        /// </summary>
        private static string ConnectionString(string serverName, string databaseName, string userName, string password, string port)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = port == null ? serverName : $"{serverName},{port}",
                InitialCatalog = databaseName ?? string.Empty,
                IntegratedSecurity = userName == null,
                ConnectTimeout = 5
            };
            // Credentials are added only for SQL Server authentication; with no user name,
            // integrated security is set above instead.
            if (userName != null)
            {
                builder.UserID = userName;
                builder.Password = password;
            }
            return builder.ConnectionString;
        }

        public bool TestConnection(string serverName, string databaseName, string userName, string password, string port)
        {
            try
            {
                using (var connection = new SqlConnection(ConnectionString(serverName, databaseName, userName, password, port)))
                {
                    // Opening the connection is the whole test; disposal closes it again.
                    connection.Open();
                    return true;
                }
            }
            catch (SqlException)
            {
                // Only SqlException becomes false; any other exception reaches the caller.
                return false;
            }
        }

        public List<string> GetAllDatabases(string serverName, string userName, string password, string port)
        {
            var databases = new List<string>();
            // No database is named, so the connection opens on the login's default database.
            using (var connection = new SqlConnection(ConnectionString(serverName, null, userName, password, port)))
            using (var command = new SqlCommand("SELECT name FROM sys.databases ORDER BY name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        databases.Add(reader.GetString(0));
                }
            }
            return databases;
        }

        public bool IsValidDatabase(string serverName, string databaseName, string userName, string password, string port)
        {
            using (var connection = new SqlConnection(ConnectionString(serverName, null, userName, password, port)))
            using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", connection))
            {
                // The name is sent as a parameter rather than joined into the SQL text.
                command.Parameters.AddWithValue("@name", databaseName);
                connection.Open();
                // COUNT(*) comes back as an int; any match counts as valid.
                return (int)command.ExecuteScalar() > 0;
            }
        }
    }
}
