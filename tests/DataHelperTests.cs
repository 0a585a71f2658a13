/*
 * Checks DataHelper's rules for quick volume creation, free disks, ATAPI devices, default strip
 * sizes and the first controller, along with the controller's quick-create commands that follow
 * them. Each test starts or connects a fresh rig, sometimes edited through Change or Rig helpers,
 * and compares the answers with expected values. Rig.Start and Rig.Controller give view models,
 * while TestSystem.Connect gives only the storage model.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PSI;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    [Collection("System")]
    public class DataHelperTests
    {
        // J14: two free disks allow a quick RAID 0 or recovery volume; RAID 1 is hidden while recovery is possible.
        [Fact]
        public void QuickCreateCommandsFollowTheSystem()
        {
            // The default rig has two free disks, 4 and 5, and supports recovery volumes.
            var controller = Rig.Controller(Rig.Start());
            Assert.True(controller.CreateSimpleR0VolumeCommand.CanExecute(null));
            Assert.True(controller.CreateSimpleRecoveryVolumeCommand.CanExecute(null));
            Assert.False(controller.CreateSimpleR1VolumeCommand.CanExecute(null));
        }

        /// <summary>
        /// Maps each InlineData case name to one rig edit; any other name, such as Nothing, falls
        /// to the default, which leaves the rig unchanged.
        /// </summary>
        private static Action<XDocument> Change(string name)
        {
            switch (name)
            {
                case "NoRapidRecover": return Rig.Without("RapidRecover");
                case "NoVolumesAndArrays": return Rig.Without("VolumesAndArrays");
                case "RecoveryVolumeOnSystem": return Rig.Recovery;
                // Making disk 5 a system disk leaves disk 4 as the only free disk, and SolidState
                // on disk 5 gives the two free disks different types.
                case "OneFreeDisk": return Rig.Disk(5, "IsSystemDisk", "True");
                case "DiskTypeUnknown": return Rig.Disk(5, "DiskType", "Undefined");
                case "FreeDisksOfTwoTypes": return Rig.Disk(5, "DiskType", "SolidState");
                // Both edits leave no room for another volume; the second does it with a limit of
                // one, which the existing volume already uses.
                case "NoVolumeLeft": return Rig.Controller("RemainingRaidVolumeCountAvailable", "0");
                case "MaxVolumesReached": return Rig.Controller("MaxVolumesPerHBA", "1");
                case "Raid0Unsupported": return Rig.Set("RaidType", "RaidType", "RAID 0", "IsSupported", "False");
                default: return d => { };
            }
        }

        // CanSimpleCreateVolumeOfType, HasRecoveryVolumeOnSystem, DoesControllerSupportRAIDLevel, GetMinimumDisks.
        [Theory]
        [InlineData("Nothing", true, false, true)]
        [InlineData("NoRapidRecover", true, true, false)]
        [InlineData("NoVolumesAndArrays", false, false, false)]
        [InlineData("RecoveryVolumeOnSystem", false, false, false)]
        [InlineData("OneFreeDisk", false, false, false)]
        [InlineData("DiskTypeUnknown", false, false, false)]
        [InlineData("FreeDisksOfTwoTypes", false, false, false)]
        [InlineData("NoVolumeLeft", false, false, false)]
        [InlineData("MaxVolumesReached", false, false, false)]
        [InlineData("Raid0Unsupported", false, false, true)]
        public void SimpleCreateNeedsLevelRoomAndEnoughFreeDisks(string change, bool raid0, bool raid1, bool recovery)
        {
            // The columns run raid0, raid1, recovery. On the default rig RAID 1 is hidden only
            // while recovery is possible, so NoRapidRecover turns it on, and Raid0Unsupported
            // takes away only RAID 0.
            var system = Rig.Start(Change(change));
            Assert.Equal(raid0, DataHelper.CanSimpleCreateVolumeOfType(system.SystemData, RaidLevelDomain.Raid0));
            Assert.Equal(recovery, DataHelper.CanSimpleCreateVolumeOfType(system.SystemData, RaidLevelDomain.OneE));
            // RAID 1 is asked through the controller view model's command check rather than
            // DataHelper.
            Assert.Equal(raid1, Rig.Controller(system).CanCreateSimpleR1Volume(null));
        }

        [Fact]
        public void Raid5NeedsThreeFreeDisks()
        {
            // The default rig's two free disks are one short of RAID 5; making disk 3 a JBOD
            // supplies the third.
            Assert.False(DataHelper.CanSimpleCreateVolumeOfType(TestSystem.Connect(), RaidLevelDomain.Raid5));
            Assert.True(DataHelper.CanSimpleCreateVolumeOfType(TestSystem.Connect(Rig.Disk(3, "Usage", "Jbod")), RaidLevelDomain.Raid5));
        }

        // Free disks: not the system disk, not a spare, not an array member, not failed, no ATAPI device.
        [Fact]
        public void AvailableDisksAreFreeNormalJbodDisks()
        {
            // With disk 5 failed, disk 4 is the only available disk; device 6 is the ATAPI device
            // and device 5 is not.
            PsiSystemDataModel model = TestSystem.Connect(Rig.Disk(5, "State", "Failed"));
            ControllerData controller = model.ControllerCollection.Single();
            Assert.Equal(new uint[] { 4 }, DataHelper.GetAvailableDisks(model, controller).Select(d => d.DeviceID));
            Assert.True(DataHelper.IsAtapiDevice(model.EndDeviceCollection.Single(e => e.DeviceID == 6)));
            Assert.False(DataHelper.IsAtapiDevice(model.EndDeviceCollection.Single(e => e.DeviceID == 5)));
        }

        // J15: the default strip size comes from the all-SSD or the mixed table of the controller type.
        [Fact]
        public void DefaultStripSizeFollowsDiskKindAndLevel()
        {
            PsiSystemDataModel model = TestSystem.Connect();
            RaidTypeData raid0 = model.GetRaidType("RAID 0");
            // With two disks the mixed table gives 128KB and the all-SSD table 16KB; the SSD flag
            // with zero disks still gives 128KB.
            Assert.Equal(StripSizeDomain.Size128KB, DataHelper.GetDefaultStripSize(model, raid0, "SATA", false, 2));
            Assert.Equal(StripSizeDomain.Size16KB, DataHelper.GetDefaultStripSize(model, raid0, "SATA", true, 2));
            Assert.Equal(StripSizeDomain.Size128KB, DataHelper.GetDefaultStripSize(model, raid0, "SATA", true, 0));
            // RAID 1, and an NVMe controller type, both give the enum's default value.
            Assert.Equal(default(StripSizeDomain), DataHelper.GetDefaultStripSize(model, model.GetRaidType("RAID 1"), "SATA", false, 2));
            Assert.Equal(default(StripSizeDomain), DataHelper.GetDefaultStripSize(model, raid0, "NVMe", false, 2));
        }

        [Fact]
        public void FirstControllerIsTheFirstWithVolumes()
        {
            // SATA_1 is added ahead of SATA_0 and has no volumes. SATA_0 is chosen even though it
            // is listed second, SATA_1 is chosen when alone, and a null list gives null.
            PsiSystemDataModel model = TestSystem.Connect(d => d.Root.AddFirst(new XElement("Controller",
                new XAttribute("Controller", "SATA_1"), new XAttribute("ControllerID", "11"), new XAttribute("ControllerType", "SATA"))));
            ControllerData raid = model.ControllerCollection.Single(c => c.Controller == "SATA_0");
            ControllerData plain = model.ControllerCollection.Single(c => c.Controller == "SATA_1");
            Assert.Equal("SATA_0", DataHelper.GetFirstController(model, new[] { plain, raid }).Controller);
            Assert.Equal("SATA_1", DataHelper.GetFirstController(model, new[] { plain }).Controller);
            Assert.Null(DataHelper.GetFirstController(model, null));
        }
    }
}
