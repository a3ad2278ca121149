using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AnimeStartMenu.Tests
{
    /// <summary>Points APPDATA at a fresh temporary folder, so the program's files land there.</summary>
    public static class TempAppData
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "AnimeStartMenuTests-" + Guid.NewGuid().ToString("N"));

        public static void Use()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("APPDATA", Dir);
        }
    }
}
