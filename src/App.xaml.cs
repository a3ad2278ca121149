/*
 * Starts the app and handles its errors and exit. Startup loads the settings, counts the launch,
 * applies the saved language, starts an update check, then builds the start menu and, in float-orb
 * mode, shows the orb. Unhandled dispatcher exceptions are logged, marked handled and shown in an
 * error window. The static Settings and AsmUpdater are null until OnStartup runs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;
using AnimeStartMenu.Wpf;

namespace AnimeStartMenu
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App
    {
        public static Settings Settings { get; private set; }
        public static AsmUpdater AsmUpdater { get; private set; }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            Settings = Settings.Load();
            Settings.StartUpTimes++;
            Language.LoadFromXaml(Settings.Language);
            AsmUpdater = new AsmUpdater();
            AsmUpdater.CheckAsync();

            new StartMenuWindow();
            if (Settings.ButtonMode == Settings.ButtonModeEnum.FloatOrb)
                new FloatOrbWindow().Show();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            AsmDebug.Log(e.Exception);
            e.Handled = true;
            new ReportErrorWindow(e.Exception).Show();
        }

        /// <summary>
        /// 关闭所有窗口（开始菜单最后关闭），保存设置并退出
        /// </summary>
        public static void CloseAllWindow()
        {
            // OrderBy on a bool puts false before true, so the start menu, whose Closing saves the
            // quick icons, closes after every other window; ToList takes a snapshot because the
            // window collection shrinks as windows close.
            Current.Windows.OfType<Window>().OrderBy(window => window is StartMenuWindow).ToList().ForEach(window => window.Close());
            Settings.Save();
            Current.Shutdown();
        }

        public static Version GetCurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
