/*
 * Switches the UI language by swapping one merged resource dictionary for a XAML file, and looks
 * up localized strings in the application's resources.
 */
using System;
using System.IO;
using System.Windows;

namespace AnimeStartMenu.Classes
{
    public class Language
    {
        public class ComboBoxItem
        {
            public string Name { get; set; }
            public string FileName { get; set; }
            public string Message { get; set; }
        }

        public static void LoadFromXaml(string xamlName)
        {
            if (string.IsNullOrWhiteSpace(xamlName))return;
            var xamlPath = Path.Combine(Paths.ThisAppDir, @"Assets\Language\" + xamlName + ".xaml");
            // Replaces slot 1, so the application's merged dictionaries must already hold at least
            // two entries. For example, "en" loads ThisAppDir\Assets\Language\en.xaml.
            Application.Current.Resources.MergedDictionaries[1] = new ResourceDictionary()
            {Source = new Uri(xamlPath, UriKind.Absolute)};
        }

        public static string GetText(string key)
        {
            // Returns null when the key isn't found or its resource isn't a string.
            return Application.Current.TryFindResource(key) as string;
        }
    }
}
