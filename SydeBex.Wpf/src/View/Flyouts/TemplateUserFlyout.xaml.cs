/*
 * Lets the user pick users from the view model's shared user collection view, with a search box
 * and an optional extra filter, and then share templates with them. The constructor resets the
 * view's filter, and the Filter property applies one predicate to both the view and the search
 * box. Grid selection is copied into UserViewModel.SelectedUsers, and the share button calls the
 * helper's ShareTemplates, joining any returned error messages into one message box.
 */
using log4net;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Searchables;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.Templates.TemplateSharing;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for TemplateUserFlyout.xaml
    /// </summary>
    public partial class TemplateUserFlyout : UserControl
    {
        private ITemplateSharingHelper _userSharing;
        private Predicate<object> _filter;

        public TemplateUserFlyout(ITemplateSharingHelper userSharing)
        {
            _userSharing = userSharing;
            InitializeComponent();
            MBSearchTextBox.SearchableHelper = new UsersSearchable();
            // The view lives on UserViewModel, so a filter set elsewhere would otherwise still
            // hide users here.
            UserViewModel.UserCollectionView.Filter = CollectionUtils.ResetFilter;
        }

        public Predicate<object> Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                // The same predicate goes to the view and to the search box, so both are updated
                // together whenever Filter is set.
                UserViewModel.UserCollectionView.Filter = _filter;
                MBSearchTextBox.AdditionalFilter = _filter;
            }
        }

        private void UserDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserViewModel.SelectedUsers = new ObservableCollection<Models.User>(
                UserDataGrid.SelectedItems.Cast<Models.User>());
        }

        private async void ShareScreen_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName();
            LoaderViewModel.Add(loaderKey, ActivityType.Loading);

            // The header comes first and each message is then added on its own line; for messages
            // "A" and "B" the text becomes header, "A", "B", each followed by \r\n.
            string errorMessages = AppStrings.TemplateSharingErrorMessage + "\r\n";
            List<string> result = await _userSharing.ShareTemplates();
            // An empty list means no errors, so no message box is shown.
            if (result.Count > 0)
            {
                foreach (var message in result)
                {
                    errorMessages += message + "\r\n";
                }
                MessageBox.Show(errorMessages, AppStrings.TemplateSharingErrorHeader);
            }
            // MessageBox.Show blocks, so the loader stays until the error box is dismissed.
            LoaderViewModel.Remove(loaderKey);


        }
    }
}
