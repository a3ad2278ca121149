/*
 * Builds a one-file skin package, unpacks it over an existing skin folder, and checks that only
 * the package's file remains. It then checks that a skin read back from the settings equals one
 * made from the folder listing, which relies on Skin comparing by Name.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using AnimeStartMenu.Classes;
using Xunit;

namespace AnimeStartMenu.Tests
{
    public class SkinTests
    {
        public SkinTests()
        {
            TempAppData.Use();
        }

        [Fact]
        public void SkinFileIsReadIntoItsFolderAndMatchesTheSavedSkin()
        {
            var source = Directory.CreateDirectory(Path.Combine(TempAppData.Dir, "BlueSource")).FullName;
            File.WriteAllText(Path.Combine(source, "OrbImage.png"), "png");
            var file = Path.Combine(TempAppData.Dir, "Blue.asmskn");
            File.Delete(file);
            ZipFile.CreateFromDirectory(source, file);
            var skinDir = Directory.CreateDirectory(Path.Combine(Paths.UserSkinDir, "Blue")).FullName;
            // A stale file in the target folder shows that ReadFromZip replaces the folder rather
            // than merging into it.
            File.WriteAllText(Path.Combine(skinDir, "Old.png"), "old");

            Skin.ReadFromZip(file);

            Assert.Equal(new[] { "OrbImage.png" }, Directory.GetFiles(skinDir).Select(Path.GetFileName));
            var listed = new Skin(new DirectoryInfo(Paths.UserSkinDir).GetDirectories().Single(info => info.Name == "Blue").Name);
            new Settings { CurrentSkin = new Skin("Blue") }.Save();
            Assert.Equal(listed, Settings.Load().CurrentSkin);
        }
    }
}
