using System.Windows;

namespace IAStorUI
{
    /// <summary>
    /// The main window: a menu of pages, and the current page in PageHost.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any button in the window whose Tag is a page name (the menu, the preferences page)
        /// switches to that page.
        /// </summary>
        private void OnNavigate(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element && element.Tag is string page)
            {
                ((App)Application.Current).ShowPage(page);
            }
        }
    }
}
