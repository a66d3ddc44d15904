namespace BaseTypes
{
    /// <summary>
    /// A picture's width to height, as X:Y; 0:0 is not known, -1:-1 stretches to the window.
    /// </summary>
    public struct Ratio
    {
        public int X, Y;

        public Ratio(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// X/Y; 0 when not known, negative for stretch.
        /// </summary>
        public double Value
        {
            get { return Y == 0 ? 0 : (double)X / Y; }
        }
    }

    /// <summary>
    /// A letterboxed picture: black bars inside a 4:3 or 16:9 frame, zoomed away.
    /// </summary>
    public enum ELetterBox { None, LB_14_9, LB_16_9 }
}
