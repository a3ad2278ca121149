/*
 * Builds the control from its XAML markup and adds no behaviour of its own.
 */
namespace AnimeStartMenu.Controls
{
    /// <summary>
    /// SettingsTabHeaderIconControl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsTabHeaderIconControl
    {
        public SettingsTabHeaderIconControl()
        {
            InitializeComponent();
        }
    }
}
