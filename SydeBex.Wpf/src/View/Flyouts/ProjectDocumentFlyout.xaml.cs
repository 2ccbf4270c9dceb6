/*
 * Code-behind for a flyout that picks a local file and uploads it as a project document.
 * SelectProjectDocument_Click opens a file dialog filtered by configured types, then rejects the
 * file if its name has characters other than word characters, hyphens, dots or spaces, or if its
 * size is over the configured byte limit; otherwise it passes the path to
 * ProjectDocumentViewModel. Upload_Click runs the view model's upload under a spinner and, for the
 * outcomes it handles, clears the file fields through SetFileUploadErrorMessage.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Helpers;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for ProjectDocumentFlyout.xaml
    /// </summary>
    public partial class ProjectDocumentFlyout : UserControl
    {
        /// <summary>
        /// Created only in SelectProjectDocument_Click and read again by SetFileUploadErrorMessage.
        /// </summary>
        System.Windows.Forms.OpenFileDialog FileDialog;
        public ProjectDocumentFlyout()
        {
            this.InitializeComponent();
            // Resets the view model's project document state each time this flyout is created.
            ProjectDocumentViewModel.InitProjectDocument();
        }

        private void SelectProjectDocument_Click(object sender, RoutedEventArgs e)
        {
            FileDialog = new System.Windows.Forms.OpenFileDialog();
            // The filter is the localized label followed by the ProjectDocumentFileTypes app
            // setting.
            FileDialog.Filter = AppStrings.ProjectDocument + ConfigurationManager.AppSettings.Get("ProjectDocumentFileTypes");
            // Only the file name part is tested: "Plan v2.pdf" matches, while "Plan(1).pdf" fails
            // on the parentheses.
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
                    // long.Parse throws if the ProjectDocumentFileSize setting is missing or not a
                    // number; a file exactly at the limit is accepted because the check is
                    // strictly greater than.
                    var maxFileSizeInBytes = long.Parse(ConfigurationManager.AppSettings.Get("ProjectDocumentFileSize"));
                    if (FileSizeInBytes > maxFileSizeInBytes)
                    {
                        MessageBox.Show(AppStrings.ProjectDocumentUploadFileSizeMessageContent,
                            AppStrings.ProjectDocumentUploadFileSizeMessageHeader, MessageBoxButton.OK);
                        return;
                    }

                    ProjectDocumentViewModel.SelectProjectDocument(fileName);
                }
                else
                {
                    MessageBox.Show(AppStrings.ProjectDocumentFileNameErrorMessageContent,
                        AppStrings.ProjectDocumentFileNameErrorMessageHeader, MessageBoxButton.OK);
                }
            }
        }

        private async void Upload_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName()}";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            var uploadResult = await ProjectDocumentViewModel.UploadProjectDocument();
            // Only FileAlreadyOpen gets a message among non-None results; any other error code
            // shows nothing.
            if (uploadResult != ProjectDocumentErrorEnum.None)
            {
                if (uploadResult == ProjectDocumentErrorEnum.FileAlreadyOpen)
                    SetFileUploadErrorMessage(AppStrings.FileOpenErrorMessageContent,
                        AppStrings.FileOpenErrorMessageHeader, MessageBoxButton.OK);
            }
            else
            {
                SetFileUploadErrorMessage(AppStrings.ProjectDocumentUploadErrorMessageContent,
                    AppStrings.ProjectDocumentUploadErrorMessageHeader, MessageBoxButton.OK);
            }
            LoaderViewModel.Remove(loaderKey);
        }
        /// <summary>
        /// Depends on FileDialog having been created by an earlier file selection in this flyout.
        /// </summary>
        private void SetFileUploadErrorMessage(string errorContent, string errorHeader, MessageBoxButton msgOptions)
        {
            // Resets the dialog, the path box and the name box together so that no part of the
            // rejected selection remains, then returns focus to the path box.
            FileDialog.FileName = string.Empty;
            MessageBox.Show(errorContent, errorHeader, msgOptions);
            FileName.Text = string.Empty;
            NameText.Text = string.Empty;
            FileName.Focus();
        }
    }
}
