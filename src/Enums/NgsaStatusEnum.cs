/*
 * Status codes with fixed values from 0 to 10, where 0 is Unknown, so each name keeps its integer
 * when converted either way.
 */
namespace IAStorViewModel.Enums
{
    public enum NgsaStatusEnum
    {
        Unknown = 0,
        Enabled = 1,
        Disabled = 2,
        EnabledRebootRequired = 3,
        DisabledRebootRequired = 4,
        ConcatenationMigration = 5,
        SeparationMigration = 6,
        Rebuild = 7,
        NgsaCreationStarted = 8,
        NgsaSeparationFinalizing = 9,
        NgsaSeparationInitializing = 10
    }
}
