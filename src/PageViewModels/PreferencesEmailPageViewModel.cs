namespace IAStorViewModel.PageViewModels
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using IAStorViewModel.DialogViewModels;
    using IAStorViewModel.Services;
    using StorageCommon;

    /// <summary>
    /// The email notification preferences page.
    /// </summary>
    public class PreferencesEmailPageViewModel : BasePageViewModel
    {
        #region Fields

        private EmailNotificationView mEmailView;

        private RelayCommand mEmailButtonsClickCommand;

        private RelayCommand mTestEmailClick;

        #endregion // Fields

        #region Constructors

        public PreferencesEmailPageViewModel()
        {
            // If we don't support email notifications - disable this menu option
            MenuActive = SystemData.IsFeatureSupported(SystemFeaturesDomain.EmailNotification);

            mEmailView = new EmailNotificationView();
            // The page starts with no pending changes, before any settings are loaded.
            EmailEnableButtons(false);

            // If we don't support it we can't initialize strings
            if (MenuActive)
            {
                // Text fields are initialized only when the e-mail feature is supported.
                mEmailView.InitializeTextFields();
            }
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <returns>True if initialized.</returns>
        public override bool InitializeViewModel()
        {
            // Settings are loaded before the change handler is attached, so loading does not mark
            // the page dirty.
            mEmailView.LoadPersistedSettings();

            // The handler is added on every initialization; initializing more than once attaches
            // it more than once.
            mEmailView.PropertyChanged += EmailView_PropertyChanged;
            return true;
        }

        #endregion // Methods

        #region Properties

        /// <summary>
        /// Gets the Email view.
        /// </summary>
        public EmailNotificationView EmailView
        {
            get { return mEmailView; }
        }

        /// <summary>
        /// Handle to the email click commands.
        /// </summary>
        public RelayCommand EmailButtonClickCommand
        {
            get
            {
                if (mEmailButtonsClickCommand == null)
                {
                    mEmailButtonsClickCommand = new RelayCommand(EmailButtonClickExecute);
                }
                return mEmailButtonsClickCommand;
            }
        }

        /// <summary>
        /// The email button handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected void EmailButtonClickExecute(object parameter)
        {
            // The parameter names which button was pressed; any other value is ignored.
            if (parameter != null)
            {
                if (parameter.Equals("EmailApplyChangesButton"))
                {
                    EmailApplyChanges();
                    return;
                }

                if (parameter.Equals("EmailDiscardChangesButton"))
                {
                    EmailDiscardChanges();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether we can change page.
        /// </summary>
        public override bool CanChangePage
        {
            get
            {
                // With unsaved edits, leaving the page asks the user, and a Yes answer discards
                // the edits.
                return !mEmailView.Dirty || canLeaveEmailTab();
            }
        }

        /// <summary>
        /// Gets the TestEmailClick button.
        /// </summary>
        public RelayCommand TestEmailClick
        {
            get
            {
                if (mTestEmailClick == null)
                {
                    mTestEmailClick = new RelayCommand(TestEmailClickExecute, CanTestEmailClickExecute);
                }
                return mTestEmailClick;
            }
        }

        /// <summary>
        /// TestEmailClick execution.
        /// </summary>
        /// <param name="parameter">The input parameter.</param>
        protected void TestEmailClickExecute(object parameter)
        {
            // The test uses the settings currently on screen, even if they have not been applied.
            VerifyEmailSettingsDialogViewModel testEmail = new VerifyEmailSettingsDialogViewModel(string.Empty, mEmailView.EmailSettings);

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, testEmail, "IAStorUI", "IAStorUI.Pages.Dialogs.VerifyEmailSettings");

            // The failure dialog is shown only when the test dialog closes with No, as it does
            // when the test is cancelled.
            if (testEmail.Result == DialogResult.No)
            {
                SimpleDialogViewModel dialog = GetFailedActionDialog(null);
                ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
            }
        }
        
        /// <summary>
        /// The can test email click execute.
        /// </summary>
        /// <param name="parameter">The input parameter.</param>
        /// <returns>Returns if TestEmailClickExecute can execute.</returns>
        protected bool CanTestEmailClickExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Applies the email notification settings.
        /// </summary>
        private void EmailApplyChanges()
        {
            // The dirty flag is cleared first, then the settings are saved.
            EmailEnableButtons(false);
            mEmailView.WritePersistedSettings();
        }

        /// <summary>
        /// Disccards any changes.
        /// </summary>
        private void EmailDiscardChanges()
        {
            EmailEnableButtons(false);
            mEmailView.LoadPersistedSettings();
        }

        private bool canLeaveEmailTab()
        {
            bool retVal = true;

            SimpleDialogViewModel dialog = new SimpleDialogViewModel(
                IAStorViewModel.L10N.IAStorViewModel.UD_1_0_98,
                IAStorViewModel.L10N.IAStorViewModel.UD_1_0_99,
                null, 
                SimpleDialogButton.YesNo);

            // The default answer is to stay on the page and keep the edits.
            dialog.NoButtonDefault = true;

            ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");

            // The user chose to leave and discard the changes.
            if (dialog.Result == DialogResult.Yes)
            {
                // Restore any previous settings
                EmailDiscardChanges();
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Disables global email notification buttons
        /// </summary>
        /// <param name="enable">boolean indicating to enable or disable the buttons</param>
        private void EmailEnableButtons(bool enable)
        {
            mEmailView.Dirty = enable;
        }

        /// <summary>
        /// Callback function for the email settings being changed.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e"> The property changed event arguments.</param>
        private void EmailView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every named property change except the flag properties themselves marks the page
            // dirty; an empty name does not count.
            if (!string.Equals(e.PropertyName, "EnableApply") && !string.Equals(e.PropertyName, "Dirty")
                && !string.IsNullOrEmpty(e.PropertyName))
            {
                EmailEnableButtons(true);
            }
        }
        #endregion
    }
}
