/*
 * Supplies preset quick icons and pulls single icons out of resource files through Win32 calls.
 * DefaultIcons maps keys to properties whose targets are shell parsing names paired with a
 * resource file and icon index. QuickIconControl.Display sends any non-negative index to
 * ExtractIconFromDll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Controls
{
    public class SystemIcon
    {
        /// <summary>
        /// Entries are shared static instances, and a control built from one holds that same object
        /// as its Qip.
        /// </summary>
        public static Dictionary<string,QuickIconProperties> DefaultIcons = new Dictionary<string, QuickIconProperties>()
        {
            {"Computer",new QuickIconProperties(){
                TargetPath="::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", 
                CustomIconPath = @"%windir%\system32\shell32.dll", 
                CustomIconIndex = 15, 
                DisplayName= "计算机"}}, 
            {"Documents",new QuickIconProperties(){
                TargetPath="::{450D8FBA-AD25-11D0-98A8-0800361B1103}", 
                CustomIconPath = @"%windir%\system32\imageres.dll", 
                CustomIconIndex = 107,
                DisplayName="我的文档"}}, 
            {"Device",new QuickIconProperties(){
                TargetPath="::{2227A280-3AEA-1069-A2DE-08002B30309D}", 
                CustomIconPath = @"%windir%\system32\imageres.dll", 
                CustomIconIndex = 104,
                DisplayName="打印机和设备"}},
        };



        [DllImport("shell32.dll", EntryPoint = "ExtractIconEx")]
        public static extern int ExtractIconEx(string lpszFile, int niconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, int nIcons);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static BitmapSource ExtractIconFromDll(string dllPath, int index)
        {
            // Index -1 with null arrays asks only for the number of icons in the file, which sizes
            // both arrays.
            int iconCount = ExtractIconEx(dllPath, -1, null, null, 0);

            IntPtr[] iconIntPtrArray = new IntPtr[iconCount];
            IntPtr[] iconIntPtrSmallArray = new IntPtr[iconCount];

            // Extracts every large and small icon from index 0 onward, so any index below the
            // count can be picked.
            ExtractIconEx(dllPath, 0, iconIntPtrArray, iconIntPtrSmallArray, iconCount);

            AsmDebug.Log(string.Format("ExtractIconFromDll Count:{0} File:{1}", iconCount, Path.GetFileName(dllPath)));

            // Only the large icon is used, read from a 32 by 32 source rectangle and scaled to 48
            // by 48.
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHIcon(iconIntPtrArray[index], new Int32Rect(0, 0, 32, 32), BitmapSizeOptions.FromWidthAndHeight(48, 48));
            // Every extracted handle, large and small, is released after the bitmap is built,
            // since the arrays hold Win32 icon handles.
            foreach (var handle in iconIntPtrArray.Concat(iconIntPtrSmallArray))
                DestroyIcon(handle);
            return bitmapSource;
        }
    }


}
