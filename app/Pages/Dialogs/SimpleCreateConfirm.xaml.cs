/*
 * Window whose code-behind does nothing but load its XAML content.
 */
using System.Windows;

namespace IAStorUI.Pages.Dialogs
{
    public partial class SimpleCreateConfirm : Window
    {
        public SimpleCreateConfirm()
        {
            InitializeComponent();
        }
    }
}
