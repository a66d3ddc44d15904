namespace UIC.Managers
{
    /// <summary>
    /// How panels come and go: the way they move and their effect.
    /// </summary>
    public abstract class AnimationManager
    {
        public enum EAction { Show, Hide }
        public enum EDirection { FromLeft, FromRight }
        public enum EEffect { None, Fade, Slide }

        /// <summary>
        /// The length of an animation in milliseconds.
        /// </summary>
        public const uint ANIMATION_MS = 200;
    }
}
