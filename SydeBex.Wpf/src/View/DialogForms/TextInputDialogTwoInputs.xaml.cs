/*
 * A modal dialog with two text boxes; the constructor takes the headers and the first value and
 * stores them as properties before the XAML is built. InputText and InputTextValue read the first
 * and second boxes directly. OK accepts the dialog only when the first box holds non-whitespace
 * text, and otherwise shows RevisionValueError in RevisionError.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.DialogForms
{
    /// <summary>
    /// Interaction logic for TextInputDialogTwoInputs.xaml
    /// </summary>
    public partial class TextInputDialogTwoInputs : MBWindow
    {
        public string WindowHeader
        {
            get;
            set;
        }

        public string FieldHeaderOne
        {
            get;
            set;
        }

        public string FieldHeaderTwo
        {
            get;
            set;
        }
        public string FieldOneValue
        {
            get;
            set;
        }

        public string InputText
        {
            get
            {
                return InputTextBlock.Text;
            }
        }
        public string InputTextValue
        {
            get
            {
                return InputValueTextBlock.Text;
            }
        }

        public TextInputDialogTwoInputs(string windowHeader, string filedHeaderOne, string fieldHeaderTwo, string fieldOneValue)
        {
            WindowHeader = windowHeader;
            FieldHeaderOne = filedHeaderOne;
            FieldHeaderTwo = fieldHeaderTwo;
            FieldOneValue = fieldOneValue;

            InitializeComponent();
            // lblName is set after InitializeComponent because the named element exists only once
            // the XAML is loaded.
            lblName.Content = windowHeader;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The first input is invalid when it is empty or whitespace only.
            bool inputInvalid = string.IsNullOrEmpty(InputTextBlock.Text) || string.IsNullOrWhiteSpace(InputTextBlock.Text);

            if (inputInvalid)
            {
                // Only the first box is validated; the second box's text, even empty or
                // whitespace, passes through untrimmed.
                RevisionError.Content = Properties.AppStrings.RevisionValueError;
            }
            else
            {
                // Clearing here removes an error left from an earlier failed OK.
                RevisionError.Content = string.Empty;
            }

            if (!inputInvalid)
            {
                DialogResult = true;
                this.Close();
            }                
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
