using System;
using System.ComponentModel;
using System.Reflection;

namespace IAStorViewModel.ControlViewModels
{
    /// <summary>
    /// View model of one radio-button option.
    /// </summary>
    /// <remarks>
    /// Bind 'IsChecked' to the radio button. Checking it writes AssociatedObject to the named
    /// property (or field) of the parent; the option reads as checked while that property holds
    /// its AssociatedObject, so options sharing a property behave as one group.
    /// </remarks>
    public class RadioButtonView : INotifyPropertyChanged
    {
        /// <summary>
        /// Object whose property receives the selection.
        /// </summary>
        private object mParent;
        /// <summary>
        /// Name of the parent's property that receives the selection.
        /// </summary>
        private string mProperty;
        private PropertyInfo mPropInfo;
        /// <summary>
        /// Used only when the parent has no public property of that name.
        /// </summary>
        private FieldInfo mFieldInfo;
        /// <summary>
        /// Checked state kept here when there is no parent to hold the selection.
        /// </summary>
        private bool mIsChecked;
        private bool mEnabled;
        private string mToolTip;
        private string mAutomationName;

        /// <summary>
        /// Creates an enabled option.
        /// </summary>
        /// <param name="parent">Object whose property receives the selection</param>
        /// <param name="property">Name of the parent's property that receives the selection</param>
        /// <param name="associatedObject">Value written to the parent's property when this option is chosen</param>
        public RadioButtonView(object parent, string property, object associatedObject)
            : this(parent, property, associatedObject, true)
        {
        }

        /// <summary>
        /// Creates an option.
        /// </summary>
        /// <param name="parent">Object whose property receives the selection</param>
        /// <param name="property">Name of the parent's property that receives the selection</param>
        /// <param name="associatedObject">Value written to the parent's property when this option is chosen</param>
        /// <param name="enabled">Whether the option can be chosen</param>
        public RadioButtonView(object parent, string property, object associatedObject, bool enabled)
        {
            AssociatedObject = associatedObject;
            mEnabled = enabled;

            if (parent != null && !String.IsNullOrEmpty(property))
            {
                mParent = parent;
                mProperty = property;

                Type parentType = parent.GetType();
                mPropInfo = parentType.GetProperty(property);
                if (null == mPropInfo)
                {
                    mFieldInfo = parentType.GetField(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField);
                    if (null == mFieldInfo)
                        throw new ArgumentException("Unable to find property/field", "property");
                }

                // Follow the parent's property, so the options of one group uncheck when another
                // one is chosen.
                INotifyPropertyChanged notify = parent as INotifyPropertyChanged;
                if (null != notify)
                {
                    notify.PropertyChanged += parent_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Gets the object this option stands for.
        /// </summary>
        public object AssociatedObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the text shown beside the radio button.
        /// </summary>
        public string Display
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the group name of the radio button.
        /// </summary>
        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tool tip of the radio button.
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
        /// Gets or sets a name for the control that can be used for automation purposes.
        /// </summary>
        public virtual string AutomationName
        {
            get { return mAutomationName; }
            set { mAutomationName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the option can be chosen.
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
        /// Gets or sets a value indicating whether this option is the chosen one. Checking it
        /// writes AssociatedObject to the parent's property; unchecking leaves the parent alone,
        /// since choosing another option of the group replaces the value there.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                if (mParent == null)
                {
                    return mIsChecked;
                }

                return AssociatedObject != null && AssociatedObject.Equals(ParentValue);
            }
            set
            {
                if (mParent == null)
                {
                    if (mIsChecked != value)
                    {
                        mIsChecked = value;
                        OnPropertyChanged("IsChecked");
                    }
                }
                else if (value && !IsChecked)
                {
                    if (null != mPropInfo)
                    {
                        mPropInfo.SetValue(mParent, AssociatedObject, null);
                    }
                    else
                    {
                        mFieldInfo.SetValue(mParent, AssociatedObject);
                    }

                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Current value of the parent's property.
        /// </summary>
        private object ParentValue
        {
            get
            {
                if (null != mPropInfo)
                {
                    return mPropInfo.GetValue(mParent, null);
                }

                return mFieldInfo.GetValue(mParent);
            }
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

        /// <summary>
        /// Raises IsChecked when the parent's property changes.
        /// </summary>
        private void parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.PropertyName) || e.PropertyName == mProperty)
            {
                OnPropertyChanged("IsChecked");
            }
        }

        public override string ToString()
        {
            return Display;
        }
    }
}
