/*
 * Holds the search state for the revision search flyout and builds its list of filter entries.
 * AddValuesRevisionFilterList reads, by reflection, the property named by
 * VML.RevisionViewModel.SelectedField from each revision in the given items. It records each
 * revision's Id with that value's text, then wraps the list in a collection view. Every property
 * setter raises a change notice only when the new value differs from the stored one.
 */
using SydeBex.Wpf.Models.ResultObjects;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    /// <summary>
    ///     <see cref="RevisionSearchFlyoutViewModel" />
    /// </summary>
    public class RevisionSearchFlyoutViewModel : BaseViewModel
    {
        #region PUBLIC
        /// <summary>
        /// The backing field has no initializer, so each new instance starts with an empty list and
        /// bindings never see null.
        /// </summary>
        public RevisionSearchFlyoutViewModel()
        {
            if (RevisionFilterList is null)
            {
                RevisionFilterList = new List<RevisionFilter>();
            }
        }
        /// <summary>
        ///     SearchString
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                if (value != _searchString)
                {
                    _searchString = value;
                    OnPropertyChanged("SearchString");
                }
            }
        }

        public bool HasTextEntered
        {
            get
            {
                return _hasTextEntered;
            }
            set
            {
                if (value != _hasTextEntered)
                {
                    _hasTextEntered = value;
                    OnPropertyChanged("HasTextEntered");
                }
            }
        }

        public List<RevisionFilter> RevisionFilterList
        {
            get
            {
                return _revisionFilterList;
            }
            set
            {
                if (value != _revisionFilterList)
                {
                    _revisionFilterList = value;
                    OnPropertyChanged("RevisionFilterList");
                }
            }
        }

        public RevisionFilter SelectedRevision
        {
            get
            {
                return _selectedRevision;
            }
            set
            {
                if (value != _selectedRevision)
                {
                    _selectedRevision = value;
                    OnPropertyChanged("SelectedRevision");
                }
            }
        }

        /// <summary>
        /// The comparison is by reference, so assigning the same view again raises no notice.
        /// </summary>
        public CollectionView SearchableRevisionCollectionView
        {
            get
            {
                return _searchableRevisionCollectionView;
            }
            set
            {
                if (_searchableRevisionCollectionView != value)
                {
                    _searchableRevisionCollectionView = value;
                    OnPropertyChanged("SearchableRevisionCollectionView");
                }
            }
        }

        /// <summary>
        ///     GetRevisionField
        /// </summary>
        public string GetRevisionField()
        {
            // Returns the property name that AddValuesRevisionFilterList reads from each revision.
            return VML.RevisionViewModel.SelectedField;
        }

        public void AddValuesRevisionFilterList(ItemCollection items)
        {
            // The list is reset before the checks below, so with a null field or null items the
            // list ends up empty while the collection view keeps its previous value.
            VML.RevisionSearchFlyoutViewModel.RevisionFilterList = new List<RevisionFilter>();

            if (VML.RevisionViewModel.SelectedField is not null && items is not null)
            {
                string selectedField = VML.RevisionViewModel.SelectedField;

                foreach (var item in items)
                {
                    // Each entry is treated as a Models.Revision.
                    var castedItem = item as Models.Revision;

                    RevisionFilter rFilter = new()
                    {
                        Id = castedItem.Id
                    };
                    
                    // Reflection looks up the public property whose name equals SelectedField and
                    // reads its value from this revision.
                    object value = castedItem.GetType().GetProperty(selectedField).GetValue(castedItem);

                    // Revisions whose value is null are skipped, so 5 items with 2 null values
                    // give 3 filter entries.
                    if (value is not null)
                    {
                        rFilter.SelectedField = value.ToString();
                        VML.RevisionSearchFlyoutViewModel.RevisionFilterList.Add(rFilter);
                    }
                }

                // The view is built over the list held on VML.RevisionSearchFlyoutViewModel, which
                // the loop above filled.
                SearchableRevisionCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.RevisionSearchFlyoutViewModel.RevisionFilterList);
            }
        }

        #endregion

        #region PRIVATE
        private string _searchString;
        private bool _hasTextEntered;
        private List<RevisionFilter> _revisionFilterList;
        private RevisionFilter _selectedRevision;
        private CollectionView _searchableRevisionCollectionView;
        #endregion
    }
}
