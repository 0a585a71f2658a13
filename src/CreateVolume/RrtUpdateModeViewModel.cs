#region -- using --

using System;
using System.Globalization;
using System.Windows;
using IAStorViewModel.ControlViewModels;

using PSI;

#endregion

namespace IAStorViewModel.CreateVolume
{
    /// <summary>
    /// One radio-button entry per update mode; the mode value itself is what gets selected.
    /// </summary>
    public class RrtUpdateModeViewModel : RadioButtonView
    {
        #region -- Initialization --
        /// <summary>
        /// Create an update mode entry as a radio button option.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="property"></param>
        /// <param name="mode"></param>
        /// <param name="name"></param>
        /// <param name="tooltip"></param>
        /// <param name="enabled"></param>
        public RrtUpdateModeViewModel( CreateVolumeViewModel data, String property, UpdateMode mode, String name, String tooltip, Boolean enabled )
            : base( data, property, mode, enabled )
        {
            Display = name;
            GroupName = "UpdateModeGroup";
            ToolTip = tooltip;

            // Invariant culture keeps the automation name the same under every locale, e.g.
            // "UpdateModeContinuous" for a mode named Continuous.
            AutomationName = String.Format( CultureInfo.InvariantCulture, "UpdateMode{0}", mode.ToString() );

        }
        #endregion

   }
}
