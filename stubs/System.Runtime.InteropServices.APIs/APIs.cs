// Stand-in for System.Runtime.InteropServices.APIs (an outside Windows shell P/Invoke wrapper, not
// available): declarations of shell32 and user32 that this program calls. Real on Windows only.
namespace System.Runtime.InteropServices.APIs
{
    public static class APIsEnums
    {
        /// <summary>
        /// Shell special folders.
        /// </summary>
        public enum CSIDL
        {
            CSIDL_DESKTOP = 0x0000,
            CSIDL_DRIVES = 0x0011
        }
    }

    public static class APIsShell
    {
        /// <summary>
        /// The file attribute SHGetFileInfo is given for each kind.
        /// </summary>
        public enum FileType : uint
        {
            Directory = 0x10,
            File = 0x80
        }

        [Flags]
        public enum SHGFI : uint
        {
            SmallIcon = 0x1,
            PIDL = 0x8,
            Icon = 0x100,
            DisplayName = 0x200,
            TypeName = 0x400,
            Attributes = 0x800
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, APIsEnums.CSIDL nFolder, ref IntPtr ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, Text.StringBuilder pszPath);
    }

    public static class APIsUser32
    {
        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
