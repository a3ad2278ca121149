/*
 * Places the start menu at the bottom-left of the work area, records it in Instance, and saves the
 * quick icons when it closes. The button mode read at construction fixes its behaviour: taskbar
 * mode shows it minimized in the taskbar and minimizes it on deactivation, while float-orb mode
 * leaves it unshown and hides it on deactivation.
 */
using System.Windows;
using AnimeStartMenu.Classes;

namespace AnimeStartMenu.Wpf
{
    /// <summary>
    /// StartMenuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StartMenuWindow
    {
        public static StartMenuWindow Instance { get; private set; }

        public StartMenuWindow()
        {
            InitializeComponent();
            Instance = this;
            Left = SystemParameters.WorkArea.Left;
            // Height comes from the markup, so the window's bottom sits on the work area's bottom.
            Top = SystemParameters.WorkArea.Bottom - Height;
            AllProgramPanel.LoadList();
            FloatOrbWindow.InitializeMainContextMenu(this);
            Closing += (sender, args) => QuickIconViewer.SaveChildren();

            // 任务栏模式：显示在任务栏中，启动时最小化，失去焦点时最小化；悬浮球模式：失去焦点时隐藏
            var isTaskbarMode = App.Settings.ButtonMode == Settings.ButtonModeEnum.Taskbar;
            Deactivated += (sender, args) =>
            {
                if (isTaskbarMode) WindowState = WindowState.Minimized;
                else Hide();
            };
            if (!isTaskbarMode) return;
            ShowInTaskbar = true;
            WindowState = WindowState.Minimized;
            Show();
        }

        /// <summary>
        /// 显示（或还原）开始菜单并激活
        /// </summary>
        public new void Activate()
        {
            Show();
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            base.Activate();
        }
    }
}
