using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CommonWin32
{
    /// <summary>
    /// Windows API calls.
    /// </summary>
    public static class WinApiWrapper
    {
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, string lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr LoadLibrary(string fileName);

        public static IntPtr SendMessageTxt(IntPtr hwnd, uint msg, IntPtr wParam, string text)
        {
            return SendMessage(hwnd, msg, wParam, text);
        }

        /// <summary>
        /// On Windows, loads the FFmpeg libraries of the folder (av*.dll, sw*.dll) before the engine
        /// needs them; elsewhere the engine finds its own.
        /// </summary>
        public static void PreloadFFmpeg(string folder)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || !Directory.Exists(folder))
                return;
            foreach (string pattern in new[] { "av*.dll", "sw*.dll" })
                foreach (string f in Directory.GetFiles(folder, pattern))
                    LoadLibrary(f);
        }
    }
}
