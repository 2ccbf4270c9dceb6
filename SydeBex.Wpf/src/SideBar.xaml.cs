/*
 * Handles the side bar's buttons by routing each one to shared view models and windows through
 * VML. The buttons toggle the menu, open the revision page, show the search, bundle and filter
 * flyouts, remove filters behind an overlay, add or delete projects after an admin check, and show
 * a shortcuts dialog. Long-running handlers add a LoaderViewModel entry under a string key and
 * remove it by that same key once the work is done. The revision and filter handlers log any
 * exception they catch and do not rethrow it.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using SydeBex.Wpf.View.Flyouts;
using System;
using System.Windows;
using System.Windows.Controls;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows.Input;
using SydeBex.Wpf.Utils;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for SideBar.xaml
    /// </summary>
    public partial class SideBar : BaseUserControl
    {
        public SideBar()
        {
            InitializeComponent();
        }

        private void ShowBundlesMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MenuControlViewModel.ShowHideMenuControl();
        }

        private async void OnRevisionClick(object sender, RoutedEventArgs e)
        {
            // This rendering entry carries a 100 ms timeout and is not removed in this method,
            // unlike the API entry below.
            LoaderViewModel.Add(ActivityMessageKey.RenderingPage.ToString(), ActivityType.Rendering, severity: ActivitySeverity.High, timeoutMs: 100);
            // This exact key string is reused by both removal calls further down.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.LoadingMessageAllRevision, severity: ActivitySeverity.High);
            try
            {
                // Revisions for the current project's Id load first; if this throws, no page is
                // created and the catch removes the API loader entry.
                await RevisionViewModel.LoadRevision(ProjectViewModel.CurrentProject.Id);
                RevisionPage revisionPage = new RevisionPage();
                Pages.Add(revisionPage);
                VML.MainWindow.MainContentContainer.ShowPage(revisionPage);
                // PreviousPage must take the old CurrentPage before CurrentPage is overwritten, so
                // these two lines can't swap.
                PreviousPage = CurrentPage;
                CurrentPage = revisionPage;
                // Removal is passed to MBWorker.BeginInvokeDispatcher at Render priority instead
                // of running at once, after the page has been handed to ShowPage.
                MBWorker.BeginInvokeDispatcher(System.Windows.Threading.DispatcherPriority.Render, () => LoaderViewModel.Remove(loaderKey));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                LoaderViewModel.Remove(loaderKey);
            }
        }

        public void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // The flyout opens only when all three checks pass: the project page is current, a
            // column header is selected and the grid's Items is non-null; otherwise the click does
            // nothing.
            if (NavigationViewModel.CurrentPage == BreadCrumbEnum.ProjectPage)
                if (ProjectViewModel.SelectedColumnHeader != null)
                    if (VML.ProjectsPage.ProjectsGrid.Items != null)
                    {
                        ProjectSearhFlyout projectSearhFlyout = new ProjectSearhFlyout();
                        FlyoutStateViewModel.ValidateAndShowExtendedFlyout(projectSearhFlyout, AppStrings.Search_Box_Help_Text);
                    }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            BundlesFlyoutExtended bundlesFlyout = new BundlesFlyoutExtended(VML.MainWindow);
            FlyoutStateViewModel.ValidateAndShowExtendedFlyout(bundlesFlyout, AppStrings.Hardware_Bundles_Flyout_Header);
        }

        public async void BtnFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If ShowFilter throws, control goes to the catch, which logs the error and sets
                // ProjectLevelError.
                var key = GetType().Name + "_" + CommonHelper.GetCallerName();
                LoaderViewModel.Add(key, ActivityType.Rendering, severity: ActivitySeverity.Low);
                await FilterViewModel.ShowFilter(ViewModel.Filtering.CurrentFilterType.PROJECT_GRID);
                LoaderViewModel.Remove(key);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        public void RemoveFilterButton_Click(object sender, RoutedEventArgs e)
        {
            MBOverlay mBOverlay = new MBOverlay();
            // The overlay takes its size and owner from the first window in
            // Application.Current.Windows, is shown while RemoveFilters runs, and is hidden after
            // it returns.
            var ownerWindow = Application.Current.Windows[0];
            mBOverlay.Height = ownerWindow.Height;
            mBOverlay.Width = ownerWindow.Width;
            mBOverlay.Owner = ownerWindow;
            mBOverlay.Show();
            mBOverlay.ShowInTaskbar = false;
            FilterViewModel.RemoveFilters();
            mBOverlay.Hide();
        }

        private void AddProjectButton_Click(object sender, RoutedEventArgs e)
        {
            AddEditProjectsFlyoutViewModel.SetToAddProject();
            // The flyout instance is not kept in a variable; only its constructor runs here.
            new AddEditProjectFlyout();
        }

        private async void DeleteProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // Non-admin users get ShowAdminPermissionError and never see the prompt; admins must
            // also answer Yes before DeleteCurrentProject is awaited.
            if (ProjectViewModel.IsAnAdminUser())
            {
                var result = MessageBox.Show(AppStrings.DeleteProjectMessageContent, AppStrings.DeleteProjectMessageHeader, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    await ProjectViewModel.DeleteCurrentProject();
                }
            }
            else
                ProjectViewModel.ShowAdminPermissionError();           
        }

        private void MBFontAwsome_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MBFontAwsome_Click(object sender, RoutedEventArgs e)
        {
            ShortcutsChildWindow shortcutsChildWindow = new ShortcutsChildWindow();
            // The dialog is opened with VML.MainWindow passed to ShowDialog.
            shortcutsChildWindow.ShowDialog(VML.MainWindow);
        }
    }
}
