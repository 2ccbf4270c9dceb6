/*
 * Builds the searchable value list for one column of the hardware collections grid.
 * AddValuesHardwareCollectionFilterList reads the column named by
 * VML.HardwareCollectionsViewModel.SelectedColumnHeader from each grid item by reflection. It
 * stores each value as text in a HardwareCollectionFilter, together with the item's Content and
 * Id, and wraps the list in a CollectionView for the flyout. SearchString, HasTextEntered and
 * SelectedHardwareCollection are bindable state. Their setters, like the others here, raise
 * PropertyChanged only when the value actually changes.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class HardwareCollectionSearchFlyoutViewModel : BaseViewModel
    {
        private string _searchString;
        private bool _hasTextEntered;
        private List<HardwareCollectionFilter> _hardwareCollectionFilterList;
        private HardwareCollectionFilter _selectedHardwareCollection;
        private CollectionView _searchableHardwareCollectionView;

        /// <summary>
        /// The backing field is still null at construction, so this always installs an empty list,
        /// and bindings never see a null list.
        /// </summary>
        public HardwareCollectionSearchFlyoutViewModel()
        {
            if (HardwareCollectionFilterList == null)
                HardwareCollectionFilterList = new List<HardwareCollectionFilter>();
        }

        public string SearchString
        {
            get => _searchString;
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
            get => _hasTextEntered;
            set
            {
                if (value != _hasTextEntered)
                {
                    _hasTextEntered = value;
                    OnPropertyChanged("HasTextEntered");
                }
            }
        }

        public List<HardwareCollectionFilter> HardwareCollectionFilterList
        {
            get => _hardwareCollectionFilterList;
            set
            {
                if (value != _hardwareCollectionFilterList)
                {
                    _hardwareCollectionFilterList = value;
                    OnPropertyChanged("HardwareCollectionFilterList");
                }
            }
        }

        public HardwareCollectionFilter SelectedHardwareCollection
        {
            get => _selectedHardwareCollection;
            set
            {
                if (value != _selectedHardwareCollection)
                {
                    _selectedHardwareCollection = value;
                    OnPropertyChanged("SelectedHardwareCollection");
                }
            }
        }

        /// <summary>
        /// Rebuilt by each call to AddValuesHardwareCollectionFilterList that has a selected column
        /// and items; otherwise it keeps its previous view.
        /// </summary>
        public CollectionView SearchableHardwareCollectionView
        {
            get => this._searchableHardwareCollectionView;
            set
            {
                if (_searchableHardwareCollectionView != value)
                {
                    this._searchableHardwareCollectionView = value;
                    OnPropertyChanged("SearchableHardwareCollectionView");
                }
            }
        }

        public string GetHardwareCollectionField()
        {
            return VML.HardwareCollectionsViewModel.SelectedColumnHeader;
        }
        public void AddValuesHardwareCollectionFilterList(ItemCollection items)
        {
            // The list is replaced through the VML instance before any check, so when no column is
            // selected or items is null the list ends up empty while the view is left unchanged.
            VML.HardwareCollectionSearchFlyoutViewModel.HardwareCollectionFilterList = new List<HardwareCollectionFilter>();
            if (VML.HardwareCollectionsViewModel.SelectedColumnHeader != null && items != null)
            {
                string fieldName = VML.HardwareCollectionsViewModel.SelectedColumnHeader;
                foreach (var item in items)
                {
                    HardwareCollection hardwareCollection = item as HardwareCollection;
                    HardwareCollectionFilter hardwareCollectionFilter = new HardwareCollectionFilter
                    {
                        Value = hardwareCollection.Content,
                        Id = hardwareCollection.Id
                    };
                    // The selected column header is used directly as a property name on
                    // HardwareCollection. For example, a header "Content" reads
                    // hardwareCollection.Content.
                    var hardwareCollectionProperty = hardwareCollection.GetType().GetProperty(fieldName).GetValue(hardwareCollection);
                    // Items whose column value is null are left out, so the list can be shorter
                    // than the grid.
                    if(hardwareCollectionProperty != null)
                    {
                        hardwareCollectionFilter.SelectedField = hardwareCollectionProperty.ToString();
                        VML.HardwareCollectionSearchFlyoutViewModel.HardwareCollectionFilterList.Add(hardwareCollectionFilter);
                    }
                }
                // Each call creates a new list, so GetDefaultView returns a fresh view instead of
                // the one bound to the previous list.
                SearchableHardwareCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.HardwareCollectionSearchFlyoutViewModel.HardwareCollectionFilterList);
            }

        }
    }
}
