namespace IAStorViewModel.DialogViewModels
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Net.Mail;
    using System.Windows.Forms;
    using IAStorUtil.Preferences;

    /// <summary>
    /// Dialog that sends one test e-mail with the current notification settings as soon as it is
    /// built, and reports the outcome through Status, Error and CanFinish.
    /// </summary>
    public class VerifyEmailSettingsDialogViewModel : BaseDialogViewModel
    {
        #region Commands

        /// <summary>
        /// Command given to the Close button.
        /// </summary>
        private RelayCommand mCloseCommand;

        #endregion

        #region Constructors

        public VerifyEmailSettingsDialogViewModel(string helpTopic, EmailNotificationSettings settings)
        {
            HelpLink = helpTopic;

            Settings = settings;
            Status = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1994;
            // The send starts in the constructor, so the dialog opens with the test already
            // running and Status showing the in-progress text.
            TestMessage();
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The dialog result
        /// </summary>
        public DialogResult Result { get; private set; }

        public EmailNotificationSettings Settings { get; private set; }
        
        /// <summary>
        /// The email client.
        /// </summary>
        public SmtpClient Client { get; private set; }
        
        /// <summary>
        /// Returns if there was an error.
        /// </summary>
        public bool Error { get; private set; }

        /// <summary>
        /// Returns the current test status.
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// Returns if the test is complete and can finish.
        /// </summary>
        public bool CanFinish { get; private set; }  

        #endregion // Properties

        #region Helpers

        private void TestMessage()
        {
            string errMsg = null;
            MailMessage mail = null;
            try
            {
                // The first recipient is required by this constructor; the second and third are
                // added only when they are non-empty.
                mail = new MailMessage(Settings.ReturnEmail, Settings.RecipientOneEmail, 
                    IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1992, 
                    IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1993);
                
                if (!String.IsNullOrEmpty(Settings.RecipientTwoEmail))
                {
                    mail.To.Add(Settings.RecipientTwoEmail);
                }
                
                if (!String.IsNullOrEmpty(Settings.RecipientThreeEmail))
                {
                    mail.To.Add(Settings.RecipientThreeEmail);
                }

                // A new client is built for each test, using the host and port exactly as stored
                // in the settings.
                Client = new SmtpClient(Settings.SmtpHost, Settings.Port);
                Client.SendCompleted += client_SendCompleted;
                // The message is passed as the user state so the completion handler can dispose it
                // once sending ends.
                Client.SendAsync(mail, mail);
            }
            catch (ArgumentException Ex)
            {
                // Both a bad sender address and a bad recipient address map to the same generic
                // failure text; any other argument error shows its own message.
                switch (Ex.ParamName)
                {
                    case "from":
                        errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
                        break;

                    case "to":
                        errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
                        break;
                    
                    default:
                        errMsg = Ex.Message;
                        break;
                }
            }
            catch (InvalidOperationException)
            {
                errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
            }
            catch (Exception)
            {
                errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
            }

            // On a synchronous failure no completion event will fire, so the message and the
            // client are released here and the dialog is finished at once.
            if (!String.IsNullOrEmpty(errMsg))
            {
                if (mail != null)
                {
                    mail.Dispose();
                }

                if (Client != null)
                {
                    Client.SendCompleted -= client_SendCompleted;
                    Client.Dispose();
                }
                
                SetFinalMessage(errMsg);
            }
        }

        /// <summary>
        /// An empty or null message means success; any other text becomes the status and sets
        /// Error. Either way the dialog becomes finishable.
        /// </summary>
        private void SetFinalMessage(string errMsg)
        {
            if (String.IsNullOrEmpty(errMsg))
            {
                Status = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1995;
            }
            else
            {
                Status = errMsg;
                Error = true;
            }
            OnPropertyChanged("Status");

            CanFinish = true;
            OnPropertyChanged("CanFinish");
        }

        private void client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            MailMessage mail = e.UserState as MailMessage;
            if (mail != null)
            {
                mail.Dispose();
            }
            // The send has ended, so the client and its connection are released.
            Client.SendCompleted -= client_SendCompleted;
            Client.Dispose();

            string errMsg = null;
            // A cancelled send leaves Status and CanFinish unchanged, because the dialog is
            // already closing through Close.
            if (e.Cancelled)
            {
                return;
            }
            
            if (e.Error == null)
            {
                errMsg = null;
            }
            else if (e.Error is SmtpException)
            {
                // A network-level failure beneath the SMTP error gets its own text, separate from
                // other SMTP failures.
                if (e.Error.InnerException is WebException)
                {
                    errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1998;
                }
                else
                {
                    errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
                }
            }
            else
            {
                errMsg = IAStorViewModel.L10N.IAStorViewModel.UD_1_0_1996;
            }

            SetFinalMessage(errMsg);
        }
        #endregion
        #region Command Methods

        /// <summary>
        /// Gets the CloseCommand that closes the dialog.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                if (mCloseCommand == null)
                {
                    mCloseCommand = new RelayCommand(Close);
                }
                return mCloseCommand;
            }
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        /// <param name="parameter"></param>
        public void Close(object parameter)
        {
            string value = parameter as string;
            if (value != null)
            {
                // While the send is still pending it is cancelled before the dialog closes, so the
                // completion handler returns early.
                if (!CanFinish)
                {
                    Client.SendAsyncCancel();
                }

                // A "Cancel" parameter requests a close with no page change and stops there.
                if (value.Equals("Cancel"))
                {
                    Result = DialogResult.No;

                    // Passing false means no page change
                    RaiseCloseRequest(false);
                    return;
                }
            }

            // Every other path ends here with Result set to Yes and a close request that refreshes the
            // page.
            Result = DialogResult.Yes;

            // This will refresh the page
            RaiseCloseRequest(true);

            //========================================================
            // Update system views using the new configuration
            //========================================================
            OnPropertyChanged("Refresh");
        }
        #endregion
    }
}
