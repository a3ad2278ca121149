/*
 * Replaces WpfAnimatedGif, which NuGet does not serve here: only ImageBehavior.SetAnimatedSource,
 * which plays a GIF's frames on an Image, each for its own delay, in a loop.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static void SetAnimatedSource(Image image, ImageSource source)
        {
            image.Source = source;
            var bitmap = source as BitmapImage;
            if (bitmap == null || bitmap.UriSource == null)
                return;
            var decoder = new GifBitmapDecoder(bitmap.UriSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            var time = TimeSpan.Zero;
            foreach (var frame in decoder.Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                time += GetDelay(frame);
            }
            animation.Duration = time;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        /// <summary>The frame's delay from its graphic control extension, in hundredths of a second; 0.1 s where none is given.</summary>
        private static TimeSpan GetDelay(BitmapFrame frame)
        {
            var metadata = frame.Metadata as BitmapMetadata;
            var delay = metadata != null && metadata.ContainsQuery("/grctlext/Delay") ? (ushort)metadata.GetQuery("/grctlext/Delay") : (ushort)0;
            return TimeSpan.FromMilliseconds(delay > 0 ? delay * 10 : 100);
        }
    }
}
