// Stand-in for the storage client's system data model (PSI.PsiSystemDataModel): answers the
// collections and lookups from the stand-in's DataSet (one table per row type, plus the tables
// Feature (Feature, Controller: a feature of one controller, or of the system when Controller is
// empty) and DefaultStripSizeMix / DefaultStripSizeAllSSD (Controller, RaidLevel, StripSize)).
// Relations go by key columns: EndDevice.Controller, Disk.DeviceID = EndDevice.DeviceID,
// Disk.Array / Volume.Array, Volume.RaidType, Phy.Controller / Phy.Port / Phy.DeviceID,
// Nvc.ControllerID / NGSA.ControllerID, RoutingDevice.Controller, Disk.Enclosure.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using StorageCommon;

namespace PSI
{
    public class PsiSystemDataModel
    {
        private readonly bool mViewsOfRows;

        /// <summary>A model whose objects hold their values from when they are made, or, for the actions (viewsOfRows), read and write the rows.</summary>
        internal PsiSystemDataModel(DataSet dataSet, bool viewsOfRows = false)
        {
            DataSet = dataSet;
            mViewsOfRows = viewsOfRows;
        }

        /// <summary>The tables the model answers from; lock it while changing them.</summary>
        internal DataSet DataSet { get; }

        /// <summary>The model of the connected storage system.</summary>
        public static PsiSystemDataModel Create()
        {
            return PSIClient.PsiClient.Instance.SystemDataModel;
        }

        public static List<T> ToList<T>(IEnumerable<T> items)
        {
            return items == null ? new List<T>() : new List<T>(items);
        }

        #region Collections

        public List<ArrayData> ArrayCollection => Rows<ArrayData>();
        public List<ControllerData> ControllerCollection => Rows<ControllerData>();
        public List<EndDeviceData> EndDeviceCollection => Rows<EndDeviceData>();
        public List<NGSAData> NGSACollection => Rows<NGSAData>();
        public List<NgsaDiskPairData> NgsaDiskPairCollection => Rows<NgsaDiskPairData>();
        public List<NvcData> NvcCollection => Rows<NvcData>();
        public List<PhyData> PhyCollection => Rows<PhyData>();
        public List<PortData> PortCollection => Rows<PortData>();
        public List<RoutingDeviceData> RoutingDeviceCollection => Rows<RoutingDeviceData>();
        public List<VersionData> VersionCollection => Rows<VersionData>();
        public List<VolumeData> VolumeCollection => Rows<VolumeData>();
        internal List<DiskData> DiskCollection => Rows<DiskData>();
        internal List<RaidTypeData> RaidTypeCollection => Rows<RaidTypeData>();

        /// <summary>The object of type T for a row of its table.</summary>
        internal T Of<T>(DataRow row) where T : PsiTableData
        {
            var data = (T)Activator.CreateInstance(typeof(T), row);
            return mViewsOfRows ? (T)data.ViewOfRow() : data;
        }

        /// <summary>Objects for the current rows of the table of T.</summary>
        internal List<T> Rows<T>() where T : PsiTableData
        {
            var result = new List<T>();
            lock (DataSet)
            {
                DataTable table = DataSet.Tables[PsiTableData.TableNameOf(typeof(T))];
                if (table == null)
                {
                    return result;
                }
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        result.Add(Of<T>(row));
                    }
                }
            }
            return result;
        }

        #endregion

        #region Lookups

        public ControllerData GetController(string controller)
        {
            return ControllerCollection.FirstOrDefault(c => c.Controller == controller);
        }

        public DiskData GetDisk(uint id)
        {
            return DiskCollection.FirstOrDefault(d => d.DeviceID == id);
        }

        public VolumeData GetVolume(uint id)
        {
            return VolumeCollection.FirstOrDefault(v => v.VolumeID == id);
        }

        public LakeTinyData GetLakeTiny()
        {
            return Rows<LakeTinyData>().FirstOrDefault();
        }

        public RaidTypeData GetRaidType(string raidType)
        {
            return RaidTypeCollection.FirstOrDefault(r => r.RaidType == raidType);
        }

        public RaidTypeData GetRaidTypeForVolume(VolumeData volume)
        {
            return volume == null ? null : GetRaidType(volume.RaidType);
        }

        public List<RaidTypeData> GetSupportedRaidTypes(ControllerData controller)
        {
            return RaidTypeCollection.Where(r => controller != null && r.Controller == controller.Controller).ToList();
        }

        public EndDeviceData GetEndDeviceForDisk(DiskData disk)
        {
            return disk == null ? null : EndDeviceCollection.FirstOrDefault(e => e.DeviceID == disk.DeviceID);
        }

        public List<DiskData> GetDisksForEndDevice(EndDeviceData endDevice)
        {
            return DiskCollection.Where(d => endDevice != null && d.DeviceID == endDevice.DeviceID).ToList();
        }

        public List<DiskData> GetDisksForEnclosure(EnclosureData enclosure)
        {
            return DiskCollection.Where(d => enclosure != null && d.Enclosure == enclosure.EnclosureID).ToList();
        }

        public ControllerData GetControllerForEndDevice(EndDeviceData endDevice)
        {
            return endDevice == null ? null : GetController(endDevice.Controller);
        }

        public ControllerData GetControllerForDisk(DiskData disk)
        {
            return GetControllerForEndDevice(GetEndDeviceForDisk(disk));
        }

        public ControllerData GetControllerForPhy(PhyData phy)
        {
            return phy == null ? null : GetController(phy.Controller);
        }

        public ControllerData GetControllerForNvc(NvcData nvc)
        {
            return nvc == null ? null : ControllerCollection.FirstOrDefault(c => c.ControllerID == nvc.ControllerID);
        }

        public ControllerData GetControllerForNGSA(NGSAData ngsa)
        {
            return ngsa == null ? null : ControllerCollection.FirstOrDefault(c => c.ControllerID == ngsa.ControllerID);
        }

        public ControllerData GetControllerForRoutingDevice(RoutingDeviceData routingDevice)
        {
            return routingDevice == null ? null : GetController(routingDevice.Controller);
        }

        public ArrayData GetArrayForDisk(DiskData disk)
        {
            return disk == null || string.IsNullOrEmpty(disk.Array) ? null : ArrayCollection.FirstOrDefault(a => a.Array == disk.Array);
        }

        internal List<DiskData> GetDisksForArray(ArrayData array)
        {
            return DiskCollection.Where(d => array != null && !string.IsNullOrEmpty(d.Array) && d.Array == array.Array).ToList();
        }

        internal List<VolumeData> GetVolumesForArray(ArrayData array)
        {
            return VolumeCollection.Where(v => array != null && v.Array == array.Array).ToList();
        }

        public List<VolumeData> GetVolumesForDisk(DiskData disk)
        {
            return VolumeCollection.Where(v => disk != null && !string.IsNullOrEmpty(disk.Array) && v.Array == disk.Array).ToList();
        }

        /// <summary>The controllers of the array's disks.</summary>
        public List<ControllerData> GetControllersForArray(ArrayData array)
        {
            var result = new List<ControllerData>();
            foreach (DiskData disk in GetDisksForArray(array))
            {
                ControllerData controller = GetControllerForDisk(disk);
                if (controller != null && !result.Any(c => c.Controller == controller.Controller))
                {
                    result.Add(controller);
                }
            }
            return result;
        }

        public IEnumerable<ControllerData> GetControllersForVolume(VolumeData volume)
        {
            return volume == null ? new List<ControllerData>() : GetControllersForArray(ArrayCollection.FirstOrDefault(a => a.Array == volume.Array));
        }

        public List<PhyData> GetPhysForController(ControllerData controller)
        {
            return PhyCollection.Where(p => controller != null && p.Controller == controller.Controller).ToList();
        }

        public List<PhyData> GetPhysForDisk(DiskData disk)
        {
            return PhyCollection.Where(p => disk != null && p.DeviceID == disk.DeviceID).ToList();
        }

        public PortData GetPortForPhy(PhyData phy)
        {
            return phy == null ? null : PortCollection.FirstOrDefault(p => p.Port == phy.Port && (p.Controller == null || p.Controller == phy.Controller));
        }

        public bool HasVolumesForRaidLevels(RaidLevelDomain level, ArrayData array)
        {
            return GetVolumesForArray(array).Any(v => GetRaidType(v.RaidType)?.RaidLevel == level);
        }

        /// <summary>A volume is busy while an operation runs on it.</summary>
        public bool IsVolumeBusy(VolumeData volume)
        {
            switch (volume?.State)
            {
                case VolumeStateDomain.Initializing:
                case VolumeStateDomain.NormalVerifying:
                case VolumeStateDomain.Rebuilding:
                case VolumeStateDomain.Rebuilding_Migrating:
                case VolumeStateDomain.Rebuilding_NoRedundancy:
                case VolumeStateDomain.RebuildInitRequested:
                case VolumeStateDomain.InvalidatingCache:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>An enterprise system has a SAS controller.</summary>
        public bool IsEnterprise()
        {
            return ControllerCollection.Any(c => c.ControllerType == ControllerDomain.Sas);
        }

        #endregion

        #region Features and defaults

        /// <summary>A system feature: listed for the system or for any controller.</summary>
        public bool IsFeatureSupported(SystemFeaturesDomain feature)
        {
            return FeatureRows(feature).Any();
        }

        public bool IsFeatureSupported(SystemFeaturesDomain feature, ControllerData controller)
        {
            return controller != null && FeatureRows(feature).Any(f => f.Controller == null || f.Controller == controller.Controller);
        }

        /// <summary>True when any of the controllers supports the feature.</summary>
        public bool IsFeatureSupported(SystemFeaturesDomain feature, List<ControllerData> controllers)
        {
            return controllers != null && controllers.Any(c => IsFeatureSupported(feature, c));
        }

        private IEnumerable<(string Feature, string Controller)> FeatureRows(SystemFeaturesDomain feature)
        {
            return RawRows("Feature", "Feature", "Controller")
                .Where(r => string.Equals(r[0], feature.ToString(), StringComparison.OrdinalIgnoreCase))
                .Select(r => (r[0], r[1]))
                .ToList();
        }

        /// <summary>The controller's default strip size for a RAID level, or null if the tables have none.</summary>
        public StripSizeDomain? GetDefaultStripSize(ControllerData controller, RaidLevelDomain level, bool allSsd)
        {
            if (controller == null)
            {
                return null;
            }
            foreach (string[] row in RawRows(allSsd ? "DefaultStripSizeAllSSD" : "DefaultStripSizeMix", "Controller", "RaidLevel", "StripSize"))
            {
                if ((row[0] == null || row[0] == controller.Controller) && PsiTableData.Convert<RaidLevelDomain?>(row[1]) == level)
                {
                    return PsiTableData.Convert<StripSizeDomain?>(row[2]);
                }
            }
            return null;
        }

        private List<string[]> RawRows(string tableName, params string[] columns)
        {
            var result = new List<string[]>();
            lock (DataSet)
            {
                DataTable table = DataSet.Tables[tableName];
                if (table == null)
                {
                    return result;
                }
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        result.Add(columns.Select(c => table.Columns.Contains(c) ? PsiTableData.Convert<string>(row[c]) : null).ToArray());
                    }
                }
            }
            return result;
        }

        #endregion

        #region Status

        /// <summary>The worst state of the disks and volumes.</summary>
        public StatusResult GetSystemStatus()
        {
            StorageStatusDomain status = StorageStatusDomain.Normal;
            foreach (DiskData disk in DiskCollection)
            {
                status = Worse(status, DiskStatus(disk));
            }
            foreach (VolumeData volume in VolumeCollection)
            {
                status = Worse(status, VolumeStatus(volume.State));
            }
            return new StatusResult(status);
        }

        public StatusResult GaugeDiskStatus(DiskData disk)
        {
            return new StatusResult(DiskStatus(disk));
        }

        private static StorageStatusDomain Worse(StorageStatusDomain a, StorageStatusDomain b)
        {
            return (StorageStatusDomain)Math.Max((int)a, (int)b);
        }

        private static StorageStatusDomain DiskStatus(DiskData disk)
        {
            if (disk == null)
            {
                return StorageStatusDomain.Normal;
            }
            switch (disk.State)
            {
                case DiskStateDomain.Normal:
                    // A disk whose array member data is incomplete needs attention too.
                    return disk.Usage == DiskUsageDomain.OutOfSync || disk.Usage == DiskUsageDomain.VolInitializationFailed
                        ? StorageStatusDomain.Warning : StorageStatusDomain.Normal;
                case DiskStateDomain.Failed:
                case DiskStateDomain.Removed:
                    return StorageStatusDomain.Error;
                default:
                    return StorageStatusDomain.Warning;
            }
        }

        private static StorageStatusDomain VolumeStatus(VolumeStateDomain state)
        {
            switch (state)
            {
                case VolumeStateDomain.Normal:
                case VolumeStateDomain.Initialized:
                case VolumeStateDomain.Initializing:
                case VolumeStateDomain.NormalVerifying:
                case VolumeStateDomain.Pending:
                case VolumeStateDomain.RecoveryVolumeDataExposed:
                case VolumeStateDomain.RecoveryVolumeDataHidden:
                case VolumeStateDomain.Reserved:
                    return StorageStatusDomain.Normal;
                case VolumeStateDomain.Failed:
                case VolumeStateDomain.FailedRedundancyFromDegraded:
                case VolumeStateDomain.FailedRedundancyFromNoRedundancy:
                case VolumeStateDomain.RebuildInitFailed_NoRedundancy:
                    return StorageStatusDomain.Error;
                default:
                    return StorageStatusDomain.Warning;
            }
        }

        #endregion
    }
}
