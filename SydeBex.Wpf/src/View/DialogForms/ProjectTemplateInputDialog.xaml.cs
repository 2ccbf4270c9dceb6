/*
 * A dialog that collects a template field name, a quantity and a surface header. Each is required
 * only when DoorTemplateFlyoutViewModel reports that the template has that part. The constructor
 * builds the XAML, then has the view model call SetOriginalFieldHeader. Each input's TextChanged
 * handler shows a localised error and enables and focuses the box when the text becomes empty, and
 * clears the error otherwise. The OK handler checks the three inputs against the view model flags
 * and closes with DialogResult true only when every required one holds text; Cancel closes with
 * false.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ScreensEditor;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.DialogForms
{
    /// <summary>
    /// Interaction logic for ProjectTemplateInputDialog.xaml
    /// </summary>
    public partial class ProjectTemplateInputDialog : MBWindow
    {

        public ProjectTemplateInputDialog()
        {
            this.InitializeComponent();
            DoorTemplateFlyoutViewModel.SetOriginalFieldHeader();
        }

        /// <summary>
        /// Enabling comes before Focus because a disabled TextBox cannot take keyboard focus.
        /// </summary>
        private void EnableAndFocusText(TextBox textBox)
        {
            textBox.IsEnabled = true;
            textBox.Focus();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {


            // Every flag starts true, so a part the template lacks can never block OK.
            bool templateContentValidated = true, templateQuantityValidated = true, templateSurfaceValidated = true;

            if (DoorTemplateFlyoutViewModel.HasTemplateContent)
            {
                // An empty required box only clears its flag here; the error text itself is set by
                // that box's TextChanged handler.
                if (string.IsNullOrEmpty(TemplateFieldNameInput.Text))
                {
                    templateContentValidated = false;
                }
            }
            else
            {
                templateContentValidated = true;
                // When the template has no content part, any error shown earlier for it is cleared
                // so it does not linger.
                ProjectTemplateContentError.Content = string.Empty;
            }


            if (DoorTemplateFlyoutViewModel.HasTemplateQuantity)
            {
                if (string.IsNullOrEmpty(TemplateQuantityInput.Text))
                {
                    templateQuantityValidated = false;
                }
            }
            else
            {
                templateQuantityValidated = true;
                TemplateQuantityError.Content = string.Empty;
            }

            if (DoorTemplateFlyoutViewModel.HasTemplateSurface)
            {
                if (string.IsNullOrEmpty(TemplatSurfaceInput.Text))
                {
                    templateSurfaceValidated = false;
                }
            }
            else
            {
                templateSurfaceValidated = true;
                TemplateSurfaceError.Content = string.Empty;
            }


            // For example, if content and surface are required and the surface box is empty,
            // templateSurfaceValidated is false and the dialog stays open.
            if (templateContentValidated && templateQuantityValidated && templateSurfaceValidated)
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

        private void TemplateFieldNameInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Deleting all the text shows the error at once and refocuses the box, keeping the
            // user on the empty field.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                ProjectTemplateContentError.Content = Properties.AppStrings.TemplateHeaderContentError;
                EnableAndFocusText(TemplateFieldNameInput);
                return;
            }
            if (ProjectTemplateContentError != null)
            {
                ProjectTemplateContentError.Content = string.Empty;
            }
        }

        private void TemplateQuantityInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                TemplateQuantityError.Content = Properties.AppStrings.TemplateHeaderQuantityError;
                EnableAndFocusText(TemplateQuantityInput);
                return;
            }
            if (TemplateQuantityError != null)
            {
                TemplateQuantityError.Content = string.Empty;
            }
        }

        private void TemplatSurfaceInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                TemplateSurfaceError.Content = Properties.AppStrings.TemplateHeaderSurfaceError;
                EnableAndFocusText(TemplatSurfaceInput);
                return;
            }
            if (TemplateSurfaceError != null)
            {
                TemplateSurfaceError.Content = string.Empty;
            }
        }
    }
}
