using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.Enums;
using PSI;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// Optane acceleration (J34, J35) through the actions NgsaViewModel hands to StorageActionHelper,
    /// and the rescan (J07).
    /// </summary>
    [Collection("System")]
    public class AccelerationTests
    {
        /// <summary>
        /// Disk 5 an Optane module on the controller (with its cache, through which NgsaViewModel finds
        /// the disks), which offers it paired with disk 4.
        /// </summary>
        private static void Optane(XDocument d)
        {
            Rig.Disk(5, "IsOptaneModule", "True")(d);
            Rig.With("OptaneAcceleration")(d);
            Rig.CacheAndNgsa(d);
            d.Root.Add(new XElement("NgsaDiskPair", new XAttribute("PairID", "0"), new XAttribute("FastDiskHandle", "5"),
                new XAttribute("SlowDiskHandle", "4"), new XAttribute("NgsaDiskPairStatus", "Normal")));
        }

        /// <summary>The action NgsaViewModel.EnableNgsaAction builds from the dialog's two disks.</summary>
        private static EnableNGSAAction Enable(DiskViewModel fast, DiskViewModel slow)
        {
            EnableNGSAAction action = EnableNGSAAction.Create();
            action.FastDisk = fast.DiskModel;
            action.SlowDisk = slow.DiskModel;
            action.IsSeparationSafe = true;
            return action;
        }

        // J33: a cache volume accelerating a disk is the controller's SRT acceleration.
        [Fact]
        public void CacheAccelerationShowsTheSrtMenuEntries()
        {
            SystemDataViewModel system = Rig.Start(Rig.Volume("RaidType", "Cache"), Rig.Disk(4, "Usage", "Accelerated"), Rig.CacheAndNgsa,
                d => d.Root.Element("RaidType").AddAfterSelf(new XElement("RaidType", new XAttribute("RaidType", "Cache"), new XAttribute("Controller", "SATA_0"), new XAttribute("RaidLevel", "Cache"))));

            Assert.Equal(AccelerationType.CachingAccel, Rig.Controller(system).ActiveAcceleration);
            Assert.True(system.ShowSrtOptionInMenu);
        }

        [Fact]
        public void OptaneIsEnabledOnTheOfferedPairThenDisabled()
        {
            SystemDataViewModel system = Rig.Start(Optane);
            NgsaViewModel ngsa = Rig.Controller(system).NgsaDataVM;
            Assert.Equal(NgsaStatusEnum.Disabled, ngsa.Status);
            Assert.True(ngsa.IsOptaneDiskPairPresent);
            DiskViewModel fast = ngsa.NgsaValidFastDisks.Single();
            DiskViewModel slow = ngsa.NgsaGetDiskPairCandidates(fast.DiskModel.DeviceID, NgsaViewModel.DiskPairType.FastDisk).Single();
            Assert.Equal(4u, slow.DiskModel.DeviceID);

            Assert.True(Rig.Apply(system, Enable(fast, slow)));
            Assert.Equal(NgsaStatusEnum.EnabledRebootRequired, ngsa.Status);
            Assert.Equal(DiskUsageDomain.Acceleration, Rig.Disk(system, 5).DiskModel.Usage);
            Assert.Equal(DiskUsageDomain.NgsaBackingStore, Rig.Disk(system, 4).DiskModel.Usage);

            // DisableNgsa separates the concatenation on the NGSA row's controller.
            Assert.True(Rig.Apply(system, SeparateConcatenationAction.Create(system.SystemData.GetControllerForNGSA(system.SystemData.NGSACollection.Single()))));
            Assert.Equal(NgsaStatusEnum.DisabledRebootRequired, ngsa.Status);
            Assert.Equal(DiskUsageDomain.Jbod, Rig.Disk(system, 4).DiskModel.Usage);
        }

        [Fact]
        public void OptaneIsRefusedForDisksThatAreNotAnOfferedPair()
        {
            SystemDataViewModel system = Rig.Start(Optane);
            Assert.False(Enable(Rig.Disk(system, 5), Rig.Disk(system, 3)).Validate(out _));
            Assert.False(Enable(Rig.Disk(system, 4), Rig.Disk(system, 5)).Validate(out _));
            Assert.False(SeparateConcatenationAction.Create(system.SystemData.GetControllerForNGSA(system.SystemData.NGSACollection.Single())).Validate(out _));
        }

        [Fact]
        public void RefreshAsksTheProgramForARescanWhichSucceeds()
        {
            SystemDataViewModel system = Rig.Start();
            ControllerViewModel controller = Rig.Controller(system);
            string raised = null;
            controller.PropertyChanged += (sender, e) => raised = e.PropertyName;
            controller.RefreshClickCommand.Execute(null);
            Assert.Equal("SystemRescan", raised);
            int updates = 0;
            PSIClient.PsiClient.Instance.PropertyChanged += (sender, e) => { if (e.PropertyName == "UpdateSystemData") System.Threading.Interlocked.Increment(ref updates); };
            Assert.True(StorageActionHelper.ActionHelper.ApplyRescanAction());
            // The rescan and the partition refresh run on pool threads; both end before the next
            // test connects its own system, whose driver they would otherwise keep busy.
            for (int i = 0; i < 400 && updates < 2; i++) System.Threading.Thread.Sleep(25);
            Assert.Equal(2, updates);
        }
    }
}
