using System;
using System.IO;
using Tools;

namespace CPC.Engines.Settings
{
    /// <summary>
    /// Engine settings from the settings ini files.
    /// </summary>
    public static class EnginesSettings
    {
        /// <summary>
        /// The engines the program can play with.
        /// </summary>
        public enum EEngine { ProgTv7 }

        public static RecordSettings Record = new RecordSettings();
        public static TimeShiftSettings TimeShift = new TimeShiftSettings();
        public static EEngine UsedEngine = EEngine.ProgTv7;
        /// <summary>
        /// The last picture of the previous channel stays until the new one shows.
        /// </summary>
        public static bool bSavePictureFromPreviousChannel;

        /// <summary>
        /// Reads the record folders from the OS ini file ([Record] Folder, SecondFolder; a relative
        /// path is under the data folder), and [TimeShift] Enabled and [Audio] ControlType from the
        /// common one. The prefix goes before the section names.
        /// </summary>
        public static void Load2(NetIniFile osIni, NetIniFile commonIni, string prefix)
        {
            Record = new RecordSettings();
            Record.m_Folder = FullPath(osIni.GetString(prefix + "Record", "Folder", "Records"));
            Record.m_SecondFolder = FullPath(osIni.GetString(prefix + "Record", "SecondFolder", ""));
            TimeShift = new TimeShiftSettings();
            TimeShift.IsTimeshiftEnabled = commonIni.GetString(prefix + "TimeShift", "Enabled", "1") != "0";
            Audio.EControlType ct;
            Audio.ControlType = Enum.TryParse(commonIni.GetString(prefix + "Audio", "ControlType", "Engine"), out ct) ? ct : Audio.EControlType.Engine;
        }

        static string FullPath(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return dir;
            return Path.GetFullPath(Path.Combine(MyFolders.GetDataPath().GetPath(), dir));
        }
    }
}
