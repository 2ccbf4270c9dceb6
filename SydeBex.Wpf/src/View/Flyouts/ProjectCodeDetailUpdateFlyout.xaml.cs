/*
 * Saves a project code from the extended flyout while a low-severity API loader is shown: it
 * updates the current code or creates a new one, depending on
 * ProjectCodesFlyoutViewModel.IsCreate. The flyout closes only when the save reports success. The
 * name and description fields are cleared after any save that does not throw. An exception is
 * logged and sets ProjectLevelError instead, which leaves the fields and the flyout as they were.
 */
using System.Windows;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ProjectCodeDetailUpdateFlyout.xaml
    /// </summary>
    public partial class ProjectCodeDetailUpdateFlyout
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectCodeDetailUpdateFlyout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On save project code button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnSaveProjectCodeClick(object sender, RoutedEventArgs e)
        {
            var overlayDetail = AppStrings.OverlayUpdateProjectCode;

            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";

            LoaderViewModel.Add(loaderKey, ActivityType.API, overlayDetail, ActivitySeverity.Low);

            try
            {
                if (!ProjectCodesFlyoutViewModel.IsCreate)
                {
                    var response = await ProjectCodeViewModel.UpdateProjectCodeDetail();

                    if (response)
                    {
                        FlyoutsExtendedViewModel.HideFlyoutExtended();
                    }
                }
                else
                {
                    // When the two fields compare equal the ternary takes EditingField, otherwise
                    // SelectedField, so the mode passed on always equals SelectedField under ==.
                    var mode = DoorViewModel.EditingField == ProjectCodeViewModel.SelectedField ? DoorViewModel.EditingField : ProjectCodeViewModel.SelectedField;

                    var detail = await ProjectCodeViewModel.CreateProjectCode(ProjectCodeViewModel.ProjectCodeName, mode);

                    if (detail != null)
                    {
                        FlyoutsExtendedViewModel.HideFlyoutExtended();
                    }
                }

                ProjectCodeViewModel.ProjectCodeName = string.Empty;
                ProjectCodeViewModel.ProjectCodeDescription = string.Empty;
                LoaderViewModel.Remove(loaderKey);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "OnSaveProjectCodeClick");
                ErrorViewModel.ProjectLevelError = true;
            }

            // This call also runs after the catch, so the loader is removed even when the save
            // throws.
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Closes the extended flyout without saving or clearing the entered name and description.
        /// </summary>
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            FlyoutsExtendedViewModel.HideFlyoutExtended();
        }
    }
}
