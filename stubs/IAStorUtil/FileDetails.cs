// Stand-in for IAStorUtil.FileDetails (outside helper assembly): whether a path exists, is a folder, and its shell icon.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IAStorUtil
{
    public class FileDetails
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;

        private readonly string mPath;
        // Kept as object so this class loads where WPF isn't there (only ImageSrc needs WPF).
        private object mImage;
        private bool mImageRead;

        /// <summary>
        /// Exists and IsDirectory are read once, here.
        /// </summary>
        public FileDetails(string path)
        {
            mPath = path;
            IsDirectory = !string.IsNullOrEmpty(path) && Directory.Exists(path);
            Exists = IsDirectory || (!string.IsNullOrEmpty(path) && File.Exists(path));
        }

        public bool Exists { get; }

        public bool IsDirectory { get; }

        /// <summary>
        /// The small shell icon of the file or folder, read on first use; null when there is none
        /// (missing path, or no Windows shell).
        /// </summary>
        public ImageSource ImageSrc
        {
            get
            {
                if (!mImageRead)
                {
                    mImageRead = true;
                    mImage = Exists ? ReadShellIcon(mPath) : null;
                }
                return mImage as ImageSource;
            }
        }

        private static ImageSource ReadShellIcon(string path)
        {
            try
            {
                SHFILEINFO info = new SHFILEINFO();
                IntPtr result = SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON);
                if (result == IntPtr.Zero || info.hIcon == IntPtr.Zero)
                {
                    return null;
                }
                try
                {
                    BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
                finally
                {
                    DestroyIcon(info.hIcon);
                }
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
