/*
 * Shows the project documents attached to a door, with search, and lets the user download a
 * document, detach the selected documents or fetch the Revit DWF. Grid selection is copied into
 * DoorProjectDocumentFlyoutViewModel.SelectedProjectDocumentCollection on each change. Every
 * action is handed to a view model while a loader entry is shown, and detaching first needs the
 * user to confirm. The DWG button is shown only when the current project has a RevitId.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts.Popups;
using static SydeBex.Wpf.ViewModel.VML;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ViewDoorProjectDocumentFlyout.xaml
    /// </summary>
    public partial class ViewDoorProjectDocumentFlyout : UserControl
    {
        public ViewDoorProjectDocumentFlyout()
        {
            InitializeComponent();

            MBSearchTextBox.SearchableHelper = new DoorProjectDocumentSearchable();

            // Visibility is decided once, at construction, from the project current at that
            // moment.
            if (ProjectViewModel.CurrentProject.RevitId != null)
            {
                btnShowDWG.Visibility = Visibility.Visible;
            }
            else
            {
                btnShowDWG.Visibility = Visibility.Collapsed;
            }
        }

        private void ProjectDocumentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new collection replaces the old one on each selection change.
            DoorProjectDocumentFlyoutViewModel.SelectedProjectDocumentCollection = new ObservableCollection<DoorProjectDocument>(
                ProjectDocumentList.SelectedItems.Cast<DoorProjectDocument>());
        }

        private async void OnDetachProjectDocument(object sender, RoutedEventArgs e)
        {
            // Only OK goes on; Cancel or closing the box detaches nothing.
            if (MessageBox.Show(AppStrings.DetachProjectDocumentMessage, AppStrings.DetachProjectDocumentsHeader,
               MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                string overlayMessage = AppStrings.OverlayDetachProjectDocument;
                // The "-1" suffixed key matches the Remove call after the awaited detach, so the
                // loader covers the whole API call.
                string loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
                LoaderViewModel.Add(loaderKey, ActivityType.API, overlayMessage, ActivitySeverity.Low);
                await DoorViewModel.DetachProjectDocuments();
                LoaderViewModel.Remove(loaderKey);
            }
        }

        private void OnViewProjectDocumentClick(object sender, RoutedEventArgs e)
        {
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            // The download is called without await, so the loader is removed as soon as this call
            // returns.
            DoorProjectDocumentFlyoutViewModel.DownloadProjectDocument();
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Bound to the left mouse button going down rather than to a Click event.
        /// </summary>
        private void btnShowDWG_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            DoorProjectDocumentFlyoutViewModel.DownloadRevitDWFFromBrowser();
            LoaderViewModel.Remove(loaderKey);
        }
    }
}
