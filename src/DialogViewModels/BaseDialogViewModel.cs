using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation;

namespace IAStorViewModel.DialogViewModels
{
    /// <summary>
    /// This is the base class that will be used for the viewmodels used in the dialogs.
    /// This will allow for the ability to standardize parts of the dialogs.
    /// </summary>
    public class BaseDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Indicates that the dialog should always stay on top of other windows.
        /// </summary>
        public bool AlwaysOnTop
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the window that the dialog should be placed upon.
        /// </summary>
        public Window Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// to stop the help button from showing inn dialogs
        /// </summary>
        protected BaseDialogViewModel()
        {
            // Derived dialogs that want a help link must turn it back on after this base
            // constructor runs, as the create wizard does.
            HelpLinkActive = false;
            // Owner is null when there is no current WPF application, so the dialog then opens
            // without an owner window.
            Owner = Application.Current?.MainWindow;
        }
    }
}
