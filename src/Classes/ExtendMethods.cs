/*
 * Extension helpers for the UI: start GIF playback on an Image from its current Source, turn a
 * shell path into a square thumbnail bitmap, and add several items to an ItemCollection in one
 * call, in argument order.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using AnimeStartMenu.Debug;
using Microsoft.WindowsAPICodePack.Shell;
using WpfAnimatedGif;

namespace AnimeStartMenu.Classes
{
    public static class ExtendMethods
    {
        public static void ToAnimatedImage(this Image target)
        { 
            ImageBehavior.SetAnimatedSource(target, target.Source); 
        }
        public static BitmapSource ToBitmapSource(this string target,double size)
        {
            BitmapSource icon;
            try
            {
                // Any path the shell cannot parse or thumbnail ends in the catch, which logs the
                // message and returns null, so callers must handle a null icon.
                using (var shellObject = ShellObject.FromParsingName(target))
                    icon = shellObject.Thumbnail.GetBitmapSource(new System.Windows.Size(size, size));
            }
            catch (Exception e)
            {
                AsmDebug.Log(e.Message);
                icon = null;
            }
            return icon;
        }

        public static void AddMany(this ItemCollection target, params object[] items)
        {
            foreach (var item in items)
            {
                target.Add(item);
            }
        }
    }
}
