/*
 * User control whose code-behind does nothing but load its XAML-defined content.
 */
using System.Windows.Controls;

namespace IAStorUI.Pages
{
    public partial class PreferencesVerifyRepairPage : UserControl
    {
        public PreferencesVerifyRepairPage()
        {
            InitializeComponent();
        }
    }
}
