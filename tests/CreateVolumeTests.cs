/*
 * Drives the create-volume wizard view model, the quick-create and add-to-array actions and the
 * write-hole mode change against a rig system from TestSystem.Start, which each later Start call
 * replaces. Tests set view model properties as the dialogs would and check the derived state, or
 * execute an action and then call TestSystem.ProcessChanges so the controller view models pick up
 * the client's change set. Choose and Check select levels and disks by list position, and
 * WriteHoleColumn reads the pending change rows. All tests share the xUnit "System" collection, so
 * none runs in parallel with another test of that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.ChangeVolumeType;
using IAStorViewModel.CreateVolume;
using IAStorViewModel.DataViewModels;
using PSI;
using PSIClient;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// J13 (create wizard data), J14 (quick create's action), J15 (another volume on an array),
    /// J17 (write-hole mode). The dialogs are WPF-bound; their data and actions are not.
    /// </summary>
    [Collection("System")]
    public class CreateVolumeTests
    {
        /// <summary>The spare disk 3 made a free disk: three free disks (3, 4, 5).</summary>
        private static void ThreeFreeDisks(XDocument d) => Rig.Disk(3, "Usage", "Jbod")(d);

        /// <summary>
        /// Keeps the order in which RaidTypes offers the levels, so the array assertions below
        /// check order as well as content.
        /// </summary>
        private static RaidLevelDomain[] Levels(CreateVolumeViewModel vm) =>
            vm.RaidTypes.Select(r => r.RaidLevel.RaidTypeData.RaidLevel).ToArray();

        /// <summary>
        /// Single throws unless the level is offered exactly once, so checking a level the rig
        /// doesn't offer fails the test here. Setting IsChecked on the offered type selects it, and
        /// RaidTypeAndExistingArrayExcludeEachOther shows this also drops a chosen array.
        /// </summary>
        private static void Check(CreateVolumeViewModel vm, RaidLevelDomain level) =>
            vm.RaidTypes.Single(r => r.RaidLevel.RaidTypeData.RaidLevel == level).IsChecked = true;

        /// <summary>
        /// The level is checked first, then the first entries of Disks in list order. With the
        /// default rig that list is disks 4 and 5, and Take checks fewer disks when the list is
        /// shorter than asked.
        /// </summary>
        private static void Choose(CreateVolumeViewModel vm, RaidLevelDomain level, int disks)
        {
            Check(vm, level);
            // Checking a disk entry adds the disk to the proposal; CanConfirm, VolumeSize and
            // SourceDisks follow the checked set.
            foreach (CreateDiskForJournalingDriveViewModel disk in vm.Disks.Take(disks)) disk.IsChecked = true;
        }

        #region J13 create wizard

        [Fact]
        public void WizardCreatesRaid0VolumeOnTheChosenFreeDisks()
        {
            SystemDataViewModel system = TestSystem.Start();
            var vm = new CreateVolumeViewModel();

            // The default rig has two free disks, so RAID 5, which needs three, is missing, while
            // RAID 0, RAID 1 and OneE are offered in that order.
            Assert.Equal(new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1, RaidLevelDomain.OneE }, Levels(vm));
            // Not the system disk 0, the array disks 1 and 2 nor the spare 3.
            Assert.Equal(new uint[] { 4, 5 }, vm.Disks.Select(d => d.AssociatedObject.DiskModel.DeviceID).ToArray());
            // Volume_0000 already exists, so the proposed name is the next free one; nothing is
            // chosen yet, so confirmation is refused.
            Assert.Equal("Volume_0001", vm.VolumeName);
            Assert.False(vm.CanConfirm);

            Choose(vm, RaidLevelDomain.Raid0, 2);
            Assert.Equal(RaidLevelDomain.Raid0, vm.SelectedRaidType.RaidLevel);
            Assert.True(vm.CanConfirm);
            // Two non-SSD disks on the SATA controller give the 128KB RAID 0 default that
            // DataHelperTests checks in the mixed table.
            Assert.Equal(StripSizeDomain.Size128KB, vm.StripSize);
            // Confirmation is set last, because AnyChangeOfTheProposalTakesTheConfirmationBack
            // shows that a later change of name, disk or level clears it.
            vm.UserConfirmedCreate = true;

            Assert.True(vm.CreateVolume());
            Assert.Equal(CreateVolumeResult.Success, vm.Result);

            // CreateVolume records the change in the client; the controller view model lists the
            // new volume once ProcessChanges has applied the change set.
            TestSystem.ProcessChanges(system);
            ControllerViewModel controller = TestSystem.Controller(system);
            VolumeViewModel created = controller.Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001");
            Assert.Equal(RaidLevelDomain.Raid0, created.RaidLevel.RaidTypeData.RaidLevel);
            Assert.Equal(StripSizeDomain.Size128KB, created.VolumeModel.StripSize);
            // The new volume sits on a new array built from disks 4 and 5, next to the existing
            // Array_0000.
            Assert.Equal(2, controller.Arrays.Count);
        }

        [Fact]
        public void RaidTypesOnOfferFollowFreeDisksAndRecoveryFeature()
        {
            // ThreeFreeDisks turns spare disk 3 into a JBOD, giving three free disks, so RAID 5 is
            // offered and comes after OneE.
            TestSystem.Start(ThreeFreeDisks);
            Assert.Equal(new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1, RaidLevelDomain.OneE, RaidLevelDomain.Raid5 },
                Levels(new CreateVolumeViewModel()));

            // Each Start builds a fresh system from the default rig plus only its own edit.
            // Without the RapidRecover feature OneE is gone, and RAID 5 too, since only two disks
            // are free.
            TestSystem.Start(Rig.Without("RapidRecover"));
            Assert.Equal(new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1 }, Levels(new CreateVolumeViewModel()));

            // One free disk: no RAID type.
            TestSystem.Start(Rig.Disk(5, "Usage", "HSP"));
            // Making disk 5 a spare leaves only disk 4 free.
            Assert.Empty(new CreateVolumeViewModel().RaidTypes);

            // A free PCIe module (an Optane module) is no RAID member.
            TestSystem.Start(Rig.Disk(5, "DiskType", "Pcie"));
            // The PCIe disk 5 is left out of Disks as well, so the single listed disk is 4 and no
            // level can be formed.
            var vm = new CreateVolumeViewModel();
            Assert.Empty(vm.RaidTypes);
            Assert.Equal(4u, vm.Disks.Single().AssociatedObject.DiskModel.DeviceID);
        }

        [Fact]
        public void RaidTypeAndExistingArrayExcludeEachOther()
        {
            TestSystem.Start();
            var vm = new CreateVolumeViewModel();
            // Assert.Single requires exactly one offered array; the default rig has one,
            // Array_0000, with free space.
            AvailableArrayViewModel offered = Assert.Single(vm.AvailableArrays);
            Assert.Equal("Array_0000", offered.ArrayModel.Array);

            Choose(vm, RaidLevelDomain.Raid1, 2);
            offered.IsChecked = true;
            // Checking the array after a RAID 1 proposal clears the RAID type choice, and the
            // array view model itself becomes SelectedArray.
            Assert.Null(vm.SelectedRaidType);
            Assert.Same(offered.ArrayViewModel, vm.SelectedArray);
            // A volume on the array gets the array's first level for a new volume.
            Assert.Equal(RaidLevelDomain.Raid0, vm.RaidType.RaidLevel);
            Assert.IsType<ProposedMatrixArrayViewModel>(vm.ProposedArray);
            // The wizard expects no source disk here and can confirm with no free disk counted,
            // the volume's disks being the array's.
            Assert.Empty(vm.SourceDisks);
            Assert.True(vm.CanConfirm);

            // RaidTypes[1] is RAID 1 in the default order. Checking it unchecks the array entry
            // and clears SelectedArray, so the array choice and the type choice are not held
            // together.
            vm.RaidTypes[1].IsChecked = true;
            Assert.Null(vm.SelectedArray);
            Assert.False(vm.AvailableArrays[0].IsChecked);
            Assert.IsNotType<ProposedMatrixArrayViewModel>(vm.ProposedArray);
        }

        [Fact]
        public void CanConfirmNeedsDiskCountOfTheLevelAndValidName()
        {
            // Three free disks (3, 4 and 5) let the disk count go below, to and above each level's
            // limits.
            TestSystem.Start(ThreeFreeDisks);
            var vm = new CreateVolumeViewModel();

            Choose(vm, RaidLevelDomain.Raid1, 1);
            Assert.False(vm.CanConfirm);                   // below the minimum
            vm.Disks[1].IsChecked = true;
            Assert.True(vm.CanConfirm);
            vm.Disks[2].IsChecked = true;
            Assert.False(vm.CanConfirm);                   // a mirror has two disks at most

            // Switching to RAID 5 keeps the three checked disks, which meet its count.
            Check(vm, RaidLevelDomain.Raid5);
            Assert.True(vm.CanConfirm);
            vm.Disks[2].IsChecked = false;
            Assert.False(vm.CanConfirm);                   // RAID 5 needs three

            vm.Disks[2].IsChecked = true;
            vm.VolumeNameView.Text = "Volume_0000";        // taken
            Assert.False(vm.CanConfirm);
            // Any name not in use passes; VolumeNameView.Text is the edited text whose validation
            // feeds CanConfirm.
            vm.VolumeNameView.Text = "Data";
            Assert.True(vm.CanConfirm);
        }

        [Fact]
        public void WriteHoleModesOnlyForRaid5AndPassedToTheAction()
        {
            SystemDataViewModel system = TestSystem.Start(ThreeFreeDisks);
            var vm = new CreateVolumeViewModel();
            // RAID 0 over three disks offers no write-hole mode and selects none.
            Choose(vm, RaidLevelDomain.Raid0, 3);
            Assert.Empty(vm.WriteHoleModes);
            Assert.Null(vm.SelectedWriteHoleMode);

            Check(vm, RaidLevelDomain.Raid5);
            // RAID 5 offers Off, Auto and Journaling in this order, with Off selected; each mode
            // is a view model cast to the domain enum.
            Assert.Equal(new[] { RaidWriteHoleDomain.Off, RaidWriteHoleDomain.Auto, RaidWriteHoleDomain.Journaling },
                vm.WriteHoleModes.Select(m => (RaidWriteHoleDomain)m).ToArray());
            Assert.Equal(RaidWriteHoleDomain.Off, (RaidWriteHoleDomain)vm.SelectedWriteHoleMode);

            // Index 1 is Auto. The mode is read back from the pending Volume row before
            // ProcessChanges, and the volume must then still reach the controller.
            vm.SelectedWriteHoleMode = vm.WriteHoleModes[1];
            Assert.True(vm.CreateVolume());
            Assert.Equal("Auto", WriteHoleColumn("Volume_0001"));
            TestSystem.ProcessChanges(system);
            Assert.Contains(TestSystem.Controller(system).Volumes, v => v.VolumeModel.Volume == "Volume_0001");
        }

        [Fact]
        public void SizePercentageHeldBetweenMinAndMaxAndSourceDiskRaisesMin()
        {
            TestSystem.Start();
            var vm = new CreateVolumeViewModel();
            // Before any level and disks are chosen, the size range and the size are all zero.
            Assert.Equal(0, vm.MinPercentage);
            Assert.Equal(0, vm.MaxPercentage);
            Assert.Equal(0UL, vm.VolumeSize);

            Choose(vm, RaidLevelDomain.Raid0, 2);
            // Two disks of 1000204886016 bytes in RAID 0 give a full size of twice that, within a
            // range of 1 to 100 percent.
            Assert.Equal(1, vm.MinPercentage);
            Assert.Equal(100, vm.MaxPercentage);
            ulong full = vm.VolumeSize;
            Assert.Equal(2 * 1000204886016UL, full);

            // The setter clamps the value: 150 becomes 100 and 0 becomes 1. Then 25 percent gives
            // a quarter of the full size.
            vm.SizePercentage = 150;
            Assert.Equal(100, vm.SizePercentage);
            vm.SizePercentage = 0;
            Assert.Equal(1, vm.SizePercentage);
            vm.SizePercentage = 25;
            Assert.Equal(full / 4, vm.VolumeSize);

            // Keeping one disk's data: the volume must hold that whole disk (half the RAID 0 volume).
            Assert.Equal(2, vm.SourceDisks.Count);
            // VolumeHasSourceDisk confirms the choice, and the raised minimum also clamps a later
            // lower setting, so 10 reads back as 50.
            vm.SourceDisk = vm.Disks[0].AssociatedObject;
            Assert.True(vm.VolumeHasSourceDisk());
            Assert.Equal(50, vm.MinPercentage);
            vm.SizePercentage = 10;
            Assert.Equal(50, vm.SizePercentage);

            // Unchecking the source disk drops it.
            vm.Disks[0].IsChecked = false;
            Assert.Null(vm.SourceDisk);
        }

        [Fact]
        public void RecoveryVolumeNeedsTwoDistinctDisksAndARecoveryDiskAsLargeAsTheMaster()
        {
            // Disk 5 is given a smaller TotalSize than disk 4, so Disks[0] is the larger disk 4
            // and Disks[1] the smaller disk 5.
            TestSystem.Start(Rig.Disk(5, "TotalSize", "500107862016"));
            var vm = new CreateVolumeViewModel();
            Check(vm, RaidLevelDomain.OneE);
            // Checking OneE marks the proposal as a recovery volume, whose disks are chosen
            // through MasterDisk and RecoveryDisk.
            Assert.True(vm.IsRecoveryVolume);
            DiskViewModel large = vm.Disks[0].AssociatedObject, small = vm.Disks[1].AssociatedObject;

            vm.MasterDisk = large;
            vm.RecoveryDisk = large;                       // one disk can't play both parts
            // Choosing the master disk as recovery disk clears MasterDisk, leaving nothing to
            // confirm.
            Assert.Null(vm.MasterDisk);
            Assert.False(vm.CanConfirm);

            vm.MasterDisk = large;
            vm.RecoveryDisk = small;
            // Both disks reach the proposal, yet confirmation stays off while the recovery disk is
            // smaller than the master.
            Assert.Equal(2, vm.ProposedArray.Disks.Count);
            Assert.False(vm.CanConfirm);                   // recovery disk smaller than master

            vm.MasterDisk = small;
            vm.RecoveryDisk = large;
            // Swapped, the smaller disk is master and confirmation is allowed; a recovery volume
            // offers no source disks.
            Assert.True(vm.CanConfirm);
            Assert.Empty(vm.SourceDisks);
        }

        [Fact]
        public void AnyChangeOfTheProposalTakesTheConfirmationBack()
        {
            TestSystem.Start();
            var vm = new CreateVolumeViewModel();
            Choose(vm, RaidLevelDomain.Raid0, 2);

            // Confirmation is set again before each change so that each step checks one reset: the
            // name, then a disk, then the level.
            vm.UserConfirmedCreate = true;
            vm.VolumeName = "Other";
            Assert.False(vm.UserConfirmedCreate);

            vm.UserConfirmedCreate = true;
            vm.Disks[1].IsChecked = false;
            Assert.False(vm.UserConfirmedCreate);

            vm.UserConfirmedCreate = true;
            vm.RaidTypes[1].IsChecked = true;
            Assert.False(vm.UserConfirmedCreate);
        }

        [Fact]
        public void CreateFailsWithoutProposalAndWhenTheStorageSystemRefuses()
        {
            TestSystem.Start();
            var vm = new CreateVolumeViewModel();
            // With no level or disk chosen, CreateVolume returns false and reports ErrorGeneral.
            Assert.False(vm.CreateVolume());
            Assert.Equal(CreateVolumeResult.ErrorGeneral, vm.Result);

            Choose(vm, RaidLevelDomain.Raid1, 2);
            // Dispose clears the static SystemDataSnapshot, after which the wizard refuses
            // confirmation even for the valid RAID 1 choice.
            vm.Dispose();
            Assert.Null(CreateVolumeViewModel.SystemDataSnapshot);
            Assert.False(vm.CanConfirm);
        }

        #endregion

        #region J14 quick create, J15 another volume on an array

        [Fact]
        public void QuickCreateActionMakesRecoveryVolumeAndEndsQuickCreate()
        {
            // Disk 5 is made smaller than disk 4. With two free disks, quick create allows OneE
            // and RAID 0 but not RAID 5.
            SystemDataViewModel system = TestSystem.Start(Rig.Disk(5, "TotalSize", "500107862016"));
            PsiSystemDataModel data = system.SystemData;
            Assert.True(DataHelper.CanSimpleCreateVolumeOfType(data, RaidLevelDomain.OneE));
            Assert.True(DataHelper.CanSimpleCreateVolumeOfType(data, RaidLevelDomain.Raid0));
            Assert.False(DataHelper.CanSimpleCreateVolumeOfType(data, RaidLevelDomain.Raid5));

            // What SimpleCreateConfirmViewModel.Create builds: the two largest free disks of one
            // type, the smaller as master, continuous update, default strip size.
            ControllerData controller = data.ControllerCollection.Single();
            RaidTypeData raidType = data.GetSupportedRaidTypes(controller).Single(r => r.RaidLevel == RaidLevelDomain.OneE);
            // Sorting by TotalSize in descending order puts disk 4 first and disk 5 second, so
            // disks[1] is the smaller disk and becomes master.
            List<DiskData> disks = DataHelper.GetAvailableDisks(data, controller).OrderByDescending(d => d.TotalSize).Take(2).ToList();
            VolumeCreateFromDisksAction action = VolumeCreateFromDisksAction.Create();
            action.Disks = disks;
            action.RaidLevel = raidType.RaidLevel;
            action.MasterDisk = disks[1];
            action.UpdateMode = IrrtSyncDomain.Continuous;
            action.NewVolume = new VolumeData();
            action.NewVolume.Volume = ViewModelUtilities.NextAvailableVolumeName(data);
            // The strip size is looked up for the OneE type with the non-SSD flag and two disks.
            action.NewVolume.StripSize = DataHelper.GetDefaultStripSize(data, raidType, controller.ControllerType.ToString(), false, 2);
            Assert.True(Rig.Apply(system, action));
            // After Rig.Apply the controller view model holds the new volume, built as a
            // RecoveryVolumeViewModel, and the storage model flags disk 5 as master.
            VolumeViewModel created = TestSystem.Controller(system).Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001");
            Assert.IsType<RecoveryVolumeViewModel>(created);
            Assert.True(data.GetDisk(5).IsMasterDisk);
            // A recovery volume on the system ends quick create of every level.
            Assert.False(DataHelper.CanSimpleCreateVolumeOfType(data, RaidLevelDomain.Raid0));
        }

        [Fact]
        public void AnotherVolumeOnArrayTakesItsFreeSpaceWithDefaultStripSize()
        {
            SystemDataViewModel system = TestSystem.Start();
            ArrayViewModel array = TestSystem.Controller(system).Arrays.Single();
            // Array_0000 still has free space, so another volume can be added.
            Assert.True(array.CanAddVolume(array));

            // As CreateAnotherVolumeDialogViewModel: level options sorted, next free name, strip size.
            var options = array.NewVolumeRaidLevelsSupported.Select(l => new UIRaidType(new Holder(), "Level", l)).ToList();
            options.Reverse();
            options.Sort(ChangeVolumeTypeData.SortRaidLevels);
            Assert.Equal(new[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1 }, options.Select(o => o.RaidLevel.RaidTypeData.RaidLevel).ToArray());
            RaidTypeData raidType = options[0].RaidLevel.RaidTypeData;

            VolumeCreateFromArrayAction action = VolumeCreateFromArrayAction.Create();
            action.Array = array.ArrayModel;
            action.NewVolume = new VolumeData();
            // The name comes from PsiClient.SDMSnapshot(); here it is Volume_0001, as the lookup
            // below expects.
            action.NewVolume.Volume = ViewModelUtilities.NextAvailableVolumeName(PsiClient.SDMSnapshot());
            action.NewVolume.Array = array.ArrayModel.Array;
            // The default strip size takes the controller type, whether every array disk is an
            // SSD, and the array's disk count.
            action.NewVolume.StripSize = DataHelper.GetDefaultStripSize(system.SystemData, raidType,
                array.ParentControllers[0].ControllerType.ToString(), array.ArrayDisks.All(d => d.DiskModel.IsSsd), array.ArrayDisks.Count);
            action.RaidLevel = raidType.RaidLevel;
            Assert.True(Rig.Apply(system, action));
            VolumeViewModel created = TestSystem.Controller(system).Volumes.Single(v => v.VolumeModel.Volume == "Volume_0001");
            Assert.Equal(StripSizeDomain.Size128KB, created.VolumeModel.StripSize);
            Assert.Equal("Array_0000", created.VolumeModel.Array);
            // The volume takes all of the array's free space, so FreeSize drops to 0 and no
            // further volume can be added.
            Assert.Equal(0UL, array.ArrayModel.FreeSize);
            Assert.False(array.CanAddVolume(array));
        }

        /// <summary>
        /// Gives each UIRaidType an object with a Level property to bind the option to.
        /// </summary>
        private class Holder
        {
            public RaidTypeData Level { get; set; }
        }

        #endregion

        #region J17 write-hole mode

        /// <summary>The volume's write-hole mode as the pending change set carries it; null if unchanged.</summary>
        private static string WriteHoleColumn(string volume)
        {
            // Each change row carries the table name and the changed DataRow; the first Volume
            // change whose row names the volume is taken.
            System.Data.DataRow change = PsiClient.Instance.GetChanges().Rows.Cast<System.Data.DataRow>()
                .FirstOrDefault(r => (string)r["TableName"] == "Volume" && ((System.Data.DataRow)r["DataRow"])["Volume"] as string == volume);
            System.Data.DataRow row = change?["DataRow"] as System.Data.DataRow;
            // Returns null when the volume has no pending change or its row has no RaidWriteHole
            // column; a non-string value also reads as null.
            return row != null && row.Table.Columns.Contains("RaidWriteHole") ? row["RaidWriteHole"] as string : null;
        }

        [Fact]
        public void WriteHoleModeOfRaid5VolumeChangesThroughTheAction()
        {
            // Rig.Volume makes Volume_0000 a RAID 5 volume, which can change its write-hole mode.
            SystemDataViewModel system = TestSystem.Start(Rig.Volume("RaidType", "RAID 5"));
            VolumeViewModel volume = Rig.Volume(system);
            Assert.True(volume.CanChangeRaidWriteHole(null));

            var change = new ChangeVolumeRaidWriteHoleMode(volume);
            // An existing RAID 5 volume is offered Off and Auto only, unlike creation, which also
            // offers Journaling.
            Assert.Equal(new[] { RaidWriteHoleDomain.Off, RaidWriteHoleDomain.Auto }, change.Modes.Select(m => (RaidWriteHoleDomain)m).ToArray());
            change.SelectedMode = change.Modes[1];
            Assert.True(change.ChangeMode());
            // The pending row holds Auto before processing; after ProcessChanges, the volume view
            // model looked up again reads the Auto enum value.
            Assert.Equal("Auto", WriteHoleColumn("Volume_0000"));
            TestSystem.ProcessChanges(system);
            Assert.Equal(RaidWriteHoleDomain.Auto, Rig.Volume(system).VolumeModel.RaidWriteHole);
        }

        [Fact]
        public void WriteHoleChangeWithoutModeDoesNothingAndWithoutVolumeFails()
        {
            SystemDataViewModel system = TestSystem.Start();
            VolumeViewModel volume = Rig.Volume(system);
            Assert.False(volume.CanChangeRaidWriteHole(null));     // RAID 1 has no write hole

            // With no mode selected, ChangeMode reports success yet records no change at all.
            Assert.True(new ChangeVolumeRaidWriteHoleMode(volume).ChangeMode());
            Assert.Null(WriteHoleColumn("Volume_0000"));
            Assert.Empty(PsiClient.Instance.GetChanges().Rows);

            // Without a volume, a selected mode is not enough and ChangeMode fails.
            var orphan = new ChangeVolumeRaidWriteHoleMode(null) { SelectedMode = new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto) };
            Assert.False(orphan.ChangeMode());
        }

        #endregion
    }
}
