using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using IAStorUtil;
using System.Windows;

namespace IAStorViewModel.ControlViewModels
{
    /// <summary>
    /// View model for a UI control that validates the input as a numeric value.
    /// </summary>
    /// <remarks>
    /// This class simplifies the logic for displaying and validating user input in a textbox.
    /// Applications can interact with this class as though it were a nullable double property, with
    /// added data binding properties that are not in the standard widget.
    /// The behavior of this type can be described as:
    ///  - Bind 'Number' to a textbox widget
    ///     - the text displayed in the control is the current Number value, in the application's current culture
    ///     - when the text in the control changes and is valid, then Number is updated
    ///     - when the text in the control changes and is invalid, then Number is NOT updated (by default)
    ///  - Bind 'BorderBrush' to the outline or frame of the text box.
    ///     Multiple widgets can use the same binding, so that the validation icon and textbox are both bounded in a Border.
    ///     The colors for input valid/invalid (ValidBorderBrush, InvalidBorderBrush) are configurable separately for each view model.
    ///  - Bind ErrorText and ErrorTooltip to labels to be filled in with any error text once the user leaves the control.
    ///    Furthermore, if application code sets Number to a non-valid value, it will remain non-valid until the user
    ///    changes the value of the text control.
    /// </remarks>
    public class ValidatedNumberView : INotifyPropertyChanged
    {
        /// <summary>
        /// Object to which our Number property should be bound.
        /// </summary>
        private object mSource;
        /// <summary>
        /// If we find that the bound object doesn't have a corresponding property, we must fall back
        /// on just using a field info object.
        /// </summary>
        private PropertyInfo mPropInfo;
        /// <summary>
        /// Used only when no public property named mProperty exists; one of mPropInfo or mFieldInfo
        /// is always set once a source is given.
        /// </summary>
        private FieldInfo mFieldInfo;
        /// <summary>
        /// If mSource implements INotifyPropertyChanged, this is a member of mSource that we should listen for
        /// and bind to the Number 
        /// </summary>
        private string mProperty;
        /// <summary>
        /// Delegate for the application code that performs validation.
        /// </summary>
        private ValidateNumberHandler mHandler;
        /// <summary>
        /// Set flag to true whenever widget code updates the Number - want to avoid infinite update loop where
        /// property is changed by source, we update widget, widget errors and changes value back to N - 1, which
        /// gets bounced back to the binding which updates the actual variable to N - 1 and we loop forever.
        /// 
        /// Only update the source property when the cached, validated value is changed.
        /// </summary>
        private bool mUISet;
        /// <summary>
        /// Last validated value, stored separately since we don't always update the source immediately on change. Only consumers
        /// of Number should get the effect of that intermediate value, code shouldn't be aware of the internal state of this class.
        /// </summary>
        private double? mCachedNumber;
        /// <summary>
        /// Reused across validations; OnValidate clears it before each handler call so earlier
        /// messages do not carry over.
        /// </summary>
        private ValidateResult mResult = new ValidateResult();

        /// <summary>
        /// Constructor for bindable ValidateNumber view model.
        /// </summary>
        /// <param name="source">Object to bind to</param>
        /// <param name="property">Object expected to have a property (or field) with this name</param>
        /// <param name="handler">Method to perform validation.</param>
        /// <remarks>
        /// If the source object does not fully implement INotifyPropertyChanged, then this object will not
        /// be able to properly handle updating the cached value after it has been set initially.
        /// </remarks>
        public ValidatedNumberView(object source, string property, ValidateNumberHandler handler)
        {
            // With a null source the view does nothing: no handler, no brushes and no Number are
            // set, and later calls to Number or SourceNumber would fail.
            if (null != source)
            {
                mSource = source;
                mProperty = property;

                Type sourceType = source.GetType();
                mPropInfo = sourceType.GetProperty(property);
                if (null == mPropInfo)
                {
                    // Fields are searched including non-public ones, so a private backing field
                    // can be bound when there is no property.
                    mFieldInfo = sourceType.GetField(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField);
                    if (null == mFieldInfo)
                        throw new ArgumentException("Unable to find property/field", "property");
                }

                INotifyPropertyChanged notify = source as INotifyPropertyChanged;
                if (null != notify)
                {
                    // The subscription is never removed, so the source keeps this view alive as
                    // long as it lives.
                    notify.PropertyChanged += source_PropertyChanged;
                }

                // The handler is checked only after subscribing to the source, so a throw here
                // still leaves the event handler attached.
                if (null == handler)
                    throw new ArgumentException("Must specify validation method", "handler");

                mHandler = handler;
                // set a border transparent when textbox is valid
                ValidBorderBrush = "TransparentBrush";
                // set border to red when textbox is invalid
                InvalidBorderBrush = "RedBrush";

                // Copying the source value through Number validates it and writes it back when
                // valid, which sets up the initial error state; a null source value leaves Number null.
                Number = SourceNumber;
                OnValidate();
            }
        }

        /// <summary>
        /// Constructor for bindable ValidateNumber view model, as above.
        /// </summary>
        /// <param name="name">String to place in Name field for automation name</param>
        /// <param name="source">Object to bind to</param>
        /// <param name="property">Object expected to have a property (or field) with this name</param>
        /// <param name="handler">Method to perform validation.</param>
        /// <remarks>
        /// If the source object does not fully implement INotifyPropertyChanged, then this object will not
        /// be able to properly handle updating the cached value after it has been set initially.
        /// </remarks>
        public ValidatedNumberView(string name, object source, string property, ValidateNumberHandler handler) :
            this(source, property, handler)
        {
            TextAutomationName = name;
            ErrorAutomationName = name + "ErrorLabel";
        }

        //!
        //! SourceNumber - private property to get value of object use to bind the Number to
        //!
        private double? SourceNumber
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

                // The source member may be any numeric or convertible type; for example an int 5
                // becomes 5.0. A nullable member holding null stays null.
                return null == value ? (double?)null : Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// If true, setting the TextBox text when invalid should still update the bound property via a set of Number.
        /// Defaults to false - it should be explicit when you want to allow this function.
        /// </summary>
        public bool SetTextOnError
        {
            get;
            set;
        }

        /// <summary>
        /// Numeric value of what's in the text box to this property, if it's a valid number and the validation
        /// procedure says so.
        /// </summary>
        public double? Number
        {
            get
            {
                return mCachedNumber;
            }
            set
            {
                // Assigning null is ignored entirely, so an unparsable textbox entry never clears
                // the cached value or the source.
                if (null != value)
                {
                    // mUISet stays true while the source is written so the resulting
                    // PropertyChanged from the source is ignored rather than echoed back.
                    mUISet = true;
                    mCachedNumber = value;
                    try
                    {
                        // By default an invalid value is cached and shown but not written to the
                        // source; SetTextOnError writes it anyway.
                        if (OnValidate() || SetTextOnError)
                        {
                            // The number is converted to the member's own type, so an int member takes an int.
                            Type memberType = (null != mPropInfo) ? mPropInfo.PropertyType : mFieldInfo.FieldType;
                            object member = Convert.ChangeType(value.Value, Nullable.GetUnderlyingType(memberType) ?? memberType, CultureInfo.CurrentCulture);
                            if (null != mPropInfo)
                            {
                                mPropInfo.SetValue(mSource, member, null);
                            }
                            else
                            {
                                mFieldInfo.SetValue(mSource, member);
                            }
                        }
                    }
                    finally
                    {
                        mUISet = false;
                    }

                    // An empty name tells bindings that every property may have changed, covering
                    // the brush, error text and validity together.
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
        /// Return the current state of validation, so that a UI control can display an error or not.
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
        /// Return the reverse validation state to the user (some controls are easier to implement by inverting the sense)
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return !mResult.Valid;
            }
        }

        /// <summary>
        /// Return the validation state (some controls are more natural to implement with this sense)
        /// </summary>
        public bool IsValid
        {
            get { return mResult.Valid; }
        }

        /// <summary>
        /// Name attribute set on a UI control bound to this.
        /// </summary>
        public string TextAutomationName
        {
            get;
            set;
        }

        /// <summary>
        /// Name attribute set on a validation error control bound to this.
        /// </summary>
        public string ErrorAutomationName
        {
            get;
            set;
        }

        /// <summary>
        /// Perform validation now, in addition to the regular validation triggered from the property setter
        /// on the Number member ad on the TextChanged event on the UI control bound to this.
        /// </summary>
        /// <returns>Returns validity of current Number.</returns>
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
        /// <param name="sender">Object calling event (the bound object)</param>
        /// <param name="e">Not used.</param>
        private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // be safe in reacting to source's update only if we are not modifying it.
            if (!mUISet)
            {
                // follow changes to the source property so that our text properties and the controls
                // remain in sync as much as possible.
                if ((null == e.PropertyName) || (e.PropertyName == mProperty))
                {
                    double? number = SourceNumber;
                    // Values already equal to the cache are skipped, which stops a write from this
                    // view bouncing back as a new change.
                    if (!number.IsEqualTo(mCachedNumber))
                    {
                        Number = number;
                        // Reset validation
                        OnValidate();
                        // We've reset the value which means essentially the same as
                        // resetting the underlying model, so signal formatting update
                        Notify(null);
                    }
                }
            }
        }
        /// <summary>
        /// Common method that updates the validation result.
        /// </summary>
        /// <returns>true if Number is valid, false otherwise.</returns>
        private bool OnValidate()
        {
            // The handler receives the cached value, which may be invalid, and fills in validity,
            // message and tooltip.
            mResult.Clear();
            mHandler(mCachedNumber, mResult);

            return mResult.Valid;
        }
    }


}
