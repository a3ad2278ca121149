/*
 * Maps the running Windows version from Environment.OSVersion to a named release and reports
 * whether the operating system is 64-bit.
 */
using System;

namespace AnimeStartMenu.Classes
{
    public class SystemFunc
    {
        public static Os GetOs()
        {
            var os = Environment.OSVersion;
            // Worked cases: 5.1 or 5.2 gives WinXp, while 5.0 falls through to Other; 6.1 gives
            // Win7; 6.2 gives Win8 for build 9200 and Win8D1 for build 9600; 6.3 counts only with
            // build 9600; any other major version gives Other.
            switch (os.Version.Major)
            {
                case 5:
                    if (os.Version.Minor != 0)
                        return Os.WinXp;
                    break;
                case 6:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            return Os.WinVista;
                        case 1:
                            return Os.Win7;
                        case 2:
                            if (os.Version.Build == 9200)
                                return Os.Win8;
                            if (os.Version.Build == 9600)
                                return Os.Win8D1;

                            break;
                        case 3:
                            if (os.Version.Build == 9600)
                                return Os.Win8D1;
                            break;
                        default:
                            return Os.Other;
                    }
                    break;
                default:
                    return Os.Other;
            }
            // Reached through the break paths above when no minor or build check matched.
            return Os.Other;
        }
        public static Bit GetBit()
        {
            // Reports the bitness of the OS, not of the process, so a 32-bit process on 64-bit
            // Windows still gets Bit64.
            return Environment.Is64BitOperatingSystem ? Bit.Bit64 : Bit.Bit32;
        }
        public enum Bit
        {
            Bit64,
            Bit32
        }

        public enum Os
        {
            WinXp,
            WinVista,
            Win7,
            Win8,
            Win8D1,
            Other
        }
    }
}
