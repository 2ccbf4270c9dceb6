namespace SydeBex.Wpf.View.Flyouts
{
    using System.Linq;
    using Models;
    using Models.ResultObjects;
    using Models.Searchables;
    using System.Windows.Controls;
    using static ViewModel.VML;
    using Utils;

    /// <summary>
    /// Interaction logic for RevisionSearchFlyout.xaml
    /// </summary>
    public partial class RevisionSearchFlyout
    {
        public RevisionSearchFlyout()
        {
            InitializeComponent();
            // The view sits on a static view model shared across flyouts, so its filter is set
            // again on every construction.
            RevisionSearchFlyoutViewModel.SearchableRevisionCollectionView.Filter = CollectionUtils.ResetFilter;
            InitializeVariables();
            MBSearchTextBox.SearchableHelper = new RevisionSearchable();
        }

        /// <summary>
        /// This method initializes variables.
        /// </summary>
        private void InitializeVariables()
        {
            // The search list is filled from the rows the revisions grid holds when the flyout
            // opens, not from later changes.
            ItemCollection RevisionCollection = RevisionPage.RevisionGrid.Items;
            RevisionSearchFlyoutViewModel.AddValuesRevisionFilterList(RevisionCollection);
        }

        /// <summary>
        /// This method occurs when another Revision is selected from the list.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event information to send to registered event handlers.</param>
        private void RevisionSearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RevisionFilter filteredRevision = RevisionSearchFlyoutViewModel.SelectedRevision;
            if (filteredRevision != null)
            {
                // The selected item is a RevisionFilter, so the real Revision is found by Id. If
                // no revision matches, CurrentRevision becomes null.
                Revision revision = RevisionViewModel.RevisionCollection.Where(x => x.Id.Equals(filteredRevision.Id)).FirstOrDefault();
                RevisionViewModel.CurrentRevision = revision;
                // Scrolls to the chosen revision in the main grid and focuses it so the jump is
                // visible.
                if (revision != null)
                {
                    RevisionPage.RevisionGrid.ScrollIntoView(revision);
                }
                RevisionPage.RevisionGrid.Focus();
            }
        }
    }
}
