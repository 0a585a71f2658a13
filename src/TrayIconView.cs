/*
 * Exposes tray icon preference flags for binding, forwarding each one to a TrayIconSettings object
 * and raising PropertyChanged only when a value actually changes. Changes stay in memory until
 * WritePersistedSettings is called. LoadPersistedSettings replaces the settings object through
 * Create and raises a single notification with a null name so that every binding refreshes.
 */
using IAStorUtil.Preferences;
using System.ComponentModel;

namespace IAStorViewModel
{
    /// <summary>
    /// Only for view the setttings of tray icon
    /// </summary>
    public class TrayIconView : INotifyPropertyChanged
    {
        private TrayIconSettings mSettings;

        public bool ShowIcon
        {
            get { return mSettings.ShowIcon; }
            set
            {
                if (mSettings.ShowIcon != value)
                {
                    mSettings.ShowIcon = value;
                    Notify("ShowIcon");
                    // NaiSettingsPanel returns ShowIcon, so its bindings must be told whenever
                    // ShowIcon changes.
                    Notify("NaiSettingsPanel");
                }
            }
        }
        public bool ShowInfo
        {
            get { return mSettings.ShowInfo; }
            set
            {
                if (mSettings.ShowInfo != value)
                {
                    mSettings.ShowInfo = value;
                    Notify("ShowInfo");
                }
            }
        }
        public bool ShowWarning
        {
            get { return mSettings.ShowWarning; }
            set
            {
                if (mSettings.ShowWarning != value)
                {
                    mSettings.ShowWarning = value;
                    Notify("ShowWarning");
                }
            }
        }
        public bool ShowError
        {
            get { return mSettings.ShowError; }
            set
            {
                if (mSettings.ShowError != value)
                {
                    mSettings.ShowError = value;
                    Notify("ShowError");
                }
            }
        }
        /// <summary>
        /// Read-only mirror of ShowIcon; it changes only through ShowIcon's setter or a reload.
        /// </summary>
        public bool NaiSettingsPanel
        {
            get { return mSettings.ShowIcon; }
        }

        public TrayIconView()
        {
            // The same Create call is repeated by LoadPersistedSettings, which discards any
            // unsaved changes.
            mSettings = TrayIconSettings.Create();
        }

        public void WritePersistedSettings()
        {
            mSettings.Write();
        }

        public void LoadPersistedSettings()
        {
            mSettings = TrayIconSettings.Create();
            // A null property name tells listeners that all properties may have changed.
            Notify(null);
        }

        private void Notify(string name)
        {
            // The event is null when no handler is attached, so raising it unchecked would throw.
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
