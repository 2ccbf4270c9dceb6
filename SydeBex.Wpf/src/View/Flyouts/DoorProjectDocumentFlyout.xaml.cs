/*
 * Code-behind for a flyout listing door project documents: it gives the search box its searchable
 * helper, copies the list's multi-selection into a view model collection, and on attach shows a
 * loader overlay, awaits the attach call and hides the flyout. Both handlers log exceptions and
 * set the project-level error flag instead of rethrowing.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DoorProjectDocumentFlyout.xaml
    /// </summary>
    public partial class DoorProjectDocumentFlyout : BaseUserControl
    {
        public DoorProjectDocumentFlyout()
        {
            InitializeComponent();

            MBSearchTextBox.SearchableHelper = new DoorProjectDocumentSearchable();
        }

        private async void OnAttachProjectDocument(object sender, RoutedEventArgs e)
        {
            string overlayText = AppStrings.OverlayAttachProjectDocuments;
            // Kept in a local so the same key reaches Remove in finally.
            string loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName(nameof(OnAttachProjectDocument)) + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API,
                overlayText, ActivitySeverity.Low, false, 0);

            try
            {
                await DoorViewModel.AttachProjectDocuments();

                // Reached only when attaching completes without throwing; on failure the flyout
                // stays open.
                FlyoutsViewModel.HideFlyout();
            }
            catch (Exception ex)
            {
                // The handler is async void, so exceptions must be caught here.
                Logger.Error(ex, nameof(OnAttachProjectDocument));
                ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                // Runs even if AttachProjectDocuments throws, so the overlay is always removed.
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private void ProjectDocumentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A new collection is built on each change, so it matches the current selection.
                DoorProjectDocumentFlyoutViewModel.SelectedProjectDocumentCollection = new ObservableCollection<DoorProjectDocument>(ProjectDocumentList.SelectedItems.Cast<DoorProjectDocument>());
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(ProjectDocumentSelectionChanged));
                ErrorViewModel.ProjectLevelError = true;
            }
        }
    }
}
