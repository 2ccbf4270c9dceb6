/*
 * Builds the searchable door list for the flyout from the field being edited in VML.DoorViewModel.
 * AddValuesDoorFilterList reads the field path from GetCurrentDoorField, reads that property from
 * each Door by reflection, and turns it into text with GetSelectedFieldValue. It then wraps the
 * resulting DoorFilter list in a default CollectionView for binding. The properties only store
 * values and raise change notifications when the value changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using System.Windows;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class DoorSearchFlyoutViewModel : BaseViewModel
    {
        private string _searchString;
        private bool _hasTextEntered;
        private List<DoorFilter> _doorFilterList;
        private DoorFilter _selectedSearchableDoor;
        private CollectionView _searchableDoorCollectionView;

        public DoorSearchFlyoutViewModel() 
        {
            if (DoorFilterList == null)
                DoorFilterList = new List<DoorFilter>();
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                if (value != _searchString)
                {
                    _searchString = value;
                    OnPropertyChanged();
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
                    OnPropertyChanged();
                }
            }
        }

        public List<DoorFilter> DoorFilterList
        {
            get => _doorFilterList;
            set
            {
                if (value != _doorFilterList)
                {
                    _doorFilterList = value;
                    OnPropertyChanged();
                }
            }
        }

        public DoorFilter SelectedSearchabledDoor
        {
            get => _selectedSearchableDoor;
            set
            {
                if (value != _selectedSearchableDoor)
                {
                    _selectedSearchableDoor = value;
                    OnPropertyChanged();
                }
            }
        }

        public CollectionView SearchableDoorCollectionView
        {
            get => _searchableDoorCollectionView;
            set
            {
                if (_searchableDoorCollectionView != value)
                {
                    _searchableDoorCollectionView = value;
                    OnPropertyChanged();
                }

            }
        }

        /// <summary>
        /// Gets the current field selected on the comboboxlist fields
        /// </summary>
        /// <returns>The field name, followed by the sub field name when one is selected</returns>
        public string[] GetCurrentDoorField()
        {
            // EditingField holds a property name or "Property.SubField", so "Hardware.Surf" splits
            // into ["Hardware", "Surf"]; a null EditingField would throw here, which
            // AddValuesDoorFilterList guards against before calling.
            var selectedField = VML.DoorViewModel.EditingField;
            var fields = selectedField.Split('.');
            // SubField selected
            if (fields.Length == 2)
            {
                return fields;
            }
            // For any other length the first element is set to the whole text, so a plain name
            // such as "Status" comes back as ["Status"].
            fields[0] = selectedField;
            return fields;
        }

        public void AddValuesDoorFilterList(ItemCollection items)
        {
            // The list is replaced before any check, so an early return leaves an empty list while
            // SearchableDoorCollectionView keeps its previous view.
            VML.DoorSearchFlyoutViewModel.DoorFilterList = new List<DoorFilter>();
            if (VML.DoorViewModel.EditingField == null || items == null)
                return;

            string itemFieldValue = string.Empty;

            var selectedField = VML.DoorSearchFlyoutViewModel.GetCurrentDoorField();

            foreach (var i in items)
            {
                var door = i as Door;
                if (door != null)
                {

                    DoorFilter df = new DoorFilter
                    {
                        DoorNumber = door.DoorNo,
                        Id = door.Id,

                    };

                    // Reads the top-level property named by the first path element; a null value
                    // leaves the door out.
                    var itemFieldObject = door.GetType().GetProperty(selectedField[0]).GetValue(door);

                    if (itemFieldObject == null)
                        continue;

                    // Only a null result leaves the door out; a value of an unrecognised type
                    // yields an empty string and is still listed.
                    itemFieldValue = GetSelectedFieldValue(itemFieldObject, selectedField);
                    if (itemFieldValue != null)
                    {
                        df.SelectedField = itemFieldValue;
                        VML.DoorSearchFlyoutViewModel.DoorFilterList.Add(df);
                    }
                }
            }

            // A new list is built on every call, so each call produces a view over that new list.
            SearchableDoorCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.DoorSearchFlyoutViewModel.DoorFilterList);
        }

        /// <summary>
        /// Chooses the conversion by exact runtime type, so a subclass matches no branch and yields
        /// an empty string.
        /// </summary>
        public string GetSelectedFieldValue(Object t, string[] selectedFieldProperties)
        {
            var itemFieldValue = String.Empty;

            // A sub field exists only for two-part paths, such as "Surf" from "Hardware.Surf".
            var subFieldList = selectedFieldProperties.Length == 2 ? selectedFieldProperties[1] : String.Empty;
            var type = t.GetType();
            if (type.Equals(typeof(RoomType)))
            {
                itemFieldValue = (t as RoomType).Content;
            }
            else if (type.Equals(typeof(Hardware)))
            {
                var hw = t as Hardware;
                itemFieldValue = hw.Content;

                // Hardware shows Content unless the sub field is "Surf".
                if (subFieldList == "Surf")
                    itemFieldValue = hw.Surf;
            }
            else if (type.Equals(typeof(DoorField)))
            {
                var doorField = t as DoorField;
                itemFieldValue = doorField.Content;
            }
            else if (type.Equals(typeof(Revit)))
            {
                var revit = t as Revit;
                // The sub field is used as a property name on Revit; a null property value returns
                // null, which makes the caller skip the door.
                itemFieldValue = revit.GetType().GetProperty(subFieldList).GetValue(revit,null)?.ToString();
            }
            else if (type.Equals(typeof(String)))
            {
                itemFieldValue = t.ToString();
            }

            return itemFieldValue;

        }

    }
}
