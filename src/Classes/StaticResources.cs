/*
 * Holds the application's name, with and without spaces, and a fixed GUID string, as static
 * fields.
 */
namespace AnimeStartMenu.Classes
{
    public static class StaticResources
    {
        public static string AppEnglishNameWithoutSpace = "AnimeStartMenu";
        public static string AppEnglishName             = "Anime Start Menu";
        public static string AppGuid                    = "8AD21757-C295-44F2-BFD1-11B6D3538D44";
    }
}
