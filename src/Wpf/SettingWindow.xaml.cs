/*
 * Builds the settings window, which binds to the shared App.Settings object and keeps it in step
 * with the user's choices. The constructor runs a fixed series of initializers. They cover the
 * Windows Run registry entry, the skin list, the event handlers, the button mode and thanks list,
 * and the language list. The update display is filled in at once if the updater's check is already
 * done; otherwise it waits for the updater's download to complete. The static Instance points at
 * the open window until it closes. On close, settings are saved and the start menu window is
 * activated.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Media.Animation;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using AnimeStartMenu.Classes;
using AnimeStartMenu.Debug;
using Microsoft.Win32;
using AnimeStartMenu.Controls;
using Settings = AnimeStartMenu.Classes.Settings;
using ComboBoxItem = AnimeStartMenu.Classes.Language.ComboBoxItem;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace AnimeStartMenu.Wpf
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow 
    {
        /// <summary>
        /// Set by the constructor and cleared to null in the Closed handler, so callers can tell
        /// whether a settings window is open.
        /// </summary>
        public static SettingWindow Instance { get; set; }
        /// <summary>
        /// Source for SkinSelectionListBox, so a list box index is also an index into this list.
        /// </summary>
        public List<Skin> SkinList { get; set; }

        public SettingWindow()
        {
            this.InitializeComponent();
            Instance = this;

            // Controls bound in XAML read and write the shared settings object directly.
            DataContext = App.Settings;          

            InitializeRunAtStartUpCheckBox();
            InitializeSkinList();
            InitializeEvent();
            InitializeVisual();
            InitializeLanguage();

            // If the updater's check has already finished, the result is shown now. Otherwise the
            // same method is queued to run when the updater's client finishes its download.
            if (App.AsmUpdater.IsCheckOk)
            {
                InitializeUpdateDisplay();
            }
            else
            {
                OpenReadCompletedEventHandler onUpdateChecked = delegate(object sender, OpenReadCompletedEventArgs args)
                                                                {
                                                                    InitializeUpdateDisplay();
                                                                };
                App.AsmUpdater.Client.OpenReadCompleted += onUpdateChecked;
                // Detaching on close stops the updater from calling into a closed window and from
                // keeping it referenced.
                Closed += delegate { App.AsmUpdater.Client.OpenReadCompleted -= onUpdateChecked; };
            }
        }

        /// <summary>
        /// Fills the language box with "(Auto)" at index 0, then one entry per .xaml resource
        /// dictionary in Assets\Language, using its LangOrgName and restart message.
        /// </summary>
        private void InitializeLanguage()
        {
            LanguageComboBox.Items.Add(new ComboBoxItem {Name = "(Auto)"});
            LanguageComboBox.SelectedIndex = 0;

            // The extension test is lower-cased, so "EN.XAML" is accepted as well as "en.xaml".
            foreach (var file in new DirectoryInfo(Path.Combine(Paths.ThisAppDir, "Assets\\Language")).GetFiles().Where(file => Path.GetExtension(file.FullName).ToLower() == ".xaml"))
            {
                ResourceDictionary resourceDictionary;
                using (var fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                {
                    resourceDictionary = XamlReader.Load(fileStream) as ResourceDictionary;
                }
            
                var name = Path.GetFileNameWithoutExtension(file.FullName);
               
                if(resourceDictionary!= null)
                {
                    LanguageComboBox.Items.Add(new ComboBoxItem
                    {
                        Name = (string)resourceDictionary["LangOrgName"],
                        FileName = name,
                        Message = (string)resourceDictionary["LangSettingLanguangeRestartMessage"]
                    });
                }
                // When the saved language equals this file's base name, the last item in the box
                // becomes selected; otherwise "(Auto)" stays selected.
                if (App.Settings.Language == name) LanguageComboBox.SelectedIndex = LanguageComboBox.Items.Count - 1;
            }

            // Attached only after the box is filled, so the selections made while loading do not
            // rewrite App.Settings.Language or show the restart message.
            LanguageComboBox.SelectionChanged += delegate(object sender, SelectionChangedEventArgs args)
                                          {
                                              LanguageNeedRestartTextBlock.Text = ((ComboBoxItem) LanguageComboBox.SelectedItem).Message;
                                              App.Settings.Language = ((ComboBoxItem) LanguageComboBox.SelectedItem).FileName;
                                          };
        }

        /// <summary>
        /// Mirrors the current user's Run registry key. A value named after the app means it starts
        /// with Windows. The key is opened writable so the handlers can change it later.
        /// </summary>
        private void InitializeRunAtStartUpCheckBox()
        {
            var runKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run",true);
            // With no Run key, the checkbox keeps its XAML state and gets no handlers, so toggling
            // it changes nothing.
            if (runKey == null) return;
            // IsChecked is set before the handlers are attached, so loading the state does not
            // write to the registry.
            RunAtStartUpCheckBox.IsChecked = runKey.GetValue(StaticResources.AppEnglishNameWithoutSpace) != null;
            RunAtStartUpCheckBox.Checked += delegate(object sender, RoutedEventArgs args)
                                            {
                                                runKey.SetValue(StaticResources.AppEnglishNameWithoutSpace,
                                                                Paths.ThisAppExeFile);
                                            };
            RunAtStartUpCheckBox.Unchecked += delegate(object sender, RoutedEventArgs args)
                                              {
                                                  // The false argument means no exception is thrown if
                                                  // the value is already gone.
                                                  runKey.DeleteValue(StaticResources.AppEnglishNameWithoutSpace, false);
                                              };
        }
        private void InitializeVisual()
        {
            VersionText.Text = string.Format("版本{0}",
                                             App.GetCurrentVersion().ToString(3));
            // Any mode other than Taskbar is shown as the float orb option.
            if (App.Settings.ButtonMode == Settings.ButtonModeEnum.Taskbar) TaskbarModeRadioButton.IsChecked = true;
            else FloatOrbModeRadioButton.IsChecked = true;

            CheckThankList();
        }

        private void InitializeEvent()
        {
            // Clears Instance, saves settings and brings the start menu window forward whenever
            // this window closes.
            Closed += delegate
                          {
                              Instance = null;
                              App.Settings.Save();
                              StartMenuWindow.Instance.Activate();
                          };

            SkinApplyButton.Click += delegate
                                                      {
                                                          // A negative index means nothing is selected, so
                                                          // there is nothing to apply.
                                                          if (SkinSelectionListBox.SelectedIndex < 0) return;
                                                          // The list box index maps straight into SkinList
                                                          // because SkinList is its ItemsSource.
                                                          App.Settings.CurrentSkin = SkinList[SkinSelectionListBox.SelectedIndex];
                                                          UpdateApply();
                                                      };
            ReadSkinButton.Click += delegate
                                                      {
                                                          var ofd = new OpenFileDialog {Multiselect = false, Filter = "Skin File(*.asmskn)|*.asmskn"};
                                                          ofd.ShowDialog();
                                                          // A cancelled dialog leaves FileName empty, so
                                                          // nothing is imported.
                                                          if (string.IsNullOrEmpty(ofd.FileName)) return;
                                                          Skin.ReadFromZip(ofd.FileName);
                                                          // Rebuilds the list from the skin directory so the
                                                          // import's result is shown, and marks the applied
                                                          // skin again.
                                                          InitializeSkinList();
                                                      };
            FloatOrbModeRadioButton.Checked += delegate
                                                          {
                                                              App.Settings.ButtonMode =
                                                          Settings.ButtonModeEnum.FloatOrb;
                                                          };
            TaskbarModeRadioButton.Checked +=
                                                delegate
                                                    {
                                                        App.Settings.ButtonMode =
                                                    Settings.ButtonModeEnum.Taskbar;
                                                    };
            // Opens Explorer at the selected skin's folder; does nothing if no skin is selected.
            ModifySkinButton.Click += delegate { if (SkinSelectionListBox.SelectedIndex >= 0) Process.Start("explorer", SkinList[SkinSelectionListBox.SelectedIndex].SkinDir); };
        }

        /// <summary>
        /// Compares the updater's version with the running version. For example, current 1.2.0 and
        /// remote 1.3.0 makes the update button visible, starts its storyboard and sets the tab
        /// icon tooltip.
        /// </summary>
        private void InitializeUpdateDisplay()
        {
            var updater = App.AsmUpdater;
            if (updater.NetVersion > App.GetCurrentVersion())
            {
                UpdateButtonText.Text = string.Format("升级到{0}版", updater.NetVersion);
                UpdateButton.Visibility = Visibility.Visible;
                ((Storyboard)Resources["UpdateStoryboard"]).Begin();
                AboutTabHeaderIconControl.ToolTip = "有新版本";
            }

            // The release date is appended in every case, so when no newer version exists it
            // follows whatever text the button already had.
            UpdateButtonText.Text += string.Format("\r\n发布日期：{0}", updater.ReleaseDate);


            // Only an absolute http or https address is given to the button's link action; any
            // other value leaves the action's path as it was.
            if (IsWebLink(updater.UpdateUrl))
                UpdateButtonUriAction.Path = updater.UpdateUrl;
            UpdateButton.ToolTip = updater.ReleaseNotes;
        }

        private static bool IsWebLink(string value)
        {
            Uri uri;
            return Uri.TryCreate(value, UriKind.Absolute, out uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Reuses the same list instance. "Default" always comes first, followed by each folder in
        /// the user skin directory. A folder named "default" in any case is skipped, so folders
        /// "Default" and "Blue" give [Default, Blue].
        /// </summary>
        private void InitializeSkinList()
        {
            if (SkinList == null)
                SkinList = new List<Skin>();
            else SkinList.Clear();
            SkinList.Add(new Skin("Default"));
            new DirectoryInfo(Paths.UserSkinDir).GetDirectories().Where(info => info.Name.ToLower() != "default")
                .ToList().ForEach(info => SkinList.Add(new Skin(info.Name)));

            // Assigned again after every rebuild so the list box shows the new contents.
            SkinSelectionListBox.ItemsSource = SkinList;
            UpdateApply();
        }

        /// <summary>
        /// Clears IsApply on every skin, then marks and selects the skin equal to
        /// App.Settings.CurrentSkin. If none matches, nothing is marked and the selection is not
        /// changed.
        /// </summary>
        private void UpdateApply()
        {
            foreach (var skinListItem in SkinList)
            {
                skinListItem.IsApply = false;
                if (!skinListItem.Equals(App.Settings.CurrentSkin)) continue;
                SkinSelectionListBox.SelectedIndex = SkinList.IndexOf(skinListItem);

                skinListItem.IsApply = true;
                // Refresh makes the list box re-read its items so the changed IsApply flag is
                // shown.
                SkinSelectionListBox.Items.Refresh();
            }
        }

        /// <summary>
        /// Downloads the thanks list asynchronously. The Thanks tab is shown only if the root List
        /// element has children, and one ThankPeopleControl is added per child.
        /// </summary>
        private void CheckThankList()
        {
            using (var client = new WebClient())
            {
                client.OpenReadCompleted += delegate(object sender, OpenReadCompletedEventArgs args)
                                            {
                                                // A failed download is logged and leaves the Thanks
                                                // tab as it is.
                                                if (args.Error != null)
                                                {
                                                    AsmDebug.Log(args.Error);
                                                    return;
                                                }
                                                try
                                                {
                                                    var xml = new XmlDocument();
                                                    // A null resolver stops the document from loading
                                                    // external DTDs or entities while it is parsed.
                                                    xml.XmlResolver = null;
                                                    using (var stream = args.Result)
                                                        xml.Load(stream);
                                                    var listNode = xml.SelectSingleNode("List");
                                                    // Without a top-level List element nothing is shown.
                                                    if (listNode == null) return;
                                                    if (listNode.ChildNodes.Count > 0) ThanksTabItem.Visibility = Visibility.Visible;

                                                    foreach (XmlNode node in listNode.ChildNodes)
                                                    {
                                                        var thankPeopleControl = new ThankPeopleControl();
                                                        foreach (XmlNode xmlNode in node.ChildNodes)
                                                        {
                                                            switch (xmlNode.Name)
                                                            {
                                                                // The name is also the base text of the tooltip. A
                                                                // Note read afterwards gives a tooltip of name,
                                                                // full-width colon, note; a Note read before Name is
                                                                // overwritten.
                                                                case "Name":
                                                                    thankPeopleControl.NameText.Text = xmlNode.InnerText;
                                                                    thankPeopleControl.ItemButton.ToolTip = xmlNode.InnerText;
                                                                    break;
                                                                case "Head":
                                                                    // RelativeOrAbsolute lets the image source be either
                                                                    // a full URL or a relative path.
                                                                    thankPeopleControl.HeadImage.Source =
                                                                        new BitmapImage(new Uri(xmlNode.InnerText,
                                                                                                UriKind.RelativeOrAbsolute));
                                                                    break;
                                                                case "Link":
                                                                    // As with the update link, only an http or https
                                                                    // address is given to the launch action.
                                                                    if (IsWebLink(xmlNode.InnerText))
                                                                        thankPeopleControl.LaunchUriAction.Path = xmlNode.InnerText;
                                                                    break;
                                                                case "Note":
                                                                    thankPeopleControl.ItemButton.ToolTip += "：" + xmlNode.InnerText;
                                                                    break;
                                                            }
                                                        }
                                                        ThankListWrapPanel.Children.Add(thankPeopleControl);
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    // Any error while parsing or building controls is
                                                    // logged. Entries added before the error stay in the
                                                    // panel.
                                                    AsmDebug.Log(e);
                                                }
                                            };
                client.OpenReadAsync(new Uri("http://thanks.example/thanklist.xml",
                                             UriKind.RelativeOrAbsolute));
            }
        }
    }
}
