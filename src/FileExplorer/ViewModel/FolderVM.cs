using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.APIs;
using System.Text;
using System.Windows;
using Talnonex.WPF.ComponentModel;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    /// <summary>
    /// A node of the folder tree: a directory, or a shell root (My Computer, Desktop) given by its
    /// PIDL, whose FileSystemInfo is null. Until its sub-folders are loaded, a node holds one
    /// placeholder child (FileSystemInfo null too), so the tree shows it as expandable.
    /// </summary>
    public class FolderVM : NotifyPropertyChanged
    {
        private readonly IntPtr pidl;
        private readonly bool showHidden;
        private bool isLoaded;
        private bool isExpanded;
        private bool isSelected;

        private FolderVM()
        {
            isLoaded = true;
        }

        /// <summary>
        /// A root folder starts expanded.
        /// </summary>
        public FolderVM(IntPtr pidl, bool showHidden, bool isRootFolder = false) : this(null, new FileInfoVM(pidl), showHidden)
        {
            this.pidl = pidl;
            if (isRootFolder)
                IsExpanded = true;
        }

        public FolderVM(DirectoryInfo directoryInfo, bool showHidden)
            : this(directoryInfo, new FileInfoVM(directoryInfo.FullName, APIsShell.FileType.Directory), showHidden)
        {
        }

        private FolderVM(DirectoryInfo directoryInfo, FileInfoVM fileInfoVM, bool showHidden)
        {
            FileSystemInfo = directoryInfo;
            FileInfoVM = fileInfoVM;
            this.showHidden = showHidden;
            Children.Add(new FolderVM());
        }

        public FileSystemInfo FileSystemInfo { get; }

        public FileInfoVM FileInfoVM { get; }

        public ObservableCollection<FolderVM> Children { get; } = new ObservableCollection<FolderVM>();

        /// <summary>
        /// Expanding loads the sub-folders before the setter returns.
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (value)
                    LoadDirectories();
                SetField(ref isExpanded, value);
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetField(ref isSelected, value);
        }

        /// <summary>
        /// Loads the sub-folders once, in place of the placeholder; hidden ones only with
        /// showHidden. My Computer holds the drives, the Desktop My Computer and the folders on the
        /// desktop. Children change on the UI thread, as the tree binds them, wherever this runs.
        /// </summary>
        public void LoadDirectories()
        {
            if (isLoaded)
                return;
            isLoaded = true;

            var folders = new List<FolderVM>();
            var directory = FileSystemInfo as DirectoryInfo;
            if (directory == null)
            {
                var path = new StringBuilder(260);
                if (APIsShell.SHGetPathFromIDList(pidl, path))
                {
                    var myComputer = IntPtr.Zero;
                    APIsShell.SHGetSpecialFolderLocation(IntPtr.Zero, APIsEnums.CSIDL.CSIDL_DRIVES, ref myComputer);
                    folders.Add(new FolderVM(myComputer, showHidden));
                    directory = new DirectoryInfo(path.ToString());
                }
                else
                {
                    folders.AddRange(DriveInfo.GetDrives().Select(drive => new FolderVM(drive.RootDirectory, showHidden)));
                }
            }

            if (directory != null)
            {
                try
                {
                    folders.AddRange(directory.EnumerateDirectories().OrderBy(d => d.Name)
                        .Select(d => new FolderVM(d, showHidden))
                        .Where(folder => showHidden || !folder.FileInfoVM.IsHidden));
                }
                catch (Exception)
                {
                    // A folder that cannot be read shows no sub-folders.
                }
            }

            void Replace()
            {
                Children.Clear();
                foreach (var folder in folders)
                    Children.Add(folder);
            }

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
                Replace();
            else
                dispatcher.Invoke(Replace);
        }
    }
}
