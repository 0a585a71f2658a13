namespace IAStorViewModel.PageViewModels
{
    /// <summary>
    /// Base for the main pages. The side menu is shown by default, leaving is always allowed, and
    /// help opens the topic passed as the parameter.
    /// </summary>
    public class BasePageViewModel: BaseViewModel
    {
        #region Constructors
        protected BasePageViewModel()
        {
            MenuActive = true;
        }
        #endregion // Constructors

        /// <summary>
        /// This is a plain auto-property; derived pages read it, for example to react only while
        /// they are shown.
        /// </summary>
        public virtual bool IsSelected { get; set; } 

        /// <summary>
        /// Determines if the side menu should be shown/used with the current page.
        /// </summary>
        public bool MenuActive { get; protected set; }

        /// <summary>
        /// Gets if the current page can switch to a different page.
        /// </summary>
        /// <returns>True if the page can switch views, otherwise false.</returns>
        public virtual bool CanChangePage
        {
            // Pages with unsaved edits override this to ask the user before leaving.
            get { return true; }
        }

        /// <summary>
        /// Launch to the correct help file when the help button is clicked
        /// </summary>
        /// <param name="parameter">the help link that we use to go to the right place in the help file</param>
        public override void HelpButtonClickExecute(object parameter)
        {
            LaunchHelp(parameter as string);
        }
    }
}
