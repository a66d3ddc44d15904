namespace BaseEngine
{
    /// <summary>
    /// The format of what a graph plays: picture size and codecs.
    /// </summary>
    public class MediaProperties
    {
        public int Width, Height;
        public string VideoCodec = "";
        public string AudioCodec = "";

        /// <summary>
        /// "1920x1080 H264, AAC"; empty while nothing is known.
        /// </summary>
        public override string ToString()
        {
            string s = Width > 0 && Height > 0 ? Width + "x" + Height : "";
            if (VideoCodec.Length > 0)
                s += (s.Length > 0 ? " " : "") + VideoCodec;
            if (AudioCodec.Length > 0)
                s += (s.Length > 0 ? ", " : "") + AudioCodec;
            return s;
        }
    }
}
