/*
 * Serializable settings for one quick icon: launch target, arguments, working directory, label,
 * tooltip text and icon source.
 */
namespace AnimeStartMenu.Controls
{
    using Microsoft.WindowsAPICodePack.Shell;


    [System.Serializable]
    public class QuickIconProperties
    {
        public string TargetPath { get; set; }
        /// <summary>
        /// -1 means no resource index, so Display uses a shell thumbnail.
        /// </summary>
        public int CustomIconIndex { get; set; } = -1;
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string CustomIconPath { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }

    }
}
