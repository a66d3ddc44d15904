using CPC.Engines.ProgEngine;
using ProgSharedRes;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// The sound's spectrum as bars, one a band, as the engine gives it.
    /// </summary>
    class SpectrumView : Grid
    {
        float[] _Last;

        public SpectrumView()
        {
            ColumnSpacing = 2;
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
        }

        /// <summary>
        /// Takes the engine's levels; the bars change only when the levels did.
        /// </summary>
        public void UpdateValuesAndCheck()
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            float[] v = api == null ? null : api._Api.GetSpectrum();
            if (v == null || (_Last != null && System.Linq.Enumerable.SequenceEqual(v, _Last)))
                return;
            _Last = v;
            Children.Clear();
            ColumnDefinitions.Clear();
            for (int i = 0; i < v.Length; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                var bar = new BoxView() { Color = MyColors.MainColor, VerticalOptions = LayoutOptions.End };
                bar.HeightRequest = System.Math.Max(1, (HeightRequest > 0 ? HeightRequest : 40) * v[i]);
                FrameworkConverter.GridAdd(this, bar, i, 0);
            }
        }
    }
}
