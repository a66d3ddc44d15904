using System.Collections.Generic;

namespace CPC
{
    /// <summary>
    /// Localization: the user's region and language. The texts in the code are English; g gives
    /// the text in the user's language where a translation is known.
    /// </summary>
    public static class Loc
    {
        public static string g_Region = "";
        public static string g_Language = "";

        /// <summary>
        /// For programs without the UI core.
        /// </summary>
        public static void InitWithoutUIC(string region, string language)
        {
            g_Region = region ?? "";
            g_Language = language ?? "";
        }

        public static readonly Catalog g = new Catalog();

        /// <summary>
        /// The user's language changed: texts are taken again.
        /// </summary>
        public static event System.Action OnLocalizationChanged;

        public class Catalog
        {
            /// <summary>
            /// The texts the code names by key, in English.
            /// </summary>
            readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>()
            {
                { "Button_OK", "OK" },
                { "Button_Back", "Back" },
                { "Button_Cancel", "Cancel" },
                { "Eq_Presets", "Presets" },
                { "Eq_UserPreset", "User" },
                { "VOD_Empty", "No films" },
            };

            /// <summary>
            /// The translation of s, or s itself when there is none.
            /// </summary>
            public string GetString(string s)
            {
                string t;
                if (s != null && m_Strings.TryGetValue(s, out t))
                    return t;
                return s;
            }
        }
    }
}
