namespace CPC.Managers
{
    /// <summary>
    /// Skin state: whether a skin file is loaded, and the folder that skin files live in.
    /// </summary>
    public class SkinManager
    {
        public static bool g_bSkinMode;
        public static string g_SkinFolder = global::Tools.MyFolders.GetSkinsPath().GetPath();
    }
}
