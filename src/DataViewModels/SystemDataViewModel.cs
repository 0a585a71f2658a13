/*
 * Keeps one application-wide view model of the storage system: it creates a ControllerViewModel
 * for each controller in SystemData and gathers their arrays, status arrays and status disks into
 * shared collections for binding. Init must run first; it stores the dispatcher, builds the
 * controllers and subscribes to PsiClient. When PsiClient reports UpdateSystemData, the change set
 * is fetched inside a transaction. Each row is routed by table name and row state to
 * per-controller property updates, per-controller collection adds and removes, or the LakeTiny
 * view model, and batch notifications follow. Controller events rebuild the shared lists, and LPM
 * state is kept in per-controller, per-port registry values.
 */
using IAStorUtil;
using IAStorUtil.DebugLogs;
using IAStorViewModel.PageViewModels;
using IAStorViewModel.PageViewModels.Ngsa;
using Microsoft.Win32;
using PSI;
using PSIClient;
using StorageCommon;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows.Threading;
using TableConverters = IAStorUtil.TableConverters;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// SystemData Modelのデータベースからビュー モデルに必要な情報を保持するクラス
    /// </summary>
    public class SystemDataViewModel : BaseViewModel
    {
        #region コンストラクター

        /// <summary>
        /// Private so that instances come only from Init. The collections are created once here and
        /// later only cleared and refilled, never replaced, so bindings to them stay attached
        /// across updates.
        /// </summary>
        private SystemDataViewModel()
        {
            StatusGraphicViewModel = new StatusGraphicViewModel();
            Controllers = new ObservableCollection<ControllerViewModel>();
            Arrays = new ObservableCollection<ArrayViewModel>();
            NonSrtArrays = new ObservableCollection<ArrayViewModel>();
            ArraysWithStatus = new ObservableCollection<ArrayViewModel>();
            DisksWithStatus = new ObservableCollection<DiskViewModel>();

            // The handlers are cached as delegate fields so ModelDataChanged can hand the same
            // instance to Dispatcher.BeginInvoke on every event.
            mModelUpdateHandler = ModelUpdate;
            mCommandBindingUpdateHandler = CommandBindingUpdate;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Null until Init runs; each call to Init replaces it with a fresh instance.
        /// </summary>
        private static SystemDataViewModel mSystemDataVMInstance = null;

        /// <summary>
        /// 唯一のビュー モデル インスタンス
        /// </summary>
        public static SystemDataViewModel SystemDataVMInstance
        {
            get { return mSystemDataVMInstance; }
        }

    /// <summary>
    /// Patch free SDM change set
    /// </summary>
    public DataTable SDMChangeSet { get; set; }

#endregion

        #region 標準プロパティ

        /// <summary>
        /// コントローラーのビュー モデルリスト
        /// </summary>
        public ObservableCollection<ControllerViewModel> Controllers { get; private set; }

        /// <summary>
        /// アレイのビュー モデルリスト
        /// </summary>
        public ObservableCollection<ArrayViewModel> Arrays { get; private set; }

        /// <summary>
        /// Arráy with status
        /// </summary>
        public ObservableCollection<ArrayViewModel> ArraysWithStatus { get; private set; }

        /// <summary>
        /// Disks with status
        /// </summary>
        public ObservableCollection<DiskViewModel> DisksWithStatus { get; private set; }

        /// <summary>
        /// 非Srtアレイのビュー モデルリスト
        /// Smart Response Technology が対象のアレイ以外  のコントローラー配下にある全てのアレイのリスト
        /// </summary>
        public ObservableCollection<ArrayViewModel> NonSrtArrays { get; private set; }

        /// <summary>
        /// キャッシュのビュー モデル
        /// </summary>
        public CacheViewModel Cache
        {
            // Returns the Cache of the first SATA controller in collection order, even when that
            // Cache is null. Later SATA controllers are not examined once one matches.
            get
            {
                foreach (ControllerViewModel controller in Controllers)
                {
                    if (controller != null &&
                        controller.ControllerModel != null &&
                        controller.ControllerModel.ControllerType == ControllerDomain.SATA)
                    {
                        // A null Cache on this first SATA controller is returned as null rather
                        // than moving on to the next controller.
                        return (controller.Cache);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// ハイブリッド スタートアップのビュー モデル
        /// </summary>
        public HybridHintViewModel Hybrid { get; set; }

        /// <summary>
        /// SRT Enterprise のビュー モデル
        /// </summary>
        public SrtPageViewModel Srt { get; set; }

        /// <summary>
        /// Optane's ngsa view model
        /// </summary>
        public NgsaPageViewModel Ngsa { get; set; }

        /// <summary>
        /// The LakeTiny view model; null when the system has no LakeTiny.
        /// </summary>
        public LakeTinyViewModel LakeTiny { get; set; }

        /// <summary>
        /// Cacheを使用できるコントローラー
        /// </summary>
        public ControllerViewModel CacheController
        {
            // Picks the first controller that either owns the same Cache object as the Cache
            // property or has a hybrid model with hinting enabled. Cache is re-evaluated on each
            // pass through the loop.
            get
            {
                foreach (ControllerViewModel conv in Controllers)
                {
                    // Reference comparison: only the controller whose Cache is the very object
                    // returned by the Cache property matches here.
                    if (Cache != null && conv.Cache != null && conv.Cache == Cache)
                    {
                        return conv;
                    }
                    if (conv.HybridModel != null && conv.IsHybridHintingEnabled)
                    {
                        return conv;
                    }
                }
                // Null when no controller owns the shared Cache and none has hybrid hinting
                // enabled.
                return null;
            }
        }

        /// <summary>
        /// Gets an active acceleration controller
        /// </summary>
        public ControllerViewModel AcceleratingController
        {
            // First SATA controller that supports NGSA or can accelerate or hint; null when there
            // is none.
            get { return Controllers.FirstOrDefault(x => x.ControllerModel != null && x.ControllerModel.ControllerType == ControllerDomain.SATA && (x.IsNgsaSupported || x.CanAccelerateOrHint)); }
        }

        private BaseDataViewModel mCurrentItem = null;

        /// <summary>
        /// 現在選択されているデータのビュー モデル
        /// </summary>
        public BaseDataViewModel CurrentItem
        {
            // Returns the last item given to the setter, even after UnselectAllItems has cleared
            // its IsCurrent flag.
            get
            {
                return mCurrentItem;
            }
            set
            {
                // Only the new item is marked current; clearing the previous item is left to
                // SelectItem and UnselectAllItems.
                mCurrentItem = value;
                if (mCurrentItem != null && (mCurrentItem.IsCurrent == false))
                {
                    mCurrentItem.IsCurrent = true;
                }
                // Raised on every set, including null and an unchanged value.
                OnPropertyChanged("CurrentItem");
            }
        }

        /// <summary>
        /// Gets status graphic view model.
        /// </summary>
        public StatusGraphicViewModel StatusGraphicViewModel { get; private set; }

        #endregion

        #region ディスパッチャスレッド
        /// <summary>
        /// Dispatcher of the UI thread. When null, model updates and command refreshes run
        /// synchronously on the thread that raised the PsiClient event.
        /// </summary>
        private Dispatcher dispatcher;

        private ModelUpdateHandler mModelUpdateHandler;
        private CommandBindingUpdateHandler mCommandBindingUpdateHandler;

        #endregion

        #region Method

        #region public static bool Init(Dispatcher dispatcherParam)
        /// <summary>
        /// SystemDataVMInstance の初期化
        /// </summary>
        /// <param name="dispatcherParameter">SystemDataVMInstance のディスパッチャ スレッド</param>
        /// <returns>初期化結果</returns>
        public static bool Init(Dispatcher dispatcherParameter)
        {
            // Init stores the dispatcher before InitializeSystemData subscribes to PsiClient, so
            // updates that arrive later are marshalled to it.
            var result = false;
            mSystemDataVMInstance = new SystemDataViewModel();
            if (mSystemDataVMInstance != null)
            {
                mSystemDataVMInstance.dispatcher = dispatcherParameter;
                result = mSystemDataVMInstance.InitializeSystemData();
            }
            // The storage action helper is initialised and the partition-refresh action applied
            // whatever InitializeSystemData returned.
            StorageActionHelper.Init();
            StorageActionHelper.ActionHelper.ApplyRefreshPartitionInfoAction();
            // Reports the result of InitializeSystemData.
            return (result);
        }
        #endregion

        #region public bool InitializeSystemData()
        /// <summary>
        /// コントローラー、アレイ、ボリューム、ディスク、利用可能なディスクの生成
        /// </summary>
        /// <returns>データ生成結果</returns>
        public bool InitializeSystemData()
        {
            // From here on every PsiClient PropertyChanged event reaches ModelDataChanged.
            PsiClient.Instance.PropertyChanged += ModelDataChanged;

            // Clears any earlier controllers. The collection is handed to each ControllerViewModel
            // constructor; this method itself never adds to it.
            Controllers.Clear();

            //コントローラ情報の生成
            foreach (ControllerData controller in SystemData.ControllerCollection)
            {
                // Hybrid, Ngsa and Srt are overwritten by each qualifying controller, so when
                // several qualify the last one in SystemData order wins.
                var newController = new ControllerViewModel(controller, Controllers);
                if (newController.IsHybridHintingSupported)
                {
                    // Set before Srt below, so an Srt built for this controller receives the
                    // Hybrid view model of this or an earlier controller.
                    Hybrid = new HybridHintViewModel(controller);
                }

                if (newController.NgsaDataVM != null)
                {
                    Ngsa = new NgsaPageViewModel(newController.NgsaDataVM);
                }

                if (newController.Cache != null)
                {
                    Srt = new SrtPageViewModel(newController.Cache, Hybrid);
                    if (newController.NgsaDataVM != null)
                    {
                        // The handler reads the Srt field when the event fires, so it notifies
                        // whichever Srt is current at that time rather than the one built in this
                        // pass.
                        newController.NgsaDataVM.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
                        {
                            if (args.PropertyName.Equals("IsOptaneDiskPairPresent"))
                            {
                                Srt.FireNotifications();
                            }
                        };
                    }
                }

                // add device controller "show relationships" command
                newController.UpdateDeviceRelationships();
                // new verify repair view model
                newController.InitializeVerifyRepairSchedulerViewModel();
                // Controller events drive the rebuilds of the shared lists in
                // Controller_PropertyChanged.
                newController.PropertyChanged += Controller_PropertyChanged;
            }
            // LakeTiny stays null when SystemData reports none; UpdateLakeTinyProperties then
            // skips LakeTiny rows.
            if (SystemData.GetLakeTiny() != null)
            {
                LakeTiny = new LakeTinyViewModel();
            }
            // The shared lists and the status graphic are built only after every controller
            // exists, because they read from Controllers.
            UpdateArrays();
            UpdateArraysWithStatusList();
            UpdateDisksWithStatusList();
            StatusGraphicViewModel.Initialize();
            // Always set to true, so this method always returns true.
            SystemDataInitialized = true;

            return SystemDataInitialized;
        }
        #endregion public bool InitializeSystemData()

        #region システム状態プロパティ
        /// <summary>
        /// システム状態
        /// </summary>
        public StorageStatusDomain OverallSystemStatus
        {
            // Queried from SystemData on each read; nothing is cached here.
            get { return (SystemData.GetSystemStatus().Status); }
        }

        #endregion

        #region RAID ボリューム作成

        /// <summary>
        /// RAID ボリューム生成可能のプロパティ
        /// </summary>
        public bool IsRaidSupported
        {
            // True as soon as any controller supports RAID; false for an empty controller list.
            get
            {
                foreach (ControllerViewModel ivm in Controllers)
                {
                    if (ivm.IsRaidSupported)
                        return (true);
                }
                return (false);
            }
        }

        #endregion

        #region LPMプロパティ
        /// <summary>
        /// Gets or sets whether LPM is currently enabled by checking the registry
        /// </summary>
        public bool IsLpmEnabled
        {
            // Starts at true and is ANDed over every port with a SCSI target, so a single port
            // without both values equal to "1" yields false. When the key exists but no such port
            // is found, the result stays true.
            get
            {
                bool lpmEnabled = true;
                try
                {
                    // Opened read-only; the setter opens the same key writable.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\iaStorAC\Parameters\Device");
                    if (key != null)
                    {
                        int controllerLoc = 0;
                        // For each controller, every port in the system's PortCollection is
                        // visited with that controller's position as the index.
                        foreach (ControllerData controller in PsiClient.Instance.SystemDataModel.ControllerCollection)
                        {
                            foreach (PortData port in PsiClient.Instance.SystemDataModel.PortCollection)
                            {
                                if (port.ScsiTarget != null)
                                {
                                    string phy = port.ScsiTarget.Value.ToString(CultureInfo.CurrentCulture);
                                    // For example, controller position 0 and a ScsiTarget of 2
                                    // give the base name "Controller0Phy2", read as
                                    // "Controller0Phy2HIPM" and "Controller0Phy2DIPM".
                                    string keyBase = "Controller" + controllerLoc + "Phy" + phy;
                                    string hipmData = ""; //Host Initiated Power Management
                                    string dipmData = ""; //Device Initiated Power Management
                                    // A missing value leaves the empty string, which fails the "1"
                                    // check below and makes the result false.
                                    if (key.GetValue(keyBase + "HIPM") != null)
                                    {
                                        hipmData = key.GetValue(keyBase + "HIPM").ToString();
                                    }

                                    if (key.GetValue(keyBase + "DIPM") != null)
                                    {
                                        dipmData = key.GetValue(keyBase + "DIPM").ToString();
                                    }

                                    // Compared as strings, so the integer 1 stored by the setter
                                    // reads back as "1".
                                    lpmEnabled = lpmEnabled && ("1".Equals(hipmData) && "1".Equals(dipmData));
                                }
                            }
                            controllerLoc++;
                        }
                        key.Close();
                    }
                    else
                    {
                        // No key at all means LPM is reported as disabled.
                        lpmEnabled = false;
                    }
                }
                catch (SecurityException)
                {
                    // Only SecurityException is caught here; any other exception leaves the
                    // getter.
                    lpmEnabled = false;
                }

                return (lpmEnabled);
            }
            set
            {
                try
                {
                    // Writable open; when the key is missing nothing is written, but the
                    // notifications below are still raised.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\iaStorAC\Parameters\Device", true);
                    if (key != null)
                    {
                        int controllerLoc = 0;
                        foreach (ControllerData controller in PsiClient.Instance.SystemDataModel.ControllerCollection)
                        {
                            foreach (PortData port in PsiClient.Instance.SystemDataModel.PortCollection)
                            {
                                if (port.ScsiTarget != null)
                                {
                                    string phy = port.ScsiTarget.Value.ToString(CultureInfo.CurrentCulture);
                                    string keyBase = "Controller" + controllerLoc + "Phy" + phy;
                                    // Both values for each port get 1 or 0 together, matching the
                                    // getter, which needs both to be "1".
                                    key.SetValue(keyBase + "HIPM", value ? 1 : 0); //Host Initiated Power Management
                                    key.SetValue(keyBase + "DIPM", value ? 1 : 0); //Device Initiated Power Management
                                }
                            }
                            controllerLoc++;
                        }
                        key.Close();
                    }
                }
                catch (SecurityException se)
                {
                    // A SecurityException is logged and the remaining ports are not written.
                    DebugLog.LogEvent("SystemDataViewModel.cs. IsLpmEnabled:" + se.Message);
                }

                // Raised whether or not the write succeeded, so bindings re-read the
                // registry-backed state and the LPM command texts.
                OnPropertyChanged("IsLpmEnabled");
                OnPropertyChanged("LpmDisplay");
                OnPropertyChanged("HelpEnableLpm");
                OnPropertyChanged("HelpDisableLpm");
            }
        }

        /// <summary>
        /// Gets lpm state display
        /// </summary>
        public string LpmDisplay
        {
            get
            {
                // Reads the registry through IsLpmEnabled on every call.
                return (TableConverters.SystemTableConverters.GetLpmEnabledDisabledDisplay(IsLpmEnabled,
                    CultureInfo.CurrentCulture));
            }
        }

        #endregion

        #region API fxns

        /// <summary>
        /// Can create volume
        /// </summary>
        public bool CanCreateVolume
        {
            get
            {
                // Non-admin users never get true.
                if (Helper.AdminUser) // Changes applicable for admin users
                {
                    // True when any controller reports CanCreateVolume for the argument false.
                    return Controllers.Any(c => c.CanCreateVolume(false));
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Can accelerate or hint
        /// </summary>
        public bool CanAccelerateOrHint
        {
            get
            {
                // True only for admins when the shared Cache exists and at least one of its
                // disable, reset or disassociate actions is possible.
                return (Helper.AdminUser && Cache != null && (Cache.CanDisableCache || Cache.CanResetSsdToAvailable || Cache.CanDisassociate));
            }
        }

        /// <summary>
        /// Can accelerate
        /// </summary>
        public bool CanAccelerate
        {
            get
            {
                // Same condition as CanAccelerateOrHint.
                return (Helper.AdminUser && Cache != null && (Cache.CanDisableCache || Cache.CanResetSsdToAvailable || Cache.CanDisassociate));
            }
        }

        /// <summary>
        /// Hinting supported
        /// </summary>
        public bool HintingSupported
        {
            get
            {
                if (Helper.AdminUser) // Changes applicable for admin users
                {
                    // Only SATA controllers are considered.
                    return Controllers.Where(c => c.ControllerModel != null && c.ControllerModel.ControllerType == ControllerDomain.SATA).Any(c => c.IsHybridHintingSupported);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Hinting enabled
        /// </summary>
        public bool HintingEnabled
        {
            get
            {
                if (Helper.AdminUser) // Changes applicable for admin users
                {
                    // Only SATA controllers are considered; true when any of them has hybrid
                    // hinting enabled.
                    return Controllers.Where(c => c.ControllerModel != null && c.ControllerModel.ControllerType == ControllerDomain.SATA).Any(c => c.IsHybridHintingEnabled);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Show srt option in menu
        /// </summary>
        public bool ShowSrtOptionInMenu
        {
            get
            {
                // No AdminUser check here; CanModifyPerformanceFeatures adds it.
                var controllerActiveInRstMode = Controllers.Any(c => c.ActiveAcceleration == AccelerationType.Srt);
                return (controllerActiveInRstMode && Cache != null &&
                    (Cache.CanDisableCache || Cache.CanResetSsdToAvailable || Cache.CanDisassociate));
            }
        }

        /// <summary>
        /// Show ngsa option in menu
        /// </summary>
        public bool ShowNgsaOptionInMenu
        {
            get
            {
                if (Helper.AdminUser)
                {
                    // Needs a controller whose Optane tab is visible and whose active acceleration
                    // is anything but SRT.
                    return Controllers.Any(c => c.IsOptaneTabVisible && c.ActiveAcceleration != AccelerationType.Srt);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Can modify performance features
        /// </summary>
        public bool CanModifyPerformanceFeatures
        {
            get
            {
                // HintingSupported already returns false for non-admins, so the admin check
                // matters for the SRT branch.
                return Helper.AdminUser && (ShowSrtOptionInMenu || HintingSupported);
            }
        }

        /// <summary>
        /// Can support in CM1 and CM2 mode
        /// </summary>
        public bool CanSupportPerformanceModeFeature
        { 
            // No AdminUser check, unlike the email setting below.
            get { return SystemData.IsFeatureSupported(SystemFeaturesDomain.PerformanceMode); }
        }

        /// <summary>
        /// Change email settings
        /// </summary>
        public bool CanChangeEmailSettings
        {
            get
            {
                // Requires both an admin user and system support for email notification.
                return Helper.AdminUser && SystemData.IsFeatureSupported(SystemFeaturesDomain.EmailNotification);
            }
        }

        #endregion

        #region public bool SystemDataInitialized { get; private set; }
        /// <summary>
        /// システムデータ初期化済み状態
        /// </summary>
        public bool SystemDataInitialized { get; private set; }
        #endregion

        #region EnableLPMコマンド

        /// <summary>
        /// EnableLPM コマンドのプロパティ
        /// </summary>
        public RelayCommand EnableLpmCommand
        {
            get
            {
                // Created on first access and reused after that.
                if (mEnableLpmCommand == null)
                {
                    mEnableLpmCommand = new RelayCommand(EnableLpm, CanEnableLpm);
                }

                return (mEnableLpmCommand);
            }
        }

        /// <summary>
        /// Enables LPM to save power
        /// </summary>
        /// <param name="parameter"></param>
        public void EnableLpm(object parameter)
        {
            // Goes through the IsLpmEnabled setter, which writes the registry and raises the LPM
            // notifications.
            IsLpmEnabled = true;
        }

        /// <summary>
        /// EnableLPM が実行可能かを返す
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanEnableLpm(object parameter)
        {
            // Reads the registry on every CanExecute query.
            return Helper.AdminUser && !IsLpmEnabled;
        }
        /// <summary>
        /// Gets the enable LPM help state
        /// </summary>
        public bool HelpEnableLpm
        {
            get
            {
                // Same condition as CanEnableLpm, so help text and command availability agree.
                return Helper.AdminUser && !IsLpmEnabled;
            }
        }

        #endregion

        #region DisableLPMコマンド

        /// <summary>
        /// Backing fields for the lazily created LPM commands.
        /// </summary>
        private RelayCommand mEnableLpmCommand = null;
        private RelayCommand mDisableLpmCommand = null;

        /// <summary>
        /// DisableLPM コマンドのプロパティ
        /// </summary>
        public RelayCommand DisableLpmCommand
        {
            get
            {
                if (mDisableLpmCommand == null)
                {
                    // Created on first access and reused after that.
                    mDisableLpmCommand = new RelayCommand(DisableLpm, CanDisableLpm);
                }

                return (mDisableLpmCommand);
            }
        }

        /// <summary>
        /// Disables LPM to increase performance
        /// </summary>
        /// <param name="parameter"></param>
        public void DisableLpm(object parameter)
        {
            // Writes 0 to both power-management values of every port through the setter.
            IsLpmEnabled = false;
        }

        /// <summary>
        /// DisableLPM が実行可能かを返す
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanDisableLpm(object parameter)
        {
            // Reads the registry on every CanExecute query.
            return Helper.AdminUser && IsLpmEnabled;
        }
        /// <summary>
        /// Gets the disable LPM help state
        /// </summary>
        public bool HelpDisableLpm
        {
            get
            {
                // Same condition as CanDisableLpm.
                return Helper.AdminUser && IsLpmEnabled;
            }
        }
        #endregion

        /// <summary>
        /// Select item
        /// </summary>
        /// <param name="table"></param>
        public void SelectItem(BaseDataViewModel table)
        {
            // A null selection is ignored and leaves the current state untouched.
            if (table != null)
            {
                // Marks the new item current before the controllers clear their own selections.
                CurrentItem = table;
                foreach (ControllerViewModel controller in Controllers)
                {
                    // A controller stays current when its Id equals the selected item's Id, which
                    // covers selecting a controller itself.
                    if (controller.Id != table.Id)
                    {
                        controller.IsCurrent = false;
                    }
                    controller.UnselectAllItems(table);
                }
                // Highlighting runs last, after every controller has cleared its items.
                table.HighlightRelatedItems(table);
            }
        }

        /// <summary>
        /// Unselect all items
        /// </summary>
        public void UnselectAllItems()
        {
            // Clears the flag but keeps the reference, so CurrentItem still returns this item and
            // no notification is raised.
            if (mCurrentItem != null)
            {
                mCurrentItem.IsCurrent = false;
            }
            foreach (ControllerViewModel controller in Controllers)
            {
                controller.UnselectAllItems();
            }
        }

        /// <summary>
        /// Select first item
        /// </summary>
        public void SelectFirstItem()
        {
            // Stops at the first controller whose SelectFirstItem returns true; later controllers
            // are not asked.
            foreach (ControllerViewModel controller in Controllers)
            {
                if (controller.SelectFirstItem())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// PSIClientのプロパティ変更ハンドラ
        /// </summary>
        /// <param name="sender">PSIClient</param>
        /// <param name="e">プロパティ変更引数</param>
        private void ModelDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two property names are acted on; all other PsiClient notifications are ignored.
            if (e.PropertyName == "UpdateSystemData")
            {
                if (dispatcher == null)
                {
                    ModelUpdate();
                    return;
                }
                // Queued asynchronously on the UI thread at Normal priority, so this handler
                // returns before the update runs.
                dispatcher.BeginInvoke(DispatcherPriority.Normal, mModelUpdateHandler);
                return;
            }
            if (e.PropertyName == "IsDriverBusy")
            {
                if (dispatcher == null)
                {
                    CommandBindingUpdate();
                    return;
                }
                dispatcher.BeginInvoke(DispatcherPriority.Normal, mCommandBindingUpdateHandler);
            }
        }

        /// <summary>
        /// Signature used to marshal CommandBindingUpdate through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void CommandBindingUpdateHandler();

        /// <summary>
        /// Command binding update.
        /// </summary>
        private void CommandBindingUpdate()
        {
            // Lets bound commands re-evaluate their CanExecute state after the driver's busy state
            // changes.
            DataHelper.RefreshCommandBinding();
        }

        /// <summary>
        /// Signature used to marshal ModelUpdate through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void ModelUpdateHandler();

        /// <summary>
        /// s for a specific ModelDataChanged
        /// </summary>
        private void ModelUpdate()
        {
            // Fetching, processing and accepting the changes happen in one transaction callback,
            // and AcceptChanges runs only after every row has been processed.
            TransactionHelper.RunTransactionAsync(() =>
            {
                // Stored in the property because ProcessSystemDataModelChanges reads the change
                // set from there.
                SDMChangeSet = PsiClient.Instance.GetChanges();
                ProcessSystemDataModelChanges();
                PsiClient.Instance.AcceptChanges();
            });
        }

        /// <summary>
        /// Process system data model change
        /// </summary>
        private void ProcessSystemDataModelChanges()
        {
            // Nothing happens for an uninitialised or empty change set, so no completion
            // notifications are raised either.
            if (!SDMChangeSet.IsInitialized || SDMChangeSet.Rows.Count <= 0)
            {
                return;
            }

            // Set only by non-error rows with a table name, so a change set holding just errors
            // raises no view-model notifications.
            var isVmDataChanged = false;
            foreach (DataRow row in SDMChangeSet.Rows)
            {
                // Each row describes one change through its TableName, RowState, ColumnName and
                // DataRow columns; rows without a table name are skipped.
                if (row.IsNull("TableName"))
                {
                    continue;
                }

                if (row["TableName"].ToString().Equals("Error"))
                {
                    // Only newly added error rows are logged; modified or deleted error rows are
                    // passed over.
                    if (Convert.ToInt32(row["RowState"]).Equals(Convert.ToInt32(DataRowState.Added)))
                    {
                        ErrorData errorData = null;
                        try
                        {
                            // A row that cannot be turned into ErrorData is logged, and no error
                            // message is built for it.
                            errorData = new ErrorData((DataRow)row["DataRow"]);
                        }
                        catch (Exception e)
                        {
                            DebugLog.LogEvent("SystemDataViewModel.cs. ProcessSystemDataModelChanges:" + e.Message);
                        }

                        if (errorData != null)
                        {
                            // Busy errors are skipped and never logged.
                            if (errorData.IsBusyError.HasValue && errorData.IsBusyError.Value)
                            {
                                continue;
                            }

                            var errorMessage = new StringBuilder();
                            errorMessage.AppendLine("Error: " + errorData.Error);
                            // The code is written as hex, for example an ErrorCode of 255 becomes
                            // "Code: 0xFF".
                            errorMessage.AppendLine($"Code: 0x{errorData.ErrorCode:X}");
                            errorMessage.AppendLine($"Action: {errorData.ActionError}");
                            errorMessage.AppendLine("Message: " + errorData.ErrorMessage);
                            errorMessage.AppendLine("Debug info: " + errorData.DebugInfo);
                            DebugLog.LogEvent(errorMessage.ToString());
                        }
                    }
                }
                else
                {
                    isVmDataChanged = true;
                    // Each non-error row goes both to the controllers and to the LakeTiny handler;
                    // each of them filters by table name and row state.
                    UpdateControllers(row);
                    UpdateLakeTinyData(row);
                }
            }

            if (isVmDataChanged)
            {
                // Every controller finishes its update before the system-level notifications are
                // raised.
                foreach (var controller in Controllers)
                {
                    controller.SystemDataUpdateComplete();
                }

                SystemDataModelUpdateComplete();
            }
        }

        /// <summary>
        /// Update the lake tiny data.
        /// </summary>
        /// <param name="row">data row</param>
        private void UpdateLakeTinyData(DataRow row)
        {
            // A null row is ignored.
            if (row == null)
            {
                return;
            }

            // A missing RowState counts as Unchanged, which this method ignores.
            DataRowState rowState = row.IsNull("RowState") ? DataRowState.Unchanged : (DataRowState)row["RowState"];

            // Only modifications reach LakeTiny; added and deleted rows are ignored here.
            if (rowState == DataRowState.Modified)
            {
                UpdateLakeTinyProperties(row);
            }
        }

        /// <summary>
        /// Update the lake tiny the properties.
        /// </summary>
        /// <param name="row">data row</param>
        private void UpdateLakeTinyProperties(DataRow row)
        {
            // ColumnName names the changed property, and its current value is read from a
            // LakeTinyData built on the inner row.
            var columnName = row.IsNull("ColumnName") ? null : row["ColumnName"].ToString();
            var tableName = row.IsNull("TableName") ? null : row["TableName"].ToString();
            // Rows of other tables, or a system without LakeTiny, are ignored.
            if (LakeTiny != null && tableName == "LakeTiny")
            {
                var lakeTinyData = new LakeTinyData((DataRow)row["DataRow"]);
                // Reflection looks up the property whose name equals the changed column.
                var property = lakeTinyData.GetType().GetProperty(columnName);
                LakeTiny.UpdateLakeTinyProperties(lakeTinyData, columnName, property.GetValue(lakeTinyData));
            }
        }

        /// <summary>
        /// Update the controllers using model changes
        /// </summary>
        /// <param name="row">data row changed.</param>
        private void UpdateControllers(DataRow row)
        {
            // A null row is ignored.
            if (row == null)
            {
                return;
            }

            // A missing RowState counts as Unchanged, so the row falls through both branches
            // below.
            DataRowState rowState = row.IsNull("RowState") ? DataRowState.Unchanged : (DataRowState)row["RowState"];

            if (row.IsNull("TableName"))
            {
                return;
            }
            // Added and Deleted rows change collections; Modified rows change a property; Detached
            // and Unchanged rows are ignored.
            if (IsCollectionChange(rowState))
            {
                // IsCollectionChange admits only Added and Deleted, so every state other than
                // Added here is Deleted and maps to Remove.
                var updateType = rowState == DataRowState.Added
                    ? CollectionUpdateType.Add
                    : CollectionUpdateType.Remove;
                UpdateDeviceCollection(updateType, row);
            }
            else if (rowState == DataRowState.Modified)
            {
                UpdateDeviceProperty(row);
            }
        }

        /// <summary>
        /// on a device's property changing
        /// </summary>
        /// <param name="row">data row changed.</param>
        private void UpdateDeviceProperty(DataRow row)
        {
            // Column names of the change-set row; DataRow holds the actual table row that changed.
            const string tableName = "TableName";
            const string columnName = "ColumnName";
            const string dataRow = "DataRow";
            var typeStr = row.IsNull(tableName) ? null : row[tableName].ToString();
            var varStr = row.IsNull(columnName) ? null : row[columnName].ToString();

            // Both the table name and the changed column are needed to pick a data type and a
            // property.
            if (string.IsNullOrEmpty(typeStr) || string.IsNullOrEmpty(varStr))
            {
                return;
            }

            // Each controller gets the same change and applies it only if it concerns one of its
            // devices.
            foreach (ControllerViewModel controller in Controllers)
            {
                UpdateDeviceProperty(controller, typeStr, (DataRow)row[dataRow], varStr);
            }
        }

        /// <summary>
        /// on a device property change
        /// </summary>
        /// <param name="controller">controller</param>
        /// <param name="deviceType">device type</param>
        /// <param name="row">data row</param>
        /// <param name="propertyName">variable string</param>
        private void UpdateDeviceProperty(ControllerViewModel controller, string deviceType, DataRow row, string propertyName)
        {
            // The table name selects which data type wraps the row; unknown names, such as Port or
            // LakeTiny, fall through and change nothing.
            object value = null;
            switch (deviceType)
            {
                case "Controller":
                    {
                        // For reflected cases the typed wrapper is built from the row, and the
                        // property named by the changed column gives the new value.
                        var controllerData = new ControllerData(row);
                        var property = controllerData.GetType().GetProperty(propertyName);
                        value = property.GetValue(controllerData);
                        controller.UpdateControllerProperty(controllerData, propertyName, value);
                    }

                    break;
                case "Nvc":
                    {
                        var nvcData = new NvcData(row);
                        var property = nvcData.GetType().GetProperty(propertyName);
                        value = property.GetValue(nvcData);
                        controller.UpdateCacheProperty(nvcData, propertyName, value);
                    }

                    break;
                case "NgsaDiskPair":
                    {
                        var ngsaDiskPair = new NgsaDiskPairData(row);
                        // NGSA disk pair and NGSA rows pass the whole data object instead of a
                        // reflected value.
                        controller.UpdateNgsaDiskPairData(ngsaDiskPair);
                        // Raised once for each controller, because this method runs inside the
                        // loop over Controllers.
                        OnPropertyChanged(propertyName);
                    }

                    break;
                case "NGSA":
                    {
                        // Table name matching is case-sensitive, so "NGSA" and "NgsaDiskPair" are
                        // distinct cases.
                        var ngsaData = new NGSAData(row);
                        controller.UpdateNgsaData(ngsaData);
                        OnPropertyChanged(propertyName); // fire the property change from controller to SDVM
                    }

                    break;
                case "RaidType":
                    {
                        var raidTypeData = new RaidTypeData(row);
                        var property = raidTypeData.GetType().GetProperty(propertyName);
                        value = property.GetValue(raidTypeData);
                        controller.UpdateRaidLevelProperty(raidTypeData, propertyName, value);
                    }

                    break;
                case "Disk":
                    {
                        var diskData = new DiskData(row);
                        var property = diskData.GetType().GetProperty(propertyName);
                        value = property.GetValue(diskData);
                        controller.UpdateDiskProperty(diskData, propertyName, value);
                    }

                    break;
                case "EndDevice":
                    {
                        var endDeviceData = new EndDeviceData(row);
                        var property = endDeviceData.GetType().GetProperty(propertyName);
                        value = property.GetValue(endDeviceData);
                        controller.UpdateEndDeviceProperty(endDeviceData, propertyName, value);
                    }

                    break;
                case "Volume":
                    {
                        var volumeData = new VolumeData(row);
                        var property = volumeData.GetType().GetProperty(propertyName);
                        value = property.GetValue(volumeData);
                        controller.UpdateVolumeProperty(volumeData, propertyName, value);
                    }

                    break;
                case "Array":
                    {
                        var arrayData = new ArrayData(row);
                        var property = arrayData.GetType().GetProperty(propertyName);
                        value = property.GetValue(arrayData);
                        controller.UpdateArrayProperty(arrayData, propertyName, value);
                    }

                    break;
                case "Phy":
                    {
                        var phyData = new PhyData(row);
                        var property = phyData.GetType().GetProperty(propertyName);
                        value = property.GetValue(phyData);
                        controller.UpdatePortProperty(phyData, propertyName, value);
                    }

                    break;
            }
        }

        /// <summary>
        /// When a device's collection changes
        /// </summary>
        /// <param name="collectionUpdateType">collection updating type</param>
        /// <param name="row">data row</param>
        private void UpdateDeviceCollection(CollectionUpdateType collectionUpdateType, DataRow row)
        {
            // A null row, a row without a table name and a detached change-set row are all
            // ignored.
            if (row == null)
            {
                return;
            }

            if (row.IsNull("TableName"))
            {
                return;
            }

            if (Controllers == null)
            {
                return;
            }

            // This is the change-set row's own state, not the RowState column read by
            // UpdateControllers.
            if (row.RowState == DataRowState.Detached)
            {
                return;
            }

            // Nothing is done when the DataRow column does not hold a DataRow.
            DataRow dataRow = row["DataRow"] as DataRow;
            if (dataRow != null)
            {
                foreach (ControllerViewModel controller in Controllers)
                {
                    // The device type depends only on the row, so the result is the same for every
                    // controller.
                    var deviceType = GetDeviceType(row["TableName"].ToString());
                    if (deviceType == null)
                    {
                        // An unknown table name produces null and is skipped for every controller.
                        continue;
                    }

                    // Built inside the loop, so each controller receives its own data object.
                    PsiTableData psiData = UpdatePsiDataRowCollection(deviceType, collectionUpdateType, dataRow);
                    controller.UpdateCollection(deviceType, collectionUpdateType, psiData);
                }
            }
        }

        /// <summary>
        /// Get known device types
        /// </summary>
        /// <param name="type">type to be fetched</param>
        /// <returns>device type</returns>
        private static Type GetKnownDeviceType(string type)
        {
            // Covers eight table names; Controller and NGSA are not among them, so collection
            // changes for those tables reach no controller.
            switch (type)
            {
                case "Nvc":
                    return typeof(NvcData);
                case "RaidType":
                    return typeof(RaidTypeData);
                case "Disk":
                    return typeof(DiskData);
                case "EndDevice":
                    return typeof(EndDeviceData);
                case "Volume":
                    return typeof(VolumeData);
                case "Array":
                    return typeof(ArrayData);
                case "Phy":
                    return typeof(PhyData);
                case "NgsaDiskPair":
                    return typeof(NgsaDiskPairData);
                default:
                    // Any other table name yields null.
                    return null;
            }
        }

        /// <summary>
        /// Is device type ignored
        /// </summary>
        /// <param name="type">type to be verified</param>
        /// <returns>true: if we don't want to process it, false otherwise</returns>
        private static bool IsDeviceTypeIgnored(string type)
        {
            // these are update in the controller class of same data is available in controller data
            if ((type == "Controller")
                || (type == "Port")
                || (type == "RoutingDevice")
                || (type == "DefaultStripSizeMix")
                || (type == "DefaultStripSizeAllSSD"))
            {
                // True for exactly five table names: Controller, Port, RoutingDevice,
                // DefaultStripSizeMix and DefaultStripSizeAllSSD.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get device type
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <returns>type</returns>
        private static Type GetDeviceType(string typeName)
        {
            // The returned type comes from GetKnownDeviceType; null means the table name is not
            // handled for collection changes.
            Type deviceType = GetKnownDeviceType(typeName);

            if (deviceType == null)
            {
                IsDeviceTypeIgnored(typeName);
            }

            return deviceType;
        }

        /// <summary>
        /// Update psi data row collection
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="updateType">update type</param>
        /// <param name="dataRow">data row</param>
        /// <returns>psi table data</returns>
        private static PsiTableData UpdatePsiDataRowCollection(Type type, CollectionUpdateType updateType, DataRow dataRow)
        {
            // Only types whose direct base is PsiTableData are accepted; a deeper subclass is
            // rejected with an ArgumentException.
            if (type.BaseType != typeof(PsiTableData))
            {
                throw new ArgumentException("Supplied argument of wrong type: " + type);
            }

            // A missing constructor yields a null ConstructorInfo, and the null-conditional calls
            // below then return null instead of throwing.
            ConstructorInfo rowConstructor = type.GetConstructor(new Type[] { typeof(DataRow) });
            ConstructorInfo emptyConstructor = type.GetConstructor(Type.EmptyTypes);

            // Hack: because removal of stuff is at present not updating the right fields we have to do this
            if (updateType == CollectionUpdateType.Remove)
            {
                // The current values of a deleted DataRow cannot be read, so the removed object
                // carries only its key, taken from the Original version.
                PsiTableData psoRemoved = (PsiTableData)emptyConstructor?.Invoke(null);
                // Returns null when the type has no parameterless constructor or the original key
                // value is null.
                if (psoRemoved == null || dataRow.IsNull(dataRow.Table.Columns[psoRemoved.Key], DataRowVersion.Original))
                {
                    return null;
                }

                // For example, a removed Disk row becomes an empty DiskData whose ID is the disk's
                // original key value.
                psoRemoved.SetID(dataRow[psoRemoved.Key, DataRowVersion.Original]);
                return psoRemoved;
            }

            // Added rows are wrapped by the type's DataRow constructor, with all current values.
            return (PsiTableData)rowConstructor?.Invoke(new object[] { dataRow });
        }

        /// <summary>
        /// Determines if the supplied row state is colle
        /// </summary>
        /// <param name="rowState">row state</param>
        /// <returns><c>true</c> if [row state].</returns>
        private static bool IsCollectionChange(DataRowState rowState)
        {
            // Only Added and Deleted change a collection; every other state, including Modified,
            // returns false.
            switch (rowState)
            {
                case DataRowState.Deleted:
                case DataRowState.Added:
                    return (true);
                case DataRowState.Detached:
                case DataRowState.Modified:
                default:
                    return (false);
            }
        }

        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each list-change notice from a controller rebuilds the matching shared list from all
            // controllers, not just the sender.
            if (e.PropertyName == "DisksWithStatusChanged")
            {
                UpdateDisksWithStatusList();
            }
            else if (e.PropertyName == "ArraysWithStatusChanged")
            {
                UpdateArraysWithStatusList();
            }
            else if (e.PropertyName == "ArrayCollectionChanged")
            {
                UpdateArrays();
            }
            else if (e.PropertyName == "Volumes" || e.PropertyName == "AtapiDevices" || e.PropertyName == "NonArrayDisks")
            {
                (sender as ControllerViewModel)?.UpdatePhysicalDeviceList();
            }

            // Runs after every controller property change, whatever its name.
            StatusGraphicViewModel.Update();
        }

        private void SystemDataModelUpdateComplete()
        {
            foreach (ControllerViewModel controller in Controllers)
            {
                // Each controller that needs it triggers the notifications again, so two such
                // controllers raise them twice; its flag is cleared afterwards.
                if (controller.CreateUpdateRequired)
                {
                    /* Model Change for a controller consists of a listChanged Event
                     * for a collection and one or more PropertyValueChanged event for
                     * collection items. Process all the collection changes first and then
                     * all the properprty changes in a seperate loop to avoid any over writing
                     * of the property chaged notification.
                     */
                    UpdateCanCreateProperties();
                    UpdateHybridProperties();
                    controller.CreateUpdateRequired = false;
                }
            }

            // Srt is refreshed only when the user may accelerate or hint and an Srt page exists.
            if (CanAccelerateOrHint && Srt != null)
            {
                Srt.FireNotifications();
                Srt.UpdateCacheGraphic();
            }

            // Raised by name so bindings re-read the derived flags, which are all computed on
            // read.
            OnPropertyChanged("CanAccelerate");
            OnPropertyChanged("HintingSupported");
            OnPropertyChanged("HintingEnabled");
            OnPropertyChanged("CanAccelerateOrHint");
            OnPropertyChanged("CanModifyPerformanceFeatures");
            OnPropertyChanged("ShowSrtOptionInMenu");
            OnPropertyChanged("ShowNgsaOptionInMenu");
            OnPropertyChanged("OverallSystemStatus");
            OnPropertyChanged("UpdateComplete");
            OnPropertyChanged("NgsaMigrationProgress");
            OnPropertyChanged("TransitionProgress");
        }

        private void UpdateCanCreateProperties()
        {
            // CanCreateVolume is computed on read, so this notification makes bindings re-evaluate
            // it.
            OnPropertyChanged("CanCreateVolume");
            OnPropertyChanged("CanCreateSimpleR0Volume");
            OnPropertyChanged("CanCreateSimpleR1Volume");
            OnPropertyChanged("CanCreateSimpleRecoveryVolume");
        }

        private void UpdateArraysWithStatusList()
        {
            // Cleared and refilled in controller order, so the shared list always mirrors the
            // controllers' lists.
            ArraysWithStatus.Clear();

            foreach (ControllerViewModel controller in Controllers)
            {
                foreach (ArrayViewModel arrayViewModel in controller.ArraysWithStatus)
                {
                    ArraysWithStatus.Add(arrayViewModel);
                }
            }

            OnPropertyChanged("ArraysWithStatus");
        }

        private void UpdateDisksWithStatusList()
        {
            // Cleared and refilled in controller order, so the shared list always mirrors the
            // controllers' lists.
            DisksWithStatus.Clear();

            foreach (ControllerViewModel controller in Controllers)
            {
                foreach (DiskViewModel disk in controller.DisksWithStatus)
                {
                    DisksWithStatus.Add(disk);
                }
            }

            OnPropertyChanged("DisksWithStatus");
        }

        /// <summary>
        /// Updates the list of arrays
        /// </summary>
        private void UpdateArrays()
        {
            // Both lists are rebuilt from scratch on every call.
            Arrays.Clear();
            NonSrtArrays.Clear();

            foreach (ControllerViewModel controller in Controllers)
            {
                foreach (ArrayViewModel ivm in controller.Arrays)
                {
                    Arrays.Add(ivm);

                    // An array joins NonSrtArrays when at least one volume is neither accelerated
                    // nor single-disk. For example, volumes [accelerated, plain RAID] qualify, an
                    // array whose only volume is single-disk does not, and an array without
                    // volumes does not.
                    foreach (VolumeViewModel volume in ivm.ArrayVolumes)
                    {
                        if (!volume.IsVolAccelerated && !volume.IsSingleDiskVolume)
                        {
                            NonSrtArrays.Add(ivm);
                            // The break keeps an array from being added more than once.
                            break;
                        }
                    }
                }
            }

            // Arrays and NonSrtArrays raise their own collection events; these names are raised
            // for bindings on the disk lists.
            OnPropertyChanged("ArrayDisks");
            OnPropertyChanged("NonArrayDisks");
        }

        /// <summary>
        /// Updates the Hybrid Hints properties
        /// </summary>
        private void UpdateHybridProperties()
        {
            // Raised by name so bindings re-read the hybrid, SRT and NGSA page view models and the
            // hinting flags.
            OnPropertyChanged("HintingEnabled");
            OnPropertyChanged("HintingSupported");
            OnPropertyChanged("Hybrid");
            OnPropertyChanged("Srt");
            OnPropertyChanged("Ngsa");

            // the Hybrid Startup page is contained in Srt so must notify this too
            Srt?.UpdateRelationships();
        }
        #endregion
    }
}
