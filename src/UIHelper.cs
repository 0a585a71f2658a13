using PSIClient;

namespace IAStorViewModel
{
    /// <summary>
    /// Facts about the user and the system that the view models ask for.
    /// </summary>
    public class UIHelper : IUIHelperInterface
    {
        private static readonly UIHelper mTheHelper = new UIHelper();

        private UIHelper()
        {
            AdminUser = ViewModelUtilities.IsUserAnAdmin();
        }

        public static IUIHelperInterface TheHelper
        {
            get { return mTheHelper; }
        }

        /// <summary>
        /// Whether the user running the program is in the Administrators role, checked once at
        /// start.
        /// </summary>
        public bool AdminUser { get; private set; }

        /// <summary>
        /// Whether the storage model describes an enterprise system.
        /// </summary>
        public static bool IsRunningEnterprise()
        {
            return PsiClient.Instance.SystemDataModel.IsEnterprise();
        }
    }
}
