/*
 * Each test writes preferences through the page view models and checks what the settings classes
 * read back from a temporary folder of its own. The constructor points the preferences directory
 * setting at that folder, and Dispose clears the setting and deletes the folder. In the tray
 * tests, setting one view property writes the file at once, and a write made outside the page is
 * picked up on the test thread; Eventually pumps the dispatcher so that queued reload work can
 * run. The email and verify-repair tests start a system through TestSystem, edit the view, then
 * apply or discard through the page's button command with a button name as the parameter.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using IAStorUtil.Preferences;
using IAStorViewModel.PageViewModels;
using IAStorViewModel.Services;
using Xunit;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// Tray icon (J46, J47), e-mail (J48) and verify-repair schedule (J50) preferences, written to and
    /// read back from the preference files in a folder of each test's own.
    /// </summary>
    [Collection("System")]
    public class PreferencesTests : IDisposable
    {
        /// <summary>
        /// Guid format "N" gives 32 hex digits and no dashes; xUnit builds a new class instance for
        /// each test, so each test gets its own folder name.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "iastor-prefs-" + Guid.NewGuid().ToString("N"));

        public PreferencesTests()
        {
            // This is set in the constructor, before any test body builds a page or settings
            // object, so their files resolve under mFolder.
            Environment.SetEnvironmentVariable(SystemPreferencesBuilder.PreferencesDirSetting, mFolder);
        }

        public void Dispose()
        {
            // Cleared first so later tests in the "System" collection don't use a folder that is
            // about to be deleted.
            Environment.SetEnvironmentVariable(SystemPreferencesBuilder.PreferencesDirSetting, null);
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// Polls at most 100 times with 50 ms sleeps, about 5 seconds in all, and checks once more
        /// at the end. A slow reload therefore fails the assertion rather than throwing.
        /// </summary>
        private static bool Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
                // Runs what is queued on this thread's dispatcher, as the UI thread's loop does.
                var frame = new DispatcherFrame();
                // At Background priority the callback that ends the frame runs after work queued
                // at higher priorities, so PushFrame returns only once that work has run.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
            return condition();
        }

        // J46
        [Fact]
        public void TrayMessageSettingIsWrittenAtOnce()
        {
            // Needs no TestSystem.Start because the tray view works from the settings file alone.
            var page = new PreferencesSystemPageViewModel();

            // There is no apply step: setting the property alone must create the file.
            page.TrayView.ShowWarning = false;

            Assert.True(File.Exists(Path.Combine(mFolder, TrayIconSettings.FileName)));
            // Create reads the file again each time. ShowError, which was not touched, still reads
            // true, and a new TrayIconView also loads the stored false.
            Assert.False(TrayIconSettings.Create().ShowWarning);
            Assert.True(TrayIconSettings.Create().ShowError);
            Assert.False(new TrayIconView().ShowWarning);
        }

        [Fact]
        public void ShowingTheHiddenIconAgainIsWrittenWithoutAsking()
        {
            // The file is written before the page exists, so the page loads the icon and the info
            // messages as hidden.
            new TrayIconSettings { ShowIcon = false, ShowInfo = false }.Write();
            var page = new PreferencesSystemPageViewModel();
            // The panel follows ShowIcon, so it is hidden while the icon is off.
            Assert.False(page.TrayView.NaiSettingsPanel);

            // The file is written straight from the property setter; no confirmation step takes
            // part.
            page.TrayView.ShowIcon = true;

            Assert.True(page.TrayView.NaiSettingsPanel);
            TrayIconSettings stored = TrayIconSettings.Create();
            Assert.True(stored.ShowIcon);
            // ShowInfo keeps the false loaded from the file, so the write stores the view's
            // current state rather than defaults.
            Assert.False(stored.ShowInfo);
        }

        // J47
        [Fact]
        public void TraySettingsChangedOutsideAreReloaded()
        {
            var page = new PreferencesSystemPageViewModel();
            page.TrayView.ShowInfo = false;
            int reloadThread = -1;
            // Records the thread of any later change notification, which the test uses to find the
            // thread the reload ran on.
            page.TrayView.PropertyChanged += (s, e) => reloadThread = Thread.CurrentThread.ManagedThreadId;

            // Written outside the page, as another process would write it.
            new TrayIconSettings { ShowInfo = false, ShowError = false }.Write();

            // The reload arrives asynchronously, so the test waits. Pumping this thread's
            // dispatcher lets the reload's queued work run here.
            Assert.True(Eventually(() => !page.TrayView.ShowError));
            // on the page's own (UI) thread
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, reloadThread);
            // The reload itself writes nothing back.
            Assert.False(TrayIconSettings.Create().ShowError);
        }

        // J48
        [Fact]
        public void EmailSettingsAreAppliedToTheFileOrDiscarded()
        {
            // The email page reads from the started system whether its feature is present; without
            // the feature the menu is off.
            TestSystem.Start();
            var page = new PreferencesEmailPageViewModel();
            // The field views such as SmtpHostView are used only after this call.
            page.InitializeViewModel();
            EmailNotificationView view = page.EmailView;
            Assert.True(page.MenuActive);
            Assert.False(view.Dirty);

            view.SmtpHostView.Text = "mail.example.com";
            view.ReturnEmailView.Text = "raid@example.com";
            view.RecipientOneEmailView.Text = "admin@example.com";
            view.Port = 587;
            // Apply is allowed only once the host, the return address and the first recipient are
            // all valid.
            Assert.True(view.EnableApply);

            // The parameter picks the action by button name.
            page.EmailButtonClickCommand.Execute("EmailApplyChangesButton");

            // After apply the view is clean, the page may be left, and the file holds the applied
            // values.
            Assert.False(view.Dirty);
            Assert.True(page.CanChangePage);
            EmailNotificationSettings stored = EmailNotificationSettings.Create();
            Assert.Equal("mail.example.com", stored.SmtpHost);
            Assert.Equal("admin@example.com", stored.RecipientOneEmail);
            Assert.Equal(587, stored.Port);

            // An edit after apply marks the view dirty again.
            view.SmtpHostView.Text = "other.example.com";
            Assert.True(view.Dirty);
            page.EmailButtonClickCommand.Execute("EmailDiscardChangesButton");

            // Discard restores the view and its text field from the applied settings and leaves
            // the file unchanged.
            Assert.False(view.Dirty);
            Assert.Equal("mail.example.com", view.SmtpHost);
            Assert.Equal("mail.example.com", view.SmtpHostView.Text);
            Assert.Equal("mail.example.com", EmailNotificationSettings.Create().SmtpHost);
        }

        [Fact]
        public void EmailEditsMarkThePageDirtyButOnlyValidOnesCanBeApplied()
        {
            TestSystem.Start();
            var page = new PreferencesEmailPageViewModel();
            page.InitializeViewModel();
            EmailNotificationView view = page.EmailView;
            view.SmtpHostView.Text = "mail.example.com";
            view.RecipientOneEmailView.Text = "admin@example.com";

            // The return address is needed; the edit still reaches the settings.
            view.ReturnEmailView.Text = "not an address";
            Assert.True(view.Dirty);
            Assert.Equal("not an address", view.ReturnEmail);
            // The edit is copied into ReturnEmail and marks the view dirty, yet apply stays off
            // until the address is valid.
            Assert.False(view.EnableApply);

            view.ReturnEmailView.Text = "raid@example.com";
            Assert.True(view.EnableApply);

            // Further recipients may stay empty, but not hold a bad address.
            view.RecipientTwoEmailView.Text = "nobody@";
            // "nobody@" has no domain part and is rejected.
            Assert.False(view.EnableApply);
            view.RecipientTwoEmailView.Text = string.Empty;
            Assert.True(view.EnableApply);

            // The host is required, so clearing it turns apply off again.
            view.SmtpHostView.Text = string.Empty;
            Assert.False(view.EnableApply);
        }

        [Fact]
        public void EmailPageIsOffWithoutTheFeature()
        {
            // Removes the "EmailNotification" feature from the system description. The page is
            // then inactive, and without InitializeViewModel no field views exist.
            TestSystem.Start(Rig.Without("EmailNotification"));
            var page = new PreferencesEmailPageViewModel();

            Assert.False(page.MenuActive);
            Assert.Null(page.EmailView.SmtpHostView);
        }

        // J50
        [Fact]
        public void VerifyRepairScheduleIsAppliedWithItsNextRunOrDiscarded()
        {
            TestSystem.Start();
            var page = new PreferencesVerifyRepairSchedulerViewModel();
            VerifyRepairSchedulerView view = page.VerifyRepairView;
            Assert.True(page.MenuActive);
            Assert.True(page.CanSchedule);
            Assert.False(view.Dirty);

            // The start lies in the past (yesterday at 03:00), so apply must move the next run
            // forward. For example, run at 10:00 on day D, a daily schedule gives D+1 at 03:00;
            // run at 02:00, it gives D at 03:00. Either way the next run falls within the next day
            // and keeps the 03:00 time of day.
            DateTime start = DateTime.Today.AddDays(-1).AddHours(3);
            view.IsEnabled = true;
            view.Frequency = VerifyRepairFrequency.Daily;
            view.StartTime = start;
            Assert.True(view.Dirty);
            // The next-run display appears as soon as the schedule is enabled.
            Assert.True(page.ShowNextScheduledDisplay);

            page.ButtonClickCommand.Execute("ApplyChangesButton");

            Assert.False(view.Dirty);
            DateTime next = view.NextScheduledRun.Value;
            Assert.True(next > DateTime.Now && next <= DateTime.Now.AddDays(1));
            Assert.Equal(start.TimeOfDay, next.TimeOfDay);
            // Unlike the other settings classes, Create is called here on an instance.
            VerifyRepairSchedulerSettings stored = new VerifyRepairSchedulerSettings().Create();
            Assert.True(stored.IsEnabled);
            Assert.Equal(VerifyRepairFrequency.Daily, stored.Frequency);
            // The stored next run matches the one shown in the view.
            Assert.Equal(next, stored.NextScheduledRun);

            view.IsEnabled = false;
            // Leaves the view disabled and invalid. The recorder is attached afterwards, so it
            // sees only the notifications raised by discard.
            view.Valid = false;
            var raised = new System.Collections.Generic.List<string>();
            page.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            // Discard restores the enabled flag, the validity and the next run from the stored
            // settings, and raises ShowNextScheduledDisplay so the display is refreshed.
            page.ButtonClickCommand.Execute("DiscardChangesButton");

            Assert.False(view.Dirty);
            Assert.True(view.Valid);
            Assert.True(view.IsEnabled);
            Assert.Equal(next, view.NextScheduledRun);
            Assert.Contains("ShowNextScheduledDisplay", raised);
            Assert.True(page.CanChangePage);
        }

        [Fact]
        public void ScheduleNeedsAnInitializedVolumeAndThePageAVolumeThatIsNotLegacyHybrid()
        {
            // With an uninitialized volume the page stays active, but scheduling is off and the
            // warning is shown. The next-run display stays hidden even though IsEnabled is true.
            TestSystem.Start(Rig.Volume("IsInitialized", "False"));
            var page = new PreferencesVerifyRepairSchedulerViewModel();
            page.VerifyRepairView.IsEnabled = true;
            Assert.True(page.MenuActive);
            Assert.False(page.CanSchedule);
            Assert.True(page.ShowInitializeWarning);
            Assert.False(page.ShowNextScheduledDisplay);

            // Restarts with a RAID 1 volume of the RST_LEGACY_HYBRID_MIRRORED level. A page built
            // afterwards reads that system and turns its menu off.
            TestSystem.Start(Rig.Set("RaidType", "RaidType", "RAID 1", "RaidLevel", "RST_LEGACY_HYBRID_MIRRORED"));
            page = new PreferencesVerifyRepairSchedulerViewModel();
            Assert.False(page.MenuActive);
            Assert.False(page.CanSchedule);
        }
    }
}
