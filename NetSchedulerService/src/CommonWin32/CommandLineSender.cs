/*
 * Keeps one running copy of this program and forwards a later copy's command line to it. On
 * Windows, TryOnStartApp takes a global named mutex built from the main module path, and OnExit
 * releases it. SendCommandLineToSecondInstance finds another process with the same name and image
 * path and sends the text to its main window as WM_SETTEXT, prefixed with CMD_LINE_PREFIX. Off
 * Windows, the same three steps go through WinHost.HostWindows under the key from GetInstanceKey.
 * ParseCommandLine turns "/name:value" text into ordered pairs.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Threading;

namespace CommonWin32
{
  public class CommandLineSender
  {
    /// <summary>
    /// Prepended to every forwarded command line, on both the window-message path and the WinHost
    /// path.
    /// </summary>
    public const string CMD_LINE_PREFIX = "*cMd*";
    /// <summary>
    /// Set by TryOnStartApp and held until OnExit, which releases and clears it.
    /// </summary>
    private static Mutex _Mutex;

    [DllImport("Kernel32.dll")]
    static extern bool QueryFullProcessImageName([In] IntPtr hProcess , [In] uint dwFlags,
                                  [Out]   StringBuilder lpExeName,
                                  [In]    [Out] ref uint lpdwSize);

    static bool IsWindows
    {
      get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
    }

    /// <summary>
    /// Names this program for the host's instance stand-in: its start assembly's path.
    /// </summary>
    public static string GetInstanceKey()
    {
      // GetEntryAssembly can return null, for example under an unmanaged host, so the main module
      // path is used instead.
      string path = System.Reflection.Assembly.GetEntryAssembly()?.Location ?? Process.GetCurrentProcess().MainModule.FileName;
      // Separators and colons become underscores, e.g. "C:\App\a.exe" gives
      // "cmdline_C__App_a.exe".
      return "cmdline_" + path.Replace('\\', '_').Replace('/', '_').Replace(':', '_');
    }

    // Try run mutex
    public static bool TryOnStartApp()
    {
      // Without Windows the host's stand-in keeps the one instance.
      if (!IsWindows)
        return WinHost.HostWindows.TryAcquireInstance(GetInstanceKey());
      Process currentproc = Process.GetCurrentProcess();//Returns associated process resource for the operating system process that is running this code.
      // The "Global\" prefix is added after the replacement, so its backslash survives and the
      // mutex is shared across sessions, e.g. "Global\C__App_a.exe".
      string modname = "Global\\" + currentproc.MainModule.FileName.Replace('\\', '_').Replace(':', '_');
      // With initiallyOwned true, bInstance is true only when the mutex was newly created; an
      // existing mutex is opened without being owned.
      _Mutex = new Mutex(true, modname, out bool bInstance);
      return bInstance;
    }

    public static void OnExit()
    {
      if (!IsWindows)
        WinHost.HostWindows.ReleaseInstance(GetInstanceKey());
      try
      {
        if (_Mutex != null)
        {
          // ReleaseMutex throws on a thread that does not own the mutex, as in a second copy; the
          // empty catch absorbs that.
          _Mutex.ReleaseMutex();
          _Mutex.Close();
          _Mutex = null;
        }
      }
      catch { }
    }

    public static void SentTextOverWMSetText(IntPtr hwnd, string s)
    {
      try
      {
        WinApiWrapper.SendMessageTxt(hwnd, 0x000C /* WM_SETTEXT */, IntPtr.Zero, CMD_LINE_PREFIX + s);
      }
      catch { }
    }

    public static string GetMainModuleFileName(Process process, int buffer = 1024)
    {
      try
      {
         var fileNameBuilder = new StringBuilder(buffer);
        uint bufferLength = (uint)fileNameBuilder.Capacity + 1;
        // Returns null when the API reports failure; the catch returns "" instead, e.g. when
        // opening the process handle is refused.
        return QueryFullProcessImageName(process.Handle, 0, fileNameBuilder, ref bufferLength) ? fileNameBuilder.ToString() : null;
      }
      catch
      {
        return "";
      }
    }

    public static void SendCommandLineToSecondInstance(string cmdline)
    {
      if (!IsWindows)
      {
        WinHost.HostWindows.SendText(GetInstanceKey(), CMD_LINE_PREFIX + cmdline);
        return;
      }
      Process currentproc = Process.GetCurrentProcess();//Returns associated process resource for the operating system process that is running this code.
      string modname = currentproc.MainModule.FileName;
      if (string.IsNullOrEmpty(modname))
        return;

      Process[] procs = Process.GetProcesses();
      foreach (Process p in procs)
      {
        // The cheap name check runs before the image path query, and the current process is
        // skipped.
        if (p.ProcessName != currentproc.ProcessName || p.Id == currentproc.Id)
          continue;
        string pmodname = GetMainModuleFileName(p);
        // Exact, case-sensitive path comparison; only the first match receives the text.
        if (pmodname == modname)
        {
          SentTextOverWMSetText(p.MainWindowHandle, cmdline);
          break;
        }
      }
    }


    /// <summary>
    /// Text before the first '/' is ignored, and only the first ':' splits a token. For example,
    /// "/a:1 /f:c:x" gives ("a","1") and ("f","c:x"). Empty input gives an empty list.
    /// </summary>
    public static List<KeyValuePair<string, string>> ParseCommandLine(string s)
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      int curr = s.IndexOf('/');
      while(curr >= 0)
      {
        s = s.Substring(curr + 1);
        curr = s.IndexOf('/');
        string command = (curr >= 0 ? s.Substring(0, curr) :  s).Trim();
        int parnum = command.IndexOf(':');
        string par = "";
        if (parnum >= 0)
        {
          par = command.Substring(parnum + 1);
          command = command.Substring(0, parnum);
        }
        list.Add(new KeyValuePair<string, string>(command, par));
      }
      return list;
    }
  }
}
