/*
 * Central source of file system and registry locations: the running executable and its folder, the
 * roaming application data folder holding this app's settings, log, quick icon and skin files, the
 * user and common Start Menu program folders, and the shell folder registry keys.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace AnimeStartMenu.Classes
{
    public class Paths
    {
        public static string ThisAppExeFile
        {
            get { return Application.ResourceAssembly.Location; }
        }
        public static string ThisAppDir
        {
            get { return Path.GetDirectoryName(Application.ResourceAssembly.Location); }
        }
        public static string SysAppDataDir
        {
            // Null when the APPDATA variable is missing, which makes the Path.Combine calls built
            // on it throw.
            get { return Environment.GetEnvironmentVariable("APPDATA"); }
        }
        public static string ThisAppDataDir
        {
            // Each read creates the folder if it does not exist, so every path built on it has an
            // existing parent directory.
            get
            {
                var tpath = Path.Combine(SysAppDataDir,"AnimeStartMenu");
                if(!Directory.Exists(tpath))
                    Directory.CreateDirectory(tpath);
                return tpath;
            }
        }
        /// <summary>
        /// User Start Menu programs under roaming AppData; CommonProgramDir is the all-users
        /// counterpart.
        /// </summary>
        public static string AllProgramDir { get { return Path.Combine(SysAppDataDir, @"Microsoft\Windows\Start Menu\Programs"); } }
        public static string CommonProgramDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), @"Programs"); } }
        public static RegistryKey SysSpecialFolder 
        {
            // Opened read-only and null when the key does not exist; each read opens a new
            // RegistryKey that the caller must dispose.
            get { return Registry.LocalMachine.OpenSubKey(@"software\microsoft\windows\currentversion\explorer\shell folders"); }
        }
        public static RegistryKey UserSpecialFolder 
        {
            get { return Registry.CurrentUser.OpenSubKey(@"software\microsoft\windows\currentversion\explorer\shell folders"); }
        }
        public static string ThisAppSettingFile
        {
            get { return Path.Combine(ThisAppDataDir, "Setting.xml"); }
        }
        public static string ThisAppLogFile
        {
            get { return Path.Combine(ThisAppDataDir, "Log.txt"); }
        }

        public static string ThisAppQuickIconSettingFile
        {
            get { return Path.Combine(ThisAppDataDir, "QuickIconSetting.dat"); }
        }
        /// <summary>
        /// Like ThisAppDataDir, creates the Skin folder on demand.
        /// </summary>
        public static string UserSkinDir
        {
            get
            {
                var tpath = Path.Combine(ThisAppDataDir,"Skin");
                if(!Directory.Exists(tpath))
                    Directory.CreateDirectory(tpath);
                return tpath;
            }
        }

    }
}
