namespace IAStorViewModel.DialogViewModels
{
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    /// <summary>
    /// One line of a simple dialog: an icon and its text.
    /// </summary>
    public class SimpleDialogContentItem
    {
        public SimpleDialogContentItem(SimplePopupIcon icon, string text)
        {
            Icon = icon;
            Text = text;
        }

        public SimplePopupIcon Icon { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>
    /// A message dialog: a title, an optional text, content items with icons and one set of
    /// buttons. The button pressed is kept in Result.
    /// </summary>
    public class SimpleDialogViewModel : BaseDialogViewModel
    {
        #region Commands

        private RelayCommand mYesCommand;
        private RelayCommand mNoCommand;
        private RelayCommand mOkCommand;
        private RelayCommand mCloseCommand;

        #endregion

        #region Constructors

        public SimpleDialogViewModel(string title, string text, string helpTopic, SimpleDialogButton buttons)
            : this(title, text, helpTopic, buttons, false, false)
        {
        }

        /// <summary>
        /// A null or empty help topic leaves the help button off.
        /// </summary>
        public SimpleDialogViewModel(string title, string text, string helpTopic, SimpleDialogButton buttons, bool alwaysOnTop, bool isHyperlinkVisible)
        {
            Title = title;
            Text = text;
            Buttons = buttons;
            AlwaysOnTop = alwaysOnTop;
            IsHyperlinkVisible = isHyperlinkVisible;
            if (!string.IsNullOrEmpty(helpTopic))
            {
                HelpLink = helpTopic;
            }

            ContentItems = new ObservableCollection<SimpleDialogContentItem>();
            // Closing the window without a button leaves no result.
            Result = DialogResult.None;
        }

        #endregion // Constructors

        #region Properties

        public string Title { get; private set; }

        public string Text { get; private set; }

        public SimpleDialogButton Buttons { get; private set; }

        /// <summary>
        /// Whether the help topic is offered as a link in the dialog's content.
        /// </summary>
        public bool IsHyperlinkVisible { get; private set; }

        public ObservableCollection<SimpleDialogContentItem> ContentItems { get; private set; }

        public bool YesButtonDefault { get; set; }

        public bool NoButtonDefault { get; set; }

        public bool OkButtonDefault { get; set; }

        public bool CloseButtonDefault { get; set; }

        /// <summary>
        /// The button the user pressed.
        /// </summary>
        public DialogResult Result { get; private set; }

        #endregion // Properties

        public void AddContentItem(SimplePopupIcon icon, string text)
        {
            ContentItems.Add(new SimpleDialogContentItem(icon, text));
        }

        #region Command Methods

        public RelayCommand YesCommand
        {
            get
            {
                if (mYesCommand == null)
                {
                    mYesCommand = new RelayCommand(o => Close(DialogResult.Yes, true));
                }
                return mYesCommand;
            }
        }

        public RelayCommand NoCommand
        {
            get
            {
                if (mNoCommand == null)
                {
                    mNoCommand = new RelayCommand(o => Close(DialogResult.No, false));
                }
                return mNoCommand;
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                if (mOkCommand == null)
                {
                    mOkCommand = new RelayCommand(o => Close(DialogResult.OK, true));
                }
                return mOkCommand;
            }
        }

        /// <summary>
        /// For the Close button, and the Cancel button of the OkCancel and YesNoCancel sets.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                if (mCloseCommand == null)
                {
                    mCloseCommand = new RelayCommand(o => Close(DialogResult.Cancel, false));
                }
                return mCloseCommand;
            }
        }

        /// <summary>
        /// Result is set before the close request, so whoever reads it after the dialog closes
        /// sees the button pressed.
        /// </summary>
        private void Close(DialogResult result, bool dialogResult)
        {
            Result = result;
            RaiseCloseRequest(dialogResult);
        }

        #endregion
    }
}
