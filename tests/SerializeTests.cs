/*
 * Checks that Serialize writes a list of quick icon entries to the quick icon settings file and
 * reads an equal list back, and that an empty file reads as null.
 */
using System.Collections.Generic;
using System.IO;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Controls;
using Xunit;

namespace AnimeStartMenu.Tests
{
    public class SerializeTests
    {
        public SerializeTests()
        {
            TempAppData.Use();
        }

        [Fact]
        public void QuickIconListIsSavedAndLoadedBack()
        {
            // The second entry uses a shell namespace path rather than a file path and sets only
            // the icon index.
            var items = new List<QuickIconProperties>
            {
                new QuickIconProperties { TargetPath = @"C:\Tools\a.exe", DisplayName = "a", Arguments = "-x" },
                new QuickIconProperties { TargetPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", CustomIconIndex = 15 }
            };

            Serialize.ObjectSerializable(items, Paths.ThisAppQuickIconSettingFile);
            var result = Serialize.ObjectUnSerializable(Paths.ThisAppQuickIconSettingFile) as List<QuickIconProperties>;

            Assert.NotNull(result);
            Assert.Equal(2, result.Count);
            Assert.Equal(@"C:\Tools\a.exe", result[0].TargetPath);
            Assert.Equal("-x", result[0].Arguments);
            // The first entry never set CustomIconIndex, so the test expects -1 to come through
            // the round trip as the unset value.
            Assert.Equal(-1, result[0].CustomIconIndex);
            Assert.Equal(15, result[1].CustomIconIndex);
        }

        [Fact]
        public void EmptyFileGivesNull()
        {
            File.WriteAllBytes(Paths.ThisAppQuickIconSettingFile, new byte[0]);

            Assert.Null(Serialize.ObjectUnSerializable(Paths.ThisAppQuickIconSettingFile));
        }
    }
}
