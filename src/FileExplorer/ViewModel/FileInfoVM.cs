using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.APIs;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    /// <summary>
    /// What the shell tells of a file, a folder or a shell item: display name, type name, small
    /// icon and SFGAO attributes. The icon is frozen, so it may be made off the UI thread.
    /// </summary>
    public class FileInfoVM : BaseFileInfoVM
    {
        private const APIsShell.SHGFI Flags = APIsShell.SHGFI.DisplayName | APIsShell.SHGFI.TypeName |
                                             APIsShell.SHGFI.Attributes | APIsShell.SHGFI.Icon | APIsShell.SHGFI.SmallIcon;

        public FileInfoVM(string path, APIsShell.FileType fileType)
        {
            var info = new APIsShell.SHFILEINFO();
            APIsShell.SHGetFileInfo(path, (uint)fileType, ref info, (uint)Marshal.SizeOf(info), Flags);
            Fill(info);
        }

        public FileInfoVM(IntPtr pidl)
        {
            var info = new APIsShell.SHFILEINFO();
            APIsShell.SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), Flags | APIsShell.SHGFI.PIDL);
            Fill(info);
        }

        public string DisplayName { get; private set; }

        private void Fill(APIsShell.SHFILEINFO info)
        {
            DisplayName = info.szDisplayName;
            TypeName = info.szTypeName;
            Attributes = info.dwAttributes;
            if (info.hIcon != IntPtr.Zero)
            {
                var icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                icon.Freeze();
                ImageSource = icon;
                APIsUser32.DestroyIcon(info.hIcon);
            }
        }
    }
}
