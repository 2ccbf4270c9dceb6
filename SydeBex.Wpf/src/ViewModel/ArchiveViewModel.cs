/*
 * Sends the current project to the server's Archive endpoint to get back a backup stream, and
 * uploads an archive file to restore a project. Both methods log server errors, and a successful
 * restore reloads the project list.
 */
using GalroVik.API.Dto.Project;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using Project = SydeBex.Wpf.Models.Project;

namespace SydeBex.Wpf.ViewModel
{
    public class ArchiveViewModel : BaseViewModel
    {
        public async Task<Stream> BackupProject()
        {
            Project project = VML.ProjectViewModel.CurrentProject;
            ProjectDto projectDto = VML.Mapper.Map<ProjectDto>(project);
            // The project is mapped to its DTO before posting. The caller receives the response
            // body as a stream, or null after a logged failure.
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync("Archive", projectDto);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStreamAsync();
            }
            Logger.ServerResponseError(response, nameof(BackupProject));
            return null;
        }

        public async Task<bool> RestoreProject(string filePath)
        {
            var fileName = new FileInfo(filePath);
            // The whole file is read into memory and sent as one multipart part named after the
            // file, with the content type set to raw bytes.
            var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = fileName.Name, FileName = fileName.Name };
            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
            var multiFormContent = new MultipartFormDataContent { fileContent };
            HttpResponseMessage response = await VML.Client.PutAsync("Archive", multiFormContent);
            if (response.IsSuccessStatusCode)
            {
                await VML.ProjectViewModel.GetProjects();
            }
            else
            {
                Logger.ServerResponseError(response, nameof(RestoreProject));
                MessageBox.Show(Wpf.Properties.AppStrings.ProjectRestoreErrorMessage, Wpf.Properties.AppStrings.ProjectArchive, MessageBoxButton.OK);
            }
            // True is returned on both paths, so a failed restore is reported only through the log
            // and the message box.
            return true;
        }
    }
}
