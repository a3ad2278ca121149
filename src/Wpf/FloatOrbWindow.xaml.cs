/*
 * Floating orb window that stays above other windows and either floats on the primary screen or
 * docks into the taskbar beside the start button. Construction reads position and skin from
 * App.Settings, and Loaded starts a 100 ms timer that reasserts topmost order and, while docked,
 * reapplies the taskbar layout. A Ctrl-drag moves the orb, and LocationChanged then decides
 * docking from the cursor position or clamps a free orb to the screen. The docked state lives in
 * App.Settings.IsOrbEmbed through IsEmbed, and UpdateEmbedState resizes the tray's ReBarWindow32
 * child to open or close a gap for the orb.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;
using Win32Interop.Structs;
using Microsoft.WindowsAPICodePack.Shell;
using Win32Interop.Enums;
using Win32Interop.Methods;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace AnimeStartMenu.Wpf
{
    /// <summary>
    /// FloatOrbWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FloatOrbWindow : Window
    {
        /// <summary>
        /// SetWindowPos flags that leave size, position, focus and redraw alone, so each timer tick
        /// changes only the z-order.
        /// </summary>
        private const SWP Swp = SWP.NOSIZE | SWP.NOMOVE | SWP.NOREDRAW | SWP.NOACTIVATE | SWP.NOOWNERZORDER;

        /// <summary>
        /// Single live instance, set in the constructor and cleared when the window closes; other
        /// code reaches the orb through it.
        /// </summary>
        public static FloatOrbWindow Instance { get; set; }
        readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();

        public FloatOrbWindow()
        {
            AsmDebug.Log("Loading Float Orb...");
            // DataContext is set before InitializeComponent so the XAML bindings to the settings
            // resolve as soon as the elements are created.
            DataContext = App.Settings;
            InitializeComponent();
            Instance = this;
            AsmDebug.Log(string.Format("App.Settings.OrbPosition:{0}", App.Settings.OrbPosition));
            Left = App.Settings.OrbPosition.X;
            Top = App.Settings.OrbPosition.Y;
            // Adds to the ContextMenu already defined in XAML; without one this call fails on a
            // null menu.
            InitializeMainContextMenu(this);
            InitializeEvent();
            // Skin loading runs last, after the visual tree and the event handlers exist, and is
            // skipped when no skin is chosen.
            SyncSettings();
        }
        private void SyncSettings()
        {
            if (App.Settings.CurrentSkin != null)
                App.Settings.CurrentSkin.TryLoadToWindow(this);
        }

        private void InitializeEvent()
        {
            Closed += (sender, args) =>
                {
                    Instance = null;
                    _timer.Stop();
                    // Undocking on close hands the gap back to the taskbar band, so the band is
                    // not left shrunk after the orb is gone.
                    if (IsEmbed)
                    {
                        UpdateEmbedState(false);
                    }
                };
            // Closing fires before Closed, so the position is saved while Left and Top still hold
            // the orb's last location.
            Closing += (sender, args) => App.Settings.OrbPosition = new Point(Left, Top);
            MouseLeftButtonDown += OnMouseLeftButtonDown;
            Loaded += OnLoaded;
            LocationChanged += OnLocationChanged;
            RootGrid.AllowDrop = true;
            // Dragging content onto the orb activates the start menu window;
            // StartMenuWindow.Instance must already exist by then.
            RootGrid.DragEnter += (sender, args) => StartMenuWindow.Instance.Activate();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (isCtrlDown)
            {
                // DragMove returns only when the button is released; the moves it makes raise
                // LocationChanged, where docking is decided.
                DragMove();
            }
            else
            {
                // A plain click opens the start menu, which assumes StartMenuWindow.Instance is
                // not null.
                StartMenuWindow.Instance.Activate();
            }
            AsmDebug.Log("Orb Center Point: " + CenterPointPos);
        }
        private void OnLocationChanged(object sender, EventArgs eventArgs)
        {
            // The handler detaches itself while running because SetWindowPosFromCenterPoint
            // changes Left and Top, which would raise LocationChanged again and re-enter; it is
            // reattached at the end.
            LocationChanged -= OnLocationChanged;
            if (Mouse.LeftButton == MouseButtonState.Pressed && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                // Docking is only re-evaluated during a Ctrl-drag, and other moves keep the
                // current state; a drag outside the induction rect sets IsEmbed false, which
                // restores the taskbar at once.
                IsEmbed = IsInEmbedRect();
            }
            if (!IsEmbed)
            {
                // A free orb keeps its centre between 0 and the primary screen width and not below
                // the screen bottom. Example: a 60-wide orb with Left 1900 on a 1920-wide screen
                // has centre X 1930, so the centre becomes 1920 and Left 1890; the top edge is not
                // checked.
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                if (CenterPointPos.X > bounds.Width)
                    SetWindowPosFromCenterPoint(new Point(bounds.Width, CenterPointPos.Y));
                if (CenterPointPos.X < 0 )
                    SetWindowPosFromCenterPoint(new Point(0 ,CenterPointPos.Y));
                if (CenterPointPos.Y > bounds.Height)
                    SetWindowPosFromCenterPoint(new Point(CenterPointPos.X, bounds.Height));
                
            }
            LocationChanged += OnLocationChanged;
        }
        public Point CenterPointPos
        {
            get
            {
                // Uses the declared Width and Height, so the centre follows the window's set size.
                return new Point(Left + Width / 2, Top + Height / 2);
            }
        }
        public bool IsInEmbedRect()
        {
            // When the taskbar is not found this rect is empty at the origin, so the strict
            // comparisons below never hold and the result is false.
            var inductionRect = GetEmbedInductionRect();
            POINT mousePos;
            User32.GetCursorPos(out mousePos);
            return (mousePos.x > inductionRect.Left && mousePos.x < inductionRect.Right &&
                    mousePos.y > inductionRect.Top && mousePos.y < inductionRect.Bottom);
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            // A saved position beyond the primary screen's width or height is read as a docked
            // orb, so the next timer tick redocks it instead of leaving it off screen.
            if (Left > bounds.Width || Top > bounds.Height)
                IsEmbed = true;
            // Every 100 ms the tick restores topmost order and, while docked, calls
            // UpdateEmbedState(true) to reapply the gap and orb position.
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += TimerOnTick;
            _timer.Start();

            // The native handle exists by Loaded; the tool-window extended style keeps the orb out
            // of the taskbar and the Alt+Tab list.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            int exStyle = User32.GetWindowLong(handle, (int)GetWindowLongFlags.GWL_EXSTYLE);
            User32.SetWindowLong(handle, (int)GetWindowLongFlags.GWL_EXSTYLE, exStyle | (int)WindowStylesEx.WS_EX_TOOLWINDOW);

            AsmDebug.Log("Float Orb Loaded.");
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            // HWND_TOPMOST with the Swp flags raises the orb into the topmost band without moving,
            // resizing or activating it.
            User32.SetWindowPos(new WindowInteropHelper(this).Handle, new IntPtr((int)SpecialWindowHandles.HWND_TOPMOST),
                0, 0, 0, 0, Swp);
            if (IsEmbed)
                UpdateEmbedState(true);
        }

        /// <summary>
        /// Static so the Settings and Exit items can be attached to any element's existing menu;
        /// the underscore in each header marks its access key.
        /// </summary>
        public static void InitializeMainContextMenu(FrameworkElement frameworkElement)
        {
            var menuItemLaunchSetting = new MenuItem {Header = "程序设置(_S)"};
            menuItemLaunchSetting.Click += (sender, args) =>
                {
                    // Settings is single-instance: a new SettingWindow opens only when none
                    // exists, otherwise the existing one is activated.
                    if (SettingWindow.Instance == null)
                        new SettingWindow().Show();
                    else
                        SettingWindow.Instance.Activate();
                };
            var menuItemExit = new MenuItem {Header = "退出(_Q)"};
            menuItemExit.Click += (sender, args) => App.CloseAllWindow();
            frameworkElement.ContextMenu.Items.AddMany(menuItemLaunchSetting, menuItemExit);
        }
        /// <summary>
        /// Backed by App.Settings so the docked state persists across runs. Setting false restores
        /// the taskbar immediately; setting true does nothing here, and the next timer tick applies
        /// the dock.
        /// </summary>
        public bool IsEmbed
        {
            get { return App.Settings.IsOrbEmbed; }
            set
            {
                App.Settings.IsOrbEmbed = value;
                if (!value)
                    UpdateEmbedState(false);
            }
        }


        /// <summary>
        /// Builds the area where a Ctrl-drag docks the orb: an orb-sized rect just past the start
        /// button, to its right for a horizontal taskbar and below it for a vertical one. Example:
        /// tray top 1040 and start button right edge 54 give a rect at (54, 1040) sized like the
        /// orb.
        /// </summary>
        public Rect GetEmbedInductionRect()
        {
            Rect ret = new Rect();
            IntPtr hTrayWnd = User32.FindWindow("Shell_TrayWnd", null);
            // Without the tray window an empty Rect is returned, which IsInEmbedRect never
            // matches.
            if (hTrayWnd == IntPtr.Zero)
                return ret;
            IntPtr hStartBtn = User32.FindWindowEx(hTrayWnd, IntPtr.Zero, "Start", null);

            RECT trayRect;
            User32.GetWindowRect(hTrayWnd, out trayRect);
            RECT startButtonRect = new RECT();
            // When no start button child is found the rect stays all zero, so the induction rect
            // starts at the tray's leading screen edge.
            if (hStartBtn != IntPtr.Zero)
                User32.GetWindowRect(hStartBtn, out startButtonRect);
            // On Windows 7 the start rect is the 54-pixel band at the tray's leading edge that
            // UpdateEmbedState docks beside.
            if (SystemFunc.GetOs() == SystemFunc.Os.Win7)
                startButtonRect = GetWin7StartButtonFakeRect(hTrayWnd);
            switch (TaskBar.Position)
            {
                case TaskBar.PositionEnum.Top:
                case TaskBar.PositionEnum.Botton:
                    ret.Location = new Point(startButtonRect.right, trayRect.top);
                    ret.Size = new System.Windows.Size(Width, Height);
                    break;
                case TaskBar.PositionEnum.Left:
                case TaskBar.PositionEnum.Right:
                    ret.Location = new Point(trayRect.left, startButtonRect.bottom);
                    ret.Size = new System.Windows.Size(Width, Height);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Start button area used on Windows 7: a 54-pixel band at the tray's leading edge,
        /// spanning the tray's height for a horizontal taskbar or its width for a vertical one.
        /// </summary>
        private static RECT GetWin7StartButtonFakeRect(IntPtr hTrayWnd)
        {
            RECT trayRect;
            User32.GetWindowRect(hTrayWnd, out trayRect);
            var fakeStartBtnRect = new RECT();
            switch (TaskBar.Position)
            {
                case TaskBar.PositionEnum.Top:
                case TaskBar.PositionEnum.Botton:
                    fakeStartBtnRect.left = trayRect.left;
                    fakeStartBtnRect.right = trayRect.left + 54;
                    fakeStartBtnRect.top = trayRect.top;
                    fakeStartBtnRect.bottom = trayRect.bottom;
                    break;
                case TaskBar.PositionEnum.Left:
                case TaskBar.PositionEnum.Right:
                    fakeStartBtnRect.left = trayRect.left;
                    fakeStartBtnRect.right = trayRect.right;
                    fakeStartBtnRect.top = trayRect.top;
                    fakeStartBtnRect.bottom = trayRect.top + 54;
                    break;
            }
            return fakeStartBtnRect;
        }

        /// <summary>
        /// Opens (true) or closes (false) a gap for the orb by moving the tray's ReBarWindow32
        /// child, and when docking centres the orb in that gap. Only the Win7, Win8 and Win8D1
        /// cases act; any other system leaves the taskbar unchanged.
        /// </summary>
        public void UpdateEmbedState(bool isEmbed)
        {
            IntPtr hTrayWnd = User32.FindWindow("Shell_TrayWnd", null);
            if (hTrayWnd == IntPtr.Zero)
                return;
            IntPtr hStartBtn = User32.FindWindowEx(hTrayWnd, IntPtr.Zero, "Start", null);
            IntPtr hTrayNotifyWnd = User32.FindWindowEx(hTrayWnd, IntPtr.Zero, "TrayNotifyWnd", null);
            IntPtr hReBarWindow32 = User32.FindWindowEx(hTrayWnd, IntPtr.Zero, "ReBarWindow32", null);
            // Any child window not found leaves its RECT at zero below, so it subtracts nothing
            // from the band's size.
            IntPtr hFloatSougouBar = User32.FindWindowEx(hReBarWindow32, IntPtr.Zero, "TF_FloatingLangBar_WndTitle",
                null);
            RECT trayRect;
            User32.GetWindowRect(hTrayWnd, out trayRect);
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            RECT startButtonRect = new RECT();
            if (hStartBtn != IntPtr.Zero)
                User32.GetWindowRect(hStartBtn, out startButtonRect);
            RECT trayNotifyRect = new RECT();
            if (hTrayNotifyWnd != IntPtr.Zero)
                User32.GetWindowRect(hTrayNotifyWnd, out trayNotifyRect);
            RECT floatSougouBarRect = new RECT();
            if (hFloatSougouBar != IntPtr.Zero)
                User32.GetWindowRect(hFloatSougouBar, out floatSougouBarRect);
            if (SystemFunc.GetOs() == SystemFunc.Os.Win7)
            {
                // On Windows 7 the start rect always comes from GetWin7StartButtonFakeRect,
                // whether or not a start button window was found.
                startButtonRect = GetWin7StartButtonFakeRect(hTrayWnd);
            }
            switch (SystemFunc.GetOs())
            {
                case SystemFunc.Os.Win7:
                case SystemFunc.Os.Win8:
                case SystemFunc.Os.Win8D1:
                    switch (TaskBar.Position)
                    {
                        case TaskBar.PositionEnum.Top:
                        case TaskBar.PositionEnum.Botton:
                            int totalWidth = bounds.Width;
                            if (isEmbed)
                            {
                                // MoveWindow takes coordinates relative to the parent for a child
                                // window, so the band starts after the start button plus the orb
                                // width. Example: screen 1920, start width 54, orb width 60,
                                // notify width 200 and no language bar give x 114 and width
                                // 1920-54-60-0-200 = 1606.
                                User32.MoveWindow(hReBarWindow32, startButtonRect.right - startButtonRect.left + (int)Width,
                                    0,
                                    totalWidth - (startButtonRect.right - startButtonRect.left) - (int)Width -
                                    (floatSougouBarRect.right - floatSougouBarRect.left) -
                                    (trayNotifyRect.right - trayNotifyRect.left), trayRect.bottom - trayRect.top, true);
                                // The orb's centre goes half its width past the start button and
                                // at the tray's vertical middle, filling the gap just opened; the
                                // pixel point is turned into device-independent units for Left and Top.
                                SetWindowPosFromCenterPoint(PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(new Point(startButtonRect.right + Width / 2,
                                    trayRect.top + (trayRect.bottom - trayRect.top) / 2)));
                            }
                            else
                                User32.MoveWindow(hReBarWindow32, startButtonRect.right - startButtonRect.left,
                                    0,
                                    totalWidth - (startButtonRect.right - startButtonRect.left) -
                                    (floatSougouBarRect.right - floatSougouBarRect.left) -
                                    (trayNotifyRect.right - trayNotifyRect.left), trayRect.bottom - trayRect.top, true);
                            break;
                        case TaskBar.PositionEnum.Left:
                        case TaskBar.PositionEnum.Right:
                            // Vertical taskbars mirror the horizontal case, using heights along
                            // the y axis and the full tray width.
                            int totalHeight = bounds.Height;
                            if (isEmbed)
                            {
                                User32.MoveWindow(hReBarWindow32, 0,
                                    startButtonRect.bottom - startButtonRect.top + (int)Height,
                                    trayRect.right - trayRect.left,
                                    totalHeight - (startButtonRect.bottom - startButtonRect.top) - (int)Height -
                                    (floatSougouBarRect.bottom - floatSougouBarRect.top) -
                                    (trayNotifyRect.bottom - trayNotifyRect.top), true);
                                // Centred across the tray's width and half the orb's height below
                                // the start button.
                                SetWindowPosFromCenterPoint(PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(new Point(
                                    trayRect.left + (trayRect.right - trayRect.left) / 2,
                                    startButtonRect.bottom + Height / 2)));
                            }
                            else
                                User32.MoveWindow(hReBarWindow32, 0,
                                    startButtonRect.bottom - startButtonRect.top,
                                    trayRect.right - trayRect.left,
                                    totalHeight - (startButtonRect.bottom - startButtonRect.top) -
                                    (floatSougouBarRect.bottom - floatSougouBarRect.top) -
                                    (trayNotifyRect.bottom - trayNotifyRect.top), true);
                            break;
                    }
                    break;
            }
        }

        private void SetWindowPosFromCenterPoint(Point point)
        {
            // Turns a desired centre into Left and Top using half the declared size; setting them
            // raises LocationChanged.
            this.Left = point.X - Width / 2;
            this.Top = point.Y - Height / 2;
        }
    }
}
