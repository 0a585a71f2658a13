using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace IAStorViewModel.ControlViewModels
{
    /// <summary>
    /// View model for a UI control that validates the input as text.
    /// </summary>
    /// <remarks>
    /// The text counterpart of ValidatedNumberView:
    ///  - Bind 'Text' to a textbox widget
    ///     - when the text in the control changes and is valid, then the source property is updated
    ///     - when the text in the control changes and is invalid, then the source property is NOT updated
    ///       (unless SetTextOnError is set)
    ///  - Bind 'BorderBrush' to the outline or frame of the text box.
    ///  - Bind ErrorText and ErrorTooltip to labels to be filled in with any error text.
    /// </remarks>
    public class ValidatedTextView : INotifyPropertyChanged
    {
        /// <summary>
        /// Object to which our Text property should be bound.
        /// </summary>
        private object mSource;
        private PropertyInfo mPropInfo;
        /// <summary>
        /// Used only when no public property named mProperty exists.
        /// </summary>
        private FieldInfo mFieldInfo;
        /// <summary>
        /// Member of mSource that we listen for and bind to the Text.
        /// </summary>
        private string mProperty;
        /// <summary>
        /// Delegate for the application code that performs validation.
        /// </summary>
        private ValidateTextHandler mHandler;
        /// <summary>
        /// True while this view writes the source, so the source's change notice is not echoed back.
        /// </summary>
        private bool mUISet;
        /// <summary>
        /// Last text entered, valid or not.
        /// </summary>
        private string mCachedText;
        private ValidateResult mResult = new ValidateResult();

        /// <summary>
        /// Constructor for bindable ValidatedText view model.
        /// </summary>
        /// <param name="source">Object to bind to</param>
        /// <param name="property">Object expected to have a property (or field) with this name</param>
        /// <param name="handler">Method to perform validation.</param>
        public ValidatedTextView(object source, string property, ValidateTextHandler handler)
        {
            if (null != source)
            {
                mSource = source;
                mProperty = property;

                Type sourceType = source.GetType();
                mPropInfo = sourceType.GetProperty(property);
                if (null == mPropInfo)
                {
                    mFieldInfo = sourceType.GetField(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField);
                    if (null == mFieldInfo)
                        throw new ArgumentException("Unable to find property/field", "property");
                }

                INotifyPropertyChanged notify = source as INotifyPropertyChanged;
                if (null != notify)
                {
                    notify.PropertyChanged += source_PropertyChanged;
                }

                if (null == handler)
                    throw new ArgumentException("Must specify validation method", "handler");

                mHandler = handler;
                // set a border transparent when textbox is valid
                ValidBorderBrush = "TransparentBrush";
                // set border to red when textbox is invalid
                InvalidBorderBrush = "RedBrush";

                Text = SourceText;
                OnValidate();
            }
        }

        /// <summary>
        /// Value of the source member the Text is bound to.
        /// </summary>
        private string SourceText
        {
            get
            {
                object value;
                if (null != mPropInfo)
                {
                    value = mPropInfo.GetValue(mSource, null);
                }
                else
                {
                    value = mFieldInfo.GetValue(mSource);
                }

                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// If true, setting the TextBox text when invalid should still update the bound property.
        /// </summary>
        public bool SetTextOnError
        {
            get;
            set;
        }

        /// <summary>
        /// Text in the text box; written to the source when the validation procedure accepts it.
        /// </summary>
        public string Text
        {
            get
            {
                return mCachedText;
            }
            set
            {
                if (null != value)
                {
                    mUISet = true;
                    mCachedText = value;
                    try
                    {
                        if (OnValidate() || SetTextOnError)
                        {
                            if (null != mPropInfo)
                            {
                                mPropInfo.SetValue(mSource, value, null);
                            }
                            else
                            {
                                mFieldInfo.SetValue(mSource, value);
                            }
                        }
                    }
                    finally
                    {
                        mUISet = false;
                    }

                    Notify(String.Empty);
                }
            }
        }

        /// <summary>
        /// Color that the border of the text box should be drawn when the user input is correct.
        /// </summary>
        public string ValidBorderBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Color that the border of the text box should be drawn when the user input is incorrect.
        /// </summary>
        public string InvalidBorderBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Return ValidBorderBrush or InvalidBorderBrush as the current brush for the text box frame.
        /// </summary>
        public string BorderBrush
        {
            get
            {
                return IsValid ? ValidBorderBrush : InvalidBorderBrush;
            }
        }

        /// <summary>
        /// Return the current validation message.
        /// </summary>
        public string ErrorText
        {
            get { return mResult.Message; }
        }

        /// <summary>
        /// Return a string to set the Tooltip for the error control corresponding to this object.
        /// </summary>
        public string ErrorTooltip
        {
            get { return mResult.Tooltip; }
        }

        /// <summary>
        /// Return the reverse validation state.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return !mResult.Valid;
            }
        }

        /// <summary>
        /// Return the validation state.
        /// </summary>
        public bool IsValid
        {
            get { return mResult.Valid; }
        }

        /// <summary>
        /// Perform validation now.
        /// </summary>
        /// <returns>Returns validity of current Text.</returns>
        public bool Validate()
        {
            // Notifications are raised when validity flips or the error text changes.
            string errorText = ErrorText;
            if (IsValid != OnValidate() || errorText != ErrorText)
            {
                Notify("BorderBrush");
                Notify("IsInvalid");
                Notify("IsValid");
                Notify("ErrorText");
                Notify("ErrorTooltip");
            }

            return IsValid;
        }

        private void Notify(string member)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(member));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event Handler for changed values on bound object.
        /// </summary>
        private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!mUISet)
            {
                if ((null == e.PropertyName) || (e.PropertyName == mProperty))
                {
                    string text = SourceText;
                    if (!String.Equals(text, mCachedText, StringComparison.Ordinal))
                    {
                        Text = text;
                        OnValidate();
                        Notify(null);
                    }
                }
            }
        }

        /// <summary>
        /// Common method that updates the validation result.
        /// </summary>
        /// <returns>true if Text is valid, false otherwise.</returns>
        private bool OnValidate()
        {
            mResult.Clear();
            mHandler(mCachedText, mResult);

            return mResult.Valid;
        }
    }
}
