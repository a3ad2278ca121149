/*
 * Builds the control from its XAML markup and adds no behaviour of its own.
 */
namespace AnimeStartMenu.Controls
{
    /// <summary>
    /// ThankPeopleControl.xaml 的交互逻辑
    /// </summary>
    public partial class ThankPeopleControl
    {
        public ThankPeopleControl()
        {
            InitializeComponent();
        }
    }
}
