/*
 * Tests the rules of the volume and recovery-volume view models and the actions their commands
 * build. Each test builds a system with Rig.Start from XML document changes and reads view models
 * back from it. It then checks the Can* methods and commands, runs an action through Rig.Apply or
 * StorageActionHelper, and checks the model state that results. On binds an action to a volume
 * before it runs, and Change turns a theory row's name into a document change. The class is in the
 * xUnit "System" collection, so it never runs in parallel with other classes in that collection.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using PSI;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// The volume and recovery-volume rules and the actions their commands build, run through
    /// StorageActionHelper's synchronous path.
    /// </summary>
    [Collection("System")]
    public class VolumeRuleTests
    {
        /// <summary>
        /// Points the action at the view model's VolumeModel and returns the same instance, still
        /// typed as T. Callers can then chain it onto Create() and go on to set subtype members
        /// such as Disk or Repair.
        /// </summary>
        private static T On<T>(T action, VolumeViewModel volume) where T : VolumeAction
        {
            action.Volume = volume.VolumeModel;
            return action;
        }

        // J18: until the change set arrives the view models keep the disks' old values, so the
        // controller still finds the array that the replaced disk leaves.
        [Fact]
        public void RebuildOntoTheSpareKeepsTheReplacedDisksArrayUntilTheChangeSet()
        {
            // Disk 2 fails and the volume degrades, which leaves disk 3 free to be the rebuild
            // target.
            var system = Rig.Start(Rig.Disk(2, "State", "Failed"), Rig.Volume("State", "Degraded"));
            VolumeRebuildAction rebuild = On(VolumeRebuildAction.Create(), Rig.Volume(system));
            rebuild.Disk = Rig.Disk(system, 3).DiskModel;
            Assert.True(StorageActionHelper.ActionHelper.ApplySynchronousAction(rebuild));

            ControllerViewModel controller = Rig.Controller(system);
            // Assert.Same compares references, so the lookup must return the very array view model
            // the controller holds. Single also fails if the rebuild added or removed an array.
            Assert.Same(controller.Arrays.Single(), DataViewModelLookups.GetArrayVMFromDiskVM(controller.Arrays, Rig.Disk(system, 2)));
        }

        // J16: a RAID 1 volume is verified with repair; the errors found are shown and repaired.
        [Fact]
        public void VerifyRepairRecordsAndRepairsErrors()
        {
            // Seven inconsistent blocks are seeded here. After a verify with repair they show up
            // as seven VerificationErrors and the inconsistent count drops to zero.
            var system = Rig.Start(Rig.Volume("InconsistentBlocks", "7"));
            VolumeViewModel volume = Rig.Volume(system);
            Assert.True(volume.VerifyRepairCommand.CanExecute(null));
            VolumeVerifyAction verify = On(VolumeVerifyAction.Create(), volume);
            // Repair takes the volume's own CanRepair answer rather than a fixed value, so the
            // action carries what the view model would offer.
            verify.Repair = volume.CanRepair(null);
            Assert.True(Rig.Apply(system, verify));
            Assert.Equal(7ul, volume.VolumeModel.VerificationErrors);
            Assert.Equal(0ul, volume.VolumeModel.InconsistentBlocks);
        }

        // J16 on a RAID 0 volume: verified without repair.
        [Fact]
        public void Raid0VolumeIsVerifiedWithoutRepair()
        {
            // A RAID 0 volume still offers verify. Repair is whatever CanRepair reports, and the
            // test only requires that the verify action succeeds.
            var system = Rig.Start(Rig.Volume("RaidType", "RAID 0"));
            VolumeViewModel volume = Rig.Volume(system);
            Assert.True(volume.CanVerifyRepair(null));
            VolumeVerifyAction verify = On(VolumeVerifyAction.Create(), volume);
            verify.Repair = volume.CanRepair(null);
            Assert.True(Rig.Apply(system, verify));
        }

        /// <summary>
        /// Maps a theory case name to a change of the system document. Unknown names, "Normal"
        /// among them, fall to the default, which leaves the document as Rig.Start builds it.
        /// </summary>
        private static Action<XDocument> Change(string name)
        {
            switch (name)
            {
                case "Degraded": return Rig.Volume("State", "Degraded");
                // Differs from "Degraded" only in setting TotalSize to 1000 on disks 3, 4 and 5.
                // In the table that change turns rebuild from true to false.
                case "DegradedNoTarget": return d =>
                {
                    Rig.Volume("State", "Degraded")(d);
                    foreach (int disk in new[] { 3, 4, 5 }) Rig.Disk(disk, "TotalSize", "1000")(d);
                };
                // Both changes apply in order to the same document, giving a degraded RAID 0
                // volume, for which the table expects every rule false.
                case "Raid0Degraded": return d => { Rig.Volume("State", "Degraded")(d); Rig.Volume("RaidType", "RAID 0")(d); };
                case "Raid5": return Rig.Volume("RaidType", "RAID 5");
                case "Unsupported": return Rig.Volume("IsRaidLevelSupported", "False");
                default: return d => { };
            }
        }

        // J16-J18: verify, repair, rebuild and write-hole rules of a volume.
        [Theory]
        [InlineData("Normal", true, true, false, false)]
        [InlineData("Degraded", false, true, true, false)]
        [InlineData("DegradedNoTarget", false, true, false, false)]
        [InlineData("Raid0Degraded", false, false, false, false)]
        [InlineData("Raid5", true, true, false, true)]
        [InlineData("Unsupported", false, true, false, false)]
        public void VolumeRules(string change, bool verify, bool repair, bool rebuild, bool writeHole)
        {
            // The expected columns are verify, repair, rebuild and write hole. For example, the
            // "Raid5" row expects verify and repair true, and it is the only row where the
            // write-hole change is allowed.
            VolumeViewModel volume = Rig.Volume(Rig.Start(Change(change)));
            Assert.Equal(verify, volume.CanVerifyRepair(null));
            Assert.Equal(repair, volume.CanRepair(null));
            Assert.Equal(rebuild, volume.CanRebuild(null));
            Assert.Equal(writeHole, volume.CanChangeRaidWriteHole(null));
        }

        /// <summary>
        /// IsType both asserts and casts, so the test fails here if Rig.Recovery did not yield a
        /// recovery volume view model.
        /// </summary>
        private static RecoveryVolumeViewModel Recovery(SystemDataViewModel system) => Assert.IsType<RecoveryVolumeViewModel>(Rig.Volume(system));

        // J19: recover data copies the master onto the out-of-date recovery disk.
        [Fact]
        public void ReverseSyncBringsTheVolumeBackToNormal()
        {
            // Both the volume and disk 2 are marked NeedsUpdate.
            var system = Rig.Start(Rig.Recovery, Rig.Volume("State", "NeedsUpdate"), Rig.Disk(2, "State", "NeedsUpdate"));
            var volume = Recovery(system);
            Assert.True(volume.ReverseSyncCommand.CanExecute(null));
            // Update is not offered while the recovery disk is out of date. Once the sync
            // succeeds, the UpdateCommand check below requires it to be offered.
            Assert.False(volume.CanUpdate(null));
            Assert.True(Rig.Apply(system, On(VolumeIrrtSyncAction.Create(), volume)));
            Assert.Equal(VolumeStateDomain.Normal, volume.VolumeModel.State);
            Assert.NotNull(volume.RecoveryDisk);   // the synced disk stays in the array
            Assert.False(volume.CanReverseSync(null));
            Assert.True(volume.UpdateCommand.CanExecute(null));   // J20
        }

        // J21: continuous to on-request update; verify is then no longer offered.
        [Fact]
        public void ChangeUpdateModeToOnRequest()
        {
            var system = Rig.Start(Rig.Recovery);
            var volume = Recovery(system);
            Assert.True(volume.ChangeUpdateModeCommand.CanExecute(null));
            Assert.True(volume.ShowVerify);
            var changed = new System.Collections.Generic.List<string>();
            // Records every property name raised, so the test can check that the mode display is
            // announced to bindings.
            volume.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.True(Rig.Apply(system, On(VolumeIrrtSetManualSyncAction.Create(), volume)));
            Assert.True(volume.OnRequestMode);
            Assert.Contains("UpdateModeDisplay", changed);
            Assert.False(volume.ShowVerify);
            // A separate system whose volume is in RecoveryVolumeDataExposed state must refuse a
            // change of update mode.
            Assert.False(Recovery(Rig.Start(Rig.Recovery, Rig.Volume("State", "RecoveryVolumeDataExposed"))).CanChangeUpdateMode(null));
        }

        // J22: the out-of-date disk's files are made reachable, then hidden again.
        [Fact]
        public void AccessAndHideTheRecoveryDiskFiles()
        {
            var system = Rig.Start(Rig.Recovery, Rig.Volume("State", "NeedsUpdate"), Rig.Disk(2, "State", "NeedsUpdate"));
            var volume = Recovery(system);
            Assert.True(volume.AccessMasterDiskFilesCommand.CanExecute(null));
            // While disk 2 is out of date, only access to the master disk's files is offered. The
            // second system below marks disk 1 instead and offers the recovery disk's files.
            Assert.False(volume.CanAccessRecoveryDiskFiles(null));
            Assert.True(Rig.Apply(system, On(VolumeIrrtMountPartnerAction.Create(), volume)));
            Assert.True(volume.HideMasterDiskFilesCommand.CanExecute(null));
            Assert.False(volume.CanAccessMasterDiskFiles(null));
            // Unmounting reverses the mount, after which hiding is no longer offered.
            Assert.True(Rig.Apply(system, On(VolumeIrrtUnMountPartnerAction.Create(), volume)));
            Assert.False(volume.CanHideMasterDiskFiles(null));

            var other = Rig.Start(Rig.Recovery, Rig.Disk(1, "State", "NeedsUpdate"));
            Assert.True(Recovery(other).CanAccessRecoveryDiskFiles(null));
        }

        // J19-J22 from the disks: a recovery array's disks are named master and recovery and offer their files.
        [Fact]
        public void RecoveryArrayDisksAreNamedAndOfferTheirFiles()
        {
            var system = Rig.Start(Rig.Recovery, Rig.Volume("State", "DegradedWithIrrt"), Rig.Disk(2, "State", "DiskOffline"));
            // Disks 1 and 2 of the recovery array must carry these name prefixes.
            Assert.StartsWith("UH_1_0_120", Rig.Disk(system, 1).Name);
            Assert.StartsWith("UH_1_0_121", Rig.Disk(system, 2).Name);
            Assert.True(Rig.Disk(system, 2).CanAccessFiles(null));
            // A disk whose Usage is IrrtMount offers to hide its files.
            Assert.True(Rig.Disk(Rig.Start(Rig.Recovery, Rig.Disk(2, "Usage", "IrrtMount")), 2).CanHideFiles(null));
        }

        // J23: master and recovery disks change places.
        [Fact]
        public void SwapMasterAndRecoveryDisks()
        {
            var system = Rig.Start(Rig.Recovery, Rig.Volume("State", "Initialized"));
            var volume = Recovery(system);
            // Disk 1 is the master before the swap, and disk 2 is the master after it.
            Assert.Equal(1u, volume.MasterDisk.DiskModel.DeviceID);
            Assert.True(volume.SwapMasterAndRecoveryDisksCommand.CanExecute(null));
            Assert.True(Rig.Apply(system, On(VolumeIrrtSwapDisksAction.Create(), volume)));
            Assert.Equal(2u, volume.MasterDisk.DiskModel.DeviceID);
            Assert.Equal(1u, volume.RecoveryDisk.DiskModel.DeviceID);
            // The default recovery setup offers no swap, unlike the Initialized state above.
            Assert.False(Recovery(Rig.Start(Rig.Recovery)).CanSwapMasterAndRecoveryDisks(null));
        }

        // A recovery volume always repairs, may rebuild in the request states too, and may be renamed while busy.
        [Fact]
        public void RecoveryVolumeRulesDifferFromPlainVolumes()
        {
            Assert.True(Recovery(Rig.Start(Rig.Recovery)).CanRepair(null));
            Assert.True(Recovery(Rig.Start(Rig.Recovery, Rig.Volume("State", "RebuildInitRequested"))).CanRebuild(null));
            // The same request state on a plain volume must not allow a rebuild, which is what
            // sets the recovery volume apart.
            Assert.False(Rig.Volume(Rig.Start(Rig.Volume("State", "RebuildInitRequested"))).CanRebuild(null));
            Assert.True(Recovery(Rig.Start(Rig.Recovery, Rig.Volume("State", "Rebuilding"))).CanRename(null));
        }
    }
}
