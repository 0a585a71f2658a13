/*
 * Rebuilds a FileSystemItem tree of pinned files in the background. Refresh claims a mutex without
 * waiting, so an overlapping call is dropped. It cancels and waits for any earlier crawl, makes a
 * new root for the upper-cased volume name, and starts four tasks that draw PinFile entries from
 * one shared enumerator under _taskLock and add them to that root. Progress is processed over
 * estimated-plus-one items and is raised with InProgress through ProgressOfRefreshUpdated. A
 * detached task waits for the crawl and clears InProgress. The factory hands out one lazily
 * created shared instance unless a subclass factory is installed.
 */
using System.Collections.Generic;
using Intel.Optane.Pinning;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using IAStorUtil;

namespace IAStorViewModel.Pinning
{
    internal class PinItemsFinder : IPinItemsFinder
    {
        private static readonly uint _NUM_OF_THREADS = 4;

        private readonly object _taskLock = new object();
        private readonly object _progressLock = new object();
        private readonly Mutex _operationMutex = new Mutex(false);
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private Task[] _tasks = new Task[_NUM_OF_THREADS];
        private IEnumerator<PinFile> _inputIterator;
        private int _processedItems;
        private int _totalItemCount;
        private byte _progressOfRefresh;
        private bool _inProgress;

        public void Refresh(IPinnedFilesCollection pinnedFilesCollection, string optaneVolumeName)
        {
            if (_operationMutex.WaitOne(0))
            {
                try
                {
                    // Cancels the previous run; its crawlers check the token between items, so an
                    // AddNewItem already under way finishes first.
                    _cancellationTokenSource.Cancel();
                    WaitForRefresh();
                    RootItem = new FileSystemItem((NormalizedPath)optaneVolumeName.ToUpper(), PinState.Partially, true);

                    // Counting the root as done keeps the total above zero; an estimate of 199
                    // gives a total of 200.
                    _processedItems = 1;
                    _totalItemCount = 1;
                    // The bar starts again from zero for the new crawl.
                    ProgressOfRefresh = 0;
                    // With no collection the new root stays empty, progress is 0 and no crawler
                    // starts.
                    if (pinnedFilesCollection != null)
                    {
                        _totalItemCount = pinnedFilesCollection.EstimatedCount + 1;
                        _inputIterator = pinnedFilesCollection.GetEnumerator();
                        StartUpdate(RootItem);
                    }
                }
                finally
                {
                    _operationMutex.ReleaseMutex();
                }
            }
        }

        public void WaitForRefresh()
        {
            try
            {
                // A cancelled run ends with OperationCanceledException and is treated as normal
                // completion. Any other failure is rethrown, even beside a cancellation.
                if (_tasks.All(x => x == null))
                {
                    return;
                }
                // Empty slots are skipped; before the first StartUpdate all slots are null.
                Task.WaitAll(_tasks.Where(t => t != null).ToArray());
            }
            catch (AggregateException ex)
            {
                if (!ex.InnerExceptions.All(x => x is OperationCanceledException))
                {
                    throw;
                }
            }
            finally
            {
                // Cleared even when the exception is rethrown.
                InProgress = false;
            }
        }

        public byte ProgressOfRefresh
        {
            get
            {
                return _progressOfRefresh;
            }
            set
            {
                lock (_progressLock)
                {
                    // An equal value raises no event; zero passes the next check, so a new run can
                    // reset the bar.
                    if (value == _progressOfRefresh)
                    {
                        return;
                    }
                    if (value != 0 && value < _progressOfRefresh)
                    {
                        // ignoring stale values so progressbar does not back up
                        return;
                    }
                    _progressOfRefresh = value;
                }
                // Raised outside the lock together with the current InProgress value.
                ProgressOfRefreshUpdated?.Invoke(this, new ProgressUpdatedEventArgs(_progressOfRefresh, InProgress));
            }
        }

        public bool InProgress
        {
            get
            {
                return _inProgress;
            }
            private set
            {
                lock (_progressLock)
                {
                    if (_inProgress == value)
                    {
                        return;
                    }
                    _inProgress = value;
                }
                ProgressOfRefreshUpdated?.Invoke(this, new ProgressUpdatedEventArgs(ProgressOfRefresh, value));
            }
        }

        public event EventHandler<ProgressUpdatedEventArgs> ProgressOfRefreshUpdated;

        public FileSystemItem RootItem { get; private set; }

        private void StartUpdate(FileSystemItem rootNode)
        {
            // A fresh source is needed because the previous one stays cancelled.
            _cancellationTokenSource = new CancellationTokenSource();
            InProgress = true;
            for (var i = 0; i < _NUM_OF_THREADS; i++)
            {
                var token = _cancellationTokenSource.Token;
                // The token is also given to Task.Run, so a crawler not yet started when
                // cancellation comes ends as cancelled without running.
                _tasks[i] = Task.Run(() => CrawlingTask(rootNode, token), token);
            }
            // Not awaited, so Refresh returns while the crawl runs; this task clears InProgress
            // once all crawlers end.
            Task.Run(() => WaitForRefresh());
        }

        private void CrawlingTask(FileSystemItem rootNode, CancellationToken token)
        {
            var item = GetItemToProcess();
            while (item != null)
            {
                token.ThrowIfCancellationRequested();
                rootNode.AddNewItem((NormalizedPath)item.Name);
                IncreaseProgress();
                item = GetItemToProcess();
            }
        }

        private void IncreaseProgress()
        {
            lock (_taskLock)
            {
                // With a total of 200, the counter reaches 101 after 100 files, giving 101 * 100 /
                // 200 = 50.
                _processedItems++;
                // The estimate can be too low, so the percentage is capped at 100 before it is
                // cast to byte.
                ProgressOfRefresh = (byte)Math.Min(100, _processedItems * 100 / _totalItemCount);
            }
        }

        /// <summary>
        /// MoveNext and Current are read together under the lock, so no two crawlers get the same
        /// entry; null means the input is exhausted or was never set.
        /// </summary>
        private PinFile GetItemToProcess()
        {
            PinFile itemToProcess = null;
            lock (_taskLock)
            {
                if (_inputIterator != null && _inputIterator.MoveNext())
                {
                    itemToProcess = _inputIterator.Current;
                }
            }
            return itemToProcess;
        }
    }

    internal class PinItemsFinderFactory
    {
        /// <summary>
        /// Lazy's default mode creates one instance on first use, shared by all callers.
        /// </summary>
        private static readonly Lazy<PinItemsFinder> _objectInstance = new Lazy<PinItemsFinder>();
        private static PinItemsFinderFactory _factoryInstance = new PinItemsFinderFactory();

        /// <summary>
        /// A null factory is ignored; a replacement can override InternalGetInstance to hand out
        /// another finder.
        /// </summary>
        public static void SetFactory(PinItemsFinderFactory factory)
        {
            if (factory == null)
            {
                return;
            }
            _factoryInstance = factory;
        }

        public static IPinItemsFinder GetInstance()
        {
            return _factoryInstance.InternalGetInstance();
        }

        protected virtual IPinItemsFinder InternalGetInstance()
        {
            return _objectInstance.Value;
        }
    }
}
