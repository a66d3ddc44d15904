using System;
using System.Collections.Generic;
using BaseTypes;

namespace EPG.Data
{
    /// <summary>
    /// The texts of a guide event in one language.
    /// </summary>
    public class EpgEventText
    {
        public string Name = "";
        public string Description = "";

        /// <summary>
        /// The title as a caption shows it.
        /// </summary>
        public string Caption
        {
            get { return Name; }
        }
    }

    /// <summary>
    /// A programme of the guide: its start (UTC), length and texts.
    /// </summary>
    public class EpgEvent
    {
        public DateTime UtcTime;
        public TimeSpan Duration;
        public EpgEventText Text = new EpgEventText();

        public DateTime UtcEndTime
        {
            get { return UtcTime + Duration; }
        }

        /// <summary>
        /// The guide keeps one language, so every language gives the same texts.
        /// </summary>
        public EpgEventText GetDefaultEpgText(string language)
        {
            return Text;
        }
    }

    public class EpgDataChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A store of guide data that tells when the events on now may have changed.
    /// </summary>
    public class EpgDataStorage
    {
        public event Action<EpgDataStorage, EpgDataChangedEventArgs> ActiveTelecastChanged;

        protected void RaiseActiveTelecastChanged()
        {
            ActiveTelecastChanged?.Invoke(this, new EpgDataChangedEventArgs());
        }
    }

    /// <summary>
    /// The guide events of one channel, by start time.
    /// </summary>
    public class EpgChannel
    {
        public readonly Channel OrigenalChannel;
        public readonly List<EpgEvent> Events;

        /// <summary>
        /// events null: a channel without guide data.
        /// </summary>
        public EpgChannel(Channel ch, List<EpgEvent> events)
        {
            OrigenalChannel = ch;
            Events = events ?? new List<EpgEvent>();
            Events.Sort((a, b) => a.UtcTime.CompareTo(b.UtcTime));
        }

        public List<EpgEvent> GetEventsOrArchiveTimeline()
        {
            return Events;
        }
    }
}
