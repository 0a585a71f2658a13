#region Using Directives

using System;
using System.Globalization;
using System.Runtime.InteropServices;

using PSI;

using static IAStorViewModel.StorageActionHelper;

using IAStorUtil;

using TableCon = IAStorUtil.TableConverters;

#endregion Using Directives

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// This class handles the data and implements specific functions to support interactions with the LakeTiny data.
    /// </summary>
    public class LakeTinyViewModel : BaseDataViewModel
    {

        #region Data Members

        // Our underlying LakeTiny data.
        private LakeTinyData mLakeTinyData;

        // Commands for the UI buttons.
        private RelayCommand mEnableLakeTinyCommand;
        private RelayCommand mDisableLakeTinyCommand;

        #endregion

        #region Properties
       
        public LakeTinyData LakeTinyModel
        {
            get { return mLakeTinyData; }
            // Replacing the model changes every derived value, so each bound property is raised
            // here. The same list must be kept in step with UpdateLakeTinyProperties.
            private set
            {
                mLakeTinyData = value;
                OnPropertyChanged("EnabledDisabledDisplay");
                OnPropertyChanged("CanEnableLakeTiny");
                OnPropertyChanged("CanDisableLakeTiny");
                OnPropertyChanged("IsLakeTinySupported");
                OnPropertyChanged("IsLakeTinyEnabled");
                OnPropertyChanged("IsLakeTinyDisabled");
                OnPropertyChanged("IsManualMode");
                OnPropertyChanged("IsAutoMode");
                OnPropertyChanged("LakeTinyGear1");
                OnPropertyChanged("LakeTinyGear2");
                OnPropertyChanged("LakeTinyGear3");
                OnPropertyChanged("LakeTinyPowerScheme");
            }
        }

        public bool IsLakeTinySupported
        {
            get { return mLakeTinyData.IsSupported; }
            protected set
            {
                if (mLakeTinyData.IsSupported != value)
                {
                    mLakeTinyData.IsSupported = value;
                }
            }
        }

        public bool IsLakeTinyEnabled
        {
            get { return mLakeTinyData.IsEnabled; }
            protected set
            {
                if (mLakeTinyData.IsEnabled != value)
                {
                    mLakeTinyData.IsEnabled = value;
                }
            }
        }

        public bool IsLakeTinyDisabled
        {
            get { return !mLakeTinyData.IsEnabled; }
        }

        public bool IsAutoMode
        {
            get { return mLakeTinyData.IsAutoMode; }
            set
            {
                if (CanEnableDisableManualMode && (mLakeTinyData.IsAutoMode != value))
                {
                    EnableDisableAutoMode(value);
                }
            }
        }

        public bool IsManualMode
        {
            // Manual mode is shown only while the feature is enabled, so when it is disabled
            // neither the auto nor the manual option reads as checked unless IsAutoMode is true.
            get { return mLakeTinyData.IsEnabled && !mLakeTinyData.IsAutoMode; }
            set
            {
                // Manual is the inverse of auto, so the request is passed on only when the current
                // auto flag equals the requested manual value, meaning the state would actually
                // change.
                if (CanEnableDisableManualMode && (mLakeTinyData.IsAutoMode == value))
                {
                    EnableDisableAutoMode(!value);
                }
            }
        }

        public bool LakeTinyGear1
        {
            get
            {
                return (mLakeTinyData.Gear == '1');
            }

            set
            {
                // Radio-button style: only a true value selects a gear. The false sent to the
                // button being deselected is ignored, so it cannot undo the new selection.
                if (value && (mLakeTinyData.Gear != '1') && CanChangeGear)
                {
                    ChangeGear('1');
                }
            }
        }

        public bool LakeTinyGear2
        {
            get
            {
                return (mLakeTinyData.Gear == '2');
            }

            set
            {
                if (value && (mLakeTinyData.Gear != '2') && CanChangeGear)
                {
                    ChangeGear('2');
                }
            }
        }

        public bool LakeTinyGear3
        {
            get
            {
                return (mLakeTinyData.Gear == '3');
            }

            set
            {
                if ((value && mLakeTinyData.Gear != '3' && CanChangeGear))
                {
                    ChangeGear('3');
                }
            }
        }

        public string LakeTinyPowerScheme
        {
            get
            {
                // The getter always queries the operating system's active scheme and never reads
                // mLakeTinyData.PowerScheme, so the value written by the setter is not what is
                // displayed.
                return GetFriendlyNameForActivePowerScheme();
            }
            protected set
            {
                if (mLakeTinyData.PowerScheme != value)
                {
                    mLakeTinyData.PowerScheme = value;
                }
            }
        }

        public string EnabledDisabledDisplay
        {
            get
            {
                return TableCon.LakeTinyTableConverters.GetLakeTinyEnabledDisabledDisplay(IsLakeTinyEnabled,
                                                                                           CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// This method gets the friendly name of the current Power Scheme by invoking the native method from powrprof.dll
        /// to retrieve the ID of the currently active power scheme and to get its friendly name.
        /// </summary>
        /// <returns>The friendly name of the current Power Scheme</returns>
        private string GetFriendlyNameForActivePowerScheme()
        {
            IntPtr pSchemeGuid = IntPtr.Zero;
            uint retVal = WindowsHelpers.PowerGetActiveScheme(IntPtr.Zero, ref pSchemeGuid);
            if (retVal == 0)
            {
                uint friendlyNameSize = 0;
                retVal = WindowsHelpers.PowerReadFriendlyName(IntPtr.Zero, pSchemeGuid,
                    IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref friendlyNameSize);
                if (retVal == 0)
                {
                    // Two-call pattern: the first PowerReadFriendlyName call with a null buffer
                    // only reports the size in bytes, and the second call fills a buffer of that
                    // size. The name is UTF-16, so a 10-character name needs 22 bytes including
                    // the terminator.
                    IntPtr pFriendlyName = Marshal.AllocHGlobal((int)friendlyNameSize);
                    retVal = WindowsHelpers.PowerReadFriendlyName(IntPtr.Zero, pSchemeGuid,
                        IntPtr.Zero, IntPtr.Zero, pFriendlyName, ref friendlyNameSize);
                    if (retVal == 0)
                    {
                        // The string is copied into managed memory before the buffer is freed, so
                        // it stays valid after FreeHGlobal.
                        string friendlyName = Marshal.PtrToStringUni(pFriendlyName);
                        Marshal.FreeHGlobal(pFriendlyName);
                        // The scheme GUID is allocated by PowerGetActiveScheme and freed here (LocalFree).
                        Marshal.FreeHGlobal(pSchemeGuid);
                        return friendlyName;
                    }

                    // The buffer is also freed when the second read fails, before the exception is
                    // thrown below.
                    Marshal.FreeHGlobal(pFriendlyName);
                }
            }

            // Every failure ends here with the last native return code. Because the
            // LakeTinyPowerScheme getter calls this, a binding that reads the power scheme gets
            // this exception when the query fails. The scheme GUID, if one was returned, is freed first.
            Marshal.FreeHGlobal(pSchemeGuid);
            throw new Exception("Error reading current power scheme. Native Win32 error code = " + retVal);
        }

        #endregion
 
        #region Constructor

        public LakeTinyViewModel()
            : base(0)
        {
            // Without system data the model stays null, and every property getter that reads
            // mLakeTinyData would then throw, so bindings must not be evaluated in this state.
            if (SystemData == null)
            {
                return;
            }

            LakeTinyModel = SystemData.GetLakeTiny();
        }

        #endregion Constructor

        #region Methods

        public bool CanEnableLakeTiny
        {
            get { return (IsLakeTinySupported && !IsLakeTinyEnabled); }
        }

        public bool CanDisableLakeTiny
        {
            get { return (IsLakeTinySupported && IsLakeTinyEnabled); }
        }

        public bool CanEnableDisableManualMode
        {
            get { return (IsLakeTinySupported && IsLakeTinyEnabled); }
        }

        public bool CanChangeGear
        {
            // Gears can change only in manual mode on an enabled, supported feature; this matches
            // the check repeated in ChangeGearAction.
            get { return(IsLakeTinySupported && IsLakeTinyEnabled && !IsAutoMode); }
        }

        /// <summary>
        /// Stores any updated LakeTiny data and raise PropertyChanged for any dependent UI controls.
        /// </summary>
        /// <param name="updatedData">The LakeTiny model containing updated data.</param>
        /// <param name="propertyName">The name of the property being updated.</param>
        /// <param name="propertyValue">The new value of that property.</param>
        public void UpdateLakeTinyProperties(LakeTinyData updatedData, string propertyName, object propertyValue)
        {
            // Only a null updatedData ends the method early; otherwise updatedData is not used
            // further, and the change is written to the current LakeTinyModel.
            if (updatedData == null)
            {
                return;
            }

            // A null value skips the model write but still refreshes the bindings, so a caller can
            // force a redraw without changing anything.
            if (propertyValue != null)
            {
                UpdateModelProperty(LakeTinyModel, propertyName, propertyValue);
            }

            // Raise a PropertyChanged event for the controls data binding against the
            // top-level property, since any change to a sub-property (e.g. IsLakeTinyEnabled)
            // should refresh any control bound to the parent (i.e. LakeTiny).
            OnPropertyChanged("EnabledDisabledDisplay");
            OnPropertyChanged("CanEnableLakeTiny");
            OnPropertyChanged("CanDisableLakeTiny");
            OnPropertyChanged("IsLakeTinySupported");
            OnPropertyChanged("IsLakeTinyEnabled");
            OnPropertyChanged("IsLakeTinyDisabled");
            OnPropertyChanged("IsManualMode");
            OnPropertyChanged("IsAutoMode");
            OnPropertyChanged("LakeTinyGear1");
            OnPropertyChanged("LakeTinyGear2");
            OnPropertyChanged("LakeTinyGear3");
            OnPropertyChanged("LakeTinyPowerScheme");
        }

        /// <summary>
        /// Create a configure action containing the current values on the server.
        /// </summary>
        /// <returns>Returns a configure action containing the current LakeTiny value.</returns>
        private LakeTinyConfigureAction CreateLakeTinyAction()
        {
            LakeTinyConfigureAction cfgUpdateAction = LakeTinyConfigureAction.Create();
            // The action holds the same LakeTinyData instance as this view model, so the edits
            // made to cfgUpdateAction.LakeTiny by the callers also change the model shown here
            // before the server has applied them.
            cfgUpdateAction.LakeTiny = LakeTinyModel;
            return cfgUpdateAction;
        }

        public void EnableDisableLakeTinyAction(bool enable)
        {
            // Initialize a configure action to contain the updated server info.
            LakeTinyConfigureAction cfgUpdateAction = CreateLakeTinyAction();

            // Set the new enabled/disabled state.
            cfgUpdateAction.LakeTiny.IsEnabled = enable;

            // Default to auto mode. This will ensure that if we're re-enabling, we don't
            // default back to bypass (manual) mode.
            cfgUpdateAction.LakeTiny.IsAutoMode = true;

            // Send the configure action to the action helper to apply to the server.
            ActionHelper.ApplyAsynchronousAction(cfgUpdateAction);
        }

        /// <summary>
        /// Enable or disable LakeTiny's automatic mode.  The action is only applied
        /// when the requested mode differs from the current one.
        /// </summary>
        /// <param name="autoMode">True/false indicating whether to enable automatic mode.</param>
        public void EnableDisableAutoModeAction(bool autoMode)
        {
            // The mode check reads IsManualMode, which is false whenever the feature is disabled,
            // so switching to auto is only sent while enabled; switching to manual is sent
            // whenever IsAutoMode is set, even if the feature is off.
            if (IsManualMode && autoMode || IsAutoMode && !autoMode)
            {
                // Initialize a configure action to contain the updated server info.
                LakeTinyConfigureAction cfgUpdateAction = CreateLakeTinyAction();

                // Set the new auto mode state.
                cfgUpdateAction.LakeTiny.IsAutoMode = autoMode;

                // Changing the mode also resets the gear to 1.
                cfgUpdateAction.LakeTiny.Gear = '1';

                // Send the configure action to the action helper to apply to the server.
                ActionHelper.ApplyAsynchronousAction(cfgUpdateAction);
            }
        }

        /// <summary>
        /// Changes LakeTiny's gear.  While the GUI will (should) disable manual mode and gear-changing
        /// when LakeTiny is in auto mode or disabled, we'll also check in case a command gets created 
        /// a different way (using the relay command typically enforces states).
        /// </summary>
        /// <param name="gear">Specifies the gear to change to</param>
        public void ChangeGearAction(char gear)
        {
            // This repeats the state check for callers that skip CanChangeGear; unlike
            // CanChangeGear it does not test IsLakeTinySupported.
            if (IsLakeTinyEnabled && !IsAutoMode)
            {
                // Initialize a configure action to contain the updated server info.
                LakeTinyConfigureAction cfgUpdateAction = CreateLakeTinyAction();

                // Set the new gear value.
                cfgUpdateAction.LakeTiny.Gear = gear;

                // Send the configure action to the action helper to apply to the server.
                ActionHelper.ApplyAsynchronousAction(cfgUpdateAction);
            }
        }

        #endregion Methods

        #region Commands

        public RelayCommand EnableLakeTinyCommand
        {
            get
            {
                if (mEnableLakeTinyCommand == null)
                {
                    mEnableLakeTinyCommand = new RelayCommand(EnableLakeTiny, CanEnableLT);
                }

                return mEnableLakeTinyCommand;
            }
        }

        public void EnableLakeTiny(object parameter)
        {
            // Since a command interface happens due to action triggers on the UI, it means we
            // can only operate via string input.
            EnableDisableLakeTinyAction(bool.Parse((string)parameter));
        }

        public bool CanEnableLT(object parameter)
        {
            // The cache's busy flag blocks the command while earlier work is still running, which
            // helps prevent overlapping configure actions.
            return (SystemDataViewModel.Cache == null || !SystemDataViewModel.Cache.IsBusy) && CanEnableLakeTiny;
        }

        public RelayCommand DisableLakeTinyCommand
        {
            get
            {
                if (mDisableLakeTinyCommand == null)
                {
                    mDisableLakeTinyCommand = new RelayCommand(DisableLakeTiny, CanDisableLT);
                }

                return mDisableLakeTinyCommand;
            }
        }

        public void DisableLakeTiny(object parameter)
        {
            // Since a command interface happens due to action triggers on the UI, it means we
            // can only operate via string input.
            EnableDisableLakeTinyAction(bool.Parse((string)parameter));
        }

        public bool CanDisableLT(object parameter)
        {
            return (SystemDataViewModel.Cache == null || !SystemDataViewModel.Cache.IsBusy) && CanDisableLakeTiny;
        }

        public void EnableDisableAutoMode(object parameter)
        {
            // Only a boxed bool is accepted. A null parameter throws NullReferenceException here
            // instead of ArgumentException, because GetType is called on it.
            if (!(parameter is bool))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Parameter was supposed to be Boolean, but got {0}", parameter.GetType().Name));
            }
            EnableDisableAutoModeAction((bool)parameter);
        }

        public void EnableDisableAutoMode(bool enable)
        {
            EnableDisableAutoModeAction(enable);
        }

        public void ChangeGear(char parameter)
        {
            ChangeGearAction(parameter);
        }
        #endregion
    }
}
