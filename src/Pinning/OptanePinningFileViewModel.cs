/*
 * Shows pinned files and folders as a tree you browse one folder level at a time, and pins or
 * unpins them through ApiModel.Api. RefreshFiles reads the pinned list from the API, has the
 * IPinItemsFinder rebuild its tree, then puts CurrentDirectoryItem back on the folder shown before
 * the refresh, or on the root. Each time CurrentDirectoryItem is set, whether by a refresh,
 * EnterFolder or the parent command, PinnedItems is rebuilt from that folder's children. Pinning
 * and unpinning run inside BusyIndicator; a pin refreshes after the API call succeeds, and
 * unpinning refreshes in its finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using IAStorUtil;
using IAStorViewModel.L10N;
using Intel.Optane.Pinning;
using Microsoft.Win32;
using Forms = System.Windows.Forms;

namespace IAStorViewModel.Pinning
{
    public class OptanePinningFileViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Starts true so the empty state shows before the first refresh fills the list.
        /// </summary>
        private bool _pinnedItemsAreEmpty = true;
        private string _pinnedItemsEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_NO_FILES_PINNED;
        private ObservableCollection<PinItemViewModel> _pinnedItems = new ObservableCollection<PinItemViewModel>();
        private FileSystemItem _currentDirectoryItem;
        /// <summary>
        /// Holds the path of the folder on screen across a refresh, because the finder's tree is
        /// rebuilt and the old FileSystemItem cannot be reused.
        /// </summary>
        private NormalizedPath _lastShowedDirectoryItemPath;
        /// <summary>
        /// Owns the tree of pinned items; RootItem is read only after Refresh and WaitForRefresh.
        /// </summary>
        private readonly IPinItemsFinder _fileFinder;
        private string _busyMessage;
        private PinItemViewModel _selectedItem;

        public string Title => IAStorViewModel.L10N.IAStorViewModel.PINNING_FILE_TAB_TITLE;
        public char IconText => '\0';

        public OptanePinningApiViewModel ApiModel { get; }

        public ICommand UnpinItemCommand { get; private set; }
        public ICommand RefreshFilesCommand { get; private set; }
        public ICommand ParentFolderCommand { get; private set; }
        public ICommand PinFilesCommand { get; private set; }
        public ICommand PinFolderCommand { get; private set; }
        public BusyIndicatorViewModel BusyIndicator { get; } = new BusyIndicatorViewModel();

        // Files & Folders
        // Shows the 'level' we are currently looking at
        // Updated when we click on a folder or we click the 'parent folder button'
        public string CurrentFolder => CurrentDirectoryItem?.FullPath.ToString() ?? string.Empty;
        public ObservableCollection<PinItemViewModel> PinnedItems
        {
            get { return _pinnedItems; }
            private set
            {
                // Raises PropertyChanged on every assignment; UpdatePinnedItems always assigns a
                // new collection.
                _pinnedItems = value;
                OnPropertyChanged();
            }
        }

        public bool PinnedItemsAreEmpty
        {
            get { return _pinnedItemsAreEmpty; }
            set
            {
                if (value == _pinnedItemsAreEmpty) return;
                _pinnedItemsAreEmpty = value;
                OnPropertyChanged();
            }
        }

        public string PinnedItemsEmptyReason
        {
            get { return _pinnedItemsEmptyReason; }
            set
            {
                _pinnedItemsEmptyReason = value;
                OnPropertyChanged();
            }
        }

        public PinItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(value, _selectedItem)) return;
                _selectedItem = value;
                OnPropertyChanged();
                OnPropertyChanged("UnpinButtonEnabled");
            }
        }

        public string BusyMessage
        {
            get { return _busyMessage; }
            private set
            {
                if (value == _busyMessage) return;
                _busyMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting null is ignored, so a failed lookup or a parent request at the root keeps the
        /// current folder. Any non-null value, even the same folder, rebuilds PinnedItems.
        /// </summary>
        private FileSystemItem CurrentDirectoryItem
        {
            get { return _currentDirectoryItem; }
            set
            {
                if (value == null) return;

                _currentDirectoryItem = value;
                // Lists only the direct children of the folder; deeper levels appear when
                // EnterFolder moves into them.
                UpdatePinnedItems(_currentDirectoryItem.GetChildItems());

                OnPropertyChanged("CurrentFolder");
                OnPropertyChanged("UnpinButtonEnabled");
            }
        }

        /// <summary>
        /// Unpinning needs a selected item and an available busy indicator; StateChanged keeps the
        /// availability part current.
        /// </summary>
        public bool UnpinButtonEnabled => SelectedItem != null && BusyIndicator.IsAvailable;

        /// <summary>
        /// With no API model, RefreshFiles returns at once and the tree stays empty; the finder
        /// comes from PinItemsFinderFactory.
        /// </summary>
        public OptanePinningFileViewModel()
            : this(null, null) { }

        public OptanePinningFileViewModel(OptanePinningApiViewModel apiVm, IPinItemsFinder fileFinder)
        {
            ApiModel = apiVm;
            // A finder that is passed in is used as given; null falls back to the factory
            // instance.
            _fileFinder = fileFinder ?? PinItemsFinderFactory.GetInstance();
            // Only a transition to available triggers a refresh; losing the API leaves the last
            // tree shown. Without an API model pinning is never available.
            if (ApiModel != null)
                ApiModel.ApiStatusChanged += isAvailable =>
                {
                    if (isAvailable)
                        RefreshFiles();
                };

            UnpinItemCommand = new RelayCommand(UnpinCommandHandler);
            RefreshFilesCommand = new RelayCommand(RefreshCommandHandler);
            // At the root, or with no folder shown yet, the parent is null, which the
            // CurrentDirectoryItem setter ignores.
            ParentFolderCommand = new RelayCommand(_ => CurrentDirectoryItem = CurrentDirectoryItem?.Parent);
            PinFilesCommand = new RelayCommand(PinFilesCommandHandler);
            PinFolderCommand = new RelayCommand(PinFoldersCommandHandler);

            BusyIndicator.StateChanged += newState => { OnPropertyChanged("UnpinButtonEnabled"); };

            // The first load happens in the constructor, outside the busy indicator.
            RefreshFiles();
        }

        /// <summary>
        /// Looks the item up by path among the current folder's children. A file, or a path not
        /// found there, leaves the view where it is.
        /// </summary>
        public void EnterFolder(PinItemViewModel item)
        {
            if (item == null) return;
            FileSystemItem fsItem = CurrentDirectoryItem.GetChildByPath((NormalizedPath)item.FullPath, false);
            if (fsItem != null && fsItem.IsDirectory)
                CurrentDirectoryItem = fsItem;
        }

        /// <summary>
        /// Only the refresh command shows the busy message; refreshes from the constructor, the
        /// status change and the pin and unpin paths call RefreshFiles directly.
        /// </summary>
        private async void RefreshCommandHandler()
        {
            await BusyIndicator.RunActionAsync(() =>
            {
                BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_REFRESH;
                RefreshFiles();
            });
        }
        
        private void RefreshFiles(string fullPath = null)
        {
            // Without an API model or while pinning is unavailable, the tree is not touched.
            if (ApiModel == null || !ApiModel.IsPinningAvailable) return;

            try
            {
                var apiFiles = ApiModel.Api?.GetPinnedFilesDirectories();
                // This does not return. The finder is still refreshed, so the tree is rebuilt from
                // the empty or null result and the view falls back to whatever folder still
                // matches.
                if (apiFiles == null || apiFiles.EstimatedCount == 0)
                {
                    PinnedItemsAreEmpty = true;
                    PinnedItemsEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_NO_FILES_PINNED;
                    SelectedItem = null;
                }

                // Captured before the finder rebuilds its tree, because CurrentDirectoryItem still
                // points into the old one.
                _lastShowedDirectoryItemPath = CurrentDirectoryItem?.FullPath;

                _fileFinder.Refresh(apiFiles, ApiModel.OptaneVolumePath);
                // Blocks until the rebuild is done, so RootItem and GetBestMatchingChild below see
                // the new tree.
                _fileFinder.WaitForRefresh();

                // if nothing was shown before we just want to show the root item
                // otherwise find our position from before the refresh in the new files tree
                CurrentDirectoryItem = _lastShowedDirectoryItemPath != null ?
                    _fileFinder.RootItem?.GetBestMatchingChild(_lastShowedDirectoryItemPath) :
                    _fileFinder.RootItem;
            }
            catch (PinException ex)
            {
                // The error reason replaces the "nothing pinned" text; the tree and current folder
                // are left as they were.
                PinnedItemsAreEmpty = true;
                PinnedItemsEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_FILE_REFRESH_ERROR;
                ApiModel.NotifyPinningError();
            }
        }

        private async void UnpinCommandHandler(object data)
        {
            // The command parameter is the view's selection list; entries that are not
            // PinItemViewModel are dropped, and a parameter that is not a list ends with null and
            // an early return.
            IList dataList = data as IList;
            IList<PinItemViewModel> items = dataList?.OfType<PinItemViewModel>().ToList();

            if (items == null || items.Count == 0)
                return;

            await BusyIndicator.RunActionAsync(() =>
            {
                BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_UNPIN;
                UnpinSelectedItem(items);
            });
        }

        private async void PinFoldersCommandHandler()
        {
            Forms.FolderBrowserDialog folderDialog = new Forms.FolderBrowserDialog();
            folderDialog.ShowNewFolderButton = false;
            // Browsing starts at the computer level so every drive can be reached.
            folderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            if (folderDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // dialog shows a normal path (we need to resolve any links)
                try
                {
                    await BusyIndicator.RunActionAsync(() =>
                    {
                        BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_REFRESH;
                        // The API takes a sequence of paths, so the one folder is wrapped in a
                        // one-item array.
                        ApiModel.Api.PinFilesDirectories(new[] { NormalizedPath.ResolveLnk(folderDialog.SelectedPath) });
                        RefreshFiles();
                        ApiModel.TriggerMigrationIgnoreError();
                    });
                }
                catch (PinException ex)
                {
                    ApiModel.NotifyPinningError();
                }
            }
            // Disposed only after the awaited action has finished, because the lambda reads
            // SelectedPath.
            folderDialog.Dispose();
        }

        private async void PinFilesCommandHandler()
        {
            var openDialog = new OpenFileDialog();
            openDialog.Multiselect = true;
            openDialog.Title = IAStorViewModel.L10N.IAStorViewModel.PINNING_PIN_FILE_BUTTON;

            bool? result = openDialog.ShowDialog();
            if (result.GetValueOrDefault())
            {
                try
                {
                    await BusyIndicator.RunActionAsync(() =>
                    {
                        BusyMessage = IAStorViewModel.L10N.IAStorViewModel.PINNING_BUSY_MSG_REFRESH;
                        // Select is deferred, so each shortcut is resolved while
                        // PinFilesDirectories enumerates the sequence.
                        var list = openDialog.FileNames.Select(x => NormalizedPath.ResolveLnk(x));
                        ApiModel.Api.PinFilesDirectories(list);
                        RefreshFiles();
                        ApiModel.TriggerMigrationIgnoreError();
                    });
                }
                catch (PinException ex)
                {
                    ApiModel.NotifyPinningError();
                }
            }
        }

        // SelectedItems bounded in xaml sometimes has a different time via "propertyChanged"
        private void UnpinSelectedItem(IList<PinItemViewModel> items)
        {
            if (items == null) return;
            List<string> allUnpinItems = null;
            try
            {
                // Starts with the selected paths, then adds every pinned item below each selected
                // folder. Selecting folder A that holds file A\b and folder A\c with A\c\d gives
                // A, A\b, A\c, A\c\d.
                allUnpinItems = new List<string>(items.Select(x => x.FullPath).ToList());
                // add inner items that were unpinned as well
                foreach (var item in items)
                {
                    if (item.IsDirectory)
                    {
                        // Looked up under the current folder, because the selected items come from
                        // that folder's listing.
                        var directory = CurrentDirectoryItem.GetChildByPath((NormalizedPath)item.FullPath, false);
                        allUnpinItems.AddRange(GetPinnedItemsInFolder(directory));
                    }
                }
                // unpin all the items and refresh
                ApiModel.Api.UnpinFilesDirectories(allUnpinItems);
                // Cleared after the API call so the unpin button turns off and no removed item
                // stays selected.
                SelectedItem = null;
            }
            // Error if path is invalid 
            catch (PinException patherrorex) when (patherrorex.InternalError.Equals(PinError.Invalid_Path))
            {
                // An invalid-path error is handled here without NotifyPinningError; any other
                // PinException goes to the next catch, which does notify.
                StringBuilder errItems = new StringBuilder();
                errItems.AppendLine(string.Format("Unpinning following items failed ({0}):", patherrorex.InternalError));
                foreach (var item in items)
                {
                    errItems.AppendLine("    " + item.FullPath);
                }
            }
            catch (PinException ex)
            {
                StringBuilder errItems = new StringBuilder();
                errItems.AppendLine(string.Format("Unpinning following items failed ({0}):", ex.InternalError));
                foreach (var item in items)
                {
                    errItems.AppendLine("    " + item.FullPath);
                }

                // Other pinning errors are reported after the list of failed paths has been
                // gathered.
                ApiModel.NotifyPinningError();
            }
            finally
            {
                //double check if we were able to unpin
                if (allUnpinItems != null && allUnpinItems.Count > 0) { RefreshFiles(); }
            }
        }

        /// <summary>
        /// Walks the tree depth first and returns every descendant's path, not only direct
        /// children, so a folder and all pinned items inside it are unpinned together.
        /// </summary>
        private IList<string> GetPinnedItemsInFolder(FileSystemItem folder)
        {
            var fsitems = folder.GetChildItems();

            // The paths of the direct children come first, then each subfolder's own descendants
            // are added after them.
            var fpaths = new List<string>(fsitems.Select(x => x.FullPath.ToString()));
            foreach (var fsitem in fsitems)
            {
                if (fsitem.IsDirectory)
                {
                    fpaths.AddRange(GetPinnedItemsInFolder(fsitem));
                }

            }

            return fpaths;
        }

        private void UpdatePinnedItems(List<FileSystemItem> fsItems)
        {
            // For an empty folder only the flag and reason change; PinnedItems keeps its earlier
            // contents, and PinnedItemsAreEmpty alone tells the view the folder is empty.
            if (fsItems.Count == 0)
            {
                PinnedItemsAreEmpty = true;
                PinnedItemsEmptyReason = IAStorViewModel.L10N.IAStorViewModel.PINNING_NO_FILES_PINNED;
                return;
            }

            // Built in full and then assigned once, so one collection change is raised instead of
            // one per item.
            var itemList = new ObservableCollection<PinItemViewModel>();
            foreach (var fsItem in fsItems)
            {
                AddPinItemToCurrentFolder(itemList, fsItem);
            }

            PinnedItems = itemList;
            PinnedItemsAreEmpty = false;
        }

        private void AddPinItemToCurrentFolder(IList<PinItemViewModel> itemList, FileSystemItem item)
        {
            // Each row keeps only the path; its name, folder flag and icon come from the path in
            // PinItemViewModel.
            itemList.Add(new PinItemViewModel(item.FullPath));
        }
    }
}
