/*
 * Code-behind for a flyout that replaces the file behind an existing project document. The
 * constructor seeds the view model with the current document's name. SelectProjectDocument_Click
 * applies the same name pattern and configured size limit as the upload flyout before it passes
 * the chosen path on and enables Update. Update_Click runs the view model update under a
 * high-severity spinner and shows an error when it reports false.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ProjectDocumentUpdateFlyout.xaml
    /// </summary>
    public partial class ProjectDocumentUpdateFlyout : BaseUserControl
    {
        System.Windows.Forms.OpenFileDialog FileDialog;
        public ProjectDocumentUpdateFlyout()
        {
            this.InitializeComponent();
            // Requires ProjectDocumentViewModel.CurrentProjectDocument to be set before this
            // flyout is constructed, since its name is read here.
            this.SetUpdatingProjectDocument();
        }

        private async void Update_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName()}";
            // Uses Rendering activity with High severity and a localized message, unlike the plain
            // Loading spinner used for upload.
            LoaderViewModel.Add(loaderKey, ActivityType.Rendering, AppStrings.updateProjectDocment, ActivitySeverity.High);
            if (!await ProjectDocumentViewModel.UpdateProjectDocument())
            {
                MessageBox.Show(AppStrings.ProjectDocumentUploadErrorMessageContent,
                    AppStrings.ProjectDocumentUploadErrorMessageHeader, MessageBoxButton.OK);
                // Focus returns to the file path box so another file can be chosen after a failed
                // update.
                this.FileName.Focus();
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private void SetUpdatingProjectDocument()
        {
            // Seeds the update with the existing document name; a later file selection replaces it
            // with a full path.
            ProjectDocumentViewModel.SetUpdateProjectDocument(ProjectDocumentViewModel.CurrentProjectDocument.ProjectDocumentName);
        }

        private void SelectProjectDocument_Click(object sender, RoutedEventArgs e)
        {

            FileDialog = new System.Windows.Forms.OpenFileDialog();
            FileDialog.Filter = AppStrings.ProjectDocument + ConfigurationManager.AppSettings.Get("ProjectDocumentFileTypes");
            // Same rule as the upload flyout: word characters, hyphen, dot and space only, so
            // "Plan(1).pdf" is rejected.
            Regex rx = new Regex(@"^[\w\-. ]+$");

            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = FileDialog.FileName;
                string[] parts = fileName.Split('\\');
                string documentName = parts.Last();
                if (rx.Match(documentName).Success)//checks rregex
                {
                    var fi = new FileInfo(fileName);
                    long FileSizeInBytes = fi.Length;
                    // Throws if the setting is missing or not numeric; a size equal to the limit
                    // passes.
                    var maxFileSizeInBytes = long.Parse(ConfigurationManager.AppSettings.Get("ProjectDocumentFileSize"));
                    if (FileSizeInBytes > maxFileSizeInBytes)
                    {
                        MessageBox.Show(AppStrings.ProjectDocumentUploadFileSizeMessageContent,
                            AppStrings.ProjectDocumentUploadFileSizeMessageHeader, MessageBoxButton.OK);
                        return;
                    }
                    ProjectDocumentViewModel.SetUpdateProjectDocument(fileName);
                    // This is the only place Update is enabled, after a file passes both the name
                    // check and the size check.
                    Update.IsEnabled = true;
                }
                else
                {
                    MessageBox.Show(AppStrings.ProjectDocumentFileNameErrorMessageContent,
                        AppStrings.ProjectDocumentFileNameErrorMessageHeader, MessageBoxButton.OK);
                }
            }
        }
    }
}
