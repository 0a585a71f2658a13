using System.Windows.Controls;
using System.Windows.Input;
using IAStorViewModel.Pinning;

namespace IAStorUI.Pages
{
    public partial class AcceleratePage : UserControl
    {
        public AcceleratePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double click on a pinned folder opens it (OptanePinningFileViewModel.EnterFolder).
        /// </summary>
        private void OnEnterFolder(object sender, MouseButtonEventArgs e)
        {
            var list = (ListBox)sender;
            ((OptanePinningFileViewModel)list.DataContext).EnterFolder(list.SelectedItem as PinItemViewModel);
        }
    }
}
