using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using ChList;
using CPC.Engines;
using EPG;
using EPG.Data;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.VideoPanels
{
    /// <summary>
    /// A content panel that shows a caption over a list of lines from the program's data; a line
    /// may act on a tap. The lines are read again each time the view is built.
    /// </summary>
    abstract class ContentListPanel : BaseVideoPanel, ICreateView
    {
        protected readonly AppWindow OwnerAppWindow;
        StackLayout _Layout;

        protected ContentListPanel(AppWindow w)
        {
            OwnerAppWindow = w;
        }

        public abstract string Caption { get; }

        /// <summary>
        /// The text of each line and what a tap on it does (null for nothing).
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, Action>> GetLines();

        /// <summary>
        /// Shown when there are no lines.
        /// </summary>
        protected virtual string EmptyText
        {
            get { return "Nothing to show"; }
        }

        public virtual View CreateView(UIC.LeftMenuPages.MyBundle instanceState)
        {
            _Layout = new StackLayout { Spacing = Dimentions.VerticalDivForElements, Padding = new Thickness(Dimentions.LeftRightBorder) };
            Update();
            return _Layout;
        }

        public void Update()
        {
            if (_Layout == null)
                return;
            _Layout.Children.Clear();
            _Layout.Children.Add(new Label { Text = Caption, FontSize = Dimentions.Font_Medium, TextColor = MyColors.MainColor });
            int n = 0;
            foreach (var line in GetLines())
            {
                var l = new Label { Text = line.Key, FontSize = Dimentions.Font_Small, TextColor = MyColors.MainColor };
                if (line.Value != null)
                {
                    l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(line.Value) });
                }
                _Layout.Children.Add(l);
                n++;
            }
            if (n == 0)
                _Layout.Children.Add(new Label { Text = EmptyText, FontSize = Dimentions.Font_Small, TextColor = MyColors.SecondColor });
        }

        public override void OnAfterDestoryView()
        {
            _Layout = null;
        }

        /// <summary>
        /// Back with the menu hidden leaves the panel for the TV picture.
        /// </summary>
        public override bool OnBackKey()
        {
            OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null);
            return true;
        }

        protected static List<Channel> Channels
        {
            get { return ChannelList._m == null ? new List<Channel>() : ChannelList._m.Channels; }
        }

        /// <summary>
        /// A line of a channel: its name; a tap plays it.
        /// </summary>
        protected static KeyValuePair<string, Action> ChannelLine(Channel ch, string text)
        {
            return new KeyValuePair<string, Action>(text ?? ch.Name, () => UicCPCMainManager.PlayChannel(GraphID.Current(), ch));
        }

        /// <summary>
        /// "now: name, next: name" of the channel's guide, or null without one.
        /// </summary>
        protected static string NowAndNext(Channel ch)
        {
            EpgChannel ec = EpgInstance.MainStorage.FindGlobal(ch.m_ID);
            if (ec == null)
                return null;
            DateTime now = DateTime.UtcNow;
            EpgEvent cur = ec.Events.Find(e => e.UtcTime <= now && now < e.UtcEndTime);
            EpgEvent next = ec.Events.Find(e => e.UtcTime > now);
            string s = cur != null ? "now: " + cur.Text.Name : "";
            if (next != null)
                s += (s.Length > 0 ? ", " : "") + "next: " + next.Text.Name;
            return s.Length > 0 ? s : null;
        }
    }

    /// <summary>
    /// Teletext pages of the current channel as the engine gives them; the engine here gives
    /// none, so the panel says so.
    /// </summary>
    class TeletextVideoPanelForms : ContentListPanel
    {
        public TeletextVideoPanelForms(AppWindow w) : base(w)
        {
        }

        public override string Caption
        {
            get { return "Teletext"; }
        }

        protected override string EmptyText
        {
            get { return "No teletext on this channel"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            yield break;
        }
    }

    /// <summary>
    /// The channels with their sources: which channel plays from where.
    /// </summary>
    class ChannelsRelationsPanel : ContentListPanel
    {
        public ChannelsRelationsPanel(AppWindow w, MenuPanelInitParams imps) : base(w)
        {
        }

        public override string Caption
        {
            get { return "Channel relations"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            foreach (Channel ch in Channels)
                yield return ChannelLine(ch, ch.Name + " - " + ch.m_ID.m_DevID.m_Name + " " + ch.m_ID.m_Number + ": " + ch.Url);
        }
    }

    /// <summary>
    /// The radio channels; a tap plays one.
    /// </summary>
    class RadioContentPanel : ContentListPanel
    {
        /// <summary>
        /// The layout that makes room for the radio screen over the list.
        /// </summary>
        public interface IRadioLayoutOwnerApi
        {
            void OnRadioOnTopMinHeightChange(double h);
        }

        public static IRadioLayoutOwnerApi RadioLayoutOwnerApi;

        public RadioContentPanel(AppWindow w) : base(w)
        {
        }

        public override string Caption
        {
            get { return "Radio"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            foreach (Channel ch in Channels)
                if (ch.GetChannelType() == EChannelType.ctRadio)
                    yield return ChannelLine(ch, null);
        }
    }

    /// <summary>
    /// The TV channels with what they show now; a tap plays one.
    /// </summary>
    class TvContentPanel : ContentListPanel
    {
        public TvContentPanel(AppWindow w) : base(w)
        {
        }

        public override string Caption
        {
            get { return "TV"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            foreach (Channel ch in Channels)
                if (ch.GetChannelType() == EChannelType.ctTv)
                {
                    string nn = NowAndNext(ch);
                    yield return ChannelLine(ch, nn == null ? ch.Name : ch.Name + " (" + nn + ")");
                }
        }
    }

    /// <summary>
    /// The extra-width panel beside the menu on a wide screen: the current channel and its guide.
    /// </summary>
    class ExtWidthAdditionPanel : ContentListPanel
    {
        public ExtWidthAdditionPanel(AppWindow w) : base(w)
        {
        }

        public override string Caption
        {
            get
            {
                Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
                return ch == null ? "" : ch.Name;
            }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
            EpgChannel ec = ch == null ? null : EpgInstance.MainStorage.FindGlobal(ch.m_ID);
            if (ec == null)
                yield break;
            DateTime now = DateTime.UtcNow;
            foreach (EpgEvent e in ec.Events)
                if (e.UtcEndTime > now)
                    yield return new KeyValuePair<string, Action>(e.UtcTime.ToLocalTime().ToString("HH:mm") + " " + e.Text.Name, null);
        }
    }
}
