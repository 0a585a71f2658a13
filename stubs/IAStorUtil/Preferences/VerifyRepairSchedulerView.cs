// Stand-in for IAStorUtil.Preferences.VerifyRepairSchedulerView (outside helper assembly): the bindable view
// over VerifyRepairSchedulerSettings that the verify/repair preference page edits.
using System;

namespace IAStorUtil.Preferences
{
    public class VerifyRepairSchedulerView : NotifyPropertyChanged
    {
        private VerifyRepairSchedulerSettings mSettings = new VerifyRepairSchedulerSettings();
        private bool mDirty;
        private bool mValid = true;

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
                OnPropertyChanged(null);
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
                    OnPropertyChanged("IsEnabled");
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
                    OnPropertyChanged("Frequency");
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
                    OnPropertyChanged("StartTime");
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
                    OnPropertyChanged("Dirty");
                    OnPropertyChanged("EnableApply");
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
                    OnPropertyChanged("Valid");
                    OnPropertyChanged("EnableApply");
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
            OnPropertyChanged("NextScheduledRun");
        }
    }
}
