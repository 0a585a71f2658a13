/*
 * Runs one action at a time on a thread-pool task and reports busy state through property
 * notifications and the StateChanged event. RunActionAsync resets ActionFinishedEvent before the
 * task starts, and ActionWrapper claims the mutex without waiting. A call made while another
 * action runs returns false at once. The event is set again when the running action ends.
 */
using IAStorUtil;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IAStorViewModel.Pinning
{
    public class BusyIndicatorViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Created unowned; WaitOne(0) below is a try-lock that never blocks.
        /// </summary>
        private readonly Mutex _busyMutex = new Mutex(false);
        private bool _isBusy;

        /// <summary>
        /// Starts set, so a wait made before any action has run returns at once.
        /// </summary>
        public ManualResetEvent ActionFinishedEvent = new ManualResetEvent(true);

        public Task<bool> RunActionAsync(Action action)
        {
            ActionFinishedEvent.Reset();
            return Task.Run(() => ActionWrapper(action));
        }

        public event Action<bool> StateChanged;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("IsAvailable");
                StateChanged?.Invoke(value);
            }
        }

        public bool IsAvailable => !_isBusy;

        private bool ActionWrapper(Action action)
        {
            // Another action is running; it sets the event when it finishes, so waiters are not
            // released early, and false tells the caller that nothing ran.
            if (!_busyMutex.WaitOne(0))
            {
                return false;
            }
            IsBusy = true;
            try
            {
                action?.Invoke();
            }
            finally
            {
                _busyMutex.ReleaseMutex();
                ActionFinishedEvent.Set();
                // IsBusy is cleared after the event is set, so a waiter released by the event may
                // still read IsBusy as true for a moment.
                IsBusy = false;
            }
            return true;
        }
    }
}
