using System.IO;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    /// <summary>
    /// A row of the file list: a file or a sub-folder, with what the shell tells of it.
    /// </summary>
    public class FileVM
    {
        public FileVM(FileSystemInfo fileSystemInfo, FileInfoVM fileInfoVM)
        {
            FileSystemInfo = fileSystemInfo;
            FileInfoVM = fileInfoVM;
        }

        public FileSystemInfo FileSystemInfo { get; }

        public FileInfoVM FileInfoVM { get; }

        /// <summary>
        /// Formatted size of a file; null for a folder.
        /// </summary>
        public string Size => FileSystemInfo is FileInfo file ? FileSizeFormatter.FormatSize(file.Length) : null;
    }
}
