using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using IAStorViewModel;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.PageViewModels;

namespace IAStorUI
{
    /// <summary>
    /// Connects the storage client, registers the dialog service, builds the system and page view
    /// models, shows the main window and switches pages on the signals the view models raise.
    /// </summary>
    public partial class App : Application
    {
        private readonly Dictionary<string, BasePageViewModel> mPages = new Dictionary<string, BasePageViewModel>();
        private BasePageViewModel mCurrentPage;
        private MainWindow mMainWindow;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            PSIClient.PsiClient.Connect();
            var dialogService = new DialogService();
            ServiceLocator.Register<IDialogService>(dialogService);
            dialogService.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "ChangePage")
                {
                    ShowPage(dialogService.ProposedSubpage ?? dialogService.ProposedPage);
                }
            };

            // The main window is shown before Init, so that the dialogs Init shows have it as their owner.
            mMainWindow = new MainWindow();
            MainWindow = mMainWindow;
            mMainWindow.Closed += (sender, args) => Shutdown();
            mMainWindow.Show();

            SystemDataViewModel.Init(Dispatcher);
            SystemDataViewModel system = SystemDataViewModel.SystemDataVMInstance;

            var status = new StatusPageViewModel();
            AddPage("Home", new HomePageViewModel());
            AddPage("Status", status);
            AddPage("Manage", new MngPageViewModel());
            AddPage("Performance", new PerformancePageViewModel());
            AddPage("Accelerate", new AcceleratePageViewModel());
            AddPage("Preferences", new PreferencesPageViewModel());
            AddPage("PreferencesSystem", new PreferencesSystemPageViewModel());
            AddPage("PreferencesEmail", new PreferencesEmailPageViewModel());
            AddPage("PreferencesVerifyRepair", status.ControllerView?.VerifyRepairViewModel);

            // Every window's view model is watched once it is loaded: the main window's (the system
            // view model, whose refresh command raises "SystemRescan") and the dialogs' (the create
            // confirmation raises "ChangePage").
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((sender, args) => Watch(((Window)sender).DataContext as BaseViewModel)));

            mMainWindow.DataContext = system;
            if (mMainWindow.IsLoaded)
            {
                // A dialog of Init let the main window load before the handler above was registered.
                Watch(system);
            }
            ShowPage("Home");
        }

        private void AddPage(string name, BasePageViewModel page)
        {
            if (page != null)
            {
                mPages[name] = page;
                Watch(page);
            }
        }

        private void Watch(BaseViewModel viewModel)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged += OnSignal;
            }
        }

        private void OnSignal(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChangePage")
            {
                var viewModel = (BaseViewModel)sender;
                ShowPage(viewModel.ProposedSubPage ?? viewModel.ProposedPage);
            }
            else if (e.PropertyName == "SystemRescan")
            {
                StorageActionHelper.ActionHelper.ApplyRescanAction();
            }
        }

        /// <summary>
        /// Shows the named page: the page being left is asked CanChangePage, the new one is
        /// selected and initialized. Unknown names and pages whose menu entry is off are ignored.
        /// </summary>
        public void ShowPage(string name)
        {
            if (name == null || !mPages.TryGetValue(name, out BasePageViewModel page) || page == mCurrentPage || !page.MenuActive)
            {
                return;
            }
            if (mCurrentPage != null)
            {
                if (!mCurrentPage.CanChangePage)
                {
                    return;
                }
                mCurrentPage.IsSelected = false;
            }
            mCurrentPage = page;
            page.IsSelected = true;
            page.InitializeViewModel();
            mMainWindow.PageHost.Content = page;
        }
    }
}
