/*
 * A scrollable wrap panel of quick-launch icons that users fill by dropping files or by choosing
 * system icons from its context menu. Icons are restored from a serialized settings file when the
 * viewer is constructed and are written back only when SaveChildren is called. If nothing is
 * restored, the default system icons are shown instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Controls
{
    public class QuickIconScrollViewer : ScrollViewer
    {
        public WrapPanel QuickIconWrapPanel = new WrapPanel();

        public QuickIconScrollViewer()
        {
            Drop += OnDrop;

            QuickIconWrapPanel.Margin = new Thickness(0, 5, 0, 5);
            Content = QuickIconWrapPanel;
            try
            {
                // A failed load is logged, and the viewer still appears, empty or partly filled.
                LoadChildren();
            }
            catch (Exception e)
            {
                AsmDebug.Log(e);
            }
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var addSystemIcon = new MenuItem {Header = "添加系统图标"};
            var clearIcons = new MenuItem {Header = "清空所有图标"};
            clearIcons.Click += (sd, args) =>
            {
                var result = MessageBox.Show("Do you want to clear?", "Message", MessageBoxButton.YesNo);
                // Clearing affects only the panel; the settings file changes only on the next
                // SaveChildren.
                if (result == MessageBoxResult.Yes)
                    QuickIconWrapPanel.Children.Clear();
            };

            // Each iteration captures its own ico, so every menu item adds its own icon.
            foreach (var ico in SystemIcon.DefaultIcons.Values)
            {
                var item    = new MenuItem {Header = ico.DisplayName};
                item.Click += (sd, args) => QuickIconWrapPanel.Children.Add(new QuickIconControl(ico));
                addSystemIcon.Items.Add(item);
            }
            ContextMenu.Items.Add(addSystemIcon);
            ContextMenu.Items.Add(clearIcons);
            // Removing the handler stops the menu items from being duplicated if Loaded fires
            // again.
            Loaded -= OnLoaded;
        }

        private void OnDrop(object sender, DragEventArgs dragEventArgs)
        {
            AsmDebug.Log(Name + " OnDrop");
            // A drop that isn't a file list gives null and is ignored. Each dropped path becomes
            // one icon, and duplicates are not checked.
            var paths = dragEventArgs.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths == null || !paths.Any()) return;
            paths.ToList().ForEach(path =>
            {
                QuickIconWrapPanel.Children.Add(new QuickIconControl(path));
                AsmDebug.Log(path);
            });
        }
        public void SaveChildren()
        {
            AsmDebug.Log("Saving QuickIconScrollViewer Children...");
            // Only QuickIconControl children are saved, as their Qip objects, in panel order.
            var items = QuickIconWrapPanel.Children.OfType<QuickIconControl>().Select(ctrl => ctrl.Qip).ToList();
            Serialize.ObjectSerializable(items, Paths.ThisAppQuickIconSettingFile);
            AsmDebug.Log("QuickIconScrollViewer Children Saved.");
        }

        public void LoadChildren()
        {
            var items = new List<QuickIconProperties>();
            if (File.Exists(Paths.ThisAppQuickIconSettingFile))
            {
                // A file that deserializes to anything other than a List<QuickIconProperties> is
                // treated as an empty list.
                var result = Serialize.ObjectUnSerializable(Paths.ThisAppQuickIconSettingFile) as List<QuickIconProperties>;
                if (result != null)
                    items = result;
            }
            items.ForEach(qp => QuickIconWrapPanel.Children.Add(new QuickIconControl(qp)));
            // This is also true when a saved list was empty, so clearing all icons and saving
            // brings the defaults back on the next load.
            if (QuickIconWrapPanel.Children.Count == 0)
            {
                foreach (var ico in SystemIcon.DefaultIcons.Values)
                {
                    QuickIconWrapPanel.Children.Add(new QuickIconControl(ico));
                }
            }
        }
    }
}
