/*
 * Backs the project-codes flyout, where a code chosen from a sorted, filtered list is written into
 * whichever record is being edited. SetupCodeFieldHeaders lists the door-structure fields that
 * have codes. PrepareCodesList builds a view over VML.ProjectCodeViewModel.CodeDetails. The
 * AddCodeDetailTo methods each copy the name of VML.ProjectCodeViewModel.CurrentCodeDetail into
 * the target they name: a hardware property, a door package detail or a door pivot field. Each
 * returns false when that target has no current record.
 */
using SydeBex.Wpf.Models;
using SydeBex.WpfControls.MBSeachTextBox;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class ProjectCodesFlyoutViewModel : BaseViewModel
    {
        public ISearchable SearchableHelper { get; set; }
        private ObservableCollection<DoorHeaderField> _fieldsWithCodes;
        private bool _selectableFields;
        private CollectionView _codeDetailsCollectionView;
        private CollectionView _currentDetails;
        private bool _isCreate;

        /// <summary>
        /// The constructor creates this collection once; later loads and CleanData only clear and
        /// refill it, so bindings keep the same instance.
        /// </summary>
        public ObservableCollection<DoorHeaderField> FieldsWithCodes
        {
            get => _fieldsWithCodes;
            set
            {
                if (value != _fieldsWithCodes)
                {
                    _fieldsWithCodes = value;
                    OnPropertyChanged("FieldsWithCodes");
                }
            }
        }

        public bool SelectableFields
        {
            get => _selectableFields;
            set
            {
                _selectableFields = value;
                OnPropertyChanged("SelectableFields");
            }
        }

        public CollectionView CodeDetailsCollectionView
        {
            get => _codeDetailsCollectionView;
            set
            {
                _codeDetailsCollectionView = value;
                OnPropertyChanged("CodeDetailsCollectionView");
            }
        }

        public CollectionView CurrentDetails
        {
            get => _currentDetails;
            set
            {
                _currentDetails = value;
                OnPropertyChanged("CurrentDetails");
            }
        }
        public bool IsCreate
        {
            get => _isCreate;
            set
            {
                _isCreate = value;
                OnPropertyChanged("IsCreate");
            }
        }
        public void SetupCodeFieldHeaders()
        {
            // Only structure fields with HasCode set are listed, in door-structure order, copied
            // as new DoorHeaderField objects.
            var fieldsWithCodes = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.Where(d => d.HasCode).ToList();
            FieldsWithCodes.Clear();
            foreach (DoorTemplateStructure field in fieldsWithCodes)
            {
                FieldsWithCodes.Add(new DoorHeaderField
                {
                    FieldName = field.FieldName,
                    Header = field.Header
                });
            }
        }

        public ProjectCodesFlyoutViewModel()
        {
            FieldsWithCodes = new ObservableCollection<DoorHeaderField>();
        }

        public void PrepareCodesList()
        {
            ObservableCollection<CodeDetail> codeDetails = VML.ProjectCodeViewModel.CodeDetails;
            // Setting null first makes bindings notice a change, since GetDefaultView returns the
            // same view instance for the same CodeDetails collection.
            VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView = null;
            VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(codeDetails);

            // Project codes come first (true sorts before false in descending order), then each
            // group is ordered by Name.
            VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView.SortDescriptions.Add(new SortDescription("IsProjectCode", ListSortDirection.Descending));
            VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            // The selected field is set before the filter is attached and the view refreshed
            // below.
            VML.ProjectCodeViewModel.SetSelectedFiled();

            VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView.Filter = VML.ProjectCodeViewModel.AcceptableInTheList;
            // CurrentDetails points to the same view object, so both properties show the same
            // filtered and sorted items.
            this.CurrentDetails = VML.ProjectCodesFlyoutViewModel.CodeDetailsCollectionView;
            CodeDetailsCollectionView.Refresh();
        }

        public async Task LoadData()
        {

        }

        public bool AddCodeDetailToHardwarePackage()
        {
            string value = VML.ProjectCodeViewModel.CurrentCodeDetail.Name;
            if(VML.HardwareBundleViewModel.CurrentHardwarePackageDetails != null)
            {
                // SelectedField is split on '.' and its second segment is the Hardware property
                // name, so "Hardware.Finish" writes to the Finish property.
                string header = VML.ProjectCodeViewModel.SelectedField.Split('.')[1];
                if (!string.IsNullOrEmpty(header))
                {
                    VML.HardwareBundleViewModel.CurrentHardwarePackageDetails.Hardware.GetType().GetProperty(header).SetValue(VML.HardwareBundleViewModel.CurrentHardwarePackageDetails.Hardware, value);
                    VML.ProjectCodeViewModel.CreateProjectCodeDetail();
                }
                // True is returned whenever a package is current, even if the header is empty and
                // nothing was written.
                return true;
            }
            return false;
        }

        public bool AddCodeDetailToHardwarePackageDetailFields()
        {
            string value = VML.ProjectCodeViewModel.CurrentCodeDetail.Name;
            if (VML.HardwareBundleViewModel.CurrentHardwarePackageDetails != null)
            {
                // Unlike the method above, the property name comes from the hardware text field
                // being edited instead of the selected code field.
                string header = VML.HardwareBundleViewModel.CurrentHardwareTextField;
                if (!string.IsNullOrEmpty(header))
                {
                    VML.HardwareBundleViewModel.CurrentHardwarePackageDetails.Hardware.GetType().GetProperty(header).SetValue(VML.HardwareBundleViewModel.CurrentHardwarePackageDetails.Hardware, value);
                    VML.ProjectCodeViewModel.CreateProjectCodeDetail();
                }
                return true;
            }
            return false;
        }

        public bool AddCodeDetailToDoorPackage(bool fromDoorPackage = true)
        {
            string value = VML.ProjectCodeViewModel.CurrentCodeDetail.Name;
            if (VML.DoorPackageViewModel.CurrentDoorPackageDetail != null)
            {
                VML.DoorPackageViewModel.CurrentDoorPackageDetail.Content = value;
                VML.ProjectCodeViewModel.CreateProjectCodeDetail();
                return true;
            }
            return false;
        }

        public bool AddCodeDetailToDoorPackageAdd(bool fromDoorPackage = true)
        {
            string value = VML.ProjectCodeViewModel.CurrentCodeDetail.Name;
            DoorPackageDetail d = VML.DoorPackageViewModel.CurrentDoorPackageDetail;
            string header = d?.FieldHeader;
            if (d != null && header != null)
            {
                // Looks up the entry in DoorPackageDetails that has the same FieldHeader and
                // writes the code name there. Unlike AddCodeDetailToDoorPackage, this does not
                // call CreateProjectCodeDetail.
                var dr = VML.DoorPackageViewModel.DoorPackageDetails.Where(x => x.FieldHeader.Equals(header)).FirstOrDefault();
                dr.Content = value;
                return true;
            }
            return false;
        }

        public bool AddCodeDetailToDoorPivot()
        {
            string value = VML.ProjectCodeViewModel.CurrentCodeDetail.Name;
            DoorPivotField d = VML.DoorPivotFlyoutViewModel.CurrentDoorPivotField;
            string header = d?.FieldHeader;
            if (d != null && header != null)
            {
                // The code name goes to the DoorPivotFields entry whose FieldHeader matches the
                // current pivot field.
                var dr = VML.DoorPivotFlyoutViewModel.DoorPivotFields.Where(x => x.FieldHeader.Equals(header)).FirstOrDefault();
                dr.Content = value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Filter predicate: with no selected field every item is rejected; otherwise only visible
        /// CodeDetail items whose FieldName equals SelectedField pass.
        /// </summary>
        public bool FilterBySelectedField(object item)
        {
            if (VML.ProjectCodeViewModel.SelectedField != null)
            {
                CodeDetail codeItem = item as CodeDetail;
                return codeItem.FieldName.Equals(VML.ProjectCodeViewModel.SelectedField) && !codeItem.Invisible;
            }
            return false;
        }
        public void CleanData()
        {
            FieldsWithCodes?.Clear();
        }



    }
}
