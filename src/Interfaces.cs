/*
 * Two contracts: one that registers views, shows dialogs, opens help and changes pages, each
 * returning a bool, and one that tells whether the user is an administrator.
 */
namespace IAStorViewModel
{
    #region interfaces

    public interface IDialogService
    {
        void Register(System.Windows.FrameworkElement view);

        void Unregister(System.Windows.FrameworkElement view);

        bool ShowDialog(object ownerViewModel, DialogViewModels.BaseDialogViewModel dialogViewModel, string assemblyName, string typeName);

        bool LaunchHelp(string helpLink);

        bool ChangePage(string page, string subpage);
    }

    public interface IUIHelperInterface
    {
        bool AdminUser
        {
            get;
        }
    }

    #endregion interfaces
}
