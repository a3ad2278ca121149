/*
 * Replaces Microsoft.WindowsAPICodePack.Shell (Windows API Code Pack), which NuGet does not serve
 * here: only ShellObject.FromParsingName and Thumbnail.GetBitmapSource, which the program calls.
 * The shell's icon of the file or folder comes from SHGetFileInfo (Windows only).
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellObject(string parsingName)
        {
            Thumbnail = new ShellThumbnail(parsingName);
        }

        public ShellThumbnail Thumbnail { get; private set; }

        /// <summary>
        /// Any string gives an object here, unlike the Code Pack, whose FromParsingName throws a
        /// ShellException for a name the shell cannot parse; a bad name surfaces only later, as an
        /// ArgumentException from GetBitmapSource.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            return new ShellObject(parsingName);
        }

        /// <summary>
        /// Empty here, while the Code Pack's Dispose releases the native shell item.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ShellThumbnail
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private readonly string _parsingName;

        internal ShellThumbnail(string parsingName)
        {
            _parsingName = parsingName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>The shell's icon of the file or folder, scaled to the given size.</summary>
        public BitmapSource GetBitmapSource(Size size)
        {
            var info = new SHFILEINFO();
            var flags = SHGFI_ICON | (size.Width > 16 ? SHGFI_LARGEICON : SHGFI_SMALLICON);
            if (SHGetFileInfo(_parsingName, 0, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
                throw new ArgumentException("The shell has no icon for " + _parsingName);
            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight((int)size.Width, (int)size.Height));
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
