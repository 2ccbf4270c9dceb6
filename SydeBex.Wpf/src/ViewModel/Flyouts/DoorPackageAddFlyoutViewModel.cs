/*
 * Sets up the form for adding a door package. ResetData starts a fresh package tied to the current
 * project and rebuilds its detail rows from the project's door package fields.
 * IsSelectedFieldHasCode and SetCurrentHeader record which field is being edited and pass it to
 * the project code view. IsSelectedFieldHasCode has to run first, because SetCurrentHeader copies
 * EditingField as it then stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class DoorPackageAddFlyoutViewModel : BaseViewModel
    {
        private bool _fromDoorPackageAdd;
        public bool FromDoorPackageAdd
        {
            get => _fromDoorPackageAdd;
            set
            {
                if (_fromDoorPackageAdd != value)
                {
                    _fromDoorPackageAdd = value;
                    OnPropertyChanged("FromDoorPackageAdd");
                }
            }
        }

        private string _editingField;
        public string EditingField

        {

            get => _editingField;

            set
            {

                if (_editingField != value)
                {
                    _editingField = value;
                    OnPropertyChanged("EditingField");

                }
            }
        }
        public void ResetData()
        {
            VML.DoorPackageViewModel.ErrorText = string.Empty;
            // The new package carries only the current project's id, so the rows RefreshFields
            // builds next start from an otherwise empty package; the detail-update handler is
            // detached only after the rows exist.
            VML.DoorPackageViewModel.CurrentDoorPackage = new DoorPackage()
            {
                ProjectID = VML.ProjectViewModel.CurrentProject.Id
            };
            RefreshFields();
            VML.DoorPackageViewModel.DoorPackageDetails.PropertyUpdateHandler -= VML.DoorPackageViewModel.DoorPackageDetailUpdate;

        }
        public void RefreshFields()
        {
            List<DoorTemplateStructure> tempList = VML.ProjectViewModel.GetDoorPackageFields();
            // Existing rows are cleared first, so repeated calls still leave one row per field, in
            // the order GetDoorPackageFields returns them.
            VML.DoorPackageViewModel.DoorPackageDetails.Clear();
            tempList.ForEach(AddToList);
        }

        private void AddToList(DoorTemplateStructure structure)
        {
            DoorPackageDetail detail = VML.DoorPackageViewModel.GetPackageDetail(structure);
            VML.DoorPackageViewModel.DoorPackageDetails.Add(detail);
        }
        public bool IsSelectedFieldHasCode(string field)
        {
            string selectedField = field;
            // The field becomes EditingField even when the result is false, and SetCurrentHeader
            // later relies on that.
            EditingField = field;
            // True only if some door structure entry has exactly this name, compared
            // case-sensitively, with HasCode set; an empty structure gives false.
            return VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Any(t => t.FieldName.Equals(selectedField) && t.HasCode);
        }
        public void SetCurrentHeader()
        {
            // Marks this flyout as the origin and clears the origin flags of the other views, so
            // only this one reads true.
            FromDoorPackageAdd = true;
            VML.DoorViewModel.FromDoor = false;
            VML.HardwareBundleViewModel.FromHardwarePackage = false;
            VML.HardwareBundleViewModel.FromHardwarePackageAdd = false;
            VML.DoorPackageViewModel.FromDoorPackage = false;
            VML.DoorPivotFlyoutViewModel.FromDoorPivotView = false;
            VML.ProjectCodeViewModel.SelectedField = EditingField;
        }

    }
}
