/*
 * Lists the users a template is shared with, taking rows from the sharing helper's DataSource and
 * searching over that same collection. The grid's selection is copied into
 * UserViewModel.SelectedUsers on every change, and the remove button hands the removal to the
 * helper. The selected template is also read through the helper.
 */
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.View.Templates.TemplateSharing;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using SydeBex.Wpf.Models.Templates;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for TemplateSharedUserFlyout.xaml
    /// </summary>
    public partial class TemplateSharedUserFlyout : UserControl
    {
        private ITemplateSharingHelper _userSharing;

        // prevent intellisense referecne
        private TemplateSharedUserFlyout()
        {
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new UsersSearchable();
            UsersDataGrid.SelectedItem = UserViewModel.CurrentUser;
        }

        public TemplateSharedUserFlyout(ITemplateSharingHelper userSharing): this()
        {
            _userSharing = userSharing;
            // Clears any filter left on the helper's data source so the grid and search start from
            // the full collection.
            _userSharing.DataSource.Filter = null;
            UsersDataGrid.ItemsSource = _userSharing.DataSource;
            MBSearchTextBox.SearchableCollection = _userSharing.DataSource;
        }

        public Template SelectedTemplate
        {
            get { return _userSharing.GetSelectedTemplate(); }
        }

        private async void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            await _userSharing.RemoveUserFromTemplateAsync();
        }

        private void UserDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new collection is built on each change; Cast fails if a selected row is not a
            // User.
            UserViewModel.SelectedUsers = new System.Collections.ObjectModel.ObservableCollection<Models.User>(
                UsersDataGrid.SelectedItems.Cast<Models.User>());
        }
    }
}
