using System.Reflection;
using UIC.PlatformDepended;

namespace Win32PlatformDependedCode
{
    /// <summary>
    /// The program's name and version come from its start assembly.
    /// </summary>
    class Win32AppResources : IAppResources
    {
        public override AppInfo GetAppInfo()
        {
            AssemblyName n = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            return new AppInfo { Name = n.Name, Version = n.Version.ToString() };
        }
    }

    /// <summary>
    /// The desktop plays no interface sounds.
    /// </summary>
    class Win32UiSounds : IUiSounds
    {
    }

    class Win32IProgDVB : IProgDVB
    {
    }
}
