/*
 * Loads, uploads, replaces, deletes and downloads project documents by REST calls on VML.Client,
 * mapping between ProjectDocumentDto and ProjectDocument with VML.Mapper. Each server method
 * registers a key with VML.LoaderViewModel before its request and removes it on every return path.
 * Upload and update share one flow. First a chosen local path is stored in PhysicalFileName, by
 * SelectProjectDocument or SetUpdateProjectDocument. Then SetProjectDocumentInfo reads that file's
 * bytes and stamps user, time and project into the pending object, which is then posted or put.
 * UploadingProjectDocument is null until InitProjectDocument runs, because the constructor only
 * creates Messages, so InitProjectDocument has to come before SelectProjectDocument.
 */
using AutoMapper;
using GalroVik.API.Dto.Project;
using Microsoft.AspNetCore.SignalR.Client;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    public class ProjectDocumentViewModel : BaseViewModel
    {
        /// <summary>
        /// Full local path of the file picked for upload or update. SetProjectDocumentInfo reads
        /// the bytes from this path, so it must be set before either send.
        /// </summary>
        private string _physicalFileName;
        private CollectionView _projectDocumentCollectionView;
        private ObservableCollection<ProjectDocument> _projectDocumentCollection;
        private ProjectDocument _currentProjectDocument;
        /// <summary>
        /// Pending copy built by SetUpdateProjectDocument and completed by
        /// SetProjectDocumentUpdate; this is what UpdateProjectDocument puts to the server.
        /// </summary>
        private ProjectDocument _updatingProjectDocument;
        /// <summary>
        /// Pending new document filled by SelectProjectDocument and SetProjectDocumentNew; this is
        /// what UploadProjectDocument posts.
        /// </summary>
        private ProjectDocument _uploadingProjectDocument;
        /// <summary>
        /// Rows picked in the list; DeleteProjectDocuments iterates over a copy of this collection.
        /// </summary>
        private ObservableCollection<ProjectDocument> _selectedProjectDocumentCollection;
        private List<string> _messages;

        public ProjectDocumentViewModel()
        {
            Messages = new List<string>();
        }

        public string PhysicalFileName
        {
            get => _physicalFileName;
            set
            {
                // Bindings are notified only when the reference or value actually changes; each
                // setter in this class follows the same check.
                if (value != _physicalFileName)
                {
                    _physicalFileName = value;
                    OnPropertyChanged("PhysicalFileName");
                }
            }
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

        public ObservableCollection<ProjectDocument> ProjectDocumentCollection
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

        public ProjectDocument CurrentProjectDocument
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

        public ProjectDocument UpdatingProjectDocument
        {
            get => _updatingProjectDocument;
            set
            {
                if (value != _updatingProjectDocument)
                {
                    _updatingProjectDocument = value;
                    OnPropertyChanged("UpdatingProjectDocument");
                }
            }
        }

        public ProjectDocument UploadingProjectDocument
        {
            get => _uploadingProjectDocument;
            set
            {
                if (value != _uploadingProjectDocument)
                {
                    _uploadingProjectDocument = value;
                    OnPropertyChanged("UploadingProjectDocument");
                }
            }
        }

        public ObservableCollection<ProjectDocument> SelectedProjectDocumentCollection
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

        public List<string> Messages
        {
            get => _messages;
            set
            {
                if (value != _messages)
                {
                    _messages = value;
                    OnPropertyChanged("Messages");
                }
            }
        }

        public async Task<bool> GetProjectDocuments()
        {
            // The key joins the class name with CommonHelper.GetCallerName's result, so the Add
            // and Remove calls below target the same loader entry.
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("GetProjectDocuments")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.LoadProjectDocuments, ActivitySeverity.High);
            // The route embeds VML.ProjectViewModel.CurrentProject.Id, so a current project must
            // be selected before calling.
            var response = await VML.Client.GetAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/projectdocuments");
            if (response.IsSuccessStatusCode)
            {
                var projectDocuments = await response.Content.ReadAsAsync<ObservableCollection<ProjectDocumentDto>>();
                // The whole collection is replaced rather than refilled, so any view built over
                // the previous instance stops tracking it.
                ProjectDocumentCollection = VML.Mapper.Map<ObservableCollection<ProjectDocument>>(projectDocuments);
                // Views belong to one source collection, so the default view is fetched again for
                // the new instance; without this, bindings to the view would keep showing the old
                // list.
                ProjectDocumentCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(ProjectDocumentCollection);
            }
            else
                Logger.ServerResponseError(response, "GetProjectDocuments");
            VML.LoaderViewModel.Remove(loaderKey);
            // The result is true on both branches; a failed response is only logged.
            return true;
        }

        public async Task<ProjectDocument> GetProjectDocument(string projectDocumentId)
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("GetProjectDocument")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.LoadProjectDocuments, ActivitySeverity.High);
            var response = await VML.Client.GetAsync("projectdocuments/" + projectDocumentId);
            // Stays null when the request fails, so callers receive null instead of an exception.
            ProjectDocument results = null;
            if (response.IsSuccessStatusCode)
            {
                var projectDocumentDto = await response.Content.ReadAsAsync<ProjectDocumentDto>();
                results = VML.Mapper.Map<ProjectDocument>(projectDocumentDto);
            }
            else
                Logger.ServerResponseError(response, "GetProjectDocument");
            VML.LoaderViewModel.Remove(loaderKey);
            return results;
        }

        public async Task<bool> UpdateProjectDocument()
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("UpdateProjectDocument")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, null, ActivitySeverity.Low);
            // With no CurrentProjectDocument nothing is sent, and execution falls through to the
            // final return of true.
            if (CurrentProjectDocument != null)
                if (SetProjectDocumentUpdate())
                {
                    // UpdatingProjectDocument now carries the file bytes, user, date and project
                    // that SetProjectDocumentUpdate just stamped; it is PUT as a DTO.
                    var projectDocument = VML.Mapper.Map<ProjectDocumentDto>(UpdatingProjectDocument);
                    var response = await VML.Client.PutAsJsonAsync("ProjectDocument", projectDocument);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseDto = await response.Content.ReadAsAsync<ProjectDocumentDto>();
                        var updatedProjectDocument = VML.Mapper.Map<ProjectDocument>(responseDto);
                        if (responseDto != null)
                        {
                            // The ReplaceItem extension is given a predicate on Id, so the
                            // server's copy is matched to the list entry by Id rather than by
                            // object reference.
                            ProjectDocumentCollection.ReplaceItem(x => x.Id.Equals(updatedProjectDocument.Id), updatedProjectDocument);
                        }
                    }
                    else
                        Logger.ServerResponseError(response, "UpdateProjectDocument");
                    // The flyout closes after the PUT whether it succeeded or not.
                    VML.ProjectDocumentChildWindow.MBFWindow.HideFlyout();
                    VML.LoaderViewModel.Remove(loaderKey);
                    return true;
                }
                else
                {
                    // False here means SetProjectDocumentInfo caught an IOException while reading
                    // PhysicalFileName.
                    VML.LoaderViewModel.Remove(loaderKey);
                    return false;
                }

            VML.LoaderViewModel.Remove(loaderKey);
            return true;
        }

        public async Task<ProjectDocumentErrorEnum> UploadProjectDocument()
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("UploadProjectDocument")})";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.UploadProjectDocument, ActivitySeverity.High);
            // The name check runs before the file is read, so a clashing name returns
            // FileNameExists without touching the disk. A null UploadingProjectDocument skips
            // everything and ends in Success.
            if (UploadingProjectDocument != null)
                if (!IfExistFileName(UploadingProjectDocument))
                    if (SetProjectDocumentNew() == false)
                    {
                        VML.LoaderViewModel.Remove(loaderKey);
                        // Reported for any IOException caught while reading the file in
                        // SetProjectDocumentInfo.
                        return ProjectDocumentErrorEnum.FileAlreadyOpen;
                    }
                    else
                    {
                        var projectDocument = VML.Mapper.Map<ProjectDocumentDto>(UploadingProjectDocument);
                        var response = await VML.Client.PostAsJsonAsync("ProjectDocument", projectDocument);
                        if (response.IsSuccessStatusCode)
                        {
                            var responseDto = await response.Content.ReadAsAsync<ProjectDocumentDto>();
                            var newProjectDocument = VML.Mapper.Map<ProjectDocument>(responseDto);
                            // The server's copy, carrying the Id it returned, is appended so that
                            // later updates and deletes can match it.
                            if (newProjectDocument != null) ProjectDocumentCollection.Add(newProjectDocument);
                        }
                        else
                        {
                            Logger.ServerResponseError(response, "UploadProjectDocument");
                        }
                        // The flyout closes after the POST whether the server accepted it or not.
                        VML.ProjectDocumentChildWindow.MBFWindow.HideFlyout();
                    }
                else
                {
                    VML.LoaderViewModel.Remove(loaderKey);
                    // The clash test compares ProjectDocumentName, which is the file name up to
                    // its first dot. For example, "plan.pdf" and "plan.docx" both become "plan"
                    // and clash.
                    return ProjectDocumentErrorEnum.FileNameExists;
                }

            VML.LoaderViewModel.Remove(loaderKey);
            // Success is also returned when UploadingProjectDocument was null or when the POST
            // failed and was only logged.
            return ProjectDocumentErrorEnum.Success;
        }

        /// <summary>
        /// Deletes the selected documents one by one; each one the server deleted leaves the list.
        /// </summary>
        public async Task DeleteProjectDocuments()
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("DeleteProjectDocuments")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, null, ActivitySeverity.Low);
            // A copy: removing rows changes the grid's selection, which replaces the collection.
            foreach (var projectDocument in SelectedProjectDocumentCollection?.ToList() ?? new List<ProjectDocument>())
            {
                // Each document gets its own DELETE. A failure is logged and the loop goes on with
                // the remaining items, so only documents the server confirmed leave the list.
                var response = await VML.Client.DeleteAsync("ProjectDocument/" + projectDocument.Id);
                if (response.IsSuccessStatusCode)
                    ProjectDocumentCollection.Remove(projectDocument);
                else
                    Logger.ServerResponseError(response, "DeleteProjectDocuments");
            }
            VML.LoaderViewModel.Remove(loaderKey);
        }

        public void SelectProjectDocument(string fileName)
        {
            // A null or empty name leaves PhysicalFileName and the pending document unchanged.
            if (string.IsNullOrEmpty(fileName) == false)
                SetFileAndDocumentName(fileName, UploadingProjectDocument);
        }

        public void SetUpdateProjectDocument(string fileName)
        {
            // Name and Id are copied from CurrentProjectDocument, so the later PUT targets that
            // record; CurrentProjectDocument must be non-null here. The type is the text after the
            // last dot of the last path segment. For example, @"C:\docs\plan.v2.pdf" gives "pdf",
            // and "README" with no dot gives "README".
            PhysicalFileName = fileName;
            var projectDocument = new ProjectDocument
            {
                ProjectDocumentName = CurrentProjectDocument.ProjectDocumentName,
                Id = CurrentProjectDocument.Id,
                DocumentType = fileName.Split('\\').Last().Split('.').Last()
            };
            UpdatingProjectDocument = projectDocument;
            if (!string.IsNullOrEmpty(fileName)) PhysicalFileName = fileName;
        }

        private void SetFileAndDocumentName(string fileName, ProjectDocument projectDocument)
        {
            // Traced for @"C:\docs\plan.v2.pdf": FileName becomes "plan.v2.pdf",
            // ProjectDocumentName becomes "plan" (before the first dot) and DocumentType becomes
            // "pdf" (after the last dot). Only '\\' is treated as a separator.
            var actualDocumentName = fileName.Split('\\').Last();
            PhysicalFileName = fileName;
            projectDocument.FileName = PhysicalFileName.Split('\\').Last();
            projectDocument.ProjectDocumentName = actualDocumentName.Split('.')[0];
            projectDocument.DocumentType = PhysicalFileName.Split('\\').Last().Split('.').Last();
        }

        private bool IfExistFileName(ProjectDocument projectDocument)
        {
            // The lookup uses the collection on VML.ProjectDocumentViewModel. string.Equals is
            // ordinal and case-sensitive, so "Plan" and "plan" do not count as a clash.
            if (VML.ProjectDocumentViewModel.ProjectDocumentCollection
                    .Where(x => x.ProjectDocumentName.Equals(projectDocument.ProjectDocumentName)).FirstOrDefault() != null)
                return true;
            return false;
        }

        private bool SetProjectDocumentNew()
        {
            // CreatedDate is set only for new documents; ChangedDate is stamped for both new and
            // updated ones in SetProjectDocumentInfo.
            UploadingProjectDocument.CreatedDate = DateTime.Now;
            return SetProjectDocumentInfo(UploadingProjectDocument);
        }

        private bool SetProjectDocumentUpdate()
        {
            return SetProjectDocumentInfo(UpdatingProjectDocument);
        }

        private bool SetProjectDocumentInfo(ProjectDocument projectDocument)
        {
            try
            {
                // The whole file is loaded into memory. Only IOException, which includes a missing
                // file, is turned into false; other exceptions, such as ArgumentException for an
                // empty PhysicalFileName, propagate to the caller.
                projectDocument.BinaryData = File.ReadAllBytes(PhysicalFileName);
                projectDocument.UploadedUser = VML.UserViewModel.LoggedInUser;
                projectDocument.ChangedDate = DateTime.Now;
                projectDocument.ProjectId = VML.ProjectViewModel.CurrentProject.Id;
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates fresh pending documents and clears the path, so that nothing from a previous
        /// upload or update carries over.
        /// </summary>
        public void InitProjectDocument()
        {
            UploadingProjectDocument = new ProjectDocument();
            UpdatingProjectDocument = new ProjectDocument();
            PhysicalFileName = string.Empty;
        }

        public async Task DownloadProjectDocument()
        {
            var projectDocument = VML.ProjectDocumentViewModel.CurrentProjectDocument;
            if (projectDocument != null)
            {
                // Nothing is written unless the dialog returns OK and the chosen folder exists.
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    Directory.Exists(dialog.SelectedPath))
                {
                    var stream = new MemoryStream(projectDocument.BinaryData);
                    var filePath = GetFilePath(dialog.SelectedPath, projectDocument);
                    // A null path means the name was empty or would resolve outside the chosen
                    // folder; in that case nothing is written.
                    if (filePath == null)
                        return;
                    // FileMode.Create overwrites any existing file with the same name in that
                    // folder.
                    var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    await stream.CopyToAsync(fileStream);
                    fileStream.Dispose();
                }
            }
        }

        private string GetFilePath(string selectedPath, ProjectDocument document)
        {
            // Path.GetFileName keeps only the last path segment. For example, ProjectDocumentName
            // "sub\plan" with type "pdf" yields "plan.pdf".
            var fileName = Path.GetFileName(document.ProjectDocumentName + "." + document.DocumentType);
            if (string.IsNullOrEmpty(fileName))
                return null;
            var basePath = Path.GetFullPath(selectedPath);
            // The trailing separator stops a bare prefix match. Without it, base "C:\out" would
            // also accept "C:\output\x.pdf".
            var baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            var filePath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The comparison ignores case because Windows paths are case-insensitive.
            if (!filePath.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase))
                return null;
            return filePath;
        }
    }
}
