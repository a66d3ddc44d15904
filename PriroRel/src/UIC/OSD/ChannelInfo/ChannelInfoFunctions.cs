using System;
using BaseEngine;
using BaseTypes;
using CPC.Engines;
using EPG;
using EPG.Data;

namespace UIC.OSD.ChannelInfo
{
    /// <summary>
    /// A guide event as the channel info shows it: its time and caption.
    /// </summary>
    public class UICurrentEventEx
    {
        public EpgEvent Event;
        public string TimeString = "";
        public string Caption = "";

        public bool IsTotalEmpty { get { return Event == null && string.IsNullOrEmpty(Caption); } }

        public static UICurrentEventEx From(EpgEvent e)
        {
            if (e == null)
                return null;
            return new UICurrentEventEx() { Event = e, TimeString = e.UtcTime.ToLocalTime().ToString("HH:mm"), Caption = e.Text.Name };
        }
    }

    /// <summary>
    /// The format of what plays, as the engine reports it, and its text.
    /// </summary>
    public class MediaPropertiesState : IDisposable
    {
        readonly object _Owner;
        MediaProperties _Last;

        public event Action<MediaProperties> MediaPropertiesChanged;

        public MediaPropertiesState(object owner)
        {
            _Owner = owner;
        }

        /// <summary>
        /// The engine here decodes nothing, so the format is what is known of the source that
        /// plays: the picture size the engine reports (a graph's ID is its number in the engine)
        /// and the file's type; nothing for a source that fails.
        /// </summary>
        public void OnTimer()
        {
            Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
            var api = CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            var mp = new MediaProperties();
            if (ch != null && api != null && api._Api.GetVideoSize(Main.GetCurrentGraphID().m_ID, out mp.Width, out mp.Height))
                mp.VideoCodec = System.IO.Path.GetExtension(ch.Url).TrimStart('.').ToUpperInvariant();
            if (_Last != null && _Last.ToString() == mp.ToString())
                return;
            _Last = mp;
            MediaPropertiesChanged?.Invoke(mp);
        }

        public string GetInfoText(Channel channel, MediaProperties mp, bool isFile, bool full)
        {
            if (mp == null)
                mp = _Last;
            string s = mp == null ? "" : mp.ToString();
            if (channel != null && channel.GetChannelType() == EChannelType.ctRadio)
                s = (CPC.Loc.g.GetString("Radio") + " " + s).Trim();
            return s;
        }

        public void Dispose()
        {
            MediaPropertiesChanged = null;
        }
    }

    public static class ChannelInfoFunctions
    {
        public static string PrepareChannelCaption(Channel ch)
        {
            return ch == null ? "" : (ch.m_ID.m_Number > 0 ? ch.m_ID.m_Number + " " : "") + ch.Name;
        }

        /// <summary>
        /// What the user can do about a playback error.
        /// </summary>
        public static string GetErrorHintStr()
        {
            return CPC.Loc.g.GetString("Check the channel's source and try again");
        }

        /// <summary>
        /// The events at the time (now when MinValue) and the two after it on the current channel,
        /// or the given event as the current one.
        /// </summary>
        public static void PrepareGuide(DateTime utcNow, EpgEvent ev, bool isFile, out UICurrentEventEx current, out UICurrentEventEx next, out UICurrentEventEx nextAfterNext,
            out bool hasDuration, out string caption, out string description)
        {
            current = next = nextAfterNext = null;
            hasDuration = false;
            caption = description = "";
            DateTime t = utcNow == DateTime.MinValue ? DateTime.UtcNow : utcNow;
            ChannelID id = CurrentChannelStore.UI_GetCurrent_ChannelID(GraphID.Current());
            EpgChannel ch = id.IsEmpty() ? null : EpgInstance.MainStorage.FindGlobal(id);
            if (ch == null && ev == null)
                return;
            var events = ch == null ? new System.Collections.Generic.List<EpgEvent>() : ch.Events;
            if (ev == null)
                ev = events.Find(e => e.UtcTime <= t && t < e.UtcEndTime);
            current = UICurrentEventEx.From(ev);
            int i = ev == null ? events.FindIndex(e => e.UtcTime > t) - 1 : events.IndexOf(ev);
            if (i + 1 >= 0 && i + 1 < events.Count)
                next = UICurrentEventEx.From(events[i + 1]);
            if (i + 2 >= 0 && i + 2 < events.Count)
                nextAfterNext = UICurrentEventEx.From(events[i + 2]);
            if (ev != null)
            {
                hasDuration = ev.Duration > TimeSpan.Zero;
                caption = ev.UtcTime.ToLocalTime().ToString("HH:mm") + " " + ev.Text.Name;
                description = ev.Text.Description;
            }
        }

        /// <summary>
        /// The time left of the current event and how much of it has passed, in percent; false
        /// when there is nothing to show (no event, no length, or an error).
        /// </summary>
        public static bool GetEventDuration(UICurrentEventEx current, bool hasDuration, bool error, out string leftText, out int duration100)
        {
            leftText = "";
            duration100 = 0;
            if (current == null || current.Event == null || !hasDuration || error)
                return false;
            EpgEvent e = current.Event;
            DateTime now = DateTime.UtcNow;
            double passed = (now - e.UtcTime).TotalSeconds / e.Duration.TotalSeconds;
            duration100 = (int)Math.Max(0, Math.Min(100, passed * 100));
            TimeSpan left = e.UtcEndTime - now;
            leftText = left > TimeSpan.Zero ? "-" + CPC.TimeSpanExt.FlexTimeStringLocal(left) : "";
            return true;
        }
    }
}
