/*
 * Code-behind for a window that lists hardware package templates and applies, deletes or shares
 * them. The constructor connects a hardware-package searchable to the token search box, clears the
 * shared selection and registers the window with its view-model. Changing the selection closes any
 * open flyout and copies the selected templates into the view-model, and the action handlers then
 * work on that list. Apply reports failure through a message box when the view-model returns
 * false. Closing the window sets the navigation breadcrumb back to the door page.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.View.Templates.TemplateSharing;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls.MBESearchTextBox;
using SydeBex.WpfControls.MBTokenSearchBox;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Templates
{
    /// <summary>
    /// Interaction logic for HardwarePackageTemplateWindow.xaml
    /// </summary>
    public partial class HardwarePackageTemplateWindow : MBWindow
    {
        public HardwarePackageTemplateWindow()
        {
            InitializeComponent();
            MbTokenSearchBox.SearchableHelper = new HardwarePackageTemplateSearchable();
            // Clears a template selection left in the shared view-model before the list is used.
            HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplate = null;
            HardwarePackageTemplateViewModel.HardwarePackageTemplateWindow = this;
        }

        private async void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            // This loader entry uses Low severity, while the delete loader uses High.
            LoaderViewModel.Add(loaderKey, ActivityType.API, SydeBex.Wpf.Properties.AppStrings.OverlayApplyHardwarePackageTemplate, ActivitySeverity.Low, false, 0);

            bool result = await HardwarePackageTemplateViewModel.ApplyHardwarePackageTemplate();
            // A false result from the view-model is the only failure signal shown to the user.
            if (!result)
            {
                MessageBox.Show(SydeBex.Wpf.Properties.AppStrings.ApplyHardwarePackageTemplateErrorHeader, SydeBex.Wpf.Properties.AppStrings.ApplyHardwarePackageTemplateErrorContent, MessageBoxButton.OK);
            }

            LoaderViewModel.Remove(loaderKey);
        }

        private async void UsersButton_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
            // A Loading-type entry with no message covers both the shared-user fetch and the
            // showing of the flyout.
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, null, ActivitySeverity.Low, false, 0);
            await HardwarePackageTemplateViewModel.GetSharedUsers();
            TemplateSharedUserFlyout templateSharedUser = new TemplateSharedUserFlyout(new HardwarePackageTemplateSharingHelper());
            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, templateSharedUser);
            LoaderViewModel.Remove(loaderKey);
        }

        private async void ShareTemplates_Click(object sender, RoutedEventArgs e)
        {
            TemplateUserFlyout templateUsers = new TemplateUserFlyout(new HardwarePackageTemplateSharingHelper());
            FlyoutsViewModel.Header = "";
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, templateUsers);
            // The selection is copied again here, after the flyout is shown, so the sharing flyout
            // works on the current list selection.
            HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplates = new System.Collections.Generic.List<HardwarePackageTemplate>(TemplatesList.SelectedItems.Cast<HardwarePackageTemplate>());
            UserViewModel.ResetSelectedUsers();
        }

        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            string message = SydeBex.Wpf.Properties.AppStrings.DeleteHardwarePackageDetailMessage;
            string title = SydeBex.Wpf.Properties.AppStrings.DeleteHardwarePackageDetailMessageHeader;

            MessageBoxResult dialogResult = MessageBox.Show(message, title, MessageBoxButton.YesNo);
            // Deletion runs only when the user answers Yes.
            if (dialogResult == MessageBoxResult.Yes)
            {
                string loaderKey = this.GetType().Name + "_(" + AppStrings.OverlayDeleteHardwarePackage + ")";
                LoaderViewModel.Add(loaderKey, ActivityType.API, SydeBex.Wpf.Properties.AppStrings.OverlayDeleteHardwarePackage, ActivitySeverity.High, false, 0);
                await HardwarePackageTemplateViewModel.RemoveHardwarePackageTemplate();
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private void TemplatesList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A flyout opened for the earlier selection is closed before the stored selection is
            // replaced.
            if (FlyoutsViewModel.FlyoutOpen)
            {
                FlyoutsViewModel.HideFlyoutInChildWindow(this);
            }
            HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplates = new List<HardwarePackageTemplate>(TemplatesList.SelectedItems.Cast<HardwarePackageTemplate>());
        }
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Sets the breadcrumb back to the door page when this window closes.
            NavigationViewModel.CurrentPage = Enums.BreadCrumbEnum.DoorPage;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            Close();

        }

        private void MBFWindow_CloseFlyoutClick(object sender, RoutedEventArgs e)
        {
            FlyoutsViewModel.HideFlyoutInChildWindow(this);
        }

        private void MBSearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            var keyDown = e.Key;
            
        }
    }
}
