/*
 * A modal dialog that asks for one line of text. The constructor stores the two headers, builds
 * the XAML and shows the window header in lblName. OK accepts only text that is not blank after
 * trimming.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.DialogForms
{
    /// <summary>
    /// Interaction logic for TextInputDialog.xaml
    /// </summary>
    public partial class TextInputDialog : MBWindow
    {
        public string WindowHeader
        {
            get;
            set;
        }

        public string FieldHeader
        {
            get;
            set;
        }

        /// <summary>
        /// Reads straight from the text box, so after OK it returns the trimmed text written back
        /// there.
        /// </summary>
        public string InputText
        {
            get
            {
                return InputTextBlock.Text;
            }
        }

        public TextInputDialog(string windowHeader, string fieldHeader)
        {
            WindowHeader = windowHeader;
            FieldHeader = fieldHeader;

            InitializeComponent();
            lblName.Content = windowHeader;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (InputText != null && !string.IsNullOrEmpty(InputText))
            {
                var trimmedText = InputText.Trim();
                // For example, "  abc " becomes "abc" and closes the dialog, while "   " trims to
                // empty and leaves it open with no message.
                if (trimmedText != null && !string.IsNullOrEmpty(trimmedText))
                {
                    InputTextBlock.Text = trimmedText;
                    DialogResult = true;
                    this.Close();
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, unlike Cancel.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
