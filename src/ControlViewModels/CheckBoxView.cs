using System;
using System.ComponentModel;

namespace IAStorViewModel.ControlViewModels
{
    /// <summary>
    /// View model of one check box that stands for an object, e.g. a disk offered for a new volume.
    /// </summary>
    /// <remarks>
    /// Bind 'IsChecked' to the check box. Each change of the checked state is handed to the
    /// handler given at construction, which decides what choosing the object means.
    /// </remarks>
    /// <typeparam name="T">Type of the object the check box stands for</typeparam>
    public class CheckBoxView<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Called after the checked state of a check box changed.
        /// </summary>
        /// <param name="view">The check box whose state changed</param>
        /// <param name="isChecked">The new checked state</param>
        public delegate void CheckHandler(CheckBoxView<T> view, bool isChecked);

        private CheckHandler mHandler;
        private bool mIsChecked;
        private bool mEnabled;
        private string mToolTip;

        /// <summary>
        /// Creates an enabled, unchecked check box.
        /// </summary>
        /// <param name="associatedObject">The object the check box stands for</param>
        /// <param name="handler">Called when the checked state changes; may be null</param>
        public CheckBoxView(T associatedObject, CheckHandler handler)
        {
            AssociatedObject = associatedObject;
            mHandler = handler;
            mEnabled = true;
        }

        /// <summary>
        /// Gets the object the check box stands for.
        /// </summary>
        public T AssociatedObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the check box is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return mIsChecked; }
            set
            {
                if (mIsChecked != value)
                {
                    mIsChecked = value;
                    OnPropertyChanged("IsChecked");

                    if (mHandler != null)
                    {
                        mHandler(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the check box can be changed.
        /// </summary>
        public virtual bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled != value)
                {
                    mEnabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tool tip of the check box.
        /// </summary>
        public virtual string ToolTip
        {
            get { return mToolTip; }
            set
            {
                mToolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        /// <summary>
        /// Gets a name for the control that can be used for automation purposes.
        /// </summary>
        public virtual string AutomationName
        {
            get { return AssociatedObject == null ? String.Empty : AssociatedObject.ToString(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
