/*
 * Backs a file explorer with a folder tree and a file list for the selected folder. The tree is
 * rooted at the computer, the desktop or every drive. Changing the folder or FilterIndex rereads
 * that folder from disk into the private AllFiles cache. Name and date filter changes only
 * refilter that cache into the bound Files collection. Filter is a pipe-separated name/pattern
 * string parsed on demand into FileFilter and FileExtensions, and FilterIndex picks the pattern in
 * use. Setting InitialDirectory resolves the folder on a background worker and then selects it,
 * which reloads the files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.APIs;
using System.Windows;
using System.Windows.Threading;
using Talnonex.Utilities.DataStructuresAndCollections;
using Talnonex.Utilities.Extensions;
using Talnonex.WPF.ValidationSupport;
using Talnonex.WPF.ViewModels;
using Microsoft.Win32;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    public class FileExplorerVM : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Order matters: ShowHiddenFiles must be fixed before InitializeFileSystemObjects hands it
        /// to the root FolderVMs. The DisplayMode setter only recalculates on a change, so the
        /// explicit RecalculateItemSize covers a displayMode equal to the field's default. The cast
        /// goes by numeric value, so DisplayMode and DisplayModeVM must keep matching members.
        /// </summary>
        public FileExplorerVM(Environment.SpecialFolder rootNode = Environment.SpecialFolder.MyComputer,
            ExplorerSelectionMode selectionMode = ExplorerSelectionMode.Extended,
            DisplayMode displayMode = ViewModel.DisplayMode.Details, bool? showHiddenFile = null)
        {
            // Without an argument the Explorer Hidden registry value decides. A missing value
            // yields the default 1 and shows hidden files. A missing key makes GetValue return
            // null, which Convert.ToInt32 turns into 0, so hidden files stay off. Only the value 1
            // turns them on.
            this.ShowHiddenFiles = showHiddenFile ??
                                   Convert.ToInt32(Registry.GetValue(
                                       @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Advanced",
                                       "Hidden", 1)) == 1;

            this.RootNode = rootNode;
            this.SelectionMode = selectionMode;
            this.DisplayMode = (DisplayModeVM) displayMode;
            this.RecalculateItemSize();
            this.InitializeFileSystemObjects();
        }

        #endregion

        #region Events

        public event Action SelectedFolderChanged;
        public event Action SelectedFilesChanged;
        public event Action DoubleClickAction;
        public event Action FileGridConfigurationChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Only MyComputer and Desktop produce a single shell root; any other value lists the
        /// drives instead.
        /// </summary>
        private Environment.SpecialFolder RootNode { get; }

        #region FileGridConfiguration

        private string fileGridConfiguration;

        public string FileGridConfiguration
        {
            get => fileGridConfiguration;
            set
            {
                if (this.SetField(ref this.fileGridConfiguration, value))
                {
                    this.FileGridConfigurationChanged?.Invoke();
                }
            }
        }

        #endregion

        #region SelectionMode

        private ExplorerSelectionMode selectionMode;

        public ExplorerSelectionMode SelectionMode
        {
            get => this.selectionMode;
            set => this.SetField(ref this.selectionMode, value);
        }

        #endregion

        #region DisplayMode

        private DisplayModeVM displayMode;

        public DisplayModeVM DisplayMode
        {
            get => this.displayMode;
            set
            {
                // IsListViewMode is computed from DisplayMode, so its notification is raised here,
                // and the item size follows the new mode.
                if (this.SetField(ref this.displayMode, value))
                {
                    this.OnPropertyChanged(nameof(this.IsListViewMode));
                    this.RecalculateItemSize();
                }
            }
        }

        /// <summary>
        /// Matches the size RecalculateItemSize picks for modes other than List and Tiles.
        /// </summary>
        private Size itemSize = new Size(500, 500);

        public Size ItemSize
        {
            get => itemSize;
            set => this.SetField(ref this.itemSize, value);
        }

        #endregion

        #region IsListViewMode

        public bool IsListViewMode => this.DisplayMode == DisplayModeVM.List ||
                                      this.DisplayMode == DisplayModeVM.Tiles;

        #endregion

        #region Folders

        public SuppressObservableCollection<FolderVM> Folders { get; set; } = new SuppressObservableCollection<FolderVM>();

        #endregion

        #region Files

        /// <summary>
        /// Cache of the selected folder's entries from the last disk read. They are already cut by
        /// attributes and extension pattern, but not yet by name or date; Files holds the subset
        /// that passes those too.
        /// </summary>
        private IList<FileVM> AllFiles { get; set; } = new List<FileVM>();
        public SuppressObservableCollection<FileVM> Files { get; set; } = new SuppressObservableCollection<FileVM>();

        #endregion

        #region FoldersAreBusy

        private bool foldersAreBusy;

        public bool FoldersAreBusy
        {
            get => this.foldersAreBusy;
            set => this.SetField(ref this.foldersAreBusy, value);
        }

        #endregion

        #region InitialDirectory

        private string initialDirectory;

        public string InitialDirectory
        {
            get => initialDirectory;
            set
            {
                // A path that does not exist is ignored by OnInitialDirectoryChanged, but the
                // property still keeps the new value.
                if (this.SetField(ref this.initialDirectory, value))
                {
                    this.OnInitialDirectoryChanged();
                }
            }
        }

        #endregion

        #region SelectedFolder

        private FolderVM selectedFolder;

        public FolderVM SelectedFolder
        {
            get => selectedFolder;
            set
            {
                if (this.SetField(ref this.selectedFolder, value))
                {
                    // Reloading before raising SelectedFolderChanged lets handlers already see the
                    // new folder's Files.
                    this.ReloadFiles(reloadFiles: true);
                    this.SelectedFolderChanged?.Invoke();
                }
            }
        }

        #endregion

        #region SubFoldersInFileList

        private bool subFoldersInFileList;

        public bool SubFoldersInFileList
        {
            get => subFoldersInFileList;
            // Read only during a disk reload, so a change shows after the next folder or
            // FilterIndex change.
            set => this.SetField(ref this.subFoldersInFileList, value);
        }

        #endregion

        public bool ShowHiddenFiles { get; }

        #region SelectedFiles

        private IEnumerable<FileVM> selectedFiles;

        public IEnumerable<FileVM> SelectedFiles
        {
            // Substitutes an empty list on first read, so readers never get null, even after null
            // was assigned.
            get => selectedFiles ?? (selectedFiles = new List<FileVM>());
            set
            {
                if (this.SetField(ref this.selectedFiles, value))
                {
                    this.SelectedFilesChanged?.Invoke();
                }
            }
        }

        #endregion

        #region Filter

        private string filter;

        public string Filter
        {
            get => filter;
            set
            {
                // Reparses the lists and notifies FileFilter only; FileExtensions gets no
                // notification and nothing is reloaded, so new patterns apply on the next folder
                // or FilterIndex change.
                if (this.SetField(ref this.filter, value))
                {
                    this.InicializeFileExtensionName();
                    this.OnPropertyChanged(nameof(this.FileFilter));
                }
            }
        }

        #endregion

        #region FilterIndex

        private int filterIndex;

        public int FilterIndex
        {
            get => filterIndex;
            set
            {
                if (this.SetField(ref this.filterIndex, value))
                {
                    // A different pattern needs a fresh disk read, not just a refilter of the
                    // cache.
                    this.ReloadFiles(reloadFiles: true);
                }
            }
        }

        #endregion

        #region FileFilter

        public List<string> FileFilter
        {
            get
            {
                // Both lazy getters require Filter to be non-null, because the parser calls Split
                // on it.
                if (this.fileFilter == null)
                {
                    this.InicializeFileExtensionName();
                }

                return this.fileFilter;
            }
        }

        private List<string> fileFilter;

        #endregion

        #region FileExtensions

        public List<string> FileExtensions
        {
            get
            {
                if (this.fileExtensions == null)
                {
                    this.InicializeFileExtensionName();
                }

                return this.fileExtensions;
            }
        }

        private List<string> fileExtensions;

        #endregion

        #region FilterName

        private string filterName;

        public string FilterName
        {
            get => filterName;
            set
            {
                if (this.SetField(ref this.filterName, value))
                {
                    // Name filtering only refilters the cached AllFiles, without rereading the
                    // disk.
                    this.ReloadFiles();
                }
            }
        }

        #endregion

        #region DateTimeFilter

        /// <summary>
        /// Never assigned, so it holds default(DateTime); GetDateTime returns it for any text that
        /// fails to parse.
        /// </summary>
        private DateTime InvalidDate { get; }
        private string dateTimeFilterFrom;

        public string DateTimeFilterFrom
        {
            get => this.dateTimeFilterFrom;
            set
            {
                if (this.SetField(ref this.dateTimeFilterFrom, value))
                {
                    // The parsed value goes through DateTimeFrom, which reloads only if the date
                    // actually differs, so more unparsable text while the bound is already
                    // InvalidDate triggers no reload.
                    this.DateTimeFrom = this.GetDateTime(value);
                }
            }
        }

        private string dateTimeFilterTo;

        public string DateTimeFilterTo
        {
            get => this.dateTimeFilterTo;
            set
            {
                if (this.SetField(ref this.dateTimeFilterTo, value))
                {
                    this.DateTimeTo = this.GetDateTime(value);
                }
            }
        }

        private DateTime DateTimeTo
        {
            get => this.dateTimeTo;
            set
            {
                if (this.SetField(ref this.dateTimeTo, value))
                {
                    this.ReloadFiles();
                }
            }
        }

        private DateTime dateTimeTo;
        private DateTime dateTimeFrom;

        private DateTime DateTimeFrom
        {
            get => this.dateTimeFrom;
            set
            {
                if (this.SetField(ref this.dateTimeFrom, value))
                {
                    this.ReloadFiles();
                }
            }
        }

        #endregion

        #endregion

        #region Public methods

        internal void RaiseDoubleClickAction() => this.DoubleClickAction?.Invoke();

        /// <summary>
        /// Fixed sizes per mode: List 150x30, Tiles 160x45, any other mode 500x500.
        /// </summary>
        public void RecalculateItemSize()
        {
            switch (this.DisplayMode)
            {
                case DisplayModeVM.List:
                    this.ItemSize = new Size(150, 30);
                    break;
                case DisplayModeVM.Tiles:
                    this.ItemSize = new Size(160, 45);
                    break;
                default:
                    this.ItemSize = new Size(500, 500);
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// MyComputer and Desktop each add one root FolderVM, built from the shell item list that
        /// SHGetSpecialFolderLocation returns; any other root adds one FolderVM per drive, without
        /// the root flag. An exception is swallowed, leaving Folders with whatever was added before
        /// it.
        /// </summary>
        private void InitializeFileSystemObjects()
        {
            var pidl = IntPtr.Zero;
            var pidlMyComp = IntPtr.Zero;

            try
            {
                if (this.RootNode == Environment.SpecialFolder.MyComputer)
                {
                    APIsShell.SHGetSpecialFolderLocation(IntPtr.Zero, APIsEnums.CSIDL.CSIDL_DRIVES, ref pidlMyComp);
                    this.Folders.Add(new FolderVM(pidlMyComp, this.ShowHiddenFiles, isRootFolder: true));
                }
                else if (this.RootNode == Environment.SpecialFolder.Desktop)
                {
                    APIsShell.SHGetSpecialFolderLocation(IntPtr.Zero, APIsEnums.CSIDL.CSIDL_DESKTOP, ref pidlMyComp);
                    this.Folders.Add(new FolderVM(pidlMyComp, this.ShowHiddenFiles, isRootFolder: true));
                }
                else
                {
                    this.Folders.AddRange(DriveInfo.GetDrives().Select(
                        drive => new FolderVM(drive.RootDirectory, this.ShowHiddenFiles)));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (!pidl.Equals(IntPtr.Zero))
                {
                    Marshal.FreeCoTaskMem(pidl);
                }
            }
        }

        /// <summary>
        /// Resolving the folder can load several directory levels, so DoWork runs on a thread-pool
        /// thread. RunWorkerCompleted runs through the SynchronizationContext current at
        /// RunWorkerAsync, which on a WPF UI thread is that thread, and there SelectedFolder is
        /// set.
        /// </summary>
        private void OnInitialDirectoryChanged()
        {
            if (!Directory.Exists(this.InitialDirectory))
                return;

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (obj, args) =>
            {
                this.FoldersAreBusy = true;
                args.Result = this.GetFolderVM(this.InitialDirectory);
            };
            backgroundWorker.RunWorkerCompleted += (obj, args) =>
            {
                this.FoldersAreBusy = false;
                // Result is null when no node matched or GetFolderVM swallowed an exception, and
                // then the selection stays as it was; otherwise setting SelectedFolder reloads the
                // files before the node is marked selected.
                if (args.Result is FolderVM folderVM)
                {
                    this.SelectedFolder = folderVM;
                    this.SelectedFolder.IsSelected = true;
                }
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// With reloadFiles true the selected folder is reread into AllFiles; otherwise the cached
        /// AllFiles is only filtered again. Matches are gathered in a local list and added with a
        /// single AddRange.
        /// </summary>
        private void ReloadFiles(bool reloadFiles = false)
        {
            this.Files.Clear();
            var files = new List<FileVM>();
            foreach (var file in this.GetFilesFromSelectedFolder(reloadFiles))
            {
                if (this.MatchesWithFileListFilter(file))
                {
                    files.Add(file);
                }
            }
            this.Files.AddRange(files);
        }

        /// <summary>
        /// Returns the AllFiles list itself, not a copy, so a later reload changes what a caller
        /// holds. On a reload, subfolder entries come first when SubFoldersInFileList is on, then
        /// the files in name order; with no selected folder the cache is just emptied.
        /// </summary>
        public IEnumerable<FileVM> GetFilesFromSelectedFolder(bool reloadFiles = false)
        {
            try
            {
                if (reloadFiles)
                {
                    this.AllFiles.Clear();
                    if (this.SelectedFolder != null)
                    {
                        if (this.SubFoldersInFileList)
                        {
                            // Subfolder entries skip the attribute and extension checks that files
                            // get below.
                            this.SelectedFolder.LoadDirectories();
                            foreach (var folder in this.SelectedFolder.Children)
                            {
                                this.AllFiles.Add(new FileVM(folder.FileSystemInfo, folder.FileInfoVM));
                            }
                        }
                        if (this.SelectedFolder.FileSystemInfo is DirectoryInfo directoryInfo)
                        {
                            // The pattern at FilterIndex, such as '*.txt;*.LOG', becomes the set
                            // {'.txt', '.log'} by cutting each item at its first dot. An item
                            // without a dot makes Substring throw, as does a FilterIndex outside
                            // FileExtensions, and the catch below then yields an empty list.
                            var extensions = this.FileExtensions[this.FilterIndex]
                                .Split(';').Select(item => item.Substring(item.IndexOf('.')).ToLower()).ToHashSet();
                            // A '.*' item anywhere in the pattern turns the extension test off.
                            var matchesAll = extensions.Contains(".*");
                            foreach (var file in directoryInfo.EnumerateFiles().OrderBy(d => d.Name))
                            {
                                // Reparse points and system files are always skipped; hidden files
                                // only when ShowHiddenFiles is off.
                                if ((file.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                                {
                                    continue;
                                }
                                if ((file.Attributes & FileAttributes.System) == FileAttributes.System)
                                {
                                    continue;
                                }
                                if (!this.ShowHiddenFiles)
                                {
                                    if ((file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                    {
                                        continue;
                                    }
                                }
                                // Both sides are lowercased, so 'a.TXT' matches '.txt'.
                                if (!matchesAll && !extensions.Contains(file.Extension.ToLower()))
                                {
                                    continue;
                                }
                                var fileSystemObjectInfo =
                                    new FileVM(file, new FileInfoVM(file.FullName, APIsShell.FileType.File));
                                this.AllFiles.Add(fileSystemObjectInfo);
                            }
                        }
                    }
                }
                return this.AllFiles;
            }
            catch (Exception)
            {
                // The cache is emptied too, so later filter changes show no partial list.
                this.AllFiles.Clear();
                return Enumerable.Empty<FileVM>();
            }
        }

        /// <summary>
        /// Splits Filter on '|' and alternates: the 1st, 3rd, ... parts become display names in
        /// fileFilter and the 2nd, 4th, ... become patterns in fileExtensions. So
        /// 'Text|*.txt|All|*.*' gives ['Text','All'] and ['*.txt','*.*']. Both lists are rebuilt on
        /// every call, and an odd part count leaves fileFilter one longer.
        /// </summary>
        private void InicializeFileExtensionName()
        {
            this.fileExtensions = new List<string>();
            this.fileFilter = new List<string>();
            int i = 0;
            foreach (var str in this.Filter.Split('|'))
            {
                if ((i = i + 1) % 2 == 0)
                {
                    this.fileExtensions.Add(str);
                }
                else
                {
                    this.fileFilter.Add(str);
                }
            }
        }

        /// <summary>
        /// Accepts only current-culture short date, short date plus short time, or short date plus
        /// long time, with extra whitespace allowed; the null provider means the current culture.
        /// Null, empty or any other text returns InvalidDate.
        /// </summary>
        private DateTime GetDateTime(string dateTimeStr)
        {
            var formats = new[]
            {
                $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern}",
                $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} " +
                $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern}",
                $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} " +
                $"{CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern}",
            };
            if (DateTime.TryParseExact(dateTimeStr, formats, null, DateTimeStyles.AllowWhiteSpaces,
                out var dateTime))
            {
                return dateTime;
            }
            return this.InvalidDate;
        }

        /// <summary>
        /// Applied by ReloadFiles to every cached entry, subfolder entries included; the name check
        /// runs first and the first failing check returns false.
        /// </summary>
        public bool MatchesWithFileListFilter(FileVM file)
        {
            //filtra pelo nome
            if (!file.FileSystemInfo.Name.MatchesWildcardPattern(this.FilterName, ignoreCase: true,
                ignoreLeadingAndTrailingWhiteSpace: true))
            {
                return false;
            }

            //filtra pela data
            if (!ValidationMethods.IsDateInRange(file.FileSystemInfo.LastWriteTime, this.DateTimeFrom, this.DateTimeTo, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches two levels below each root, loading directories as it goes, for a node whose
        /// path equals the target or the target's drive root, ignoring case. If a first-level child
        /// is the node 'C:\', a target 'C:\Users\Me' matches it by root and PreSelect then walks
        /// down from there. Nodes on the way are expanded, and an exception returns whatever ret
        /// held at that point.
        /// </summary>
        private FolderVM GetFolderVM(string path)
        {
            var directory = new DirectoryInfo(path);
            FolderVM ret = null;
            try
            {
                foreach (var folder in this.Folders)
                {
                    folder.LoadDirectories();
                    ret = folder.Children.FirstOrDefault(
                        f => f.FileSystemInfo != null && 
                             (f.FileSystemInfo.FullName.CompareIgnoreCase(directory.FullName) ||
                              f.FileSystemInfo.FullName.CompareIgnoreCase(directory.Root.FullName)));
                    if (ret == null)
                    {
                        foreach (var subfolder in folder.Children)
                        {
                            subfolder.LoadDirectories();
                            ret = subfolder.Children.FirstOrDefault(
                                f => f.FileSystemInfo != null && 
                                     (f.FileSystemInfo.FullName.CompareIgnoreCase(directory.FullName) ||
                                      f.FileSystemInfo.FullName.CompareIgnoreCase(directory.Root.FullName)));
                            if (ret != null)
                            {
                                subfolder.IsExpanded = true;
                                break;
                            }
                        }
                    }
                    if (ret != null)
                    {
                        folder.IsExpanded = true;
                        break;
                    }
                }
                // This comparison is case-sensitive, unlike the search; an exact match needs no
                // descent.
                if (ret != null && ret.FileSystemInfo.FullName != directory.FullName)
                {
                    this.PreSelect(ref ret, path);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Expands the node, then, for each child whose path is a whole-folder prefix of the target
        /// (compared in upper case), moves the ref to that child and recurses. From 'C:\' toward
        /// 'C:\Users\Me' it steps to 'C:\Users', then to 'C:\Users\Me'. The ref ends at the deepest
        /// match, and the loop keeps running over the first node's Children afterwards.
        /// </summary>
        private void PreSelect(ref FolderVM fileSystemObjectInfo, string path)
        {
            fileSystemObjectInfo.IsExpanded = true;
            foreach (var childFileSystemObjectInfo in fileSystemObjectInfo.Children)
            {
                if (this.IsParentPath(path.ToUpper(), childFileSystemObjectInfo.FileSystemInfo.FullName.ToUpper()))
                {
                    fileSystemObjectInfo = childFileSystemObjectInfo;
                    this.PreSelect(ref fileSystemObjectInfo, path);
                }
            }
        }

        /// <summary>
        /// Compares whole folder names, so "C:\AB" is not below "C:\A".
        /// </summary>
        private bool IsParentPath(string path, string targetPath) =>
            (path.TrimEnd('\\') + '\\').StartsWith(targetPath.TrimEnd('\\') + '\\');

        #endregion
    }
}
