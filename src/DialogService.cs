/*
 * Shows modal dialogs and tracks views that are registered for dialog use. A XAML attached
 * property, IsRegisteredView, adds or removes views through the IDialogService that ServiceLocator
 * resolves. Registration hooks the Closed event of the owning window, and closing any hooked
 * window unregisters every tracked view. ShowDialog creates the dialog window by assembly and type
 * name and binds it to a dialog view model. It blocks until the window closes and returns the
 * result that the view model's CloseRequest supplied. ChangePage only records the requested page
 * and raises a property change for listeners.
 */
using IAStorUtil;
using IAStorViewModel.DialogViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace IAStorViewModel
{
    public class DialogService : IDialogService, INotifyPropertyChanged
    {
        /// <summary>
        /// Setting this attached property to true registers the element and setting it to false
        /// unregisters it; see IsRegisteredViewPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsRegisteredViewProperty =
            DependencyProperty.RegisterAttached("IsRegisteredView", typeof(Boolean), typeof(DialogService),
            new UIPropertyMetadata(IsRegisteredViewPropertyChanged));

        /// <summary>
        /// Registered views. IsViewPreRegistered matches entries by runtime type, so at most one
        /// view of each type is added.
        /// </summary>
        private readonly System.Collections.ObjectModel.Collection<FrameworkElement> views;

        #region Constructor
        public DialogService()
        {
            this.views = new System.Collections.ObjectModel.Collection<FrameworkElement>();
        }
        #endregion

        #region Properties
        public string ProposedPage { get; protected set; }
        public string ProposedSubpage { get; protected set; }
        #endregion

        #region Register and Unregister
        public void Register(FrameworkElement view)
        {
            // A second view whose type is already registered is ignored entirely, and no Closed
            // handler is added for it.
            if (this.IsViewPreRegistered(view))
            {
                return;
            }
            // The owning window is the view itself if it is a Window, then the window that
            // contains it, then the application's main window. If all three are null, the view is
            // still stored but no close hook is added.
            Window window = view as Window;
            if (window == null)
            {
                window = Window.GetWindow(view);
                if (window == null)
                {
                    window = Application.Current.MainWindow;
                }
            }
            if (window != null)
            {
                window.Closed += new EventHandler(this.OwnerClosed);
            }
            this.views.Add(view);
        }

        public void Unregister(FrameworkElement view)
        {
            if (!this.IsViewPreRegistered(view))
            {
                // The check is by type, so this throws only when no view of the same type is
                // registered. Remove then takes out this exact instance, if it is present.
                throw new ArgumentException("View has never been registered.");
            }
            this.views.Remove(view);
        }
        #endregion

        #region ShowDialog
        public Boolean ShowDialog(Object ownerViewModel, BaseDialogViewModel dialogViewModel, String assemblyName, String typeName)
        {
            Boolean result = false;
            try
            {
                // Loads the type by assembly and type name and creates it with its parameterless
                // constructor; this throws if either name cannot be resolved, and the catch below
                // turns that into false.
                System.Runtime.Remoting.ObjectHandle dialogObjectHandle = Activator.CreateInstance(assemblyName, typeName);
                if (dialogObjectHandle != null)
                {
                    // Looks up the public parameterless ShowDialog by reflection; for a Window
                    // this is the modal ShowDialog, so Invoke below blocks until the window
                    // closes.
                    MethodInfo openDialogMethod =
                        dialogObjectHandle.Unwrap().GetType().GetMethod("ShowDialog", new Type[] { });
                    var dialog = dialogObjectHandle.Unwrap() as Window;
                    if (dialog != null)
                    {
                        dialog.DataContext = dialogViewModel;
                        if (dialogViewModel != null)
                        {
                            dialog.Topmost = dialogViewModel.AlwaysOnTop;
                            dialog.Owner = dialogViewModel.Owner;
                            // The result variable is written from inside this handler before
                            // dialog.Close(), so by the time the modal Invoke returns it holds the
                            // requested result, with null mapped to false. If the window closes
                            // any other way, the result stays false.
                            dialogViewModel.CloseRequest += (sender, args) =>
                                {
                                    result = args.Result.GetValueOrDefault();
                                    dialog.Close();
                                };
                        }
                        openDialogMethod.Invoke(dialog, new object[] { });
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in creating, configuring or showing the dialog, including exceptions
                // that Invoke wraps, comes back as false, the same value as a No or Cancel.
                result = false;
            }
            return result;
        }
        #endregion

        #region LaunchHelp
        public Boolean LaunchHelp(string helpLink)
        {
            //Dont need view-specific help mappings here, so skip the ServiceLocator interaction.
            return HelpMediator.Launch(helpLink);
        }
        #endregion

        #region ChangePage
        /// <summary>
        /// Always returns true; the page switch itself is left to whoever handles the "ChangePage"
        /// property change.
        /// </summary>
        public Boolean ChangePage(string page, string subpage)
        {
            this.ProposedPage = page;
            this.ProposedSubpage = subpage;
            this.OnPropertyChanged("ChangePage");
            return true;
        }
        #endregion

        public static Boolean GetIsRegisteredView(FrameworkElement target)
        {
            if (target == null)
                return false;

            // A null target is reported as not registered, and the setter ignores a null target.
            return (Boolean)target.GetValue(IsRegisteredViewProperty);
        }

        public static void SetIsRegisteredView(FrameworkElement target, Boolean value)
        {
            if (target != null)
                target.SetValue(IsRegisteredViewProperty, value);
        }

        private static void IsRegisteredViewPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Skipped in the designer, so setting the property in XAML does not touch
            // ServiceLocator at design time.
            if (DesignerProperties.GetIsInDesignMode(target))
                return;

            if (target is FrameworkElement view)
            {
                // Goes through the resolved IDialogService, which may not be this instance.
                // Setting false on an element whose type was never registered makes Unregister
                // throw.
                if ((Boolean) e.NewValue)
                    ServiceLocator.Resolve<IDialogService>().Register(view);
                else
                    ServiceLocator.Resolve<IDialogService>().Unregister(view);
            }
        }

        private void OwnerClosed(object sender, EventArgs e)
        {
            if (sender is Window)
            {
                // The views are copied first because Unregister removes items from this.views, and
                // changing a collection while enumerating it throws.
                var tmpList = new List<FrameworkElement>();
                foreach (var tmp in this.views)
                {
                    tmpList.Add(tmp);

                }
                // Every registered view is removed, not only the views that belonged to the window
                // that closed.
                foreach (var frameworkElement in tmpList)
                {
                    this.Unregister(frameworkElement);
                }
            }
        }

        /// <summary>
        /// Matching is by exact runtime type, not by reference, so two different instances of one
        /// view class count as the same registration.
        /// </summary>
        private Boolean IsViewPreRegistered(FrameworkElement view)
        {
            foreach (FrameworkElement v in this.views)
            {
                if (v.GetType() == view.GetType())
                {
                    return true;
                }
            }
            return false;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String value)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(value));
            }
        }
        #endregion
    }
}
