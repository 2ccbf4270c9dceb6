using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.View.Templates.TemplateSharing;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBButton;
using SydeBex.WpfControls.MBESearchTextBox;
using SydeBex.WpfControls.MBFlyout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Templates
{
    /// <summary>
    /// Interaction logic for ScreenTemplatesWindow.xaml
    /// </summary>
    public partial class ScreenTemplatesWindow : MBWindow
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenTemplatesWindow"/> class.
        /// </summary>
        public ScreenTemplatesWindow()
        {
            this.InitializeComponent();
            // The search box filters templates through this searchable; it needs the named
            // controls that InitializeComponent creates first.
            this.MBSearchTextBox.SearchableHelper = new ScreenTemplateSearchable();
            // Registers this window as the one the sharing helpers close flyouts in, so it must be
            // set before any share or unshare runs.
            ScreenTemplateViewModel.ScreenTemplateWindow = this;
        }

        #endregion Constructor

        #region Click Events

        /// <summary>
        /// Handles the Click event of the DeleteButton control.
        /// Handles removing screen templates.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(AppStrings.DeleteScreenTemplateMessage,AppStrings.DeleteScreenTemplateHeader,MessageBoxButton.YesNo)== MessageBoxResult.Yes)
            {
                // The key is built from the window type and an overlay string, so Add and Remove
                // must use the same text to pair up.
                string loaderKey = GetType().Name + "_(" + AppStrings.OverlayDeleteHardwarePackage + ")";
                // Runs only after the user answers Yes; No leaves the templates and the loader
                // untouched.
                LoaderViewModel.Add(loaderKey, ActivityType.API, null, ActivitySeverity.High);
                // If RemoveScreenTemplate throws, the following Remove is skipped and the loader
                // entry stays registered.
                await ScreenTemplateViewModel.RemoveScreenTemplate();
                LoaderViewModel.Remove(loaderKey);
            }            
        }

        /// <summary>
        /// Handles the Click event of the ShareTemplates control.
        /// Handles the sharing of screen templates.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ShareTemplates_Click(object sender, RoutedEventArgs e)
        {
            // The flyout gets the screen-template helper, so sharing acts on
            // ScreenTemplateViewModel and not on the door or hardware package models.
            TemplateUserFlyout userFlyout = new TemplateUserFlyout(new ScreenTemplateSharingHelper());

            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, userFlyout);
            // Selected users are cleared after the flyout is shown, so it opens with no user
            // preselected.
            UserViewModel.ResetSelectedUsers();
        }

        /// <summary>
        /// Handles the Click event of the ApplyButton control.
        /// Handles apply the screen templates to the project.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = GetType().Name + "_(" + AppStrings.OverlayApplyHardwarePackageTemplate + ")";
            LoaderViewModel.Add(loaderKey, ActivityType.API, null, ActivitySeverity.High);
            await ScreenTemplateViewModel.ApplyScreenTemplates();
            LoaderViewModel.Remove(loaderKey);
        }

        #endregion Click Events

        #region Selection/Change Events

        /// <summary>
        /// Handles the SelectionChanged event of the TemplatesList control.
        /// Handles result after changing screen template selection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void TemplatesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Replaces the whole selection list on every change; an empty selection gives an empty
            // list, not null.
            ScreenTemplateViewModel.SelectedTemplates = TemplatesList.SelectedItems.Cast<ScreenTemplate>().ToList();
        }

        /// <summary>
        /// Handles the Click event of the UsersButton control.
        /// Handles load shared users info when this button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void UsersButton_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Loading,null,ActivitySeverity.Low);            
            // Shared users are fetched before the flyout is built, so it opens with the current
            // list.
            await ScreenTemplateViewModel.GetSharedUsers();

            TemplateSharedUserFlyout usrFlyout = new TemplateSharedUserFlyout(new ScreenTemplateSharingHelper());
            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, usrFlyout);
            // The loader is removed only after the flyout is shown, which covers both the fetch
            // and the display.
            LoaderViewModel.Remove(loaderKey);
        }

        #endregion Selection/Change Events

        #region Others

        private async void Window_Closed(object sender, EventArgs e)
        {
            // Screens are reloaded only when the window was opened from the screen editor; the
            // flag is then cleared so a later close does not reload again.
            if (ScreenTemplateViewModel.IsFromScreenEditor)
            {
                await ScreensEditorViewModel.ReloadScreens();
                ScreenTemplateViewModel.IsFromScreenEditor = false;
            }
        }

        private void MBFWindow_CloseFlyoutClick(object sender, RoutedEventArgs e)
        {
            FlyoutsViewModel.HideFlyoutInChildWindow(this);
        }

        #endregion Others
    }
}
