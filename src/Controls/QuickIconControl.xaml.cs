/*
 * Shows one quick-launch icon as a button that starts a file, folder or shortcut target, and lets
 * the user reorder icons by dragging them within their parent panel. Each public constructor first
 * runs the private one, which binds App.Settings, builds the context menu and wires events, then
 * fills Qip and calls Display, so Qip must be set before Display runs. A left press records the
 * cursor, and a later move with the button held starts a drag that carries the control itself. The
 * control it is dropped on moves it in front of itself. Clicking launches Qip.TargetPath with its
 * arguments and working directory.
 */
namespace AnimeStartMenu.Controls
{
    using AnimeStartMenu.Debug;
    using Classes;
    using IWshRuntimeLibrary;
    using Microsoft.WindowsAPICodePack.Shell;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.IO;
    using File = System.IO.File;
    using Path = System.IO.Path;

    public partial class QuickIconControl : UserControl
    {
        /// <summary>
        /// Position recorded on left-button press; OnPreviewMouseMove compares against it so a
        /// press without movement starts no drag.
        /// </summary>
        private Point _cursorPoint;

        /// <summary>
        /// Backing field for Qip, which Display reads, so it must be assigned before Display is
        /// called.
        /// </summary>
        private QuickIconProperties _qip;

        /// <summary>
        /// Private so every control goes through a public constructor that also supplies Qip before
        /// Display.
        /// </summary>
        private QuickIconControl()
        {
            InitializeComponent();
            DataContext = App.Settings;
            InitializeContextMenu();
            InitializeEvent();
        }

        public QuickIconControl(string path) : this()
        {
            Qip = new QuickIconProperties();
            // Only an existing file ending in .lnk, compared case-insensitively through ToLower,
            // is read as a shortcut; any other path is used as the target directly.
            if (File.Exists(path) && new FileInfo(path).Extension.ToLower() == ".lnk")
            {
                IWshShortcut shortcut = (IWshShortcut)new WshShell().CreateShortcut(path);
                // File.Exists is false for folders and missing files, so a shortcut to a folder
                // keeps the .lnk path itself as its target.
                this.Qip.TargetPath = File.Exists(shortcut.TargetPath) ? shortcut.TargetPath : path;
                this.Qip.CustomIconPath = shortcut.IconLocation;
                this.Qip.Arguments = shortcut.Arguments;
                this.Qip.Description = shortcut.Description;
                this.Qip.WorkingDirectory = shortcut.WorkingDirectory;
                this.Qip.DisplayName = Path.GetFileNameWithoutExtension(path);
            }
            else
            {
                this.Qip.TargetPath = path;
                // Existing files lose their extension, so notepad.exe shows notepad; otherwise the
                // last path segment is used, so C:\Games shows Games.
                this.Qip.DisplayName = File.Exists(path) ? Path.GetFileNameWithoutExtension(path) : new DirectoryInfo(path).Name;
            }
            // CustomIconIndex is still -1 here, so Display takes the shell thumbnail branch.
            Display();


        }

        public QuickIconControl(QuickIconProperties p) : this()
        {
            Qip = p;
            Display();
        }

        public QuickIconProperties Qip
        {
            get => _qip;
            set => _qip = value;
        }

        private void InitializeEvent()
        {
            this.MainButton.Click += MainButtonClick;
            this.Drop += OnDrop;
            this.DragOver += OnDragOver;
            this.DragEnter += OnDragEnter;
            this.DragLeave += OnDragLeave;
            this.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            this.PreviewMouseMove += OnPreviewMouseMove;
        }

        private void InitializeContextMenu()
        {
            MenuItem RemoveMenuItem = new MenuItem() {Header = "移除(_D)"};
            RemoveMenuItem.Click += (sender, args) => ((Panel) this.Parent).Children.Remove(this);

            MenuItem OpenLocationMenuItem = new MenuItem() {Header = "打开文件位置(_O)"};
            // The /select, switch opens Explorer on the containing folder with the target
            // highlighted; the quotes keep paths with spaces intact.
            OpenLocationMenuItem.Click += (sender, args) => Process.Start("explorer.exe", "/select,\"" + this.Qip.TargetPath + "\"");

            this.MainButton.ContextMenu.Items.AddMany(RemoveMenuItem, OpenLocationMenuItem);
        }

        /// <summary>
        /// iconSize sets the square thumbnail requested from the shell; the resource-index branch
        /// ignores it and uses the fixed sizes in ExtractIconFromDll.
        /// </summary>
        public void Display(double iconSize = 48)
        {
            // A non-negative index means the icon comes from a resource file, as in the
            // DefaultIcons entries; -1 is the default.
            if (Qip.CustomIconIndex > -1)
            {
                IconImage.Source = SystemIcon.ExtractIconFromDll(Qip.CustomIconPath, Qip.CustomIconIndex);
            }
            else
            {
                // Falls back to the target when no custom icon file exists, which covers plain
                // paths and shortcuts without their own icon file.
                var iconFile = File.Exists(Qip.CustomIconPath) ? Qip.CustomIconPath : Qip.TargetPath;
                using (ShellObject so = ShellObject.FromParsingName(iconFile))
                {
                    IconImage.Source = so.Thumbnail.GetBitmapSource(new System.Windows.Size(iconSize, iconSize));
                }
                AsmDebug.Log("display: " + iconFile);
            }
            FileNameText.Text = Qip.DisplayName;

            // An empty description leaves any existing tooltip untouched.
            if (!string.IsNullOrEmpty(this.Qip.Description))
                MainButton.ToolTip = Qip.Description;
        }

        private void OnDragLeave(object sender, DragEventArgs dragEventArgs)
        {
            AsmDebug.Log(this.Qip.DisplayName + " OnDragLeave");
            InsertHelperRectangle.Visibility = Visibility.Hidden;
        }

        private void OnDragEnter(object sender, DragEventArgs dragEventArgs)
        {
            AsmDebug.Log(this.Qip.DisplayName + " OnDragEnter");
            // Move matches the only effect DoDragDrop allows in OnPreviewMouseMove.
            dragEventArgs.Effects = DragDropEffects.Move;
            // The helper rectangle marks this control as the insertion point while a drag hovers
            // over it.
            InsertHelperRectangle.Visibility = Visibility.Visible;
        }

        private void OnDragOver(object sender, DragEventArgs dragEventArgs)
        {
        }

        private void OnDrop(object sender, DragEventArgs dragEventArgs)
        {
            AsmDebug.Log(this.Qip.DisplayName + " OnDrop");
            InsertHelperRectangle.Visibility = Visibility.Hidden;

            IDataObject dataObject = dragEventArgs.Data;
            QuickIconControl source = dataObject.GetData(typeof(QuickIconControl)) as QuickIconControl;

            // Drops of other data, or of the dragged control onto itself, change nothing.
            if (source == null || source.Equals(this))
                return;

            Panel parent = source.Parent as Panel;
            if (parent == null)
                return;

            // Removing first means IndexOf is read after removal, so the source lands just before
            // this control: with A, B, C, dropping C on A gives C, A, B and dropping A on C gives
            // B, A, C.
            parent.Children.Remove(source);
            parent.Children.Insert(parent.Children.IndexOf(this), source);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                return;

            // Any change from the press position, even one pixel, counts as a drag.
            if (_cursorPoint == Mouse.GetPosition(this))
                return;

            DataObject data = new DataObject(this);
            // DoDragDrop blocks until the drop ends, so the log below runs after the target's
            // OnDrop.
            DragDrop.DoDragDrop(this, data, DragDropEffects.Move);

            AsmDebug.Log(this.Qip.DisplayName + " DoDragDrop Over");

            mouseEventArgs.Handled = false;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            AsmDebug.Log(this.Qip.DisplayName + " OnPreviewMouseLeftButtonDown");
            _cursorPoint = Mouse.GetPosition(this);
        }

        private void MainButtonClick(object sender, RoutedEventArgs e)
        {
            // A null, empty or whitespace target does nothing.
            if (string.IsNullOrWhiteSpace(Qip.TargetPath))
                return;

            try
            {
                // Arguments and WorkingDirectory come from the shortcut when one was read and stay
                // unset for plain paths.
                Process.Start(new ProcessStartInfo(Qip.TargetPath, Qip.Arguments) {WorkingDirectory = Qip.WorkingDirectory});
            }
            // If the process can not be started 
            catch (Exception)
            {
                // The message names the target path; the exception itself is discarded.
                MessageBox.Show(Qip.TargetPath + "启动失败");
            }
        }
    }

}
