/*
 * Treats a skin as a named folder under the user skin directory. ReadFromZip unpacks a skin
 * package into that folder, and TryLoadToWindow sets each image file there onto the window element
 * of the same name, animating GIFs. Equality rests on Name alone, so a Skin read back from the
 * settings matches one built from a folder listing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Classes
{
    /// <summary>
    /// 皮肤：Skin 文件夹下以皮肤名命名的文件夹，其中每个图片替换窗口中同名的 Image
    /// </summary>
    public class Skin
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

        // 供 XmlSerializer 从 Setting.xml 读回
        private Skin()
        {
        }

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string SkinDir { get { return Path.Combine(Paths.UserSkinDir, Name); } }

        [XmlIgnore]
        public bool IsApply { get; set; }

        /// <summary>
        /// 将 .asmskn 皮肤包（zip）解压到同名皮肤文件夹，替换原有内容
        /// </summary>
        public static void ReadFromZip(string file)
        {
            // The package file name without its extension names the folder; for example,
            // Blue.asmskn unpacks into Blue.
            var skinDir = Path.Combine(Paths.UserSkinDir, Path.GetFileNameWithoutExtension(file));
            // Deleting first matters because ExtractToDirectory throws when a file it writes
            // already exists; it also drops files that the new package lacks.
            if (Directory.Exists(skinDir))
                Directory.Delete(skinDir, true);
            ZipFile.ExtractToDirectory(file, skinDir);
        }

        public void TryLoadToWindow(Window window)
        {
            try
            {
                if (!Directory.Exists(SkinDir)) return;
                foreach (var file in Directory.GetFiles(SkinDir))
                {
                    var extension = Path.GetExtension(file).ToLower();
                    var image = window.FindName(Path.GetFileNameWithoutExtension(file)) as Image;
                    // Files with no matching Image, or with an extension not in the list, are
                    // skipped; the extension is lowercased first, so .PNG still counts.
                    if (image == null || !ImageExtensions.Contains(extension)) continue;
                    image.Source = new BitmapImage(new Uri(file));
                    if (extension == ".gif")
                        image.ToAnimatedImage();
                }
            }
            catch (Exception e)
            {
                AsmDebug.Log("加载皮肤时出错！" + e);
            }
        }

        public override bool Equals(object obj)
        {
            var skin = obj as Skin;
            return skin != null && skin.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            return IsApply ? Name + "（已应用）" : Name;
        }
    }
}
