using System;
using System.IO;

namespace UIC.AppWindows
{
    /// <summary>
    /// The machine's battery, for the toolbars' indicator.
    /// </summary>
    public abstract class IBatteryLevel
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        /// <summary>
        /// Whether the machine runs on a battery, so the indicator is shown.
        /// </summary>
        public abstract bool IsNeedBattery();
        /// <summary>
        /// 0..1.
        /// </summary>
        public abstract float GetBatteryLevelF();
    }

    /// <summary>
    /// The battery the system reports (/sys/class/power_supply/BAT*/capacity, in percent).
    /// </summary>
    public class SystemBatteryLevel : IBatteryLevel
    {
        const string POWER_SUPPLY = "/sys/class/power_supply";

        static string CapacityFile()
        {
            if (!Directory.Exists(POWER_SUPPLY))
                return null;
            foreach (string d in Directory.GetDirectories(POWER_SUPPLY, "BAT*"))
            {
                string f = Path.Combine(d, "capacity");
                if (File.Exists(f))
                    return f;
            }
            return null;
        }

        public override bool IsNeedBattery()
        {
            return CapacityFile() != null;
        }

        public override float GetBatteryLevelF()
        {
            string f = CapacityFile();
            int percent;
            if (f == null || !int.TryParse(File.ReadAllText(f).Trim(), out percent))
                return 1;
            return Math.Max(0, Math.Min(100, percent)) / 100f;
        }
    }

    /// <summary>
    /// The platform's parts of the screens; the registrar sets them at start.
    /// </summary>
    public static class FtvPlatformDepended
    {
        public static IBatteryLevel BatteryLevel = new SystemBatteryLevel();
        public static IPlatformUI PlatformUI;
    }
}
