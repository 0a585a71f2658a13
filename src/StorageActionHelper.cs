/*
 * Runs middleware actions either on the calling thread or on a BackgroundWorker, counts running
 * asynchronous actions, and turns the errors an action reports into a failure dialog. Init creates
 * the single shared instance, and callers reach it through ActionHelper. An asynchronous action
 * goes from DoWork to worker_RunWorkerCompleted and then to FinalizeActionCall, which copies the
 * action's ErrorList into Errors. The ErrorReported handler, subscribed in the constructor, shows
 * a dialog on the UI dispatcher. While any counted action is running, the main window is made
 * non-focusable.
 */
using IAStorUtil.DebugLogs;
using IAStorViewModel.DialogViewModels;
using PSI;
using StorageCommon;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace IAStorViewModel
{
    /// <summary>
    /// Used by the View Model layer to aggregate asynchronous actions to the middleware and
    /// to inform the UI of total action progress.
    /// </summary>
    public class StorageActionHelper
    {
        /// <summary>
        /// Static lock that serialises every change to _threadCount and the focus toggling tied to
        /// it.
        /// </summary>
        private static readonly object _threadLock = new object();
        /// <summary>
        /// Number of asynchronous actions that DoWork has counted and whose completion has not yet
        /// run; ActionInProgress reads it.
        /// </summary>
        private int _threadCount;
        private StorageActionHelper()
        {
            Errors = new ErrorCollection();
            Errors.ErrorReported += ErrorReported;
        }

        public bool ActionInProgress
        {
            get { return _threadCount > 0; }
        }

        public static StorageActionHelper ActionHelper { get; private set; }

        public ErrorCollection Errors { get; private set; }

        /// <summary>
        /// Always returns true, and repeated calls keep the first instance.
        /// </summary>
        public static bool Init()
        {
            if (ActionHelper != null)
            {
                return true; // Action helper has already been initialized
            }
            ActionHelper = new StorageActionHelper();
            return true;
        }

        /// <summary>
        /// Only the sign of x is used, so each call moves the count by at most one. Example: two
        /// actions start, giving counts 1 (window made non-focusable) and 2 (no change); both
        /// finish, giving 1 and then 0 (focusable again).
        /// </summary>
        private void ChangeThreadCount(int x)
        {

            lock (_threadLock)
            {
                _threadCount += Math.Sign(x);
                if (_threadCount == 0)
                {
                    Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow.Focusable = true);
                }
                else if (_threadCount == 1)
                {
                    Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow.Focusable = false);
                }
            }
        }
        /// <summary>
        /// Apply a action synchronously
        /// </summary>
        /// <param name="action">PsiAction to apply</param>
        public bool ApplySynchronousAction(PsiAction action)
        {
            if (action == null)
            {
                return false;
            }

            // Clearing first ensures that, when the action's ErrorList is null and
            // FinalizeActionCall returns early, no errors from an earlier action remain.
            Errors.Clear();
            var result = action.ExecuteSynchronously();
            // The boolean result is returned as is, whatever errors FinalizeActionCall reports.
            FinalizeActionCall(action);
            return result;
        }

        private void FinalizeActionCall(PsiAction action)
        {
            if (action == null)
            {
                // This path is reached from the asynchronous flow when the argument was not a
                // PsiAction.
                Errors.Report(LocalizableStorageError.InternalPsiError);
                return;
            }

            // A null ErrorList leaves Errors untouched, so on the asynchronous path earlier errors
            // stay in place.
            if (action.ErrorList == null) return;

            Errors.Clear();
            foreach (MwError mwe in action.ErrorList)
            {
                Errors.Report(mwe);
            }
        }
        /// <summary>
        /// Apply a action asynchronously
        /// </summary>
        public void ApplyAsynchronousAction(PsiAction action)
        {
            // Set up background worker to make the middleware call
            using (var worker = new BackgroundWorker())
            {
                // The worker thread may invoke a callback in the view, so it needs to be on a background thread
                worker.DoWork += worker_DoWork;

                // When the worker is complete.  Continue on the main thread.
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;

                // Execute worker thread 
                worker.RunWorkerAsync(action);

            }
        }

        /// <summary>
        /// The asynchronous counterpart of ApplySynchronousAction's finalisation; it runs after
        /// DoWork returns.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var action = e.Result as PsiAction;
            // The count is lowered only for an action that DoWork counted, so it never drops
            // below the count of running actions.
            if (action != null)
            {
                ChangeThreadCount(-1);
            }
            // Also called with a null action, so a missing request surfaces as InternalPsiError.
            FinalizeActionCall(action);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var action = e.Argument as PsiAction;
            // Result is set before any check, so the completion handler receives the action and
            // lowers the count even when validation or execution fails.
            e.Result = action;
            if (action == null)
            {
                DebugLog.LogEvent("Error: Action failure, Action request null");
                return;
            }

            ChangeThreadCount(1);

            // A validation failure returns after the count was raised; the completion handler
            // still balances it.
            if (!action.Validate(out PsiActionValidationException validationException))
            {
                DebugLog.LogEvent("Error: Middleware failed action validation request " + validationException);
                return;
            }

            if (!action.ExecuteSynchronously())
            {
                DebugLog.LogEvent("Error: Middleware failed to execute " + action.Action);
            }
        }

        /// <summary>
        /// Uses Execute rather than ExecuteSynchronously and does not touch Errors; failures are
        /// only logged. It returns true only when Create gives an action that both validates and
        /// executes.
        /// </summary>
        public bool ApplyRefreshPartitionInfoAction()
        {
            RefreshPartitionInfoAction refreshPartitionInfoAction;
            PsiAction action;
            PsiActionValidationException validationException;
            string actionType;

            refreshPartitionInfoAction = RefreshPartitionInfoAction.Create();
            if (refreshPartitionInfoAction == null)
            {
                return false;
            }

            action = refreshPartitionInfoAction;
            actionType = refreshPartitionInfoAction.Action.ToString();
            if (action.Validate(out validationException))
            {
                if (action.Execute())
                {
                    return true;
                }
                else
                {
                    DebugLog.LogEvent("Error: Middleware failed to execute " + actionType);
                }
            }
            else
            {
                DebugLog.LogEvent("Error: Middleware failed action validation request " + validationException);
            }
            
            return false;
        }

        /// <summary>
        /// Applies a rescan action asynchronously
        /// </summary>
        public bool ApplyRescanAction()
        {
            RescanAction rescanAction;
            PsiAction action;
            PsiActionValidationException validationException;

            rescanAction = RescanAction.Create();
            action = rescanAction;

            // The result is true only when the rescan validates, the rescan executes, and the
            // partition refresh also succeeds.
            if (action.Validate(out validationException))
            {
                if (action.Execute())
                {
                    // The refresh runs only after a successful rescan, and it logs its own
                    // failures.
                    if (ApplyRefreshPartitionInfoAction())
                    {
                        return true;
                    }
                }
                else
                {
                    DebugLog.LogEvent("Error: Middleware failed to execute " + rescanAction.Action);
                }
            }
            else
            {
                DebugLog.LogEvent("Error: Middleware failed action validation request " + validationException); 
            }

            return false;
        }
        
        private void ErrorReported(object sender, ErrorEventArgs errorEventArgs)
        {
            // Invoke runs the dialog on the UI dispatcher thread and blocks the reporting thread
            // until the delegate finishes.
            Application.Current.Dispatcher.Invoke(() => ShowActionFailedDialog(errorEventArgs.ErrorMessage));
        }

        private void ShowActionFailedDialog(string errorMessage)
        {
            var dialog = BaseViewModel.GetFailedActionDialog(null, errorMessage);
            ServiceLocator.Resolve<IDialogService>()
                .ShowDialog(this, dialog, "IAStorUI", "IAStorUI.Pages.Dialogs.SimpleDialog");
        }
    }
}
