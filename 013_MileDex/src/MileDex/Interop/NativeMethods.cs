using System;
using System.Runtime.InteropServices;
using System.Text;
using MileDex.Interop.Shell32;

namespace MileDex.Interop
{
    /// <summary>
    /// Windows API declarations (shlwapi, shell32, user32, wininet).
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        internal static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref Shfileinfo psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("wininet.dll")]
        internal static extern bool InternetGetConnectedState(out int description, int reservedValue);

        [DllImport("user32.dll")]
        internal static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
    }

    /// <summary>
    /// The time of the last input event, for GetLastInputInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }

    public enum SystemIconSize
    {
        Large,
        Small
    }
}

namespace MileDex.Interop.Shell32
{
    /// <summary>
    /// The file information SHGetFileInfo fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct Shfileinfo
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    /// <summary>
    /// SHGetFileInfo flags.
    /// </summary>
    [Flags]
    internal enum Shfi : uint
    {
        SHGFI_LARGEICON = 0x0,
        SHGFI_SMALLICON = 0x1,
        SHGFI_USEFILEATTRIBUTES = 0x10,
        SHGFI_ICON = 0x100,
        SHGFI_LINKOVERLAY = 0x8000
    }
}
