/*
 * User control whose code-behind only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IAStorUI.Pages
{
    public partial class DeviceView : UserControl
    {
        public DeviceView()
        {
            InitializeComponent();
        }
    }
}
