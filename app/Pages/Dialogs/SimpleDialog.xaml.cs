/*
 * Code-behind of a dialog window: whenever its data context becomes a SimpleDialogViewModel, only
 * the buttons of that view model's button set stay visible.
 */
using System.Windows;
using IAStorViewModel.DialogViewModels;

namespace IAStorUI.Pages.Dialogs
{
    public partial class SimpleDialog : Window
    {
        public SimpleDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the buttons of the view model's button set.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other data context, or null, leaves the buttons as they were.
            if (DataContext is SimpleDialogViewModel dialog)
            {
                SimpleDialogButton buttons = dialog.Buttons;
                // YesNoCancel, for example, shows Yes, No and Cancel, and collapses Ok and Close.
                bool yesNo = buttons == SimpleDialogButton.YesNo || buttons == SimpleDialogButton.YesNoCancel;
                YesButton.Visibility = NoButton.Visibility = yesNo ? Visibility.Visible : Visibility.Collapsed;
                OkButton.Visibility = buttons == SimpleDialogButton.Ok || buttons == SimpleDialogButton.OkCancel ? Visibility.Visible : Visibility.Collapsed;
                CancelButton.Visibility = buttons == SimpleDialogButton.OkCancel || buttons == SimpleDialogButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
                // Close shows only for the Close set, never beside another button.
                CloseButton.Visibility = buttons == SimpleDialogButton.Close ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
