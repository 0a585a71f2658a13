// Stand-in for the storage client's row types (PSI.*Data): typed views of the rows of the
// stand-in's DataSet, one table per type (see PsiTableData). Each has a public () and (DataRow)
// constructor, which SystemDataViewModel looks up by reflection, and a setter for every property,
// which BaseDataViewModel.UpdateModelProperty uses by reflection.
using System.Data;
using StorageCommon;

namespace PSI
{
    public class ArrayData : PsiTableData
    {
        public ArrayData() { }
        public ArrayData(DataRow row) : base(row) { }
        public override string Key => "Array";

        public string Array { get => Get<string>(); set => Set(value); }
        public uint ArrayID { get => Get<uint>(); set => Set(value); }
        public ulong TotalSize { get => Get<ulong>(); set => Set(value); }
        public ulong FreeSize { get => Get<ulong>(); set => Set(value); }
    }

    public class ControllerData : PsiTableData
    {
        public ControllerData() { }
        public ControllerData(DataRow row) : base(row) { }
        public override string Key => "Controller";

        public string Controller { get => Get<string>(); set => Set(value); }
        public uint ControllerID { get => Get<uint>(); set => Set(value); }
        public ControllerDomain ControllerType { get => Get<ControllerDomain>(); set => Set(value); }
        public uint DeviceId { get => Get<uint>(); set => Set(value); }
        public uint VendorId { get => Get<uint>(); set => Set(value); }
        public bool IsDetached { get => Get<bool>(); set => Set(value); }
        public bool? IsReadPatrolEnabled { get => Get<bool?>(); set => Set(value); }
        public bool? IsRohiEnabled { get => Get<bool?>(); set => Set(value); }
        public uint? MaxVolumesPerHBA { get => Get<uint?>(); set => Set(value); }
        public uint? NgsaRaidCountValue { get => Get<uint?>(); set => Set(value); }
        public uint? RemainingRaidVolumeCountAvailable { get => Get<uint?>(); set => Set(value); }
        public bool? SupportsUnlock { get => Get<bool?>(); set => Set(value); }
        public bool NotCompatibleWithDriver { get => Get<bool>(); set => Set(value); }
    }

    public class DiskData : PsiTableData
    {
        public DiskData() { }
        public DiskData(DataRow row) : base(row) { }
        public override string Key => "DeviceID";

        /// <summary>The disk's end device (EndDevice.DeviceID).</summary>
        public uint DeviceID { get => Get<uint>(); set => Set(value); }
        /// <summary>The array the disk belongs to, null when none.</summary>
        public string Array { get => Get<string>(); set => Set(value); }
        public PartitionTypeDomain DiskPartitionType { get => Get<PartitionTypeDomain>(); set => Set(value); }
        public DiskTypeDomain DiskType { get => Get<DiskTypeDomain>(); set => Set(value); }
        /// <summary>The enclosure the disk sits in (Enclosure.EnclosureID), null when none.</summary>
        public uint? Enclosure { get => Get<uint?>(); set => Set(value); }
        public bool HasPartition { get => Get<bool>(); set => Set(value); }
        public uint HmbMemorySizeInMegaBytes { get => Get<uint>(); set => Set(value); }
        public HybridNvmeDiskTypeDomain HybridNvmeDiskType { get => Get<HybridNvmeDiskTypeDomain>(); set => Set(value); }
        public bool IsHintingEnabled { get => Get<bool>(); set => Set(value); }
        public bool IsHmbEnabled { get => Get<bool>(); set => Set(value); }
        public bool IsHmbSupported { get => Get<bool>(); set => Set(value); }
        public bool IsMasterDisk { get => Get<bool>(); set => Set(value); }
        public bool IsOptaneModule { get => Get<bool>(); set => Set(value); }
        public bool? IsPasswordLimitReached { get => Get<bool?>(); set => Set(value); }
        /// <summary>The password a locked disk opens with, and the wrong ones it still accepts (DiskUnlockAction).</summary>
        public string Password { get => Get<string>(); set => Set(value); }
        public uint? PasswordRetriesLeft { get => Get<uint?>(); set => Set(value); }
        public bool IsSsd { get => Get<bool>(); set => Set(value); }
        public bool IsSshd { get => Get<bool>(); set => Set(value); }
        public bool IsSystemDisk { get => Get<bool>(); set => Set(value); }
        public DiskStateDomain State { get => Get<DiskStateDomain>(); set => Set(value); }
        public ulong TotalSize { get => Get<ulong>(); set => Set(value); }
        public DiskUsageDomain Usage { get => Get<DiskUsageDomain>(); set => Set(value); }
    }

    public class EndDeviceData : PsiTableData
    {
        public EndDeviceData() { }
        public EndDeviceData(DataRow row) : base(row) { }
        public override string Key => "DeviceID";

        public uint DeviceID { get => Get<uint>(); set => Set(value); }
        /// <summary>The controller the device is attached to (Controller.Controller).</summary>
        public string Controller { get => Get<string>(); set => Set(value); }
        public string ControllerSerialNumber { get => Get<string>(); set => Set(value); }
        public string SerialNumber { get => Get<string>(); set => Set(value); }
        public EndDeviceTypeDomain Type { get => Get<EndDeviceTypeDomain>(); set => Set(value); }
        public ulong AllocatedSpaceInBytes { get => Get<ulong>(); set => Set(value); }
        public ulong AvailableForCacheSpaceInBytes { get => Get<ulong>(); set => Set(value); }
        public ulong? SasAddress { get => Get<ulong?>(); set => Set(value); }
        public uint? ScsiBus { get => Get<uint?>(); set => Set(value); }
    }

    public class EnclosureData : PsiTableData
    {
        public EnclosureData() { }
        public EnclosureData(DataRow row) : base(row) { }
        public override string Key => "EnclosureID";

        public uint EnclosureID { get => Get<uint>(); set => Set(value); }
        public string EnclosureKey { get => Get<string>(); set => Set(value); }
    }

    public class ErrorData : PsiTableData
    {
        public ErrorData() { }
        public ErrorData(DataRow row) : base(row) { }
        public override string Key => "Error";

        public string Error { get => Get<string>(); set => Set(value); }
        public uint ErrorCode { get => Get<uint>(); set => Set(value); }
        public string ActionError { get => Get<string>(); set => Set(value); }
        public string ErrorMessage { get => Get<string>(); set => Set(value); }
        public string DebugInfo { get => Get<string>(); set => Set(value); }
        public bool? IsBusyError { get => Get<bool?>(); set => Set(value); }
    }

    public class LakeTinyData : PsiTableData
    {
        public LakeTinyData() { }
        public LakeTinyData(DataRow row) : base(row) { }
        public override string Key => "PowerScheme";

        public char Gear { get => Get<char>(); set => Set(value); }
        public bool IsAutoMode { get => Get<bool>(); set => Set(value); }
        public bool IsEnabled { get => Get<bool>(); set => Set(value); }
        public bool IsSupported { get => Get<bool>(); set => Set(value); }
        public string PowerScheme { get => Get<string>(); set => Set(value); }
    }

    public class NGSAData : PsiTableData
    {
        public NGSAData() { }
        public NGSAData(DataRow row) : base(row) { }
        public override string Key => "ControllerID";

        public uint ControllerID { get => Get<uint>(); set => Set(value); }
        public NgsaInitialDataLocationDomain InitialDataLocation { get => Get<NgsaInitialDataLocationDomain>(); set => Set(value); }
        public bool IsRestartRequired { get => Get<bool>(); set => Set(value); }
        public bool IsSupported { get => Get<bool>(); set => Set(value); }
        public NgsaMigrationTypeDomain MigrationType { get => Get<NgsaMigrationTypeDomain>(); set => Set(value); }
        public uint NgsaBlockCacheSynchProgress { get => Get<uint>(); set => Set(value); }
        public uint NgsaInitialMigrationProgress { get => Get<uint>(); set => Set(value); }
        public NgsaOperationStatusDomain OperationStatus { get => Get<NgsaOperationStatusDomain>(); set => Set(value); }
        public NgsaPinningStatusDomain PinningStatus { get => Get<NgsaPinningStatusDomain>(); set => Set(value); }
        public NgsaVolumeConcatStateDomain VolumeConcatState { get => Get<NgsaVolumeConcatStateDomain>(); set => Set(value); }
    }

    public class NgsaDiskPairData : PsiTableData
    {
        public NgsaDiskPairData() { }
        public NgsaDiskPairData(DataRow row) : base(row) { }
        public override string Key => "PairID";

        public uint PairID { get => Get<uint>(); set => Set(value); }
        /// <summary>DeviceID of the fast (Optane) disk.</summary>
        public uint FastDiskHandle { get => Get<uint>(); set => Set(value); }
        /// <summary>DeviceID of the slow (data) disk.</summary>
        public uint SlowDiskHandle { get => Get<uint>(); set => Set(value); }
        public NgsaDiskPairStatusDomain NgsaDiskPairStatus { get => Get<NgsaDiskPairStatusDomain>(); set => Set(value); }
    }

    public class NvcData : PsiTableData
    {
        public NvcData() { }
        public NvcData(DataRow row) : base(row) { }
        public override string Key => "ControllerID";

        public uint ControllerID { get => Get<uint>(); set => Set(value); }
    }

    public class PhyData : PsiTableData
    {
        public PhyData() { }
        public PhyData(DataRow row) : base(row) { }
        public override string Key => "Phy";

        public uint Phy { get => Get<uint>(); set => Set(value); }
        /// <summary>The controller of the phy (Controller.Controller).</summary>
        public string Controller { get => Get<string>(); set => Set(value); }
        /// <summary>The port the phy belongs to (Port.Port).</summary>
        public string Port { get => Get<string>(); set => Set(value); }
        /// <summary>The end device attached to the phy (EndDevice.DeviceID), null when none.</summary>
        public uint? DeviceID { get => Get<uint?>(); set => Set(value); }
        public DeviceTypeDomain Type { get => Get<DeviceTypeDomain>(); set => Set(value); }
        public ConnectionInterfaceDomain ConnectionInterface { get => Get<ConnectionInterfaceDomain>(); set => Set(value); }
        public bool? IsExternal { get => Get<bool?>(); set => Set(value); }
        public bool? IsPopulated { get => Get<bool?>(); set => Set(value); }
        public uint NegotiatedLinkSpeed { get => Get<uint>(); set => Set(value); }
        public uint PcieBusSpeed { get => Get<uint>(); set => Set(value); }
        public uint PcieBusWidth { get => Get<uint>(); set => Set(value); }
        public uint? PhyNumber { get => Get<uint?>(); set => Set(value); }
        public uint? ScsiBus { get => Get<uint?>(); set => Set(value); }
        public uint? ScsiTarget { get => Get<uint?>(); set => Set(value); }
    }

    public class PortData : PsiTableData
    {
        public PortData() { }
        public PortData(DataRow row) : base(row) { }
        public override string Key => "Port";

        public string Port { get => Get<string>(); set => Set(value); }
        /// <summary>The controller of the port (Controller.Controller).</summary>
        public string Controller { get => Get<string>(); set => Set(value); }
        public uint? ScsiTarget { get => Get<uint?>(); set => Set(value); }
    }

    public class RaidTypeData : PsiTableData
    {
        public RaidTypeData() { }
        public RaidTypeData(DataRow row) : base(row) { }
        public override string Key => "RaidLevel";

        public string RaidType { get => Get<string>(); set => Set(value); }
        /// <summary>The controller that offers the RAID type (Controller.Controller).</summary>
        public string Controller { get => Get<string>(); set => Set(value); }
        public RaidLevelDomain RaidLevel { get => Get<RaidLevelDomain>(); set => Set(value); }
        public int NumericLevel { get => Get<int>(); set => Set(value); }
        public bool IsSupported { get => Get<bool>(); set => Set(value); }
    }

    public class RoutingDeviceData : PsiTableData
    {
        public RoutingDeviceData() { }
        public RoutingDeviceData(DataRow row) : base(row) { }
        public override string Key => "EnclosureID";

        public uint EnclosureID { get => Get<uint>(); set => Set(value); }
        /// <summary>The controller the routing device hangs off (Controller.Controller).</summary>
        public string Controller { get => Get<string>(); set => Set(value); }
    }

    public class VersionData : PsiTableData
    {
        public VersionData() { }
        public VersionData(DataRow row) : base(row) { }
        public override string Key => "ID";

        public ComponentDomain Component { get => Get<ComponentDomain>(); set => Set(value); }
        /// <summary>What the version belongs to; for a Controller component the controller's name.</summary>
        public string ID { get => Get<string>(); set => Set(value); }
        public string VersionString { get => Get<string>(); set => Set(value); }
    }

    public class VolumeData : PsiTableData
    {
        public VolumeData() { }
        public VolumeData(DataRow row) : base(row) { }
        public override string Key => "Volume";

        public string Volume { get => Get<string>(); set => Set(value); }
        public uint VolumeID { get => Get<uint>(); set => Set(value); }
        /// <summary>The array the volume lives on (Array.Array).</summary>
        public string Array { get => Get<string>(); set => Set(value); }
        /// <summary>The volume's RAID type (RaidType.RaidType).</summary>
        public string RaidType { get => Get<string>(); set => Set(value); }
        public VolumeStateDomain State { get => Get<VolumeStateDomain>(); set => Set(value); }
        public bool IsRaidLevelSupported { get => Get<bool>(); set => Set(value); }
        public bool IsInitialized { get => Get<bool>(); set => Set(value); }
        public VolumeCachePolicyDomain CachePolicy { get => Get<VolumeCachePolicyDomain>(); set => Set(value); }
        public IrrtSyncDomain IrrtSyncPolicy { get => Get<IrrtSyncDomain>(); set => Set(value); }
        public bool IsAccelerated { get => Get<bool>(); set => Set(value); }
        public StripSizeDomain StripSize { get => Get<StripSizeDomain>(); set => Set(value); }
        /// <summary>A RAID 5 volume's write-hole mode; a changed column must be a property, as SystemDataViewModel reads it by name.</summary>
        public RaidWriteHoleDomain RaidWriteHole { get => Get<RaidWriteHoleDomain>(); set => Set(value); }
        /// <summary>Capacity in bytes; 0 on a new volume means all the array's free space.</summary>
        public ulong Size { get => Get<ulong>(); set => Set(value); }
        /// <summary>Blocks whose redundant copies disagree; a repairing verify clears them.</summary>
        public ulong InconsistentBlocks { get => Get<ulong>(); set => Set(value); }
        /// <summary>Inconsistencies found by the last verify.</summary>
        public ulong VerificationErrors { get => Get<ulong>(); set => Set(value); }
    }
}
