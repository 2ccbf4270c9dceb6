/*
 * Shows the system users grid and connects it to a search box. Setting Filter applies the same
 * predicate to both the users collection view and the search box's extra filter, so the two always
 * filter alike. Selection changes copy the selected rows into the view model's SelectedUsers.
 */
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Interaction logic for SystemUsersControl.xaml
    /// </summary>
    public partial class SystemUsersControl : UserControl
    {
        private Predicate<object> _filter;

        /// <summary>
        /// One setter updates both targets, which keeps them from going out of sync.
        /// </summary>
        public Predicate<object> Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                VML.UserViewModel.UserCollectionView.Filter = _filter;
                MBSearchTextBox.AdditionalFilter = _filter;
            }
        }

        public SystemUsersControl()
        {
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new UsersSearchable();
            // Starts from the reset filter so that a filter left over from an earlier use of the
            // shared collection view does not carry over.
            VML.UserViewModel.UserCollectionView.Filter = Utils.CollectionUtils.ResetFilter;
        }

        private void UserDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Builds a new collection on every change instead of editing the old one, so
            // SelectedUsers is a snapshot of the current selection.
            VML.UserViewModel.SelectedUsers = new ObservableCollection<Models.User>(UserDataGrid.SelectedItems.Cast<Models.User>().ToList());
        }
    }
}
