using System;
using System.Collections.Generic;
using PriroRel.VideoPanels;
using UIC.Actions;
using UIC.AppWindows;

namespace PriroRel.VideoPanels.SettingsOpt
{
    /// <summary>
    /// The remote-control panel: the keys of the remote the screens answer.
    /// </summary>
    class RightOptionsPanelForms : ContentListPanel
    {
        readonly ELeftPanelMode _Mode;

        public RightOptionsPanelForms(AppWindow w, ELeftPanelMode mode, MenuPanelInitParams imps) : base(w)
        {
            _Mode = mode;
        }

        public override string Caption
        {
            get { return "Remote control"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            var seen = new HashSet<MyKeycode>();
            foreach (MyKeycode k in Enum.GetValues(typeof(MyKeycode)))
                if (k != MyKeycode.None && seen.Add(k))
                    yield return new KeyValuePair<string, Action>(k.ToString(), null);
        }
    }
}
