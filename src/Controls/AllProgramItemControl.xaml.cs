/*
 * Shows one entry of a program list: a file that launches when clicked, or a folder that expands
 * in place to show its contents. UpdateChildren builds entries from one or more directories and
 * merges entries with the same name, so a folder found in several places becomes a single item
 * that holds every path. Opening a folder fills its child panel and collapses its open siblings;
 * closing empties the panel, so each reopen reads the disk again.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Controls
{
    /// <summary>
    ///     AllProgramItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class AllProgramItemControl : UserControl
    {
        private List<string> _targetPaths;

        public UIElementCollection Children
        {
            get { return ChildrenItemsStackPanel.Children; }
        }

        public string ItemName { get; set; }
        public List<string> TargetPaths
        {
            // Created on first read, so callers can Add without checking for null.
            get { return _targetPaths ?? (_targetPaths = new List<string>()); }
            set { _targetPaths = value; }
        }
        public bool IsDirectory { get; set; }
        public bool IsOpenSub { get; set; }

        public AllProgramItemControl()
        {
            InitializeComponent();
            IsOpenSub                               = false;
            OpenChildrenBackgroundBorder.Visibility = Visibility.Collapsed;

            //右键菜单
            var fileOpenLocation = new MenuItem {Header = "打开文件位置"};
            // Opens Explorer with the first target selected; a merged item reveals only that first
            // path.
            fileOpenLocation.Click += (sender, args) => Process.Start("explorer.exe", "/select,\"" + TargetPaths[0] + "\"");
            ItemButton.ContextMenu.Items.Add(fileOpenLocation);

            //事件
            ItemButton.Click += (sender, args) =>
            {
                // The order of these tests matters: an open folder closes, a closed folder opens,
                // and only non-folder items reach the launch branch.
                if (IsDirectory && !IsOpenSub)
                {
                    OpenSubItems();
                }
                else if (IsOpenSub)
                {
                    CloseSubItems();
                }
                else
                {
                    try
                    {
                        // Failures such as a missing target are shown in a message box instead of
                        // being thrown.
                        Process.Start(TargetPaths[0]);
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
            };
        }
        private void OpenSubItems()
        {
            OpenChildrenBackgroundBorder.Visibility = Visibility.Visible;
            UpdateChildren(Children, TargetPaths);
            IsOpenSub = true;
            var parent = Parent as Panel;
            if (parent == null) return;
            // Closes only sibling AllProgramItemControls in the same parent panel, so one folder
            // per level stays expanded.
            parent.Children.OfType<AllProgramItemControl>().Where(ctrl => !ctrl.Equals(this)).ToList().ForEach(ctrl => ctrl.CloseSubItems());
        }
        private void CloseSubItems()
        {
            OpenChildrenBackgroundBorder.Visibility = Visibility.Collapsed;
            // The child controls are discarded; the next open rebuilds them through
            // UpdateChildren.
            Children.Clear();
            IsOpenSub = false;
        }

        public static void UpdateChildren(UIElementCollection children, List<string> paths)
        {
            // Files come first and directories after, and each group is sorted by name across all
            // paths together. Hidden and system files are skipped, but directories are not
            // filtered. A path that doesn't exist makes GetFiles throw to the caller.
            paths.SelectMany(path => new DirectoryInfo(path).GetFiles()).Where(info => (info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0).OrderBy(info => info.Name).ToList().ForEach(info =>
            {
                // Names are matched without regard to case and include the extension: app.lnk
                // found in two directories becomes one item with two paths, while app.lnk and
                // app.url stay separate.
                if (children.OfType<AllProgramItemControl>().All(ctrl => !string.Equals(ctrl.ItemName, info.Name, System.StringComparison.CurrentCultureIgnoreCase)))
                    children.Add(new AllProgramItemControl
                    {
                        ItemName          = info.Name,
                        ItemDisplayNameText = {Text = Path.GetFileNameWithoutExtension(info.FullName)},
                        TargetPaths       = new List<string> {info.FullName},
                        IsDirectory       = false,
                        ItemIconImage     = {Source = info.FullName.ToBitmapSource(16)}
                    });
                else
                {
                    // Launching and Explorer use only the first path, so further paths on a file
                    // item are kept but never opened.
                    children.OfType<AllProgramItemControl>().Where(ctrl => string.Equals(ctrl.ItemName, info.Name, System.StringComparison.CurrentCultureIgnoreCase)).ToList().ForEach(ctrl => ctrl.TargetPaths.Add(info.FullName));
                }
            });
            paths.SelectMany(path => new DirectoryInfo(path).GetDirectories()).OrderBy(info => info.Name).ToList().ForEach(info =>
            {
                // This check also sees the file items added above, so a directory that shares a
                // file's name is added to that file item's paths instead of getting its own entry.
                if (children.OfType<AllProgramItemControl>().All(ctrl => !string.Equals(ctrl.ItemName, info.Name, System.StringComparison.CurrentCultureIgnoreCase)))
                    children.Add(new AllProgramItemControl
                    {
                        ItemName          = info.Name,
                        ItemDisplayNameText = {Text = info.Name},
                        TargetPaths       = new List<string> {info.FullName},
                        IsDirectory       = true,
                        ItemIconImage     = {Source = info.FullName.ToBitmapSource(16)}
                    });
                else
                {
                    AsmDebug.Log(info.Name + " 重复");
                    children.OfType<AllProgramItemControl>().Where(ctrl => string.Equals(ctrl.ItemName, info.Name, System.StringComparison.CurrentCultureIgnoreCase)).ToList().ForEach(ctrl => ctrl.TargetPaths.Add(info.FullName));
                }
            });
        }
    }
}
