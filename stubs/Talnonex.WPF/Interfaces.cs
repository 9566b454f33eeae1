// Stand-in for Talnonex.WPF.Interfaces and Talnonex.Utilities.Interfaces (outside libraries, not
// available): the members this program calls, written from its callers.
using Talnonex.Utilities.Interfaces;

namespace Talnonex.WPF.Interfaces
{
    /// <summary>
    /// Handed in by the application.
    /// </summary>
    public interface IAppInfoProvider
    {
        IAppInfo Info { get; }
    }
}

namespace Talnonex.Utilities.Interfaces
{
    public interface IAppInfo
    {
        /// <summary>
        /// Caption of the messages.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Ends with a directory separator: file names are appended to it as they are.
        /// </summary>
        string ApplicationDataDirectory { get; }
    }
}
