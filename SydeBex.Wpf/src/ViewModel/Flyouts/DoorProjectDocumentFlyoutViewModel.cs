/*
 * Fetches the door project documents of the current project or of the current door from the web
 * API, maps the DTOs into models, and exposes them both as a collection and as its default
 * collection view for binding. DownloadProjectDocument takes the selected document and asks the
 * user for a folder. It then loads the document's binary data through the project document view
 * model and writes it to a path built by GetFilePath, which keeps the file inside that folder.
 * DownloadRevitDWFFromBrowser opens a web page keyed on the project's Revit id.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using GalroVik.API.Dto.Door;
using System.IO;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Windows;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using Process = System.Diagnostics.Process;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class DoorProjectDocumentFlyoutViewModel : BaseViewModel
    {

        private ObservableCollection<DoorProjectDocument> _selectedProjectDocuments;
        private CollectionView _projectDocumentCollectionView;
        private ObservableCollection<DoorProjectDocument> _projectDocumentCollection;
        private DoorProjectDocument _currentProjectDocument;
        private ObservableCollection<DoorProjectDocument> _selectedProjectDocumentCollection;

        public ObservableCollection<DoorProjectDocument> SelectedProjectDocuments
        {
            get => _selectedProjectDocuments;
            // Notifies only when a different instance is assigned; adds and removes inside the
            // collection are reported by the ObservableCollection itself.
            set { if (value != _selectedProjectDocuments) { _selectedProjectDocuments = value; OnPropertyChanged("SelectedProjectDocuments"); } }
        }

        public CollectionView ProjectDocumentCollectionView
        {
            get => _projectDocumentCollectionView;
            set
            {
                if (value != _projectDocumentCollectionView)
                {
                    _projectDocumentCollectionView = value;
                    OnPropertyChanged("ProjectDocumentCollectionView");
                }
            }
        }

        public ObservableCollection<DoorProjectDocument> ProjectDocumentCollection
        {
            get => _projectDocumentCollection;

            set
            {
                if (value != _projectDocumentCollection)
                {
                    _projectDocumentCollection = value;
                    OnPropertyChanged("ProjectDocumentCollection");
                }
            }
        }

        public DoorProjectDocument CurrentProjectDocument
        {
            get => _currentProjectDocument;

            set
            {
                if (value != _currentProjectDocument)
                {
                    _currentProjectDocument = value;
                    OnPropertyChanged("CurrentProjectDocument");
                }
            }
        }

        public ObservableCollection<DoorProjectDocument> SelectedProjectDocumentCollection
        {
            get => _selectedProjectDocumentCollection;

            set
            {
                if (value != _selectedProjectDocumentCollection)
                {
                    _selectedProjectDocumentCollection = value;
                    OnPropertyChanged("SelectedProjectDocumentCollection");
                }
            }
        }
        
        public async Task<bool> GetProjectDocumentsByProjectId()
        {
            // CurrentProject must be set, since its id goes straight into the route.
            HttpResponseMessage responseMessage = await VML.Client.GetAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/doorProjectDocuments");
            if (responseMessage.IsSuccessStatusCode)
            {
                ObservableCollection<DoorProjectDocumentDto> projectDocumentDtos = await responseMessage.Content.ReadAsAsync<ObservableCollection<DoorProjectDocumentDto>>();
                // On success both the collection and its view are replaced, not merged; on failure
                // the previous lists stay and false is returned after logging.
                ProjectDocumentCollection = VML.Mapper.Map<ObservableCollection<DoorProjectDocument>>(projectDocumentDtos);
                // GetDefaultView returns the view WPF shares for this collection, so controls
                // bound to either property see the same sorting, filtering and current item.
                ProjectDocumentCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(ProjectDocumentCollection);
                return true;
            }
            Logger.ServerResponseError(responseMessage, nameof(GetProjectDocumentsByProjectId));
            return false;
        }

        public async Task<bool> GetProjectDocumentsBySelectedDoorId()
        {
            // Same flow as the project query, but scoped to CurrentDoor, which must be set.
            string url = $"doors/{VML.DoorViewModel.CurrentDoor.Id}/doorProjectDocuments";
            HttpResponseMessage responseMessage = await VML.Client.GetAsync(url);
            if (responseMessage.IsSuccessStatusCode)
            {
                ObservableCollection<DoorProjectDocumentDto> projectDocumentDtos = await responseMessage.Content.ReadAsAsync<ObservableCollection<DoorProjectDocumentDto>>();
                ProjectDocumentCollection = VML.Mapper.Map<ObservableCollection<DoorProjectDocument>>(projectDocumentDtos);
                ProjectDocumentCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(ProjectDocumentCollection);
                return true;
            }
            Logger.ServerResponseError(responseMessage, nameof(GetProjectDocumentsBySelectedDoorId));
            return false;
        }

        public async Task DownloadProjectDocument()
        {
            // The selection is read through the shared VML instance, not through this object's own
            // property; with no document selected nothing happens.
            DoorProjectDocument doorProjectDocument = VML.DoorProjectDocumentFlyoutViewModel.CurrentProjectDocument;
            if (doorProjectDocument != null)
            {
                FolderBrowserDialog folderSelectDialog = new FolderBrowserDialog();
                // Cancelling the dialog, or choosing a path that does not exist, ends the method
                // without writing anything.
                if (folderSelectDialog.ShowDialog() == DialogResult.OK && Directory.Exists(folderSelectDialog.SelectedPath))
                {

                    // The listed document carries only an id; the file content comes from this
                    // second fetch.
                    ProjectDocument projectDocumentMetaAndBinaryData = await VML.ProjectDocumentViewModel.GetProjectDocument(doorProjectDocument.ProjectDocumentId);


                    MemoryStream doorProjectDocumentStream = new MemoryStream(projectDocumentMetaAndBinaryData.BinaryData);

                    string filePath = GetFilePath(folderSelectDialog.SelectedPath, projectDocumentMetaAndBinaryData);

                    // FileMode.Create overwrites a file of the same name; an
                    // InvalidOperationException from GetFilePath ends the task before any file is
                    // opened.
                    FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    await doorProjectDocumentStream.CopyToAsync(file);

                    file.Dispose();
                }
            }
        }
        public void DownloadRevitDWFFromBrowser()
        {
            DoorProjectDocument doorProjectDocument = VML.DoorProjectDocumentFlyoutViewModel.CurrentProjectDocument;
            // The page opens only when RevitId is not null; the selected document plays no part in
            // the address.
            if (VML.ProjectViewModel.CurrentProject.RevitId != null)
                Process.Start($"http://revitdocs.example/doors/project/{VML.ProjectViewModel.CurrentProject.RevitId}/dwfdocument");
        }

        /// <summary>
        /// Builds the target path and throws when the resulting file would land outside the chosen
        /// folder.
        /// </summary>
        private string GetFilePath(string selectedPath, ProjectDocument doorProjectDocument)
        {
            // Path.GetFileName keeps only the last segment: name "plan" with type "pdf" gives
            // "plan.pdf", and on Windows "sub\plan" with "pdf" also gives "plan.pdf".
            string fileName = Path.GetFileName(doorProjectDocument.ProjectDocumentName + "." + doorProjectDocument.DocumentType);
            string basePath = Path.GetFullPath(selectedPath);
            string filePath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The trailing separator makes the prefix test exact: with base C:\Docs, a file in
            // C:\Docs2 fails to match C:\Docs\.
            string baseWithSeparator = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Case is ignored in this comparison, as it is in Windows paths.
            if (!filePath.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("The document name does not resolve to a file in the selected folder.");
            }
            return filePath;
        }
    }
}
