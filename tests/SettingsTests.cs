/*
 * Checks that Settings round-trips through its file and falls back to defaults when the file is
 * missing or broken. The constructor deletes the settings file, so each test starts without one.
 */
using System.IO;
using System.Windows;
using AnimeStartMenu.Classes;
using Xunit;

namespace AnimeStartMenu.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            TempAppData.Use();
            File.Delete(Paths.ThisAppSettingFile);
        }

        [Fact]
        public void SavedSettingsLoadBack()
        {
            new Settings
            {
                OrbPosition = new Point(120, 340),
                IsOrbEmbed = true,
                StartUpTimes = 7,
                Language = "zh-CN",
                ButtonMode = Settings.ButtonModeEnum.Taskbar
            }.Save();

            // Load reads the file that Save just wrote under the temporary APPDATA, so each
            // property checked below has passed through XML.
            var settings = Settings.Load();

            Assert.Equal(new Point(120, 340), settings.OrbPosition);
            Assert.True(settings.IsOrbEmbed);
            Assert.Equal(7, settings.StartUpTimes);
            Assert.Equal("zh-CN", settings.Language);
            Assert.Equal(Settings.ButtonModeEnum.Taskbar, settings.ButtonMode);
        }

        [Fact]
        public void MissingOrBrokenFileGivesDefaults()
        {
            // The file is absent here, which takes the File.Exists branch; the truncated document
            // below reaches the catch branch instead.
            AssertDefaults(Settings.Load());

            File.WriteAllText(Paths.ThisAppSettingFile, "<Settings><StartUpTimes>x");
            AssertDefaults(Settings.Load());
        }

        private static void AssertDefaults(Settings settings)
        {
            Assert.Equal(0, settings.StartUpTimes);
            Assert.Equal(string.Empty, settings.Language);
            Assert.Equal(Settings.ButtonModeEnum.FloatOrb, settings.ButtonMode);
            Assert.Null(settings.CurrentSkin);
        }
    }
}
