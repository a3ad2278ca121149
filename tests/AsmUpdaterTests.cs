/*
 * Runs the updater against a local update file by pointing UPDATE_XML_URL at a file URI, then
 * waits up to ten seconds for the background check. A well-formed document must fill in the
 * version, date, URL and notes. A wrong root, bad XML or an unparsable version must reach the log
 * and leave IsCheckOk false with no version.
 */
using System;
using System.IO;
using System.Threading;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;
using Xunit;

namespace AnimeStartMenu.Tests
{
    public class AsmUpdaterTests
    {
        public AsmUpdaterTests()
        {
            TempAppData.Use();
        }

        private static AsmUpdater CheckLocal(string xml)
        {
            // A fresh GUID name for each call keeps the documents of different cases apart in the
            // shared temporary folder.
            var file = Path.Combine(TempAppData.Dir, Guid.NewGuid().ToString("N") + "-update.xml");
            File.WriteAllText(file, xml);
            Environment.SetEnvironmentVariable("UPDATE_XML_URL", new Uri(file).AbsoluteUri);
            var updater = new AsmUpdater();
            updater.CheckAsync();
            return updater;
        }

        [Fact]
        public void LocalUpdateFileFillsTheUpdater()
        {
            var updater = CheckLocal("<Update><Version>2.1.0</Version><RealeseDate>2026-12-01</RealeseDate>" +
                                     "<Url>http://localhost/asm.zip</Url><RealeseNotes>修复</RealeseNotes></Update>");

            Assert.True(SpinWait.SpinUntil(() => updater.IsCheckOk, 10000));
            Assert.Equal(new Version(2, 1, 0), updater.NetVersion);
            Assert.Equal("2026-12-01", updater.ReleaseDate);
            Assert.Equal("http://localhost/asm.zip", updater.UpdateUrl);
            Assert.Equal("修复", updater.ReleaseNotes);
        }

        [Theory]
        [InlineData("<List><Version>2.1.0</Version></List>", "AsmUpdater:root == null")]
        [InlineData("<html><body>404", "XmlException")]
        [InlineData("<Update><Version>2.x.0</Version></Update>", "FormatException")]
        public void BrokenUpdateDocumentIsLoggedAndNotAccepted(string xml, string logged)
        {
            var updater = CheckLocal(xml);

            // Each case waits for its own logged marker, for example FormatException for version
            // 2.x.0, before checking that nothing was accepted.
            Assert.True(SpinWait.SpinUntil(() => AsmDebug.LogStringBuilder.ToString().Contains(logged), 10000));
            Assert.False(updater.IsCheckOk);
            Assert.Null(updater.NetVersion);
        }
    }
}
