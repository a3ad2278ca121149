/*
 * Checks that one logged message lands in both the log file and the in-memory buffer, under a
 * temporary APPDATA.
 */
using System.IO;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;
using Xunit;

namespace AnimeStartMenu.Tests
{
    public class AsmDebugTests
    {
        [Fact]
        public void LogReachesFileAndMemory()
        {
            TempAppData.Use();

            AsmDebug.Log("日志测试");

            Assert.Contains("日志测试", File.ReadAllText(Paths.ThisAppLogFile));
            Assert.Contains("日志测试", AsmDebug.LogStringBuilder.ToString());
        }
    }
}
