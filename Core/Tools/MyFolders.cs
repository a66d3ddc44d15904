/*
 * Resolves the program's folders. The program folder is the application domain's base directory.
 * The data folder comes from TV_DATA_DIR or, failing that, "data" beside the program, and the
 * logs, skins and logos folders sit under it.
 */
using System;
using System.IO;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// The program's folders. Data lives under the application data folder: the TV_DATA_DIR
    /// environment variable, else "data" beside the program.
    /// </summary>
    public static class MyFolders
    {
        public const string DATA_DIR_VARIABLE = "TV_DATA_DIR";

        public static PclFolder GetApplicationPath()
        {
            return new PclFolder(AppDomain.CurrentDomain.BaseDirectory);
        }
        public static PclFolder GetDataPath()
        {
            string dir = Environment.GetEnvironmentVariable(DATA_DIR_VARIABLE);
            // An unset variable and an empty one both fall back to "data". A relative value is
            // resolved by GetFullPath against the current directory, not against the program
            // folder.
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            return new PclFolder(Path.GetFullPath(dir));
        }
        public static PclFolder GetLogsPath()
        {
            return GetDataPath().GetSubFolder("Logs", true);
        }
        public static PclFolder GetSkinsPath()
        {
            return GetDataPath().GetSubFolder("Skins", false);
        }
        public static PclFolder GetLogosPath()
        {
            return GetDataPath().GetSubFolder("Logos", false);
        }
    }
}
