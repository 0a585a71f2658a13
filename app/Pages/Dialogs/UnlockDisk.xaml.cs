using System.Windows;
using System.Windows.Controls;
using IAStorViewModel.DialogViewModels;

namespace IAStorUI.Pages.Dialogs
{
    public partial class UnlockDisk : Window
    {
        public UnlockDisk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox can't be bound, so the typed password is handed on here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((UnlockDiskDialogViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
