namespace CPC.Customization
{
    /// <summary>
    /// Process-wide flags of the screens.
    /// </summary>
    public static class GlobalUI
    {
        public static bool bTransparentUiBackground;
    }
}
