using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// A grid whose renderer can hold the pointer, so a drag keeps reaching it when the finger
    /// leaves it.
    /// </summary>
    class NativeGrid : Grid
    {
        public class PointerRenderer
        {
            public bool IsCaptured { get; private set; }

            public void CapturePointer(bool capture)
            {
                IsCaptured = capture;
            }
        }

        public readonly PointerRenderer Renderer = new PointerRenderer();
    }
}
