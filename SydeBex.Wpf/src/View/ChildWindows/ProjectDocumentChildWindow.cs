/*
 * Code-behind for the project document window, which shows documents in a grid and passes upload,
 * update, delete and download actions to shared view models. The constructor registers the window
 * as VML.ProjectDocumentChildWindow, and every flyout-opening or deleting handler reaches its
 * flyout host through that reference. Grid selection is copied into
 * ProjectDocumentViewModel.SelectedProjectDocumentCollection. The download-all button writes each
 * document's binary data into a folder the user picks, and a path check decides the target file
 * for each document. Ctrl+S is handled through the same update handler as the button.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.Flyouts;
using static SydeBex.Wpf.ViewModel.VML;
using VML = SydeBex.Wpf.ViewModel.VML;
using SydeBex.WpfControls;
using SydeBex.WpfControls.MBFlyout;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for ProjectDocumentChildWindow.xaml
    /// </summary>
    public partial class ProjectDocumentChildWindow : MBWindow
    {
        private string FileExtension;
        public ProjectDocumentChildWindow()
        {
            InitializeComponent();
            // Handlers below call VML.ProjectDocumentChildWindow.MBFWindow rather than this, so
            // the static reference must point at this window before any button is clicked.
            VML.ProjectDocumentChildWindow = this;
            MBSearchTextBox.SearchableHelper = new ProjectDocumentSearchable();
            // AppSettings.Get returns null when the key is missing from the configuration file.
            this.FileExtension = ConfigurationManager.AppSettings.Get("ProjectDocumentFileTypes");
        }

        private void UploadProjectDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            // Any flyout already open in this window is hidden first, so the upload flyout
            // replaces it rather than stacking on it.
            VML.ProjectDocumentChildWindow.MBFWindow.HideFlyout();
            ProjectDocumentFlyout _projectDocumentFlyout = new ProjectDocumentFlyout();
            // The shared header is set before the flyout is shown, so the flyout opens with the
            // upload title instead of whatever the last flyout used.
            FlyoutsViewModel.Header = AppStrings.UploadProjectDocument;
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, _projectDocumentFlyout);
        }

        private void UpdateProjectDocumenButtont_Click(object sender, RoutedEventArgs e)
        {
            VML.ProjectDocumentChildWindow.MBFWindow.HideFlyout();
            ProjectDocumentUpdateFlyout projectDocumentUpdateFlyout = new ProjectDocumentUpdateFlyout();
            FlyoutsViewModel.Header = AppStrings.UpdateProjectDocumentFlyout;
            FlyoutsViewModel.ShowFlyoutInChildWindow(this, projectDocumentUpdateFlyout);
        }

        private async void DeleteProjectDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            VML.ProjectDocumentChildWindow.MBFWindow.HideFlyout();
            // Which documents are deleted is decided by the view model, not by this handler.
            await ProjectDocumentViewModel.DeleteProjectDocuments();
        }

        private void ProjectDocumentDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new collection is built on every selection change, so the view model holds the
            // current multi-row selection rather than a live link to the grid; Cast throws if a
            // selected row is not a ProjectDocument.
            var localDocCollection = new ObservableCollection<ProjectDocument>(ProjectDocumentDataGrid.SelectedItems.Cast<ProjectDocument>());
            ProjectDocumentViewModel.SelectedProjectDocumentCollection = localDocCollection;
        }

        private async void DownloadProjectDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            // This takes the whole document collection, not the selected rows.
            var localDocCollection = ProjectDocumentViewModel.ProjectDocumentCollection;
            var localDocIds = localDocCollection.Select(x => x.Id).ToList();
            // The folder dialog is only opened when the collection has at least one document.
            if(localDocIds!=null && localDocIds.Count>0)
            {
               await DownloadProjectDocuments(localDocCollection);
            }
        }

        /// <summary>
        /// Returns true on every path, including a cancelled dialog.
        /// </summary>
        private async Task<bool> DownloadProjectDocuments(ObservableCollection<ProjectDocument> projectDocuments) 
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            var folderDialogResult = folderDialog.ShowDialog();
            // Cancelling the dialog or choosing a folder that no longer exists falls to the error
            // message box.
            if (folderDialogResult == System.Windows.Forms.DialogResult.OK && Directory.Exists(folderDialog.SelectedPath))
            {
                foreach(var document in projectDocuments)
                {
                    var localFilePath = GetDocumentFilePath(folderDialog.SelectedPath, document);
                    // A document whose name resolves outside the chosen folder is skipped and the
                    // rest are still written.
                    if (localFilePath == null)
                    {
                        continue;
                    }
                    var localMemoryStream = new MemoryStream(document.BinaryData);
                    // FileMode.Create overwrites an existing file, so two documents with the same
                    // name and type leave only the later one on disk.
                    var fileStream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write);
                    await localMemoryStream.CopyToAsync(fileStream);
                    fileStream.Dispose();
                }
            }
            else
            {
               MessageBox.Show(AppStrings.ProjectDocumentDownloadError, AppStrings.ProjectDocumentDownloadMessage, MessageBoxButton.OK);
            }
            return true;
        }

        /// <summary>
        /// Example: folder "C:\Docs", name "plan", type "pdf" gives "C:\Docs\plan.pdf"; a name of
        /// "..\plan" resolves to "C:\plan.pdf" and yields null.
        /// </summary>
        private string GetDocumentFilePath(string selectedPath, ProjectDocument document) {

            var fileName = document.ProjectDocumentName+"."+document.DocumentType;
            var basePath = System.IO.Path.GetFullPath(selectedPath);
            // The trailing separator stops a sibling folder such as "C:\DocsOld" from passing the
            // StartsWith check against "C:\Docs".
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses ".." segments, so the comparison below sees the real target
            // folder.
            var path = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, fileName));
            if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return path;
        }

        private async void DownloadViewProjectDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled while the download runs, so repeated clicks cannot start
            // overlapping downloads.
            DownloadViewProjectDocumentButton.IsEnabled = false;
            await ProjectDocumentViewModel.DownloadProjectDocument();
            DownloadViewProjectDocumentButton.IsEnabled = true;
        }

        /// <summary>
        /// Ctrl+S is ignored while the spinner is showing. Otherwise it opens the update flyout
        /// when that button is enabled, and closes the window when it is not.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!LoaderViewModel.ShowSpinner)
            {
                // The modifier is read from the keyboard state, because e.Key carries only the
                // pressed key.
                if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if(e.Key == Key.S)
                    {
                        if (UpdateProjectDocumentButton.IsEnabled)
                        {
                            // Calling the click handler directly means Ctrl+S also hides any open
                            // flyout before opening the update flyout.
                            UpdateProjectDocumenButtont_Click(this, new RoutedEventArgs());
                        }
                        else
                        {
                            Close();
                        }
                    }
                }
            }
        }
    }
}
