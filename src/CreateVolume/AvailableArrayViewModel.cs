using System;
using System.Globalization;

using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.L10N;
using PSI;

namespace IAStorViewModel.CreateVolume
{
    /// <summary>
    /// Represents the display model of an available Array.
    /// </summary>
    public class AvailableArrayViewModel : RadioButtonView
    {
        #region Constructors
        /// <summary>
        /// Instantiates the display model of an available Array.
        /// </summary>
        public AvailableArrayViewModel(CreateVolumeViewModel parent, string property, ArrayViewModel array)
            : base(parent, property, array)
        {
            this.GroupName = "RaidLevelGroup";
            this.ToolTip = String.Empty;
            // The automation name is built from the wrapped array view model, so it is
            // "AvailableArrayNo" only when no array view model was passed; it uses the invariant
            // culture so UI automation lookups do not depend on the user's locale.
            this.AutomationName = this.AssociatedObject == null ?
                "AvailableArrayNo" :
                String.Format(CultureInfo.InvariantCulture, "AvailableArray{0}", ((ArrayViewModel)this.AssociatedObject).ArrayModel.Array);
            // Display stays unset when the view model or its data model is null, so ToString then
            // returns whatever the base class holds.
            if (array != null && array.ArrayModel != null)
            {
                // A null array in the data model is shown with a separate localized label instead
                // of being formatted into the name label.
                if (array.ArrayModel.Array == null)
                {
                    this.Display = IAStorViewModel.L10N.IAStorViewModel.UH_1_0_22;
                }
                else
                {
                    this.Display = String.Format(CultureInfo.CurrentCulture, IAStorViewModel.L10N.IAStorViewModel.UH_1_0_20, array.ArrayModel.Array);
                }
            }
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the display model of this available array.
        /// </summary>
        public ArrayViewModel ArrayViewModel
        {
            // Unlike the other accessors this one has no null check; it returns null when no array
            // view model was passed.
            get { return (ArrayViewModel)this.AssociatedObject; }
        }

        /// <summary>
        /// Gets the data model of this available array.
        /// </summary>
        public ArrayData ArrayModel
        {
            // Every accessor below returns null rather than throwing when no array view model is
            // associated.
            get { return this.AssociatedObject == null ? null : ((ArrayViewModel)this.AssociatedObject).ArrayModel; }
        }

        /// <summary>
        /// Gets the total size of this available array.
        /// </summary>
        public string DisplayTotalSizeMB
        {
            get { return this.AssociatedObject == null ? null : ((ArrayViewModel)this.AssociatedObject).DisplayTotalSizeMB; }
        }

        /// <summary>
        /// Gets the free size of this available array.
        /// </summary>
        public string DisplayFreeSizeMB
        {
            get { return this.AssociatedObject == null ? null : ((ArrayViewModel)this.AssociatedObject).DisplayFreeSizeMB; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Produces a string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // The display label doubles as the text form, so lists that call ToString show the
            // localized name.
            return this.Display;
        }
        #endregion Methods
    }
}
