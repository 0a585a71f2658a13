using System;
using System.ComponentModel;
using System.Net.Mail;
using IAStorUtil.Preferences;
using IAStorViewModel.ControlViewModels;

namespace IAStorViewModel.Services
{
    /// <summary>
    /// Only for view the settings of e-mail notification
    /// </summary>
    public class EmailNotificationView : INotifyPropertyChanged
    {
        private EmailNotificationSettings mSettings;
        private bool mDirty;

        public EmailNotificationView()
        {
            mSettings = EmailNotificationSettings.Create();
        }

        /// <summary>
        /// The settings on screen, including edits not yet written.
        /// </summary>
        public EmailNotificationSettings EmailSettings
        {
            get { return mSettings; }
        }

        public string SmtpHost
        {
            get { return mSettings.SmtpHost; }
            set
            {
                // Unchanged values raise no notification.
                if (mSettings.SmtpHost != value)
                {
                    mSettings.SmtpHost = value;
                    Notify("SmtpHost");
                    Notify("EnableApply");
                }
            }
        }

        public int Port
        {
            get { return mSettings.Port; }
            set
            {
                if (mSettings.Port != value)
                {
                    mSettings.Port = value;
                    Notify("Port");
                    Notify("EnableApply");
                }
            }
        }

        public string ReturnEmail
        {
            get { return mSettings.ReturnEmail; }
            set
            {
                if (mSettings.ReturnEmail != value)
                {
                    mSettings.ReturnEmail = value;
                    Notify("ReturnEmail");
                    Notify("EnableApply");
                }
            }
        }

        public string RecipientOneEmail
        {
            get { return mSettings.RecipientOneEmail; }
            set
            {
                if (mSettings.RecipientOneEmail != value)
                {
                    mSettings.RecipientOneEmail = value;
                    Notify("RecipientOneEmail");
                    Notify("EnableApply");
                }
            }
        }

        public string RecipientTwoEmail
        {
            get { return mSettings.RecipientTwoEmail; }
            set
            {
                if (mSettings.RecipientTwoEmail != value)
                {
                    mSettings.RecipientTwoEmail = value;
                    Notify("RecipientTwoEmail");
                    Notify("EnableApply");
                }
            }
        }

        public string RecipientThreeEmail
        {
            get { return mSettings.RecipientThreeEmail; }
            set
            {
                if (mSettings.RecipientThreeEmail != value)
                {
                    mSettings.RecipientThreeEmail = value;
                    Notify("RecipientThreeEmail");
                    Notify("EnableApply");
                }
            }
        }

        /// <summary>
        /// Text fields of the host and the addresses; null until InitializeTextFields.
        /// </summary>
        public ValidatedTextView SmtpHostView { get; private set; }
        public ValidatedTextView ReturnEmailView { get; private set; }
        public ValidatedTextView RecipientOneEmailView { get; private set; }
        public ValidatedTextView RecipientTwoEmailView { get; private set; }
        public ValidatedTextView RecipientThreeEmailView { get; private set; }

        /// <summary>
        /// True while there are edits not yet applied or discarded.
        /// </summary>
        public bool Dirty
        {
            get { return mDirty; }
            set
            {
                if (mDirty != value)
                {
                    mDirty = value;
                    Notify("Dirty");
                    Notify("EnableApply");
                }
            }
        }

        /// <summary>
        /// False while a text field holds a host or address that can't be used.
        /// </summary>
        public bool Valid
        {
            get
            {
                return IsValid(SmtpHostView) && IsValid(ReturnEmailView) && IsValid(RecipientOneEmailView) &&
                    IsValid(RecipientTwoEmailView) && IsValid(RecipientThreeEmailView);
            }
        }

        public bool EnableApply
        {
            get { return mDirty && Valid; }
        }

        /// <summary>
        /// Sets up the validated text fields of the host and the addresses. The host, the return
        /// address and the first recipient are needed; the other recipients may stay empty.
        /// </summary>
        public void InitializeTextFields()
        {
            SmtpHostView = CreateTextView("SmtpHost", ValidateHost);
            ReturnEmailView = CreateTextView("ReturnEmail", ValidateRequiredAddress);
            RecipientOneEmailView = CreateTextView("RecipientOneEmail", ValidateRequiredAddress);
            RecipientTwoEmailView = CreateTextView("RecipientTwoEmail", ValidateOptionalAddress);
            RecipientThreeEmailView = CreateTextView("RecipientThreeEmail", ValidateOptionalAddress);
        }

        public void WritePersistedSettings()
        {
            mSettings.Write();
        }

        public void LoadPersistedSettings()
        {
            // Reloading swaps in a fresh settings object and drops any unsaved edits.
            mSettings = EmailNotificationSettings.Create();
            // A null name tells bindings that every property may have changed.
            Notify(null);
        }

        private ValidatedTextView CreateTextView(string property, ValidateTextHandler handler)
        {
            // The text always reaches the settings, so an edit marks the page dirty even while it
            // is invalid; EnableApply stays false until it is valid.
            ValidatedTextView view = new ValidatedTextView(this, property, handler);
            view.SetTextOnError = true;
            return view;
        }

        private static bool IsValid(ValidatedTextView view)
        {
            return view == null || view.IsValid;
        }

        private static void ValidateHost(string value, ValidateResult result)
        {
            if (string.IsNullOrEmpty(value) || Uri.CheckHostName(value) == UriHostNameType.Unknown)
            {
                result.SetError(null);
            }
        }

        private static void ValidateRequiredAddress(string value, ValidateResult result)
        {
            if (string.IsNullOrEmpty(value) || !IsAddress(value))
            {
                result.SetError(null);
            }
        }

        private static void ValidateOptionalAddress(string value, ValidateResult result)
        {
            if (!string.IsNullOrEmpty(value) && !IsAddress(value))
            {
                result.SetError(null);
            }
        }

        private static bool IsAddress(string value)
        {
            try
            {
                // The same parse the test mail uses for its addresses.
                new MailAddress(value);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private void Notify(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
