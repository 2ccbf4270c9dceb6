/*
 * Loads new fields into the template field selection view model when the flyout is built. The Add
 * button commits the selected fields, then returns to the previous flyout page.
 */
namespace SydeBex.Wpf.View.Flyouts
{
    using System.Windows;
    using System.Windows.Controls;
    using static ViewModel.VML;

    /// <summary>
    /// Interaction logic for TemplateFieldSelectionFlyout.xaml
    /// </summary>
    public partial class TemplateFieldSelectionFlyout
    {
        public TemplateFieldSelectionFlyout()
        {
            InitializeComponent();
            TemplateFieldSelectionViewModel.LoadNewFields();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            TemplateFieldSelectionViewModel.AddSelectedFields();
            FlyoutsViewModel.ShowPreviousPage();
        }
    }
}
