using System;
using System.Windows;
using IAStorViewModel;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    public partial class CreateWizard : Window
    {
        public CreateWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wizard's data is made when it is shown and released when it closes.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((BaseViewModel)DataContext).InitializeViewModel();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            ((BaseViewModel)DataContext).DisposeViewModel();
        }
    }
}
