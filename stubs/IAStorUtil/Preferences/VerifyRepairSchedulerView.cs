// Stand-in for IAStorUtil.Preferences.VerifyRepairSchedulerView (outside helper assembly): the bindable view
// over VerifyRepairSchedulerSettings that the verify/repair preference page edits.
using System;
using System.ComponentModel;

namespace IAStorUtil.Preferences
{
    public class VerifyRepairSchedulerView : INotifyPropertyChanged
    {
        private VerifyRepairSchedulerSettings mSettings = new VerifyRepairSchedulerSettings();
        private bool mDirty;
        private bool mValid = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replacing the settings refreshes every binding with a nameless change, which the page
        /// doesn't count as an edit.
        /// </summary>
        public VerifyRepairSchedulerSettings Settings
        {
            get { return mSettings; }
            set
            {
                mSettings = value ?? new VerifyRepairSchedulerSettings();
                Notify(null);
            }
        }

        public bool IsEnabled
        {
            get { return mSettings.IsEnabled; }
            set
            {
                if (mSettings.IsEnabled != value)
                {
                    mSettings.IsEnabled = value;
                    Notify("IsEnabled");
                }
            }
        }

        public VerifyRepairFrequency Frequency
        {
            get { return mSettings.Frequency; }
            set
            {
                if (mSettings.Frequency != value)
                {
                    mSettings.Frequency = value;
                    Notify("Frequency");
                }
            }
        }

        public DateTime StartTime
        {
            get { return mSettings.StartTime; }
            set
            {
                if (mSettings.StartTime != value)
                {
                    mSettings.StartTime = value;
                    Notify("StartTime");
                }
            }
        }

        public DateTime? NextScheduledRun
        {
            get { return mSettings.NextScheduledRun; }
        }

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
        /// False while the view holds input that can't be applied.
        /// </summary>
        public bool Valid
        {
            get { return mValid; }
            set
            {
                if (mValid != value)
                {
                    mValid = value;
                    Notify("Valid");
                    Notify("EnableApply");
                }
            }
        }

        public bool EnableApply
        {
            get { return mDirty && mValid; }
        }

        /// <summary>
        /// Works out the next run from now and keeps it in the settings.
        /// </summary>
        public void SetNextScheduledRun()
        {
            mSettings.NextScheduledRun = mSettings.GetNextRun(DateTime.Now);
            Notify("NextScheduledRun");
        }

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
