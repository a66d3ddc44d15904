using System.IO;

namespace ProgSharedRes.Customization
{
    /// <summary>
    /// The pictures screenshot mode shows in place of the video.
    /// </summary>
    public static class ScreenShotSamples
    {
        /// <summary>
        /// A sample guide of three programmes around now, for the guide list's screenshots.
        /// </summary>
        public static EPG.Data.EpgChannel MyEpgChannel
        {
            get
            {
                var ch = new BaseTypes.Channel() { Name = "Sample" };
                var list = new System.Collections.Generic.List<EPG.Data.EpgEvent>();
                System.DateTime start = System.DateTime.UtcNow.Date.AddHours(System.DateTime.UtcNow.Hour);
                string[] names = { "Morning news", "Weather", "Film" };
                for (int i = 0; i < names.Length; i++)
                {
                    var ev = new EPG.Data.EpgEvent() { UtcTime = start.AddHours(i - 1), Duration = System.TimeSpan.FromHours(1) };
                    ev.Text.Name = names[i];
                    list.Add(ev);
                }
                return new EPG.Data.EpgChannel(ch, list);
            }
        }

        /// <summary>
        /// "ScreenShotBack.png" of the skin's image folder.
        /// </summary>
        public static string BackSSImageName
        {
            get { return Path.Combine(UIImagesManager.UIImageFolder ?? "", "ScreenShotBack.png"); }
        }
    }
}
