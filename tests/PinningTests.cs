/*
 * Gives each test its own temp folder of files (a.txt, sub/b.txt, sub/c.txt, tool.exe) and a test
 * system with one NGSA element whose pinning starts SupportedAndEnabled. It then builds the
 * pinning page view model from that controller's NgsaDataVM. Tests pin and unpin directly through
 * IPinningServiceApi and then drive the page's file and application view models through their
 * commands. Run and Eventually wait for those asynchronous commands, Open walks the file list to a
 * folder, and SetPinningStatus changes the data row. Dispose removes any pins on the folder and
 * the exe before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IAStorUtil;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.PageViewModels.Ngsa;
using IAStorViewModel.Pinning;
using Intel.Optane.Pinning;
using StorageCommon;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// File and application pinning (J39-J45) as the Optane page sets it up (DisableNgsaViewModel),
    /// against the pinning stand-in and real files in a folder of each test's own. The pin commands
    /// open file dialogs (J41, J44), so the tests pin through the API call their handlers make, then
    /// refresh. Item and application icons (ImageSource) and the error message box are WPF and not
    /// touched.
    /// </summary>
    [Collection("System")]
    public class PinningTests : IDisposable
    {
        /// <summary>
        /// A new GUID in N format gives every test instance its own folder, so pins and files never
        /// carry over between tests.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "iastor-pin-" + Guid.NewGuid().ToString("N"));
        private readonly SystemDataViewModel mSystem;
        private readonly DisableNgsaViewModel mPage;
        /// <summary>
        /// Used by the tests to pin and unpin outside the view models and to check what the service
        /// holds afterwards.
        /// </summary>
        private readonly IPinningServiceApi mApi = PinningServiceApiFactory.Instance.GetPinningApi();

        public PinningTests()
        {
            Directory.CreateDirectory(Path.Combine(mFolder, "sub"));
            File.WriteAllText(Path.Combine(mFolder, "a.txt"), "12345");
            File.WriteAllText(Path.Combine(mFolder, "sub", "b.txt"), "1234567890");
            File.WriteAllText(Path.Combine(mFolder, "sub", "c.txt"), "c");
            File.WriteAllText(Path.Combine(mFolder, "tool.exe"), "MZ");
            // PinningStatus SupportedAndEnabled makes pinning available from the start, which the
            // first test relies on.
            mSystem = TestSystem.Start(d => d.Root.Add(new XElement("NGSA", new XAttribute("ControllerID", "10"),
                new XAttribute("InitialDataLocation", "None"), new XAttribute("OperationStatus", "None"),
                new XAttribute("VolumeConcatState", "Normal"), new XAttribute("PinningStatus", "SupportedAndEnabled"))));
            mPage = new DisableNgsaViewModel(TestSystem.Controller(mSystem).NgsaDataVM);
        }

        public void Dispose()
        {
            // Both paths are tried both as file pins and as application pins; the PinException for
            // whatever was not pinned is swallowed so cleanup reaches the folder delete.
            foreach (string path in new[] { mFolder, Path.Combine(mFolder, "tool.exe") })
            {
                try { mApi.UnpinFilesDirectories(new[] { path }); } catch (PinException) { }
                try { mApi.UnpinApplication(path); } catch (PinException) { }
            }
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// Joins the parts under the test folder; In("sub", "b.txt") gives the folder's sub\b.txt.
        /// </summary>
        private string In(params string[] parts)
        {
            return Path.Combine(new[] { mFolder }.Concat(parts).ToArray());
        }

        private static void Run(BusyIndicatorViewModel busy, System.Windows.Input.ICommand command, object parameter = null)
        {
            command.Execute(parameter);
            // The command runs in the background; a finish not signalled within 10 seconds fails
            // the test.
            Assert.True(busy.ActionFinishedEvent.WaitOne(10000));
            // The event is set just before the busy state clears.
            Eventually(() => busy.IsAvailable);
        }

        /// <summary>
        /// Polls up to 200 times, 25 ms apart (about 5 seconds), then asserts once more, so a
        /// condition still false fails the test.
        /// </summary>
        private static void Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        /// <summary>Goes up, then down through the listed folders, to the given folder.</summary>
        private static void Open(OptanePinningFileViewModel files, string folder)
        {
            // Goes up, at most 50 steps, while the target is not under the current folder; the "/"
            // added to both sides makes the prefix end at a separator, so a sibling whose name
            // only begins with the same text does not match.
            for (int i = 0; i < 50 && !(folder + "/").StartsWith(files.CurrentFolder.TrimEnd('/') + "/"); i++)
            {
                files.ParentFolderCommand.Execute(null);
            }
            for (int i = 0; i < 50 && files.CurrentFolder != folder; i++)
            {
                // Enters the one listed item whose path leads to the target; Single fails when
                // none or several match, and the assert below catches the 50-step cap.
                files.EnterFolder(files.PinnedItems.Single(item => (folder + "/").StartsWith(item.FullPath + "/")));
            }
            Assert.Equal(folder, files.CurrentFolder);
        }

        private static string[] Names(OptanePinningFileViewModel files)
        {
            // Sorted so asserts don't depend on the list's order.
            return files.PinnedItems.Select(item => item.ShortName).OrderBy(name => name).ToArray();
        }

        private void SetPinningStatus(NgsaPinningStatusDomain status)
        {
            // Writes the status name into the single NGSA row and processes the change, so the
            // view models see it as a system update.
            TestSystem.RowOf(mSystem.SystemData.NGSACollection.Single())["PinningStatus"] = status.ToString();
            TestSystem.ProcessChanges(mSystem);
        }

        // J39
        [Fact]
        public void PinningIsShownAvailableFromTheService()
        {
            OptanePinningApiViewModel api = mPage.PinningApiVm;

            Assert.True(api.IsPinningAvailable);
            Assert.Equal(L10N.IAStorViewModel.PINNING_MAIN_INFO, api.PinningDescriptionString);
            Assert.Equal(mApi.GetPinningInfo().ApiVersion, api.PinningVersion);
            Assert.Equal(mApi.GetPinningInfo().VolumeName, api.OptaneVolumePath);
        }

        [Fact]
        public void OptaneStatusChangesSwitchPinningAndItsListsFollow()
        {
            OptanePinningApiViewModel api = mPage.PinningApiVm;
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            var told = new List<bool>();
            // Records the availability value each status event passes on.
            api.ApiStatusChanged += told.Add;

            SetPinningStatus(NgsaPinningStatusDomain.SkuTooSmall);
            Assert.False(api.IsPinningAvailable);
            Assert.Equal(L10N.IAStorViewModel.PINNING_AVAIL_SMALL_SKU, api.PinningDescriptionString);
            SetPinningStatus(NgsaPinningStatusDomain.OperationInProgress);
            Assert.Equal(L10N.IAStorViewModel.PINNING_AVAIL_IN_PROGRESS, api.PinningDescriptionString);
            // Both off states raise an event, each with false, even though availability did not
            // change between them.
            Assert.Equal(new[] { false, false }, told);

            // While pinning is off, refreshing leaves the lists as they are; a view model made
            // without an API model has no folder, and going up from none does nothing.
            var idle = new OptanePinningFileViewModel();
            idle.ParentFolderCommand.Execute(null);
            Assert.Equal(string.Empty, idle.CurrentFolder);
            // A file is pinned while pinning is off; after the refresh the list stays at the drive
            // root and shows nothing on the test folder's path, so it was not reloaded.
            mApi.PinFilesDirectories(new[] { In("a.txt") });
            Run(files.BusyIndicator, files.RefreshFilesCommand);
            Assert.Equal(Path.GetPathRoot(mFolder), files.CurrentFolder);
            Assert.DoesNotContain(files.PinnedItems, item => mFolder.StartsWith(item.FullPath));

            // Coming back on refreshes the files without being asked.
            SetPinningStatus(NgsaPinningStatusDomain.SupportedAndEnabled);
            Assert.True(api.IsPinningAvailable);
            // The last event reports pinning available again, and the list was reloaded without a
            // refresh command.
            Assert.True(told.Last());
            Open(files, mFolder);
            Assert.Equal(new[] { "a.txt" }, Names(files));
        }

        // J40, J41
        [Fact]
        public void PinnedFolderIsBrowsedWithWhatItHolds()
        {
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            // The folder is pinned by its resolved path, and migration is triggered before the
            // list is refreshed.
            mApi.PinFilesDirectories(new[] { NormalizedPath.ResolveLnk(mFolder) });
            files.ApiModel.TriggerMigrationIgnoreError();
            Run(files.BusyIndicator, files.RefreshFilesCommand);

            Open(files, mFolder);
            Assert.False(files.PinnedItemsAreEmpty);
            // A pinned folder shows everything it holds, including the files and subfolder that
            // are not pinned themselves.
            Assert.Equal(new[] { "a.txt", "sub", "tool.exe" }, Names(files));

            files.EnterFolder(files.PinnedItems.Single(item => item.ShortName == "sub"));
            Assert.Equal(In("sub"), files.CurrentFolder);
            Assert.Equal(new[] { "b.txt", "c.txt" }, Names(files));

            // A file is not entered, and going up comes back to the pinned folder.
            files.EnterFolder(files.PinnedItems.First());
            Assert.Equal(In("sub"), files.CurrentFolder);
            files.ParentFolderCommand.Execute(null);
            Assert.Equal(mFolder, files.CurrentFolder);
        }

        [Fact]
        public void PinnedFilesShowOnlyThemselvesUnderTheirFolders()
        {
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            mApi.PinFilesDirectories(new[] { In("a.txt"), In("sub", "b.txt") });
            Run(files.BusyIndicator, files.RefreshFilesCommand);

            Open(files, In("sub"));
            // Only the pinned b.txt is shown; c.txt in the same folder is left out.
            Assert.Equal(new[] { "b.txt" }, Names(files));
            files.ParentFolderCommand.Execute(null);
            // The parent shows the pinned file and a directory item leading to the pinned b.txt;
            // tool.exe, which is not pinned, is left out.
            Assert.Equal(new[] { "a.txt", "sub" }, Names(files));
            Assert.True(files.PinnedItems.Single(item => item.ShortName == "sub").IsDirectory);
        }

        // J42
        [Fact]
        public void SelectedItemsAreUnpinnedAndTheListRefreshed()
        {
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            mApi.PinFilesDirectories(new[] { mFolder });
            Run(files.BusyIndicator, files.RefreshFilesCommand);
            Open(files, mFolder);
            PinItemViewModel sub = files.PinnedItems.Single(item => item.ShortName == "sub");
            files.SelectedItem = sub;
            Assert.True(files.UnpinButtonEnabled);

            // UnpinItemCommand takes the items as a list parameter; unpinning the subfolder of a
            // pinned folder is what this test covers.
            Run(files.BusyIndicator, files.UnpinItemCommand, new List<PinItemViewModel> { sub });

            Assert.Null(files.SelectedItem);
            Assert.False(files.UnpinButtonEnabled);
            Assert.Equal(mFolder, files.CurrentFolder);
            Assert.Equal(new[] { "a.txt", "tool.exe" }, Names(files));
            // The service now lists a.txt as pinned but nothing under sub.
            string[] pinned = mApi.GetPinnedFilesDirectories().Select(f => f.Name).ToArray();
            Assert.Contains(In("a.txt"), pinned);
            Assert.DoesNotContain(In("sub", "b.txt"), pinned);
        }

        [Fact]
        public void RefreshKeepsTheClosestFolderThatIsStillPinned()
        {
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            mApi.PinFilesDirectories(new[] { In("a.txt"), In("sub") });
            Run(files.BusyIndicator, files.RefreshFilesCommand);
            Open(files, In("sub"));
            // Reads the private _fileFinder field by reflection to watch refresh progress, so
            // renaming that field breaks this test.
            var finder = (IPinItemsFinder)typeof(OptanePinningFileViewModel).GetField("_fileFinder", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(files);
            var progress = new List<byte>();
            finder.ProgressOfRefreshUpdated += (s, e) => progress.Add(e.Progress);

            mApi.UnpinFilesDirectories(new[] { In("sub") });
            Run(files.BusyIndicator, files.RefreshFilesCommand);

            // With sub no longer pinned, the refresh moves the list up to the test folder, the
            // closest folder that still holds pinned items.
            Assert.Equal(mFolder, files.CurrentFolder);
            Assert.Equal(new[] { "a.txt" }, Names(files));
            // the second refresh's progress starts again from zero
            Assert.Equal(0, progress.First());

            // a second action asked while one runs is refused and doesn't tell the waiters
            // that the running one has finished
            var gate = new ManualResetEvent(false);
            // The gate keeps this action running until it is set below.
            var running = files.BusyIndicator.RunActionAsync(() => gate.WaitOne());
            Eventually(() => files.BusyIndicator.IsBusy);
            // The refused action's task completes at once with false.
            Assert.False(files.BusyIndicator.RunActionAsync(() => { }).Result);
            Assert.False(files.BusyIndicator.ActionFinishedEvent.WaitOne(0));
            gate.Set();
            Assert.True(running.Result);
            Assert.True(files.BusyIndicator.ActionFinishedEvent.WaitOne(0));
        }

        [Fact]
        public void APinnedFileThatNoLongerExistsIsStillListedAndCanBeUnpinned()
        {
            OptanePinningFileViewModel files = mPage.FilesPinningVm;
            // One missing path makes the whole pin call throw; the next call pins only files that
            // exist.
            Assert.Throws<PinException>(() => mApi.PinFilesDirectories(new[] { In("a.txt"), In("missing.txt") }));
            mApi.PinFilesDirectories(new[] { In("a.txt"), In("sub", "b.txt") });
            // The file is deleted after pinning, so the refresh below lists a pin whose file is
            // gone.
            File.Delete(In("a.txt"));
            Run(files.BusyIndicator, files.RefreshFilesCommand);
            Open(files, mFolder);
            PinItemViewModel gone = files.PinnedItems.Single(item => item.ShortName == "a.txt");
            // The missing file is still shown as a file item, not a directory.
            Assert.False(gone.IsDirectory);

            Run(files.BusyIndicator, files.UnpinItemCommand, new List<PinItemViewModel> { gone });

            Assert.Equal(new[] { "sub" }, Names(files));
            Assert.DoesNotContain(In("a.txt"), mApi.GetPinnedFilesDirectories().Select(f => f.Name));
        }

        // J43, J44, J45
        [Fact]
        public void ApplicationIsListedAfterPinningAndGoneAfterUnpinning()
        {
            OptanePinningAppViewModel apps = mPage.AppPinningVm;
            // The list's first refresh, started by the page, reads the pinned applications before
            // this test pins one; else its result and the refresh below could both be listed.
            Assert.True(apps.BusyIndicator.ActionFinishedEvent.WaitOne(10000));
            Eventually(() => apps.BusyIndicator.IsAvailable);
            string exe = In("tool.exe");

            // The exe is pinned by its resolved path; the refresh command runs in the background,
            // so the list is polled.
            mApi.PinApplication(NormalizedPath.ResolveLnk(exe));
            apps.RefreshAppsCommand.Execute(null);

            Eventually(() => apps.Applications.Any(app => app.ExePath == exe));
            PinApplicationViewModel pinned = apps.Applications.Single(app => app.ExePath == exe);
            // DisplayName is the file name without its extension: tool.exe gives "tool".
            Assert.Equal("tool", pinned.DisplayName);
            Assert.True(pinned.Exists);
            Assert.False(apps.ApplicationListEmpty);
            // Unpin stays disabled until an application is selected.
            Assert.False(apps.UnpinButtonEnabled);

            apps.SelectedApplication = pinned;
            Assert.True(apps.UnpinButtonEnabled);
            // The command takes no parameter and acts on SelectedApplication.
            apps.UnpinAppCommand.Execute(null);

            Eventually(() => apps.Applications.All(app => app.ExePath != exe));
            // After unpinning, the selection is cleared and the busy state ends.
            Eventually(() => apps.SelectedApplication == null && !apps.BusyIndicator.IsBusy);
            Assert.True(apps.ApplicationListEmpty);
            Assert.Empty(mApi.GetPinnedApplications());
        }
    }
}
