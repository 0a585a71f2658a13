/*
 * Checks the disk and controller commands' Can… rules and the results of the actions those
 * commands hand on. Each test starts a system from delegates that edit the sample XML description
 * before loading, and then reads the disk or controller view models. DiskJob runs one whole job on
 * disk 4: the command is offered, Rig.Apply must report success, the disk model shows the expected
 * value, and the command is then withdrawn. The theories choose an edit, such as SpareChange's
 * named cases, and the expected answer of one Can… method. The "System" collection keeps these
 * tests from running in parallel with the other tests in that collection.
 */
using System;
using System.Windows.Input;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using PSI;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// The disk and controller commands' Can… rules, and the actions the commands hand to
    /// StorageActionHelper, run through its synchronous path.
    /// </summary>
    [Collection("System")]
    public class CommandRuleTests
    {
        /// <summary>
        /// A disk job on disk 4: the command is offered, the action it hands on changes the disk,
        /// the view model follows, and the command is no longer offered.
        /// </summary>
        private static void DiskJob(Action<XDocument> change, Func<DiskViewModel, ICommand> command, DiskAction action, Func<DiskData, object> result, object expected)
        {
            var system = Rig.Start(change);
            Assert.True(command(Rig.Disk(system, 4)).CanExecute(null));
            // The action works on the disk model that the started system holds, so the view model
            // must follow the change that the action makes there.
            action.Disk = Rig.Disk(system, 4).DiskModel;
            Assert.True(Rig.Apply(system, action));
            // Disk 4 is looked up again after the action, so this check reads the view model that
            // the system holds now. For MarkAsSpare, Usage must read HSP.
            Assert.Equal(expected, result(Rig.Disk(system, 4).DiskModel));
            // Each job's own outcome must turn its command off, so a spare is no longer offered
            // MarkAsSpare.
            Assert.False(command(Rig.Disk(system, 4)).CanExecute(null));
        }

        /// <summary>
        /// The unchanged sample already lets disk 4 become a spare.
        /// </summary>
        [Fact] // J24
        public void MarkAsSpare() => DiskJob(d => { }, v => v.MarkAsSpareCommand, DiskMarkAsSpareAction.Create(), m => m.Usage, DiskUsageDomain.HSP);

        [Fact] // J25: a spare, as the sample and the mark-as-spare action give it.
        public void ResetToAvailable() => DiskJob(Rig.Disk(4, "Usage", "HSP"), v => v.ResetToAvailableCommand, DiskUnmarkAsSpareAction.Create(), m => m.Usage, DiskUsageDomain.Jbod);

        /// <summary>
        /// An OutOfSync disk goes back to Jbod once its metadata is cleared.
        /// </summary>
        [Fact] // J26
        public void ClearDiskMetadata() => DiskJob(Rig.Disk(4, "Usage", "OutOfSync"), v => v.ClearDiskMetadataCommand, DiskClearMetadataAction.Create(), m => m.Usage, DiskUsageDomain.Jbod);

        /// <summary>
        /// This job checks State rather than Usage: Failed must become Normal.
        /// </summary>
        [Fact] // J27
        public void ResetToNormal() => DiskJob(Rig.Disk(4, "State", "Failed"), v => v.ResetToNormalCommand, DiskMarkAsNormalAction.Create(), m => m.State, DiskStateDomain.Normal);

        [Fact] // J29
        public void ResetSmart() => DiskJob(Rig.Disk(4, "State", "Oem"), v => v.ResetSmartCommand, DiskResetSmartEventAction.Create(), m => m.State, DiskStateDomain.Normal);

        /// <summary>
        /// Sets up a locked disk 4 whose password limit is not reached. Unlock and
        /// ResetToAvailableAndUnlockRules reuse it.
        /// </summary>
        internal static readonly Action<XDocument> Locked = d =>
        {
            Rig.Disk(4, "State", "Locked")(d);
            Rig.Disk(4, "IsPasswordLimitReached", "False")(d);
            Rig.Disk(4, "Password", "secret")(d);
        };

        [Fact] // J28: the unlock dialog's action takes the password.
        public void Unlock()
        {
            DiskUnlockAction unlock = DiskUnlockAction.Create();
            // This matches the password that Locked stores on disk 4.
            unlock.Password = "secret";
            DiskJob(Locked, v => v.UnlockCommand, unlock, m => m.State, DiskStateDomain.Normal);
        }

        private static void OthersExternal(XDocument d)
        {
            // Marks every listed phy as external. Phy 24 is not in the list and stays as the
            // sample gives it.
            foreach (int phy in new[] { 20, 21, 22, 23, 25, 26 }) Rig.Set("Phy", "Phy", phy.ToString(), "IsExternal", "True")(d);
        }

        private static Action<XDocument> SpareChange(string name)
        {
            // Turns a theory case name into an edit. A name that is not listed gives an edit that
            // changes nothing.
            switch (name)
            {
                case "NoModifyJbodToSpareAndBack": return Rig.Without("ModifyJbodToSpareAndBack");
                case "NoRapidRecover": return Rig.Without("RapidRecover");
                case "TwoSpares": return Rig.Disk(5, "Usage", "HSP");
                case "SystemDisk": return Rig.Disk(4, "IsSystemDisk", "True");
                case "Hinting": return Rig.Disk(4, "IsHintingEnabled", "True");
                // 3000592982016 bytes is about 3 TB, above the 2 TB that the case name refers to.
                case "TwoTb": return Rig.Disk(4, "TotalSize", "3000592982016");
                // Uses the same size plus the Orom2TbDisks feature. MarkAsSpareRules expects this
                // to be allowed, while TwoTb alone is refused.
                case "TwoTbWithOrom": return d => { SpareChange("TwoTb")(d); Rig.With("Orom2TbDisks")(d); };
                // OthersExternal alone is allowed, but with the CPo feature added the same layout
                // is refused.
                case "CPoOthersExternal": return d => { Rig.With("CPo")(d); OthersExternal(d); };
                case "OthersExternal": return OthersExternal;
                default: return d => { };
            }
        }

        // J24 rules 1-7.
        [Theory]
        [InlineData("NoModifyJbodToSpareAndBack", false)]
        [InlineData("NoRapidRecover", false)]
        [InlineData("TwoSpares", false)]
        [InlineData("SystemDisk", false)]
        [InlineData("Hinting", false)]
        [InlineData("TwoTb", false)]
        [InlineData("TwoTbWithOrom", true)]
        [InlineData("CPoOthersExternal", false)]
        [InlineData("OthersExternal", true)]
        public void MarkAsSpareRules(string change, bool allowed)
        {
            // For example, "TwoSpares" makes disk 5 a spare, so disk 4 must not be offered as a
            // second one.
            Assert.Equal(allowed, Rig.Disk(Rig.Start(SpareChange(change)), 4).CanMarkAsSpare(null));
        }

        // J26 rules 1-4. An Array-usage disk reads the cache's IsBusy where the system has a cache device.
        [Theory]
        [InlineData("Jbod", "Removed", true)]
        [InlineData("OutOfSync", "Failed", false)]
        [InlineData("InitializingArray", "Locked", false)]
        [InlineData("Array", "Normal", true)]
        [InlineData("VolInitializationFailed", "Locked", false)]
        [InlineData("VolInitializationFailed", "Normal", true)]
        [InlineData("Array", "Normal", true, false)]
        public void ClearMetadataRules(string usage, string state, bool allowed, bool cache = true)
        {
            // cache defaults to true, which adds an Nvc device on controller 10. Only the last
            // case leaves it out, and an Array disk is still allowed there.
            var system = Rig.Start(Rig.Disk(4, "Usage", usage), Rig.Disk(4, "State", state), d => { if (cache) d.Root.Add(new XElement("Nvc", new XAttribute("ControllerID", "10"))); });
            Assert.Equal(allowed, Rig.Disk(system, 4).CanClearDiskMetadata(null));
        }

        // J27: an array member may be reset unless one of its volumes is locked or uninitialized.
        [Theory]
        [InlineData("Normal", true)]
        [InlineData("Locked", false)]
        [InlineData("Uninitialized", false)]
        public void ResetToNormalOfArrayMember(string volumeState, bool allowed)
        {
            // Disk 1 is the failed array member. The volume state set here decides whether it may
            // be reset.
            Assert.Equal(allowed, Rig.Disk(Rig.Start(Rig.Disk(1, "State", "Failed"), Rig.Volume("State", volumeState)), 1).CanResetToNormal(null));
        }

        [Fact] // J25, J28
        public void ResetToAvailableAndUnlockRules()
        {
            Assert.False(Rig.Disk(Rig.Start(Rig.Without("ModifyJbodToSpareAndBack")), 3).CanResetToAvailable(null));
            // A reached password limit blocks unlocking.
            Assert.False(Rig.Disk(Rig.Start(Locked, Rig.Disk(4, "IsPasswordLimitReached", "True")), 4).CanUnlock(null));
            // With the limit attribute removed, unlocking is still offered, so a missing value
            // does not block it.
            Assert.True(Rig.Disk(Rig.Start(Locked, Rig.Disk(4, "IsPasswordLimitReached", null)), 4).CanUnlock(null));
            // A controller that reports no unlock support blocks unlocking even for a locked disk.
            Assert.False(Rig.Disk(Rig.Start(Locked, Rig.Controller("SupportsUnlock", "False")), 4).CanUnlock(null));
        }

        // J30: read patrol is enabled, then only disable is offered.
        [Fact]
        public void ReadPatrolIsSwitchedOn()
        {
            var system = Rig.Start();
            var controller = Rig.Controller(system);
            Assert.True(controller.EnableReadPatrolCommand.CanExecute(null));
            // Before the action only enable is offered.
            Assert.False(controller.CanDisableReadPatrol(null));
            var action = SetReadPatrolStateAction.Create();
            action.Controller = controller.ControllerModel;
            action.Value = true;
            Assert.True(Rig.Apply(system, action));
            Assert.False(controller.CanEnableReadPatrol(null));
            Assert.True(controller.CanDisableReadPatrol(null));
            // Once read patrol is on, the hint to enable it is no longer shown.
            Assert.False(controller.HelpEnableReadPatrol);
        }

        // J31: automatic rebuild is switched off, then only enable is offered.
        [Fact]
        public void AutoRebuildIsSwitchedOff()
        {
            var system = Rig.Start();
            var controller = Rig.Controller(system);
            Assert.True(controller.DisableAutoRebuildCommand.CanExecute(null));
            var action = SetROHIStateAction.Create();
            action.Controller = controller.ControllerModel;
            // false switches automatic rebuild off.
            action.Value = false;
            Assert.True(Rig.Apply(system, action));
            Assert.True(controller.CanEnableAutoRebuild(null));
            Assert.False(controller.CanDisableAutoRebuild(null));
        }

        // An unknown state (no value) or a missing feature offers neither switch.
        [Theory]
        [InlineData("IsReadPatrolEnabled", null)]
        [InlineData("IsRohiEnabled", null)]
        [InlineData(null, "ReadPatrol")]
        [InlineData(null, "AutoRebuild")]
        public void ControllerSwitchesNeedAKnownStateAndTheFeature(string state, string feature)
        {
            // A state name removes that controller attribute, leaving its value unknown. Otherwise
            // the named feature is removed.
            var controller = Rig.Controller(Rig.Start(state != null ? Rig.Controller(state, null) : Rig.Without(feature)));
            // Picks the switch pair to check from whichever name is given. For example,
            // "IsRohiEnabled" does not contain "ReadPatrol", so the auto-rebuild pair is checked.
            bool readPatrol = (state ?? feature).Contains("ReadPatrol");
            Assert.False(readPatrol ? controller.CanEnableReadPatrol(null) || controller.CanDisableReadPatrol(null)
                                    : controller.CanEnableAutoRebuild(null) || controller.CanDisableAutoRebuild(null));
        }
    }
}
