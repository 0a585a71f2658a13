// Stand-in for the storage service's shared domain types (StorageCommon): the value sets that the
// system description and the actions use. Only the members the library and the stand-in use.
namespace StorageCommon
{
    /// <summary>Srt and CachingAccel are one value: the cache (SRT) acceleration of a controller.</summary>
    public enum AccelerationType { NoneActive, CachingAccel, Srt = CachingAccel, OptaneAccel }

    public enum ComponentDomain { Controller, Driver }

    public enum ConnectionInterfaceDomain { Sata, NVMe }

    /// <summary>Sas marks an enterprise controller (PsiSystemDataModel.IsEnterprise).</summary>
    public enum ControllerDomain { SATA, Pch, Sas }

    public enum DeviceTypeDomain { HardDisk, Port }

    public enum DiskStateDomain { Normal, DiskOffline, Failed, Locked, NeedsUpdate, Oem, Removed, Unknown }

    public enum DiskTypeDomain { Undefined, Ata, HardDisk, SolidState, Pcie }

    /// <summary>HSP and SpareOfflineRemoval are one value: a spare.</summary>
    public enum DiskUsageDomain
    {
        Unknown, Jbod, Array, HSP, SYSTEM, UNINITIALIZED, InitializingArray, OutOfSync, VolInitializationFailed,
        IrrtMount, Accelerated, Acceleration, AcceleratedBackingStore, AcceleratedNonRedundantArray,
        NgsaBackingStore, SpareOfflineRemoval = HSP
    }

    public enum EndDeviceTypeDomain { Disk, ATAPI }

    public enum HybridNvmeDiskTypeDomain { NotAssigned }

    public enum IrrtSyncDomain { Continuous, OnRequest }

    public enum NgsaDiskPairStatusDomain { Normal, Degraded }

    public enum NgsaInitialDataLocationDomain { None, SlowDisk }

    public enum NgsaMigrationTypeDomain { None, Concatenation, Separation }

    public enum NgsaOperationStatusDomain
    {
        None, StartingNgsaCreation, PreparingDevicesForMigration, AuditingNgsaAfterMigration, AuditingVolumeAfterMigration,
        CreatingNgsaOptionalRom, RemovingOptionalRom, ExitingFromSeparationError
    }

    public enum NgsaPinningStatusDomain
    {
        Unknown, SupportedAndEnabled, OptaneDisabled, DataDriveUnsupported, FileCacheTooSmall, SkuTooSmall, OperationInProgress
    }

    public enum NgsaVolumeConcatStateDomain { Normal, Rebuilding, InCorrectMigrationContext, InCorrectFastDevice, WrongFastDevice }

    public enum PartitionTypeDomain { None, Mbr, Gpt }

    public enum RaidLevelDomain
    {
        Unknown, Undefined, Raid0, Raid1, Raid10, Raid5, Raid1E, Raid1Intel, OneE, Cache, NH, RaidTBT, Reset,
        RST_LEGACY_HYBRID_MIRRORED, RST_LEGACY_HYBRID_SPANNED
    }

    public enum StorageStatusDomain { Normal, Warning, Error }

    public enum StripSizeDomain { Size4KB, Size8KB, Size16KB, Size32KB, Size64KB, Size128KB }

    public enum SystemFeaturesDomain
    {
        VolumesAndArrays, ReadPatrol, AutoRebuild, HardwareAcceleration, CachingAcceleration, OptaneAcceleration,
        ModifyJbodToSpareAndBack, RapidRecover, CPo, PerformanceMode, EmailNotification, Rr8ImsmContainerSupport,
        Coercion, Orom2TbDisks
    }

    public enum VolumeCachePolicyDomain { WriteThrough, WriteBackFlushAhead, WriteBackFlushBehind }

    public enum VolumeStateDomain
    {
        Normal, Initialized, Initializing, NormalVerifying, NeedsVerify, Pending, Degraded, DegradedWithIrrt, IrrtOnly,
        Failed, FailedRedundancyFromDegraded, FailedRedundancyFromNoRedundancy, Locked, NeedsRebuildProtected,
        NeedsReplacement, NeedsUpdate, NeedsWriteCacheInvalidate, InvalidatingCache, InvalidateCacheFailed,
        RebuildInitFailed_NoRedundancy, RebuildInitRequested, Rebuilding, Rebuilding_Migrating, Rebuilding_NoRedundancy,
        RecoveryVolumeDataExposed, RecoveryVolumeDataHidden, Reserved, Uninitialized
    }
}
