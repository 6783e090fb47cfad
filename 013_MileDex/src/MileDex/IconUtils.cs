using System;
using System.Drawing;
using System.IO;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Windows.Media;
using MileDex.Interop;
using MileDex.Interop.Shell32;
using Icon = System.Drawing.Icon;

namespace MileDex
{
    public static class IconUtils
    {
        // Create an MRU cache for small and large icons.
        // Prevent loading the icon multiple times but also avoid memory leaks.

        private static readonly MemoryCache SmallIconCache;
        /// <summary>
        /// Both caches are keyed by extension and link overlay, so all files with one extension
        /// share an icon with the overlay and one without.
        /// </summary>
        private static readonly MemoryCache LargeIconCache;
        
        /// <summary>
        /// Static CTOR
        /// </summary>
        static IconUtils()
        {
            SmallIconCache = new MemoryCache("SmallIconImageCache");
            LargeIconCache = new MemoryCache("LargeIconImageCache");
        }

        /// <summary>
        /// Provides the Icon image data for a file name
        /// </summary>
        /// <param name="fileName">File name or Path (for example "Test.txt" or "C:\Test.txt")</param>
        /// <param name="iconSize">size of icon bitmap to retrieve</param>
        /// <param name="linkOverlay">side effects: shortcut "link" overlay!</param>
        /// <returns>ImageSource object or null if a problem occured (and a debug string is written).</returns>
        public static ImageSource GetFileImageSource(string fileName, SystemIconSize iconSize, bool linkOverlay = false)
        {
            return GetFileImageSource(fileName, iconSize == SystemIconSize.Large, linkOverlay);
        }


        /// <summary>
        /// Provides the Icon image data for a file name
        /// </summary>
        /// <param name="fileName">File name or Path (for example "Test.txt" or "C:\Test.txt")</param>
        /// <param name="large">true for a large icon, false for a small icon</param>
        /// <param name="linkOverlay">side effects: shortcut "link" overlay!</param>
        /// <returns>ImageSource object or null if a problem occured (and a debug string is written).</returns>
        public static ImageSource GetFileImageSource(string fileName, bool large, bool linkOverlay = false)
        {
            string extension = Path.GetExtension(fileName);
            // GetExtension returns an empty string, not null, for a name without an extension, so
            // those files share one cache entry.
            if (extension == null)
            {
                Logger.WriteWarning($"Illegal file or extension ({fileName}) for icon image extraction - returning null.");
                return null;
            }

            MemoryCache cache = large ? LargeIconCache : SmallIconCache;
            string cacheKey = linkOverlay ? extension + " link" : extension;

            //try cache
            if (cache.Get(cacheKey) is ImageSource source)
                return source;


            //not cached - extract from OS
            // The image source is a copy, so the icon and its handle are released at once.
            using (var icon = GetFileIcon(fileName, large ? SystemIconSize.Large : SystemIconSize.Small, linkOverlay))
                source = icon.ToImageSource();


            // Entries never expire by time; only memory pressure on the MemoryCache removes them.
            cache.Set(cacheKey, source, DateTimeOffset.MaxValue); //MAX
            Logger.WriteVerbose("Added icon ImageSource for '*{0}' to {1}IconImageCache. Count={2}",
                extension,
                large ? "Large" : "Small",
                cache.GetCount());

            return source;
        }


        /// <summary>
        /// Provides a handle to a copy of the Icon image data for a file name.
        /// <see cref="http://PInvoke.net/default.aspx/shell32/SHGetFileInfo.html"/>
        /// </summary>
        /// <param name="name">File name or Path (for example "Test.txt" or "C:\Test.txt")</param>
        /// <param name="size">size of icon bitmap to retrieve</param>
        /// <param name="linkOverlay">Add link overlay?</param>
        /// <returns>System.Drawing.Icon object or null if a problem occured (and a debug string is written).</returns>
        private static System.Drawing.Icon GetFileIcon(string name, SystemIconSize size, bool linkOverlay)
        {
            Shfileinfo shfi = new Shfileinfo();
            uint shfiSize = (uint)Marshal.SizeOf(shfi);

            //setup file info flags (what to return) - http://msdn.microsoft.com/en-us/library/windows/desktop/bb762179(v=vs.85).aspx
            uint sFlags =
                // get the input 'size', but there are several styles - the default is 'GFI_ICON'. (see http://msdn.microsoft.com/en-us/library/windows/desktop/bb762179(v=vs.85).aspx)
                (uint)Shfi.SHGFI_ICON
                // use the given file attributes - no need to access the file
                | (uint)Shfi.SHGFI_USEFILEATTRIBUTES;

            if (linkOverlay)
            {
                //Provides a file's link overlay icon
                sFlags |= (uint)Shfi.SHGFI_LINKOVERLAY;
            }

            //these flags only appear to work when requested at the same time - SO:15800434
            if (SystemIconSize.Small == size)
            {
                sFlags |= (uint)Shfi.SHGFI_SMALLICON;
            }
            else
            {
                sFlags |= (uint)Shfi.SHGFI_LARGEICON;
            }


            // http://msdn.microsoft.com/en-us/library/windows/desktop/bb762179(v=vs.85).aspx
            NativeMethods.SHGetFileInfo(name, 128u, ref shfi, shfiSize, sFlags);


            //copy the obtained HIcon
            var icon = System.Drawing.Icon.FromHandle(shfi.hIcon).Clone() as System.Drawing.Icon;

            //delete the original Icon handle
            NativeMethods.DestroyIcon(shfi.hIcon);

            return icon;
        }
    }
}
