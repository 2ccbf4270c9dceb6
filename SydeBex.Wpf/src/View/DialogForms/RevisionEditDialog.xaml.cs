/*
 * Asks for a revision value and reports the outcome through DialogResult: OK sets it to true only
 * when the input is not blank, otherwise it shows an error label, and Cancel sets it to false.
 * Construction clears the snapshot view model's save flag before loading the XAML and then asks it
 * to check the snapshot count. Callers read InputText and InputTextValue after the dialog closes.
 */
using log4net;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.ChildWindows;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.DialogForms
{
    /// <summary>
    /// Interaction logic for RevisionEditDialog.xaml
    /// </summary>
    public partial class RevisionEditDialog : MBWindow
    {
        public string FieldOneValue { get; set; }

        public string InputText
        {
            get { return InputTextBlock.Text; }
        }

        public string InputTextValue
        {
            get { return InputValueTextBlock.Text; }
        }

        public RevisionEditDialog(string fieldOneValue)
        {
            FieldOneValue = fieldOneValue;
            // The flag is reset before InitializeComponent, so bindings created while loading the
            // XAML already see false.
            SnapshotViewModel.IsToSaveSnapshotInRevisionEditDialog = false;
            InitializeComponent();
            SnapshotViewModel.CheckSnapshotCount();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            bool hasError = false;

            // Rejects null, "" and whitespace such as "   "; IsNullOrWhiteSpace alone already
            // covers all three.
            if (string.IsNullOrEmpty(InputTextBlock.Text) || string.IsNullOrWhiteSpace(InputTextBlock.Text))
            {
                RevisionError.Content = AppStrings.RevisionValueError;
                hasError = true;
            }
            else
            {
                // Clears an error left from an earlier blank attempt.
                RevisionError.Content = string.Empty;
            }

            if (!hasError)
            {
                DialogResult = true;
                Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Closes without setting DialogResult itself.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();;
        }
    }
}
