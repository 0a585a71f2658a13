namespace IAStorViewModel.PageViewModels
{
    using DataViewModels;
    using IAStorUtil.DebugLogs;
    using IAStorUtil.Events;
    using IAStorUtil.Preferences;
    using System.IO;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using IAStorViewModel.DialogViewModels;
    using System.Security.Principal;
    using System.Security;
    using System.ComponentModel;

    /// <summary>
    /// The system preferences page.
    /// </summary>
    public class PreferencesSystemPageViewModel : BasePageViewModel
    {
        #region Fields

        /// <summary>
        /// Tray preferences have no Apply button. Each change is written at once by the property
        /// handler.
        /// </summary>
        private TrayIconView mTrayView = new TrayIconView();

        /// <summary>
        /// The dispatcher of the thread that made the page (the UI thread), on which the settings
        /// are reloaded when the file changes.
        /// </summary>
        private Dispatcher mDispatcher = Dispatcher.CurrentDispatcher;

        private delegate void NaiSettingCallback();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesSystemPageViewModel"/> class.
        /// </summary>
        public PreferencesSystemPageViewModel()
        {
            // We are going to set up another listener to see if the setting are changed externally
            FileWatcher();

            // This is required since we cannot use two way binds for the custom tray user control.
            mTrayView.PropertyChanged += mTrayView_PropertyChanged;
        }

        #endregion Constructors

        #region Properties
        public ControllerViewModel ControllerView
        {
            get;
            set;
        }

        public TrayIconView TrayView
        {
            get {
                return mTrayView;
            }
        }
        #endregion

        /// <summary>
        /// Hiding the icon needs confirmation. Showing it again, or toggling a message type, is
        /// saved immediately.
        /// </summary>
        void mTrayView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Is the SystemTrayIcon hidden? Till unless the SystemTrayIcon is hidden all the sub-options are hidden too.
            if (string.Equals(e.PropertyName, "ShowIcon")
                            && !mTrayView.ShowIcon)
            {
                ShowConfirmationDialogToHideTray();
            }
            else if ((string.Equals(e.PropertyName, "ShowIcon") && mTrayView.ShowIcon) ||
                string.Equals(e.PropertyName, "ShowInfo") ||
                string.Equals(e.PropertyName, "ShowWarning") ||
                string.Equals(e.PropertyName, "ShowError"))
            {
                NaiApplyChanges();
            }
        }

        #region Methods

        
        /// <summary>
        /// Handle the notification when user settings are changed.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e"> The event args.</param>
        private void EventSink_UserSettingsChanged(object sender, UserSettingsEventArgs e)
        {
            // First of all we need to check to see if the event was generated for this user
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            // Events for other users, or an event with no current identity, are ignored.
            if (current == null || !e.User.Equals(current.Name))
            {
                return;
            }
            
            // Reload the settings through the dispatcher.
            NaiSettingCallback callback = NaiReloadSettings;
            // The reload is queued on the dispatcher of the thread that raises the event.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, callback);
        }

        /// <summary>
        /// System tray applying changes.
        /// </summary>
        private void NaiApplyChanges()
        {
            mTrayView.WritePersistedSettings();
        }

        /// <summary>
        /// Call back for when the event handler gets a NAI settings change notification.
        /// </summary>
        private void NaiReloadSettings()
        {
            mTrayView.LoadPersistedSettings();
        }

        /// <summary>
        /// Show a confirmation dialog to user for hiding the tray icon.
        /// </summary>
        private void ShowConfirmationDialogToHideTray()
        {
            SimpleDialogViewModel dialog = new SimpleDialogViewModel(
                IAStorViewModel.L10N.IAStorViewModel.UD_1_0_197,
                IAStorViewModel.L10N.IAStorViewModel.UD_1_0_198,
                "NotificationArea",
                SimpleDialogButton.YesNo);
            
            dialog.YesButtonDefault = true;

            // When the user confirms, the hidden state is saved; otherwise the icon is turned back
            // on and that state is saved.
            if (ServiceLocator.Resolve<IDialogService>().ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog"))
            {
                NaiApplyChanges();
                return;
            }
      
            // Return the hide tray back to it's original
            mTrayView.ShowIcon = true;
            NaiApplyChanges();
            
        }
        #endregion // Methods

        #region File Watcher

        public void FileWatcher()
        {
            // The watcher is held only by this local variable and its event subscription.
            FileSystemWatcher watcher = new FileSystemWatcher();
            try
            {
                watcher.Path     = SystemPreferencesBuilder.PathToUserFile;
                watcher.Filter   = "NAISettings.xml";
                watcher.EnableRaisingEvents = true;
                // The handler is attached after raising is enabled, so a change in between is
                // missed.
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
            }
            catch (IOException ioe)
            {
                MessageBox.Show(ioe.Message, "Failure", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            catch (SecurityException se)
            {
                DebugLog.LogEvent("PreferencesSystemPageViewModel.cs. FileWatcher:" + se.Message);
            }
        }

        // Respond to file event.
        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // This runs on a watcher thread, so the reload is queued on the page's dispatcher; one
            // file save can raise several Changed events.
            mDispatcher.BeginInvoke(DispatcherPriority.Normal, new NaiSettingCallback(NaiReloadSettings));
        }
        #endregion

    }
}
