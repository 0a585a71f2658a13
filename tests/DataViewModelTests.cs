/*
 * Builds the rig system and checks the controller's data view models against it: ports, free and
 * array disks, the ATAPI device, arrays, volumes and their recovery variant, cache, Optane and
 * LakeTiny. Other tests change rows of the client's data set through TestSystem.RowOf or execute
 * actions, then call TestSystem.ProcessChanges and check that view models are updated, added,
 * removed or swapped for another kind. The rest select items and check the current and related
 * flags, call the static lookups, and compare items with the sorting comparers. RecoveryVolume
 * edits the rig XML before Start, and Disk finds a disk view model by device id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using IAStorViewModel.ChangeVolumeType;
using IAStorViewModel.CreateVolume;
using IAStorViewModel.DataViewModels;
using PSI;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// The data view models built from the storage model (J01/J04), their updates from the
    /// client's change set (J03), selection and highlighting, the lookups and the comparers (J05).
    /// </summary>
    [Collection("System")]
    public class DataViewModelTests
    {
        /// <summary>
        /// Instance members of any visibility; the lookup test adds Static to reach the system view
        /// model's private singleton field.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Disks 4 and 5 form Array_0001 holding a recovery (OneE) volume; disk 5 is the master.</summary>
        private static void RecoveryVolume(XDocument d)
        {
            // Disks 4 and 5 leave the free pool: each row names the new array and gets Array
            // usage.
            foreach (string id in new[] { "4", "5" })
            {
                Rig.Row(d, "Disk", "DeviceID", id).SetAttributeValue("Array", "Array_0001");
                Rig.Row(d, "Disk", "DeviceID", id).SetAttributeValue("Usage", "Array");
            }
            // Master flags are set on both disks, disk 5 true and disk 4 false, so the master sort
            // sees one of each.
            Rig.Row(d, "Disk", "DeviceID", "5").SetAttributeValue("IsMasterDisk", "True");
            Rig.Row(d, "Disk", "DeviceID", "4").SetAttributeValue("IsMasterDisk", "False");
            // The array's total is twice the volume's size of 1000204886016 bytes, and RaidType
            // Recovery makes the controller build a RecoveryVolumeViewModel for the volume.
            d.Root.Add(new XElement("Array", new XAttribute("Array", "Array_0001"), new XAttribute("ArrayID", "31"),
                new XAttribute("TotalSize", "2000409772032"), new XAttribute("FreeSize", "0")));
            d.Root.Add(new XElement("Volume", new XAttribute("Volume", "Volume_0001"), new XAttribute("VolumeID", "41"),
                new XAttribute("Array", "Array_0001"), new XAttribute("RaidType", "Recovery"), new XAttribute("State", "Normal"),
                new XAttribute("IsRaidLevelSupported", "True"), new XAttribute("IsInitialized", "True"), new XAttribute("Size", "1000204886016")));
        }

        private static DiskViewModel Disk(IEnumerable<DiskViewModel> disks, uint id)
        {
            // Single throws unless exactly one disk in the given list has the id, so a disk sought
            // in the wrong list fails the test at this lookup.
            return disks.Single(d => d.DiskModel.DeviceID == id);
        }

        // ---------------------------------------------------------------- J01 / J04

        [Fact]
        public void ControllerIsBuiltFromTheStorageModel()
        {
            ControllerViewModel c = TestSystem.Controller(TestSystem.Start());

            // All seven ports are populated, so none is unused; disks 0, 3, 4 and 5 are outside
            // arrays, and disks 1 and 2 are array disks.
            Assert.Equal(7, c.Ports.Count);
            Assert.Empty(c.UnusedPorts);
            Assert.Equal(new uint[] { 0, 3, 4, 5 }, c.NonArrayDisks.Select(d => d.DiskModel.DeviceID).OrderBy(i => i));
            Assert.All(c.ArrayDisks, d => Assert.IsType<ArrayDiskViewModel>(d));
            Assert.Equal(new uint[] { 1, 2 }, c.ArrayDisks.Select(d => d.DiskModel.DeviceID).OrderBy(i => i));
            // The DVD at port 6 is kept apart from the disks, with its location shown in the same
            // controller-and-port form as a disk's.
            AtapiDeviceViewModel dvd = Assert.Single(c.AtapiDevices);
            Assert.Equal("6", dvd.Port.PortModel.Port);
            Assert.Equal("SATA 10, Port 6", dvd.PhysicalLocationDisplayEndDevice);
            Assert.Equal("SATA 10, Port 4", Disk(c.NonArrayDisks, 4).PhysicalLocationDisplay);
            Assert.True(Disk(c.NonArrayDisks, 0).DiskModel.IsSystemDisk);
            // Disk 3 is the one spare.
            Assert.Equal(1, c.SpareCount);
            Assert.Equal(3, c.AvailableDiskCount);
            // The controller lists RAID 5 before OneE, unlike the wizard's order.
            Assert.Equal(new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1, RaidLevelDomain.Raid5, RaidLevelDomain.OneE },
                c.RaidLevels.Select(r => r.RaidTypeData.RaidLevel).ToArray());

            ArrayViewModel array = Assert.Single(c.Arrays);
            VolumeViewModel volume = Assert.Single(c.Volumes);
            Assert.IsNotType<RecoveryVolumeViewModel>(volume);
            Assert.Same(array, volume.ParentArray);
            // The volume shares the controller's RAID 1 level view model instance.
            Assert.Same(c.RaidLevels[1], volume.RaidLevel);
            Assert.Same(volume, Assert.Single(array.ArrayVolumes));
            // The disks of Array_0000 follow port order, 1 then 2.
            Assert.Equal(new[] { "1", "2" }, array.ArrayDisks.Select(d => d.Port.PortModel.Port));
            // EndDevices counts the six disks and the ATAPI device. With no cache or Optane rows,
            // those view models stay null and no acceleration is active.
            Assert.Equal(7, c.EndDevices.Count);
            Assert.Null(c.Cache);
            Assert.Null(c.NgsaDataVM);
            Assert.Equal(AccelerationType.NoneActive, c.ActiveAcceleration);
        }

        [Fact]
        public void RecoveryVolumeGetsItsOwnViewModelWithMasterDiskFirst()
        {
            ControllerViewModel c = TestSystem.Controller(TestSystem.Start(RecoveryVolume));

            var recovery = Assert.IsType<RecoveryVolumeViewModel>(c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001"));
            ArrayViewModel array = recovery.ParentArray;
            Assert.Equal("Array_0001", array.ArrayModel.Array);
            // SortArrayDisksByMasterStatus, not the port order (disk 4 is on the lower port)
            Assert.Equal(new uint[] { 5, 4 }, array.ArrayDisks.Select(d => d.DiskModel.DeviceID));
            // MasterDisk and RecoveryDisk follow the master flag, and the recovery lookup finds
            // this volume only on its own array.
            Assert.Equal(5u, recovery.MasterDisk.DiskModel.DeviceID);
            Assert.Equal(4u, recovery.RecoveryDisk.DiskModel.DeviceID);
            Assert.Same(recovery, Assert.Single(DataViewModelLookups.GetRecoveryVolumeVMsForArray(array)));
            Assert.Empty(DataViewModelLookups.GetRecoveryVolumeVMsForArray(c.Arrays.Single(a => a.ArrayModel.Array == "Array_0000")));
        }

        [Fact]
        public void FeaturesControllerTypeAndPhysDecideWhatLoads()
        {
            // no VolumesAndArrays: no RAID levels, volumes or arrays, but the disks stay
            ControllerViewModel plain = TestSystem.Controller(TestSystem.Start(d =>
            {
                // Removing the feature row, unpopulating phy 25 and retyping phy 24 as a non-disk
                // port are all applied before Start.
                Rig.Row(d, "Feature", "Feature", "VolumesAndArrays").Remove();
                Rig.Row(d, "Phy", "Phy", "25").SetAttributeValue("IsPopulated", "False");
                Rig.Row(d, "Phy", "Phy", "24").SetAttributeValue("Type", "Port");
            }));
            Assert.Empty(plain.RaidLevels);
            Assert.Empty(plain.Volumes);
            Assert.Empty(plain.Arrays);
            // Disks 1 and 2 still load as array disks without any arrays; retyping phy 24 leaves
            // six ports, and unpopulating phy 25 makes port 5 unused.
            Assert.Equal(2, plain.ArrayDisks.Count);
            Assert.Equal(6, plain.Ports.Count);
            Assert.Equal("5", Assert.Single(plain.UnusedPorts).PhyModel.Port);

            // cache and Optane rows load on a SATA controller only
            ControllerViewModel sata = TestSystem.Controller(TestSystem.Start(Rig.CacheAndNgsa));
            // On the SATA controller the cache row loads for controller 10 and Optane reads
            // Disabled, so no acceleration is active.
            Assert.Equal(10u, sata.Cache.CacheModel.ControllerID);
            Assert.Equal(IAStorViewModel.Enums.NgsaStatusEnum.Disabled, sata.NgsaDataVM.Status);
            Assert.Equal(AccelerationType.NoneActive, sata.ActiveAcceleration);

            ControllerViewModel other = TestSystem.Controller(TestSystem.Start(d =>
            {
                Rig.CacheAndNgsa(d);
                // The same rows on a Pch controller load neither a cache nor an Optane view model.
                Rig.Row(d, "Controller", "Controller", "SATA_0").SetAttributeValue("ControllerType", "Pch");
            }));
            Assert.Null(other.Cache);
            Assert.Null(other.NgsaDataVM);
        }

        [Fact]
        public void DriverCheckFailsOnlyWithoutACompatibleSataController()
        {
            ControllerViewModel c = TestSystem.Controller(TestSystem.Start());
            // A compatible controller reports no problem and an empty version string.
            Assert.False(c.IsDriverNotSupported(out string version));
            Assert.Equal(string.Empty, version);

            // the check reads the client's model afresh; the dialog it leads to is WPF-bound
            TestSystem.Connect(d => Rig.Row(d, "Controller", "Controller", "SATA_0").SetAttributeValue("NotCompatibleWithDriver", "True"));
            // The controller view model built before the edit now reports the incompatibility and
            // returns a version string.
            Assert.True(c.IsDriverNotSupported(out version));
            Assert.Contains("5.1.2.1040", version);
        }

        // ---------------------------------------------------------------- J03

        [Fact]
        public void ChangeSetFromActionsReachesTheViewModels()
        {
            // the service's volume rows come before its array rows, so their changes do too
            SystemDataViewModel system = TestSystem.Start(d => { XElement array = Rig.Row(d, "Array", "Array", "Array_0000"); array.Remove(); d.Root.Add(array); });
            ControllerViewModel c = TestSystem.Controller(system);
            var raised = new List<string>();
            // Every property name the controller raises is recorded, so SpareCount and
            // ArrayCollectionChanged can be checked later.
            c.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // property change: a disk becomes a spare
            DiskViewModel disk4 = Disk(c.NonArrayDisks, 4);
            DiskMarkAsSpareAction spare = DiskMarkAsSpareAction.Create();
            spare.Disk = disk4.DiskModel;
            // The action runs synchronously, but the view models change only after ProcessChanges,
            // which then shows disk 4 as a spare and a spare count of two.
            spare.ExecuteSynchronously();
            TestSystem.ProcessChanges(system);
            Assert.Equal(DiskUsageDomain.HSP, Disk(c.NonArrayDisks, 4).DiskModel.Usage);
            Assert.Equal(2, c.SpareCount);
            Assert.Contains("SpareCount", raised);

            // collection Add: a second volume on the array
            ArrayViewModel array = c.Arrays.Single();
            var added = new List<object>();
            // Only Add events are recorded, so the single new item must be the created volume.
            array.ArrayVolumes.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Add) added.AddRange(e.NewItems.Cast<object>()); };
            VolumeCreateFromArrayAction create = VolumeCreateFromArrayAction.Create();
            create.Array = array.ArrayModel;
            // The new volume row carries only its name; the array and RAID 1 come from the
            // action's own properties.
            create.NewVolume = new VolumeData { Volume = "Volume_0001" };
            create.RaidLevel = RaidLevelDomain.Raid1;
            create.ExecuteSynchronously();
            TestSystem.ProcessChanges(system);
            var created = Assert.IsType<VolumeViewModel>(Assert.Single(added));
            Assert.Equal("Volume_0001", created.VolumeModel.Volume);
            Assert.Contains(created, c.Volumes);
            // The created view model joins the controller's volumes and points to the existing
            // array view model.
            Assert.Same(array, created.ParentArray);

            // collection Remove: the array goes with its volumes, and from the status list with its
            // failed disk; the selection moves to a free disk
            TestSystem.RowOf(Disk(c.ArrayDisks, 1).DiskModel)["State"] = "Failed";
            TestSystem.ProcessChanges(system);
            Assert.Same(array, Assert.Single(c.ArraysWithStatus));
            var removed = new List<object>();
            // The Remove handler is attached after the failure step, so only the removals below
            // are recorded.
            c.Arrays.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Remove) removed.AddRange(e.OldItems.Cast<object>()); };
            // ToList fixes the set of volume rows before any is deleted, and the volume rows go
            // before the array row.
            foreach (VolumeData v in system.SystemData.VolumeCollection.ToList()) TestSystem.RowOf(v).Delete();
            TestSystem.RowOf(system.SystemData.ArrayCollection.Single()).Delete();
            TestSystem.ProcessChanges(system);
            Assert.Same(array, Assert.Single(removed));
            Assert.Empty(c.ArraysWithStatus);
            Assert.Empty(c.Volumes);
            // The current item afterwards lies among the non-array disks.
            Assert.Contains(system.CurrentItem, c.NonArrayDisks);
            Assert.Contains("ArrayCollectionChanged", raised);
        }

        [Fact]
        public void ModifiedRowsMoveViewModelsBetweenKindsAndLists()
        {
            // Starts with the recovery volume, the cache and Optane rows, and phy 20 retyped as a
            // non-disk port.
            SystemDataViewModel system = TestSystem.Start(d => { RecoveryVolume(d); Rig.CacheAndNgsa(d); Rig.Row(d, "Phy", "Phy", "20").SetAttributeValue("Type", "Port"); });
            ControllerViewModel c = TestSystem.Controller(system);
            VolumeData row = system.SystemData.VolumeCollection.Single(v => v.Volume == "Volume_0001");

            // RaidType Recovery -> RAID 1 replaces the recovery view model, and back
            TestSystem.RowOf(row)["RaidType"] = "RAID 1";
            TestSystem.ProcessChanges(system);
            VolumeViewModel plain = c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001");
            Assert.IsNotType<RecoveryVolumeViewModel>(plain);
            TestSystem.RowOf(row)["RaidType"] = "Recovery";
            TestSystem.ProcessChanges(system);
            Assert.IsType<RecoveryVolumeViewModel>(c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001"));
            // Switching the kind back and forth replaces the view model instead of adding one, so
            // the count stays at two.
            Assert.Equal(2, c.Volumes.Count);

            // a port that empties joins UnusedPorts and leaves it when populated again
            PhyData phy = system.SystemData.GetPhysForController(c.ControllerModel).Single(p => p.Phy == 23);
            TestSystem.RowOf(phy)["IsPopulated"] = "False";
            TestSystem.ProcessChanges(system);
            // Unpopulating phy 23 lists port 3 as unused, and repopulating it empties the list
            // again.
            Assert.Equal("3", Assert.Single(c.UnusedPorts).PhyModel.Port);
            TestSystem.RowOf(phy)["IsPopulated"] = "True";
            TestSystem.ProcessChanges(system);
            Assert.Empty(c.UnusedPorts);
            // a phy that isn't a disk port has no port view model to list
            TestSystem.RowOf(system.SystemData.GetPhysForController(c.ControllerModel).Single(p => p.Phy == 20))["IsPopulated"] = "False";
            TestSystem.ProcessChanges(system);
            // Phy 20 has no port view model, so unpopulating it leaves the list empty.
            Assert.Empty(c.UnusedPorts);

            // Optane: data on the slow disk with no operation running means enabled
            TestSystem.RowOf(system.SystemData.NGSACollection.Single())["InitialDataLocation"] = "SlowDisk";
            TestSystem.ProcessChanges(system);
            // The Optane status and the active acceleration are derived again from the changed
            // NGSA row.
            Assert.Equal(IAStorViewModel.Enums.NgsaStatusEnum.Enabled, c.NgsaDataVM.Status);
            Assert.Equal(AccelerationType.OptaneAccel, c.ActiveAcceleration);

            // a disk pair added by the service makes the pair present
            System.Data.DataTable pairs = TestSystem.RowOf(system.SystemData.NGSACollection.Single()).Table.DataSet.Tables["NgsaDiskPair"];
            System.Data.DataRow pair = pairs.NewRow();
            pair["PairID"] = "0";
            pair["NgsaDiskPairStatus"] = "Normal";
            pairs.Rows.Add(pair);
            TestSystem.ProcessChanges(system);
            Assert.True(c.IsOptaneDiskPairPresent);
        }

        // J38: enabling LakeTiny, as LakeTinyViewModel.EnableDisableLakeTinyAction builds it, reaches
        // the system's one LakeTiny view model; a system without LakeTiny has none.
        [Fact]
        public void LakeTinyChangeReachesTheSystemsLakeTinyViewModel()
        {
            SystemDataViewModel system = TestSystem.Start(d => d.Root.Add(new XElement("LakeTiny", new XAttribute("IsSupported", "True"),
                new XAttribute("IsEnabled", "False"), new XAttribute("IsAutoMode", "False"), new XAttribute("Gear", "2"))));
            // LakeTiny exists here because the edit adds a supported LakeTiny row.
            LakeTinyViewModel lakeTiny = system.LakeTiny;
            var raised = new List<string>();
            lakeTiny.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            LakeTinyConfigureAction enable = LakeTinyConfigureAction.Create();
            enable.LakeTiny = lakeTiny.LakeTinyModel;
            // The flags are set on the model the view model holds, and the action is then applied
            // through Rig.Apply.
            enable.LakeTiny.IsEnabled = true;
            enable.LakeTiny.IsAutoMode = true;
            Assert.True(Rig.Apply(system, enable));
            // After the change, the view model raises PropertyChanged for its display text and for
            // its auto mode.
            Assert.Contains("EnabledDisabledDisplay", raised);
            Assert.Contains("IsAutoMode", raised);
            // The default rig has no LakeTiny row, so that system has no LakeTiny view model.
            Assert.Null(TestSystem.Start().LakeTiny);
        }

        // J18: the disk one degraded RAID 1 is rebuilt onto is no longer offered to the other.
        [Fact]
        public void RebuildTargetTakenByOneVolumeLeavesTheOthers()
        {
            SystemDataViewModel system = TestSystem.Start(d =>
            {
                RecoveryVolume(d);
                Rig.Row(d, "Volume", "Volume", "Volume_0001").SetAttributeValue("RaidType", "RAID 1");
                // Volume_0001 is retyped to RAID 1 and both volumes are degraded, so either could
                // rebuild.
                foreach (XElement volume in d.Root.Elements("Volume")) volume.SetAttributeValue("State", "Degraded");
            });
            ControllerViewModel c = TestSystem.Controller(system);
            VolumeViewModel first = c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0000");
            VolumeViewModel second = c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001");
            Assert.True(second.CanRebuild(null));
            VolumeRebuildAction rebuild = VolumeRebuildAction.Create();
            rebuild.Volume = first.VolumeModel;
            // The first volume is offered exactly one disk to rebuild onto; once it is taken, the
            // second volume has none left and cannot rebuild.
            rebuild.Disk = Assert.Single(first.DisksAvailableToRebuildTo).DiskModel;
            Assert.True(Rig.Apply(system, rebuild));
            Assert.Empty(second.DisksAvailableToRebuildTo);
            Assert.False(second.CanRebuild(null));
        }

        // J13, J22: a disk that joined an array before the array's row arrived gets the new array as parent.
        [Fact]
        public void ArrayArrivingAfterItsDisksBecomesTheirParent()
        {
            SystemDataViewModel system = TestSystem.Start(Rig.Disk(4, "Array", "Array_0001"));
            // Disk 4 names Array_0001, which has no row yet, so disk 4 loads among the array disks
            // before its array exists.
            ArrayDiskViewModel disk4 = (ArrayDiskViewModel)Disk(TestSystem.Controller(system).ArrayDisks, 4);
            System.Data.DataTable arrays = TestSystem.RowOf(system.SystemData.ArrayCollection.Single()).Table;
            System.Data.DataRow row = arrays.NewRow();
            row["Array"] = "Array_0001";
            // The added row sets only the array name; processing it builds the array view model
            // and links the waiting disk to it.
            arrays.Rows.Add(row);
            TestSystem.ProcessChanges(system);
            Assert.Same(TestSystem.Controller(system).Arrays.Single(a => a.ArrayModel.Array == "Array_0001"), disk4.ParentArray);
        }

        // ---------------------------------------------------------------- J05

        [Fact]
        public void SelectingAnItemHighlightsItsRelatedItems()
        {
            SystemDataViewModel system = TestSystem.Start(Rig.CacheAndNgsa);
            ControllerViewModel c = TestSystem.Controller(system);
            VolumeViewModel volume = c.Volumes.Single();
            DiskViewModel disk1 = Disk(c.ArrayDisks, 1);
            DiskViewModel disk4 = Disk(c.NonArrayDisks, 4);

            // Selecting array disk 1 makes it current and marks its volume as related.
            system.SelectItem(disk1);
            Assert.Same(disk1, system.CurrentItem);
            Assert.True(volume.IsRelated);
            Assert.True(volume.AllRelatedItemsHaveBeenSet);

            // Disk 4 is made current by hand; selecting the volume then clears it and relates
            // every array disk.
            disk4.IsCurrent = true;
            system.SelectItem(volume);
            Assert.False(disk4.IsCurrent);
            Assert.All(c.ArrayDisks, d => Assert.True(d.IsRelated));

            // A free disk relates to neither the array disks nor the volume, while selecting the
            // controller relates the volume again.
            system.SelectItem(disk4);
            Assert.All(c.ArrayDisks, d => Assert.False(d.IsRelated));
            Assert.False(volume.IsRelated);

            system.SelectItem(c);
            Assert.True(volume.IsRelated);

            // Items of different kinds, the cache too, have ids of their own: selecting one leaves no other current.
            var items = new BaseDataViewModel[] { Disk(c.NonArrayDisks, 0), volume, c, c.Arrays.Single(), c.Cache };
            // The five items are selected in turn, then items 0, 2 and 4 again; after each
            // selection the current flag must be true for exactly that item.
            foreach (BaseDataViewModel item in items.Concat(new[] { items[0], items[2], items[4] }))
            {
                system.SelectItem(item);
                Assert.Equal(items.Select(i => i == item), items.Select(i => i.IsCurrent));
            }

            // SelectFirstItem picks the volume here.
            system.SelectFirstItem();
            Assert.Same(volume, system.CurrentItem);
        }

        [Fact]
        public void LookupsFindTheRelatedViewModels()
        {
            SystemDataViewModel system = TestSystem.Start(RecoveryVolume);
            ControllerViewModel c = TestSystem.Controller(system);
            AtapiDeviceViewModel dvd = c.AtapiDevices.Single();
            DiskViewModel disk0 = Disk(c.NonArrayDisks, 0);
            ArrayDiskViewModel disk1 = (ArrayDiskViewModel)Disk(c.ArrayDisks, 1);
            VolumeViewModel volume0 = c.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0000");

            // The SATA controller is found by its type; there is no Pch controller.
            Assert.Same(c, DataViewModelLookups.GetControllerVMForType(ControllerDomain.SATA));
            Assert.Null(DataViewModelLookups.GetControllerVMForType(ControllerDomain.Pch));
            Assert.Same(c, DataViewModelLookups.GetControllerVMForDisk(disk0));
            // The ATAPI device is not found by the disk lookup but by its own; the port lookups
            // return ports 6 and 0.
            Assert.Null(DataViewModelLookups.GetControllerVMForDisk(dvd));
            Assert.Same(c, DataViewModelLookups.GetControllerVMForAtapi(dvd));
            Assert.Equal("6", DataViewModelLookups.GetPortVMForAtapi(dvd).PhyModel.Port);
            Assert.Equal("0", DataViewModelLookups.GetPortVMForDisk(disk0).PhyModel.Port);
            Assert.Same(disk0, DataViewModelLookups.GetDiskVMForPort(c.NonArrayDisks, disk0.Port));
            // Disk 1 belongs to one volume, Volume_0000, which has two disks; the recovery volume
            // maps to the controller's OneE level instance.
            Assert.Same(volume0, Assert.Single(DataViewModelLookups.GetVolumesForArrayDisk(disk1)));
            Assert.Equal(2, DataViewModelLookups.GetDiskVMsForVolume(volume0).Count);
            Assert.Same(c.RaidLevels.Single(r => r.RaidTypeData.RaidLevel == RaidLevelDomain.OneE),
                DataViewModelLookups.GetRaidLevelVMForVolume(c.Volumes.Single(v => v is RecoveryVolumeViewModel)));
            Assert.Same(volume0, DataViewModelLookups.GetVolumeVMForVolume(c.Volumes, volume0.VolumeModel));
            // A volume not in the list gives null.
            Assert.Null(DataViewModelLookups.GetVolumeVMForVolume(c.Volumes, new VolumeData { Volume = "Volume_0009" }));

            // without a system view model every lookup answers nothing
            typeof(SystemDataViewModel).GetField("mSystemDataVMInstance", Any | BindingFlags.Static).SetValue(null, null);
            Assert.Null(DataViewModelLookups.GetFirstControllerVM());
            Assert.Null(DataViewModelLookups.GetControllerVMForDisk(disk0));
            Assert.Empty(DataViewModelLookups.GetVolumesForArrayDisk(disk1));
            Assert.Null(DataViewModelLookups.GetRaidLevelVMForVolume(volume0));
        }

        [Fact]
        public void ComparersOrderByControllerThenPortWithNullsLast()
        {
            // disk 1 sits on SCSI bus 1, so it follows the bus-0 disks whatever its phy
            ControllerViewModel c = TestSystem.Controller(TestSystem.Start(d =>
            {
                Rig.Row(d, "EndDevice", "DeviceID", "1").SetAttributeValue("ScsiBus", "1");
                // Port 10, with an unpopulated phy 27, is added so that a port named 10 exists to
                // compare as text with port 2.
                d.Root.Add(new XElement("Port", new XAttribute("Port", "10"), new XAttribute("Controller", "SATA_0")));
                d.Root.Add(new XElement("Phy", new XAttribute("Phy", "27"), new XAttribute("Controller", "SATA_0"), new XAttribute("Port", "10"),
                    new XAttribute("Type", "HardDisk"), new XAttribute("IsPopulated", "False")));
            }));
            DiskViewModel d0 = Disk(c.NonArrayDisks, 0), d1 = Disk(c.ArrayDisks, 1), d4 = Disk(c.NonArrayDisks, 4);

            var create = new SortCreateDiskByPortName();
            var journal = new SortCreateDiskForJDByPortName();
            // Wraps a disk view model in a create-wizard entry with null for the other two
            // arguments, which the comparers accept.
            Func<DiskViewModel, CreateDiskForJournalingDriveViewModel> cd = d => new CreateDiskForJournalingDriveViewModel(null, d, null);
            // Both create-wizard comparers must agree. Disk 0 comes before disk 4, disk 1 after
            // disk 4 because of its bus, the same disk compares equal, and null sorts after any
            // item.
            foreach (IComparer<CreateDiskForJournalingDriveViewModel> comparer in new IComparer<CreateDiskForJournalingDriveViewModel>[] { create, journal })
            {
                Assert.Equal(-1, comparer.Compare(cd(d0), cd(d4)));
                Assert.Equal(1, comparer.Compare(cd(d1), cd(d4)));
                Assert.Equal(0, comparer.Compare(cd(d4), cd(d4)));
                Assert.Equal(1, comparer.Compare(null, cd(d0)));
                Assert.Equal(-1, comparer.Compare(cd(d0), null));
            }
            var ui = new SortUIDiskByPortName();
            // The UI disk comparer gives the same bus and port order and the same answer for null.
            Assert.Equal(1, ui.Compare(new UIDisk(d1), new UIDisk(d4)));
            Assert.Equal(-1, ui.Compare(new UIDisk(d0), new UIDisk(d4)));
            Assert.Equal(1, ui.Compare(null, new UIDisk(d0)));

            // ports compare as text: "10" before "2"; a port without a model goes last
            var ports = new SortPortByPortName();
            Func<string, PortViewModel> port = p => c.Ports.Single(x => x.PhyModel.Port == p);
            Assert.Equal(-1, ports.Compare(port("10"), port("2")));
            // A PortViewModel without a model sorts after a real port and compares equal to null.
            Assert.Equal(1, ports.Compare(new PortViewModel(), port("2")));
            Assert.Equal(0, ports.Compare(null, new PortViewModel()));

            var byPort = new SortArrayDisksByPortName();
            ArrayDiskViewModel a1 = (ArrayDiskViewModel)d1, a2 = (ArrayDiskViewModel)Disk(c.ArrayDisks, 2);
            // Array disks sort by port: disk 1 before disk 2, with null last.
            Assert.Equal(-1, byPort.Compare(a1, a2));
            Assert.Equal(1, byPort.Compare(null, a2));

            var byMaster = new SortArrayDisksByMasterStatus();
            // Marking disk 2 as master puts it first; a disk compares 0 with itself, and null goes
            // last.
            a2.DiskModel.IsMasterDisk = true;
            Assert.Equal(1, byMaster.Compare(a1, a2));
            Assert.Equal(-1, byMaster.Compare(a2, a1));
            Assert.Equal(0, byMaster.Compare(a1, a1));
            Assert.Equal(-1, byMaster.Compare(a1, null));
        }
    }
}
