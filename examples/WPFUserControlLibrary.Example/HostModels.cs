/*
 * Supplies the example host's side of three library contracts: the application name and data
 * directory for the quick access toolbar, a zoom model whose value is clamped and changed by two
 * commands, and a tree model that reads sub-folders from disk. The tree grid calls GetChildren and
 * HasChildren with its own node tags, where null stands for the top level.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Talnonex.Utilities.Interfaces;
using Talnonex.WPF.Commands;
using Talnonex.WPF.Interfaces;
using Talnonex.WPF.ViewModels;
using WPFUserControlLibrary.Tree;

namespace WPFUserControlLibrary.Example
{
    /// <summary>
    /// The application's name and data directory, for the quick access toolbar and its shortcuts.
    /// </summary>
    public class AppInfoProvider : IAppInfoProvider, IAppInfo
    {
        public IAppInfo Info => this;

        public string Name => "WPFUserControlLibrary Example";

        /// <summary>
        /// Sits under the roaming application data folder and ends with a directory separator, so a
        /// file name can be appended directly.
        /// </summary>
        public string ApplicationDataDirectory { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WPFUserControlLibrary.Example") + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// Zoom from 10% to 400%; the buttons step by a quarter.
    /// </summary>
    public class ZoomViewModel : IZoomViewModel
    {
        private double zoom = 1;

        public ZoomViewModel()
        {
            // Each press multiplies by 1.25, for example 1 to 1.25 to 1.5625; the setter clamps,
            // so 3.5 becomes 4.375 and is then stored as 4.
            ZoomInCommand = new RelayCommand(() => Zoom *= 1.25);
            // Dividing also goes through the clamp, so 0.11 / 1.25 = 0.088 is stored as 0.1.
            ZoomOutCommand = new RelayCommand(() => Zoom /= 1.25);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Zoom
        {
            get => zoom;
            set
            {
                // Any value is forced into 0.1 to 4, and PropertyChanged fires on every set, even
                // when the stored value stays the same.
                zoom = Math.Max(0.1, Math.Min(4, value));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Zoom)));
            }
        }

        public ICommand ZoomInCommand { get; }

        public ICommand ZoomOutCommand { get; }
    }

    /// <summary>
    /// The folders below the user's profile, for the tree grid.
    /// </summary>
    public class FolderTreeModel : ITreeModel
    {
        private static DirectoryInfo[] SubFolders(object parent)
        {
            try
            {
                // A null parent, which the grid's hidden root passes, starts the tree at the
                // user's profile folder.
                return ((parent as DirectoryInfo) ?? new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile))).GetDirectories();
            }
            catch (Exception)
            {
                // A folder that cannot be listed, for example because access is denied, gives no
                // children instead of throwing into the grid.
                return new DirectoryInfo[0];
            }
        }

        public IEnumerable GetChildren(object parent) => SubFolders(parent);

        /// <summary>
        /// Lists the whole folder just to learn whether it has any sub-folder; the grid asks this
        /// once for each node it creates.
        /// </summary>
        public bool HasChildren(object parent) => SubFolders(parent).Any();
    }
}
