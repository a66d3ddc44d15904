/*
 * Keeps the interface sizes as public static double and int fields that a skin can override by
 * name. The static constructor snapshots their starting values so ResetValues can restore them.
 * ApplyValue sets one field from text, and SaveToText writes them all out as name=value lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CPC.Tools;

namespace UIC
{
    /// <summary>
    /// Sizes of the interface, in device-independent units. A skin may set each by its field name.
    /// </summary>
    public class Dimentions
    {
        public static double LeftRightBorder = 8;
        public static double ChannelsItemsBorder = 4;
        public static double VerticalGroupsDiv = 12;
        public static double VerticalDivForElements = 4;
        public static double VerticalDivForButtons = 4;
        public static double ButtonsDiv = 6;
        public static double LabelLeft = 8;
        public static double ToolBarButtonDiv = 4;
        public static double ToolBarButtonSize = 40;
        public static int ToolBarVolumeMaxWidth = 200;
        public static double ToolBarVolumeMinWidth = 80;
        public static double ToolBarVolumeHeight = 24;
        public static double TextBoxWidth = 200;
        public static double TextBoxShortWidth = 100;
        public static double TextBoxLongWidth = 320;
        public static double VodFilmLogoPortretWidth = 120;
        public static double Font_Small = 14;
        public static double Font_Medium = 18;
        public static double Font_ExtraLarge = 28;

        /// <summary>
        /// Keys are only the double and int fields. ApplyValue rejects any name missing here, so
        /// only these sizes can be set.
        /// </summary>
        private static readonly Dictionary<FieldInfo, object> g_Defaults = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// Static field initializers run before this body, so the snapshot holds the built-in
        /// values from before any skin applies its own.
        /// </summary>
        static Dimentions()
        {
            foreach (FieldInfo f in Fields())
                g_Defaults[f] = f.GetValue(null);
        }

        private static IEnumerable<FieldInfo> Fields()
        {
            foreach (FieldInfo f in typeof(Dimentions).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == typeof(double) || f.FieldType == typeof(int))
                    yield return f;
        }

        /// <summary>
        /// Back to the built-in sizes.
        /// </summary>
        public static void ResetValues()
        {
            foreach (var kv in g_Defaults)
                kv.Key.SetValue(null, kv.Value);
        }

        public static bool ApplyValue(string name, string value)
        {
            FieldInfo f = typeof(Dimentions).GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (f == null || !g_Defaults.ContainsKey(f))
                return false;
            double d = value.SafeToDouble1();
            // SetValue needs a boxed value of the field's own type, so int fields get a rounded
            // int. Math.Round rounds half to even: "200.6" gives 201, but "200.5" gives 200.
            f.SetValue(null, f.FieldType == typeof(int) ? (object)(int)Math.Round(d) : d);
            return true;
        }

        public static void SaveToText(List<string> text)
        {
            // This header line comes first, then each size as name=value, for example
            // "Font_Small=14". The invariant culture writes decimals with a dot whatever the
            // device's locale.
            text.Add("#dimentions");
            foreach (FieldInfo f in Fields())
                text.Add(f.Name + "=" + Convert.ToString(f.GetValue(null), CultureInfo.InvariantCulture));
        }
    }
}
