/*
 * Turns the system's and the parent controller's hybrid hinting state into display text and flags.
 * It also re-raises change notifications when a hinting disk's status text changes. The
 * constructor builds a ControllerViewModel from the controller data. Calling UpdateRelationships
 * or SetHintingDevices then subscribes to every disk on that controller that has hinting enabled.
 * When such a disk reports a StatusDisplay change, FireNotifications tells bindings to re-read
 * every hinting display property and refreshes command bindings.
 */
using IAStorUtil.TableConverters;
using IAStorViewModel.L10N;
using static IAStorViewModel.L10N.IAStorViewModel;
using PSI;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace IAStorViewModel.DataViewModels
{
    public class HybridHintViewModel : BaseDataViewModel
    {
        #region Properties

        /// <summary>
        /// Created in the constructor from the same ControllerData whose ID keys this view model;
        /// both display properties and disk subscription read through it.
        /// </summary>
        public ControllerViewModel ParentControllerVM
        {
            get;
            set;
        }

        /// <summary>
        /// Depends only on IsHintingEnabled, so a missing SystemDataViewModel also yields the
        /// UH_1_0_15 text.
        /// </summary>
        public string HintingEnabledDisplay
        {
            get
            {
                if (IsHintingEnabled)
                {
                    return UH_1_0_14;
                }
                return UH_1_0_15;
            }
        }

        /// <summary>
        /// UV_10_5_6 is always the format string; only its argument changes: the controller's
        /// enabled or disabled text when hybrid hinting is supported, otherwise UV_10_5_81.
        /// </summary>
        public string AccelerationModeDisplay
        {
            get
            {
                if (ParentControllerVM.IsHybridHintingSupported)
                {
                    return string.Format(CultureInfo.CurrentCulture, UV_10_5_6, SystemTableConverters.GetHintingEnabledDisabledDisplay(ParentControllerVM.IsHybridHintingEnabled, CultureInfo.CurrentCulture));
                }
                return string.Format(CultureInfo.CurrentCulture, UV_10_5_6, UV_10_5_81);
            }
        }
        #endregion

        #region Functions

        public HybridHintViewModel(ControllerData ct) : base(ct.ControllerID)
        {
            ParentControllerVM = new ControllerViewModel(ct);
        }
        /// <summary>
        /// Virtual hook for rebuilding links to child objects; here it only re-subscribes to
        /// hinting disks.
        /// </summary>
        public virtual void UpdateRelationships()
        {   
            SetHintingDevices();
        }
       /// <summary>
       /// Safe to call repeatedly; with no parent controller it does nothing.
       /// </summary>
       public void SetHintingDevices()
        {
            if (this.ParentControllerVM == null)
            {
                return;
            }
            // A handler added by an earlier call is removed first, so each disk is watched once.
            foreach (DiskViewModel disk in this.ParentControllerVM.AllAvailableDisksOnController)
            {
                // Disks without a model or with hinting off get no handler, so their status
                // changes never trigger FireNotifications.
                if (disk.DiskModel != null && disk.DiskModel.IsHintingEnabled)
                {
                    disk.PropertyChanged -= Hinting_PropertyChanged;
                    disk.PropertyChanged += Hinting_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Reports false when there is no SystemDataViewModel, rather than throwing.
        /// </summary>
        public bool IsHintingEnabled
        {
            get
            {
                if (this.SystemDataViewModel != null && this.SystemDataViewModel.HintingEnabled)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsHintingSupported
        {
            get
            {
                if (this.SystemDataViewModel != null && this.SystemDataViewModel.HintingSupported)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Other property names from the disk are ignored, so only status text changes cause the
        /// notification burst and command refresh.
        /// </summary>
        private void Hinting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StatusDisplay")
            {
                FireNotifications();
                DataHelper.RefreshCommandBinding();
            }
        }
        #endregion
        /// <summary>
        /// Raises each name separately so views bound to any of these hinting properties
        /// re-evaluate after a disk status change.
        /// </summary>
        public void FireNotifications()
        {
            OnPropertyChanged("HintingDeviceDisplay");
            OnPropertyChanged("HybridGraphicComponents");
            OnPropertyChanged("ControllerHybridHintingDisplay");
            OnPropertyChanged("AccelerationModeDisplay");
            OnPropertyChanged("HintingEnabledDisplay");
            OnPropertyChanged("IsHintingEnabled");
            OnPropertyChanged("IsHintingSupported");
        }
    }
}
