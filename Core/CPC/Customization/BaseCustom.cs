using System.Collections.Generic;

namespace CPC.Customization
{
    /// <summary>
    /// A build's customization: the parts of the screens it hides and its default choices.
    /// </summary>
    public class BaseCustom
    {
        public enum EHideFlags { MenuPanel, ToolBarGuide }
        public enum EBool { Setting_OSDVolumeCentered }

        public readonly HashSet<EHideFlags> m_Hidden = new HashSet<EHideFlags>();
        public readonly Dictionary<EBool, bool> m_Defaults = new Dictionary<EBool, bool>();

        public bool IsHide(EHideFlags f)
        {
            return m_Hidden.Contains(f);
        }

        /// <summary>
        /// False for a choice the customization does not set.
        /// </summary>
        public bool GetDefault_BoolValue(EBool b)
        {
            bool v;
            return m_Defaults.TryGetValue(b, out v) && v;
        }
    }

    public static class Manager
    {
        /// <summary>
        /// The customization in use: the standard build hides nothing.
        /// </summary>
        public static BaseCustom Current = new BaseCustom();
    }
}
