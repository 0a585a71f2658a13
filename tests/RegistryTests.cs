/*
 * The tests check the LPM values that SystemDataViewModel writes and reads, and the Optane
 * migration flags handled by OptaneMigrationEventsRegistryHelper, against real keys under
 * HKEY_LOCAL_MACHINE. The constructor records whether each top key existed, then calls Dispose to
 * clear what an earlier run left behind. Dispose deletes the whole top key when the run created
 * it, and otherwise only the test's own key. Device and Flags open a new writable handle on each
 * call, so the tests read values as the code under test left them. The "System" collection keeps
 * these tests from running alongside the other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using Microsoft.Win32;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// LPM (J32) and the Optane-migration flags (J12), kept in the registry (Mono keeps its own).
    /// Each test removes the keys it made.
    /// </summary>
    [Collection("System")]
    public class RegistryTests : IDisposable
    {
        /// <summary>
        /// This key holds one value per port and link, named Controller{c}Phy{p}HIPM or
        /// Controller{c}Phy{p}DIPM.
        /// </summary>
        private const string LpmKey = @"SYSTEM\CurrentControlSet\Services\iaStorAC\Parameters\Device";
        // Each key with the top key it lies under: the top key goes too when the test made it.
        private static readonly string[][] Keys = { new[] { "SYSTEM", LpmKey }, new[] { "SOFTWARE", OptaneRegistryFlags.RootKeyName } };
        /// <summary>
        /// Holds one entry per row of Keys, in the same order. It is taken once per test instance,
        /// before the first cleanup.
        /// </summary>
        private readonly bool[] mTopExisted;

        public RegistryTests()
        {
            // OpenSubKey returns null for a missing key, so a top key that was there before the
            // tests is never deleted.
            mTopExisted = Keys.Select(k => Registry.LocalMachine.OpenSubKey(k[0]) != null).ToArray();
            Dispose();
        }

        public void Dispose()
        {
            for (int i = 0; i < Keys.Length; i++)
            {
                // Index 1 is the test's own key, used when the top key existed before; index 0 is
                // the top key itself. The false argument means a missing key is not an error.
                Registry.LocalMachine.DeleteSubKeyTree(Keys[i][mTopExisted[i] ? 1 : 0], false);
            }
        }

        // A new handle each time: the view model closes its own, which under Mono ends the others.
        private static RegistryKey Device()
        {
            // CreateSubKey opens the key if it exists and creates it if not, in both cases
            // writable.
            return Registry.LocalMachine.CreateSubKey(LpmKey);
        }

        private static RegistryKey Flags()
        {
            // Opens the 32-bit registry view explicitly; on 64-bit Windows that view maps the key
            // under WOW6432Node.
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(OptaneRegistryFlags.RootKeyName);
        }

        // J32
        [Fact]
        public void LpmCommandsWriteBothValuesOfEveryPortAndReadThemBack()
        {
            // The stand-in client made the driver's key when it connected.
            SystemDataViewModel system = TestSystem.Start();
            // The commands need an admin user. At start LPM is off, so only enable can run.
            Assert.True(UIHelper.TheHelper.AdminUser);
            Assert.True(system.EnableLpmCommand.CanExecute(null));
            Assert.False(system.DisableLpmCommand.CanExecute(null));

            system.EnableLpmCommand.Execute(null);

            RegistryKey key = Device();
            // Ports 0 to 6 of controller 0, two values each, make 14 names.
            var expected = Enumerable.Range(0, 7).SelectMany(t => new[] { "Controller0Phy" + t + "HIPM", "Controller0Phy" + t + "DIPM" });
            // Both sides are sorted because the order of GetValueNames is not defined. The names
            // must match exactly: nothing else may be written.
            Assert.Equal(expected.OrderBy(n => n), key.GetValueNames().OrderBy(n => n));
            // A DWORD reads back as a boxed int, so it compares equal to 1.
            Assert.All(expected, name => Assert.Equal(1, key.GetValue(name)));
            Assert.True(system.IsLpmEnabled);
            Assert.Equal("Enabled", system.LpmDisplay);
            Assert.True(system.DisableLpmCommand.CanExecute(null));
            Assert.False(system.EnableLpmCommand.CanExecute(null));

            system.DisableLpmCommand.Execute(null);

            key = Device();
            Assert.All(expected, name => Assert.Equal(0, key.GetValue(name)));
            Assert.False(system.IsLpmEnabled);
            Assert.True(system.EnableLpmCommand.CanExecute(null));
        }

        [Fact]
        public void LpmIsEnabledOnlyWhenBothValuesOfEveryTargetedPortReadOne()
        {
            // Port 6 has no SCSI target: it is neither written nor read.
            SystemDataViewModel system = TestSystem.Start(Rig.Set("Port", "Port", "6", "ScsiTarget", null));
            // Makes sure the key exists before the property setter writes.
            Device().Close();
            // Setting the property writes the values, as the enable command does.
            system.IsLpmEnabled = true;
            Assert.Null(Device().GetValue("Controller0Phy6HIPM"));
            // The port without a target is skipped in the read as well, so the missing value still
            // reads as enabled.
            Assert.True(system.IsLpmEnabled);

            // Text "1" reads as enabled, like the DWORD 1.
            Device().SetValue("Controller0Phy3DIPM", "1");
            Assert.True(system.IsLpmEnabled);

            // A single DWORD 0 on any targeted port makes the whole setting read disabled.
            Device().SetValue("Controller0Phy3DIPM", 0);
            Assert.False(system.IsLpmEnabled);

            Device().DeleteValue("Controller0Phy3DIPM");
            // A missing value on a targeted port also reads disabled.
            Assert.False(system.IsLpmEnabled);
        }

        [Fact]
        public void LpmPairsEveryPortWithEachControllersIndex()
        {
            // Adds a second controller, SATA_1 with ControllerID 11, after the first one.
            SystemDataViewModel system = TestSystem.Start(d => d.Root.Element("Controller").AddAfterSelf(
                new XElement("Controller", new XAttribute("Controller", "SATA_1"), new XAttribute("ControllerID", "11"), new XAttribute("ControllerType", "SATA"))));
            Device().Close();

            system.IsLpmEnabled = true;

            // The second controller's values use index 1.
            Assert.Equal(1, Device().GetValue("Controller1Phy5DIPM"));
            // 2 controllers × 7 ports × 2 values = 28 names.
            Assert.Equal(28, Device().GetValueNames().Length);
            Device().SetValue("Controller1Phy5DIPM", 0);
            // A zero on the second controller alone is enough to read disabled.
            Assert.False(system.IsLpmEnabled);
        }

        [Fact]
        public void WithoutTheDeviceKeyLpmReadsDisabledAndIsNotWrittenButViewsAreTold()
        {
            SystemDataViewModel system = TestSystem.Start();
            // Removed after start, so the reads and the command both find no key.
            Registry.LocalMachine.DeleteSubKey(LpmKey);
            var told = new List<string>();
            system.PropertyChanged += (s, e) => told.Add(e.PropertyName);

            Assert.False(system.IsLpmEnabled);
            Assert.True(system.EnableLpmCommand.CanExecute(null));
            system.EnableLpmCommand.Execute(null);

            // The enable command creates no key.
            Assert.Null(Registry.LocalMachine.OpenSubKey(LpmKey));
            Assert.False(system.IsLpmEnabled);
            // The four notifications are still raised, in this order, so views re-read the state.
            Assert.Equal(new[] { "IsLpmEnabled", "LpmDisplay", "HelpEnableLpm", "HelpDisableLpm" }, told);
        }

        // J12
        [Fact]
        public void MigrationEventIsFoundAndItsFlagsDeleted()
        {
            // Two listed flags and one unlisted name, each set to DWORD 1.
            using (RegistryKey key = Flags())
            {
                key.SetValue("ConcatenateRollbackError", 1, RegistryValueKind.DWord);
                key.SetValue("OptaneBadBlockError", 1, RegistryValueKind.DWord);
                key.SetValue("Other", 1, RegistryValueKind.DWord);
            }
            Assert.True(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());

            // Only the listed flags go; "Other" stays in place.
            OptaneMigrationEventsRegistryHelper.DeleteOptaneMigrationEventsRegistries();

            Assert.False(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());
            Assert.Equal(new[] { "Other" }, Flags().GetValueNames());
        }

        [Fact]
        public void OnlyADwordOneOfAListedFlagCountsAsAnEvent()
        {
            // Nothing is found yet, because the constructor cleared the key.
            Assert.False(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());
            using (RegistryKey key = Flags())
            {
                // A string "1", a DWORD 2 and an unlisted name each fail to count.
                key.SetValue("ConcatenateRollbackError", "1");
                key.SetValue("OptaneBadBlockError", 2, RegistryValueKind.DWord);
                key.SetValue("Other", 1, RegistryValueKind.DWord);
            }
            Assert.False(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());

            // A DWORD 1 on a listed flag is enough.
            Flags().SetValue("OptaneBadBlockError", 1, RegistryValueKind.DWord);
            Assert.True(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());
        }

        [Fact]
        public void DeletingGoesOnPastAMissingFlagOrKey()
        {
            // Runs with no key at all, without throwing and without creating the key.
            OptaneMigrationEventsRegistryHelper.DeleteOptaneMigrationEventsRegistries();
            Assert.Null(Registry.LocalMachine.OpenSubKey(OptaneRegistryFlags.RootKeyName));

            // ConcatenateRollbackError (first in the list) is missing; OptaneBadBlockError still goes.
            Flags().SetValue("OptaneBadBlockError", 1, RegistryValueKind.DWord);
            // The flag earlier in the list is missing, and the one after it is still removed.
            OptaneMigrationEventsRegistryHelper.DeleteOptaneMigrationEventsRegistries();
            Assert.Empty(Flags().GetValueNames());
        }

        [Fact]
        public void OptaneStatusUpdateAfterStartLeavesTheFlagsForTheStartUpDialog()
        {
            // Adds an NGSA entry for controller 10, with no data location, no operation and a
            // normal concat state.
            SystemDataViewModel system = TestSystem.Start(d => d.Root.Add(new XElement("NGSA", new XAttribute("ControllerID", "10"),
                new XAttribute("InitialDataLocation", "None"), new XAttribute("OperationStatus", "None"), new XAttribute("VolumeConcatState", "Normal"))));
            Flags().SetValue("OptaneBadBlockError", 1, RegistryValueKind.DWord);
            // Set through reflection so that the update runs as it would after start-up has ended.
            TestSystem.Set(system, "SystemDataInitialized", true);

            // The update reaches the migration check, which asks (a WPF dialog) only before start-up ends.
            NgsaViewModel ngsa = TestSystem.Controller(system).NgsaDataVM;
            // Feeds the only NGSA row of the model to the view model.
            ngsa.UpdateNgsaData(system.SystemData.NGSACollection.Single());

            // These attributes give a Disabled status.
            Assert.Equal(Enums.NgsaStatusEnum.Disabled, ngsa.Status);
            // The flag is still present, so this update path deleted nothing.
            Assert.True(OptaneMigrationEventsRegistryHelper.CheckForOptaneMigrationEvent());
        }
    }
}
