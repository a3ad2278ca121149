/*
 * Replaces the IWshRuntimeLibrary COM interop assembly, which NuGet does not serve here: only
 * WshShell.CreateShortcut and the shortcut fields that the program reads, taken from the .lnk file
 * through the Windows Script Host's WScript.Shell object, late-bound (Windows only).
 */
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; }
        string IconLocation { get; }
        string Arguments { get; }
        string Description { get; }
        string WorkingDirectory { get; }
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            var shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));
            return new Shortcut(shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { pathLink }));
        }

        private class Shortcut : IWshShortcut
        {
            private readonly object _link;

            public Shortcut(object link)
            {
                _link = link;
            }

            public string TargetPath { get { return Read("TargetPath"); } }
            public string IconLocation { get { return Read("IconLocation"); } }
            public string Arguments { get { return Read("Arguments"); } }
            public string Description { get { return Read("Description"); } }
            public string WorkingDirectory { get { return Read("WorkingDirectory"); } }

            private string Read(string name)
            {
                return (string)_link.GetType().InvokeMember(name, BindingFlags.GetProperty, null, _link, null);
            }
        }
    }
}
