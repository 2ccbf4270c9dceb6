/*
 * Builds the list of doors whose door number is shared with at least one other door. It reads the
 * doors from the door view model and writes the result into the duplicate-door flyout instance
 * reached through VML. Each such door becomes a DoorDuplicateFilter carrying its number, id and
 * room type text. A default collection view over that list is then stored so the flyout can bind
 * to it. A helper turns a selected field object into display text, and every property raises a
 * change notification only when the new value differs from the stored one.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class DuplicateDoorNumberFlyoutViewModel : BaseViewModel
    {
        #region Private Fields
        private bool _hasOpenedDoorNoDuplicateFlyout = false;
        private ObservableCollection<DoorDuplicateFilter> _doorDuplicateFilterList;
        private DoorDuplicateFilter _selectedDuolicateSearchableDoor;
        private CollectionView _searchableDoorDuplicateCollectionView;
        #endregion

        #region Public Properties

        public bool HasOpenedDoorNoDuplicateFlyout
        {
            get
            {
                return _hasOpenedDoorNoDuplicateFlyout;
            }
            set
            {
                if (value != _hasOpenedDoorNoDuplicateFlyout)
                {
                    _hasOpenedDoorNoDuplicateFlyout = value;
                    OnPropertyChanged("HasOpenedDoorNoDuplicateFlyout");
                }
            }
        }
        public ObservableCollection<DoorDuplicateFilter> DoorDuplicateFilterList
        {
            get
            {
                return _doorDuplicateFilterList;
            }
            set
            {
                if (value != _doorDuplicateFilterList)
                {
                    _doorDuplicateFilterList = value;
                    OnPropertyChanged("DoorDuplicateFilterList");
                }
            }
        }

        public DoorDuplicateFilter SelectedSearchabledDoor
        {
            get
            {
                return _selectedDuolicateSearchableDoor;
            }
            set
            {
                if (value != _selectedDuolicateSearchableDoor)
                {
                    _selectedDuolicateSearchableDoor = value;
                    OnPropertyChanged("SelectedSearchabledDoor");
                }
            }
        }

        public CollectionView SearchableDoorDuplicateCollectionView
        {
            get
            {
                return _searchableDoorDuplicateCollectionView;
            }
            set
            {
                if (_searchableDoorDuplicateCollectionView != value)
                {
                    _searchableDoorDuplicateCollectionView = value;
                    OnPropertyChanged("SearchableDoorDuplicateCollectionView");
                }
            }
        }

        #endregion

        #region Methods
        public void AddValuesToDuplicateDoorFilterList()
        {
            // The list is replaced before the null check, so when there are no doors the flyout
            // still gets a fresh empty list and a view over it.
            VML.DuplicateDoorNumberFlyoutViewModel.DoorDuplicateFilterList = new ObservableCollection<DoorDuplicateFilter>();

            ObservableDoorCollection allDoors = VML.DoorViewModel.Doors;

            if (allDoors !=null)
            {
                // Groups the doors by DoorNo and keeps only the numbers that occur exactly once.
                // For doors A and B numbered 101 and door C numbered 102, this yields {102}.
                var uniqueDoorNumbers = from doorNo in from x in allDoors
                                                group x by x.DoorNo
                                                into p
                                                where p.Count() == 1
                                                select p.Key
                                 select doorNo;

                // Doors whose number is in that set are the non-duplicates, which in the example
                // is only C.
                var uniqueDoors = (from i in allDoors
                                   where uniqueDoorNumbers.Contains(i.DoorNo)
                                   select i);

                // Removing the unique doors leaves every door whose number repeats, A and B in the
                // example; Except also yields each door only once, by default equality.
                var duplicateDoors = allDoors.Except(uniqueDoors);

                foreach (var item in duplicateDoors)
                {
                    DoorDuplicateFilter newDuplicateDoor = new DoorDuplicateFilter();
                    newDuplicateDoor.DoorNumber = item.DoorNo;
                    newDuplicateDoor.Id = item.Id;
                    // A door without a room type gets an empty string rather than null, so the
                    // filter text is never null from this source.
                    newDuplicateDoor.RoomType = item.RoomType != null ? item.RoomType.Content : string.Empty;
                    VML.DuplicateDoorNumberFlyoutViewModel.DoorDuplicateFilterList.Add(newDuplicateDoor);
                }
            }
            // The default view is taken from the list just assigned, so a later call builds a new
            // list and therefore gets a new view over it.
            SearchableDoorDuplicateCollectionView = (System.Windows.Data.CollectionView)CollectionViewSource.GetDefaultView(VML.DuplicateDoorNumberFlyoutViewModel.DoorDuplicateFilterList);
        }

        /// <summary>
        /// Returns Content when the runtime type is exactly RoomType, Hardware or DoorField, the
        /// text itself for a string, and an empty string for anything else. Subclasses do not
        /// match, and t must not be null because GetType is called on it.
        /// </summary>
        public string GetSelectedFieldValue(object t)
        {
            string result = string.Empty;
            Type fieldType = t.GetType();

            if (fieldType.Equals(typeof(RoomType)))
            {
                result = (t as RoomType).Content;
            }
            else if (fieldType.Equals(typeof(Hardware)))
            {
                result = (t as Hardware).Content;
            }
            else if (fieldType.Equals(typeof(DoorField)))
            {
                result = (t as DoorField).Content;
            }
            if (fieldType.Equals(typeof(string)))
            {
                result = t.ToString();
            }
            return result;
        }
        #endregion
    }
}
