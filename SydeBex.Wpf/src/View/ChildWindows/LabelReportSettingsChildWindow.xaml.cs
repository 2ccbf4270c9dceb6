/*
 * Code-behind for a dialog that sets up a label report and saves it as a PDF through the shared
 * ReportViewModel. The constructor clears the five field selections and the logo flag before
 * calling Init. The print-size and logo handlers keep one rule between them: at size "27x70" with
 * a company logo, field 4 is disabled and its selection cleared. OK closes the window, asks for a
 * path and awaits SaveReport while loader entries are shown.
 */
using Microsoft.Win32;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for LabelReportSettingsChildWindow.xaml
    /// </summary>
    public partial class LabelReportSettingsChildWindow : MBWindow
    {

        public LabelReportSettingsChildWindow()
        {

            InitializeComponent();
            // The view model is shared, so each opening starts with field 4 enabled, no logo and
            // all five fields cleared before Init runs.
            ReportViewModel.IsField4Enabled = true;
            ReportViewModel.IsAddCompanyLogo = false;
            ReportViewModel.SelectedMitaNorField1 = null;
            ReportViewModel.SelectedMitaNorField2 = null;
            ReportViewModel.SelectedMitaNorField3 = null;
            ReportViewModel.SelectedMitaNorField4 = null;
            ReportViewModel.SelectedMitaNorField5 = null;

            ReportViewModel.Init();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName()+")-1";

            // The window is closed first; the save dialog and report generation continue after it
            // is gone.
            Close();
            try
            {

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.DefaultExt = ".pdf";
                dlg.Filter = "Pdf Files|*.pdf";
                if (dlg.ShowDialog() == true)
                {
                    // Two entries are added: the first, with a trailing true and a suffixed key,
                    // is never removed in this method; the second is removed after the save or in
                    // the catch.
                    LoaderViewModel.Add(loaderKey + "-self-disctuct", ActivityType.Loading, AppStrings.GeneratingReport, ActivitySeverity.High, true);
                    LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.GeneratingReport, ActivitySeverity.Low);
                    var filePath = dlg.FileName;

                    await ReportViewModel.SaveReport(filePath);
                    LoaderViewModel.Remove(loaderKey);
                    MessageBox.Show(AppStrings.ReportGeneration_Success, AppStrings.Success, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch
            {
                LoaderViewModel.Remove(loaderKey);
                MessageBox.Show(AppStrings.ReportGenerationFailed, AppStrings.Error, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void radioButtonQR_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the size text; with Tag "27x70" and the logo checked, field 4 is
            // disabled and cleared, while any other size enables it and keeps its selection.
            string selectedsize = ((RadioButton)sender).Tag.ToString();
            ReportViewModel.SelectedPrintSize = selectedsize;
            if (ReportViewModel.SelectedPrintSize == "27x70" && ReportViewModel.IsAddCompanyLogo == true)
            {
                ReportViewModel.IsField4Enabled = false;
                ReportViewModel.SelectedMitaNorField4 = null;
            }
            else
            {
                ReportViewModel.IsField4Enabled = true;
            }
        }

        private void addCompanyLogoClick(object sender, RoutedEventArgs e)
        {
            ReportViewModel.IsAddCompanyLogo = ((CheckBox)sender).IsChecked.Value;
            if (ReportViewModel.IsAddCompanyLogo)
            {
                // Applies the same "27x70" rule as the size handler, now when the logo is switched
                // on; field 5 is cleared whatever the size.
                ReportViewModel.IsField4Enabled = ReportViewModel.SelectedPrintSize == "27x70" ? false : true;
                ReportViewModel.SelectedMitaNorField4 = ReportViewModel.SelectedPrintSize == "27x70" ? null : ReportViewModel.SelectedMitaNorField4;
                ReportViewModel.SelectedMitaNorField5 = null;
                CompaniesViewModel.GetUserCompany(UserViewModel.LoggedInUser);
                // The logo is read from CompaniesViewModel.userCompany after the call above; an
                // empty or blank logo leaves IsCompanyLogoAvailable and imgPhoto unchanged.
                if (!String.IsNullOrWhiteSpace(CompaniesViewModel.userCompany.CompanyLogo))
                {
                    ReportViewModel.IsCompanyLogoAvailable = true;
                    // The logo is stored as base64; the decoded bytes are the stream source of the
                    // BitmapImage shown in imgPhoto.
                    byte[] bytes = System.Convert.FromBase64String(CompaniesViewModel.userCompany.CompanyLogo);
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new MemoryStream(bytes);
                    image.EndInit();
                    imgPhoto.Source = image;
                }
            }
            else
            {
                // Turning the logo off enables field 4 again but does not restore the selections
                // cleared earlier.
                ReportViewModel.IsField4Enabled = true;
            }
        }
    }
}
