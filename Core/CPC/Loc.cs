using System.Collections.Generic;

namespace CPC
{
    /// <summary>
    /// Localization of the screens' texts. The texts in the code are English; g gives the text in
    /// the user's language where a translation is known.
    /// </summary>
    public static partial class Loc
    {
        public static readonly Catalog g = new Catalog();

        public class Catalog
        {
            readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>();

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
