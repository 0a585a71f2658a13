/*
 * Checks how storage errors become messages: a failed unlock fills the ErrorCollection held by
 * StorageActionHelper.ActionHelper with RstError wrappers and raises ErrorReported for each one.
 * RstError takes its text from the resource strings by the error's Id, or falls back to the
 * generic UD_1_0_390 text prefixed with the HResult in hex. A collection made in the test lists
 * its errors newest first. The test that uses the shared collection swaps its handler and, in
 * finally, restores it and clears the collection so later tests in the same collection start
 * clean.
 */
using System;
using System.Linq;
using IAStorViewModel.DataViewModels;
using PSI;
using StorageCommon;
using Xunit;
using Strings = IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// J11: a failed action's errors reach the root ErrorCollection as RstErrors, and ErrorReported
    /// hands on the message the failed-action dialog shows. The dialog itself is WPF-bound, so the
    /// helper's own handler is swapped for one that records the message.
    /// </summary>
    [Collection("System")]
    public class ErrorTests
    {
        /// <summary>
        /// Concrete AbstractStorageError whose Id, Category and HResult come from the constructor,
        /// so tests can feed chosen values to RstError and ErrorCollection.Report.
        /// </summary>
        private class StorageError : AbstractStorageError
        {
            public StorageError(string id, StorErrorType category, int hResult) { Id = id; Category = category; HResult = hResult; }
            public override string Id { get; }
            public override StorErrorType Category { get; }
            public override int HResult { get; }
            public override string Message => "raw " + Id;
        }

        /// <summary>
        /// Builds an unlock for disk 4 of the rig system and returns whether Rig.Apply succeeded; a
        /// wrong password gives false.
        /// </summary>
        private static bool Unlock(SystemDataViewModel system, string password)
        {
            DiskUnlockAction unlock = DiskUnlockAction.Create();
            unlock.Disk = Rig.Disk(system, 4).DiskModel;
            unlock.Password = password;
            return Rig.Apply(system, unlock);
        }

        [Fact]
        public void FailedActionReportsItsErrorMessage()
        {
            var system = Rig.Start(CommandRuleTests.Locked);
            ErrorCollection errors = StorageActionHelper.ActionHelper.Errors;
            // Kept so finally can restore it; leaving the recording lambda on the shared
            // collection would affect later tests.
            var handler = errors.ErrorReported;
            var messages = new System.Collections.Generic.List<string>();
            errors.ErrorReported = (sender, e) => messages.Add(e.ErrorMessage);
            try
            {
                Assert.False(Unlock(system, "wrong"));
                // The fallback form puts the HResult in parentheses as 0x with eight hex digits,
                // before the generic text.
                string expected = string.Format("(0x80070057): {0}", Strings.UD_1_0_390);
                Assert.Equal(new[] { expected }, messages);
                RstError error = Assert.IsType<RstError>(errors.LastError);
                Assert.Equal(expected, error.LocalizedErrorMessage);
                Assert.Equal("the password is wrong", error.Message);
                Assert.Equal(DiskStateDomain.Locked, Rig.Disk(system, 4).DiskModel.State);

                // The next action starts with no errors left from this one.
                Assert.True(Unlock(system, "secret"));
                // The successful unlock leaves the collection empty and raises no second message,
                // so the earlier error was cleared when this action started.
                Assert.True(errors.IsEmpty);
                Assert.Single(messages);
            }
            finally
            {
                errors.ErrorReported = handler;
                // Clearing here keeps a failure above from leaving errors for the next test.
                errors.Clear();
            }
        }

        // The error's Id names its text; a missing text, or a controller firmware error, gives the generic text with the HResult.
        [Theory]
        [InlineData("UD_1_0_119", StorErrorType.Middleware, true)]
        [InlineData("UD_1_0_119", StorErrorType.ControllerFW, false)]
        [InlineData("NO_SUCH_TEXT", StorErrorType.Driver, false)]
        public void RstErrorMessageComesFromTheStrings(string id, StorErrorType category, bool own)
        {
            var error = new RstError(new StorageError(id, category, 255));
            // The fallback is traced with HResult 255, which formats as "(0x000000FF): " followed
            // by the generic text.
            string expected = own ? Strings.ResourceManager.GetString(id) : "(0x000000FF): " + Strings.UD_1_0_390;
            Assert.Equal(expected, error.LocalizedErrorMessage);
            Assert.Equal(expected, error.ToString());
        }

        [Fact]
        public void ErrorCollectionKeepsTheLatestFirst()
        {
            var errors = new ErrorCollection();
            var reported = new System.Collections.Generic.List<string>();
            errors.ErrorReported = (sender, e) => reported.Add(e.ErrorMessage);
            // Two errors are reported in order, HResult 1 and then 2.
            errors.Report(new AbstractStorageError[] { new StorageError("UD_1_0_119", StorErrorType.Middleware, 1), new StorageError("UD_1_0_120", StorErrorType.Middleware, 2) });
            Assert.Equal(2, errors.LastError.HResult);
            Assert.All(errors, e => Assert.IsType<RstError>(e));
            // Enumeration is newest first, 2 then 1, while ErrorReported fired in the order the
            // errors were reported, as the next assert shows.
            Assert.Equal(new[] { 2, 1 }, errors.Select(e => e.HResult));
            Assert.Equal(new[] { Strings.UD_1_0_119, Strings.UD_1_0_120 }, reported);
            // ToString joins the texts newest first and ends each one, the last included, with a
            // newline.
            Assert.Equal(Strings.UD_1_0_120 + Environment.NewLine + Strings.UD_1_0_119 + Environment.NewLine, errors.ToString());
            errors.Clear();
            Assert.True(errors.IsEmpty);
        }
    }
}
