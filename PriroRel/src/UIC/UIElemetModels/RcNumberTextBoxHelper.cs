using System.Collections.Generic;
using UIC.Actions;

namespace UIC.UIElemetModels
{
    /// <summary>
    /// Typing text with the digit keys of a remote control: each press of a key gives the next of
    /// its characters.
    /// </summary>
    public static class RcNumberTextBoxHelper
    {
        /// <summary>
        /// The characters of each digit key in press order. The 0 key gives its digit, then a
        /// space; the other keys give their letters.
        /// </summary>
        public static readonly Dictionary<MyKeycode, string> g_DigitKeyLetters = new Dictionary<MyKeycode, string>()
        {
            { MyKeycode.D0, "0 " },
            { MyKeycode.D1, ".,?!" },
            { MyKeycode.D2, "abc" },
            { MyKeycode.D3, "def" },
            { MyKeycode.D4, "ghi" },
            { MyKeycode.D5, "jkl" },
            { MyKeycode.D6, "mno" },
            { MyKeycode.D7, "pqrs" },
            { MyKeycode.D8, "tuv" },
            { MyKeycode.D9, "wxyz" },
        };
    }
}
