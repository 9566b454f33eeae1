/*
 * Checks DatabaseConfigurationVM against TestSqlSupport, which records each call it gets. With
 * true, LoadDatabases is expected to test the connection before listing databases; with false it
 * only lists them. The tests check which user, password and port reach the server, the status text
 * for success and failure, and that input errors are reported without any call being made. The
 * constructor installs MonoResources before each test, so the Resources strings load under Mono.
 */
using System.Collections.Generic;
using WPFUserControlLibrary.DbConfiguration;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class DatabaseConfigurationTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this runs before each one. Install only
        /// sets the manager while the field is still null.
        /// </summary>
        public DatabaseConfigurationTests() => MonoResources.Install();

        /// <summary>
        /// Answers from its own list of servers and records each call.
        /// </summary>
        private class TestSqlSupport : ISqlSupport
        {
            /// <summary>
            /// Maps a server name to its databases. A name that is not a key makes TestConnection
            /// return false and makes GetAllDatabases throw KeyNotFoundException.
            /// </summary>
            public Dictionary<string, List<string>> Servers { get; } = new Dictionary<string, List<string>>();
            public List<string> Calls { get; } = new List<string>();

            public bool TestConnection(string serverName, string databaseName, string userName, string password, string port)
            {
                // The arguments are joined by single spaces, so empty strings stay visible.
                // "TestConnection srv   1433" holds three spaces because the user name and
                // password are both empty.
                Calls.Add($"TestConnection {serverName} {userName} {password} {port}");
                return Servers.ContainsKey(serverName);
            }

            public List<string> GetAllDatabases(string serverName, string userName, string password, string port)
            {
                Calls.Add($"GetAllDatabases {serverName} {userName} {password} {port}");
                // Returns a copy, so changes to the returned list cannot reach Servers.
                return new List<string>(Servers[serverName]);
            }

            /// <summary>
            /// Not added to Calls, so the Calls asserts show only the other two methods.
            /// </summary>
            public bool IsValidDatabase(string serverName, string databaseName, string userName, string password, string port)
                => Servers.TryGetValue(serverName, out var databases) && databases.Contains(databaseName);
        }

        [Fact]
        public void TestOnAServerThatAnswersListsItsDatabases()
        {
            var sql = new TestSqlSupport();
            sql.Servers["srv"] = new List<string> { "master", "sales" };
            // Authentication is left at its default. The expected calls below show that in this
            // case the user name and password are not sent.
            var vm = new DatabaseConfigurationVM(sql) { ServerName = "srv", TCPPort = 1433, Username = "sa", Password = "secret" };

            vm.LoadDatabases(true);

            Assert.Equal(new[] { "master", "sales" }, vm.DatabaseList);
            Assert.Equal("Database connection: Succeed", vm.ConnectionStatus);
            // Windows authentication sends no user name or password; the port goes as a string.
            Assert.Equal(new[] { "TestConnection srv   1433", "GetAllDatabases srv   1433" }, sql.Calls);
        }

        [Fact]
        public void SqlServerAuthenticationSendsUserAndPasswordWithoutPort()
        {
            var sql = new TestSqlSupport();
            sql.Servers["srv"] = new List<string> { "master" };
            var vm = new DatabaseConfigurationVM(sql)
            {
                ServerName = "srv", Authentication = AuthenticationType.SqlServer, Username = "sa", Password = "secret"
            };

            vm.LoadDatabases(false);

            // The trailing space is the port sent as an empty string. This test never sets
            // TCPPort.
            Assert.Equal(new[] { "GetAllDatabases srv sa secret " }, sql.Calls);
            Assert.Equal(new[] { "master" }, vm.DatabaseList);
            // With false no connection test runs, so ConnectionStatus stays null.
            Assert.Null(vm.ConnectionStatus);
        }

        [Fact]
        public void ServerThatRefusesReportsFailureAndLeavesTheListEmpty()
        {
            var sql = new TestSqlSupport();
            sql.Servers["srv"] = new List<string> { "master" };
            var vm = new DatabaseConfigurationVM(sql) { ServerName = "srv" };
            vm.LoadDatabases(true);

            // "other" is not in Servers, so TestConnection returns false. GetAllDatabases must
            // then not be called, since it would throw.
            vm.ServerName = "other";
            vm.LoadDatabases(true);

            // The two databases from the first load do not survive the failed second load.
            Assert.Empty(vm.DatabaseList);
            Assert.Equal("Database connection: Failed", vm.ConnectionStatus);
        }

        [Fact]
        public void InputErrorsAreShownAndTheServerIsNotAsked()
        {
            var sql = new TestSqlSupport();
            // A name made only of blanks counts as missing. "14x" cannot be read as a port.
            var vm = new DatabaseConfigurationVM(sql) { ServerName = " ", TCPPortText = "14x", Authentication = AuthenticationType.SqlServer };

            vm.LoadDatabases(true);

            var expected = new[] { "Server name is required", "Tcp port is not in valid format.", "User name is required", "Password is required" };
            // All errors are shown at once, one per line, in this order: server, port, user,
            // password.
            Assert.Equal(string.Join(System.Environment.NewLine, expected), vm.ConnectionStatus);
            Assert.Null(vm.TCPPort);
            Assert.Empty(sql.Calls);
        }
    }
}
