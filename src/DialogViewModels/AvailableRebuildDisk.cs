/*
 * Wraps a disk as a radio-button option for the rebuild volume dialog, showing the disk's long GB
 * name and giving each option the same group name.
 */
using IAStorViewModel.L10N;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.DataViewModels;
using PSI;
using StorageCommon;

namespace IAStorViewModel.DialogViewModels
{
    /// <summary>
    /// Represents a disk that can be selected to rebuild a volume.
    /// </summary>
    public class AvailableRebuildDisk : RadioButtonView
    {
        public AvailableRebuildDisk(RebuildVolumeDialogViewModel viewModel, string property, DiskViewModel disk)
            : base(viewModel, property, disk)
        {
            // With a null disk, the base is still built, but Display, AutomationName and GroupName
            // are left unset.
            if (disk != null)
            {
                Display = disk.LongNameGB;
                AutomationName = "RadioButton_" + disk.AutomationName.ToString();
                GroupName = "AvailableDiskGroup";
            }
        }
    }
}
