using SydeBex.Wpf.Models;
using SydeBex.Wpf.ViewModel.Flyouts;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The door template page of the add/edit project panel: the template choice, the selected
    /// field and its header texts. The fields themselves are DoorTemplateViewModel.SelectedStructure.
    /// </summary>
    public class DoorTemplateFlyoutViewModel : BaseViewModel
    {
        private ObservableCollection<string> _doorTemplates = new ObservableCollection<string>();
        private string _selectedTemplate;
        private DoorTemplateStructure _selectedField;
        private bool _isTemplateChangeEnabled = true;
        private bool _hasTemplateContent;
        private bool _hasTemplateQuantity;
        private bool _hasTemplateSurface;
        private string _templateContentHeader;
        private string _templateQuantityHeader;
        private string _templateSurfaceHeader;
        private string _originalFieldHeader;
        private long _hardwarePackagesCount;
        private long _doorPackagesCount;

        // The parts of the field being renamed: the field itself (or its ".Content" column) and
        // its ".Qty" and ".Surf" columns; each may be null.
        private DoorTemplateStructure _contentField;
        private DoorTemplateStructure _quantityField;
        private DoorTemplateStructure _surfaceField;

        public ObservableCollection<string> DoorTemplates
        {
            get => _doorTemplates;
            set
            {
                _doorTemplates = value;
                OnPropertyChanged();
            }
        }

        public string SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                _selectedTemplate = value;
                OnPropertyChanged();
            }
        }

        public DoorTemplateStructure SelectedField
        {
            get => _selectedField;
            set
            {
                _selectedField = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Another template may replace the fields only while the project has no packages built
        /// on them.
        /// </summary>
        public bool IsTemplateChangeEnabled
        {
            get => _isTemplateChangeEnabled;
            set
            {
                _isTemplateChangeEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool HasTemplateContent
        {
            get => _hasTemplateContent;
            set
            {
                _hasTemplateContent = value;
                OnPropertyChanged();
            }
        }

        public bool HasTemplateQuantity
        {
            get => _hasTemplateQuantity;
            set
            {
                _hasTemplateQuantity = value;
                OnPropertyChanged();
            }
        }

        public bool HasTemplateSurface
        {
            get => _hasTemplateSurface;
            set
            {
                _hasTemplateSurface = value;
                OnPropertyChanged();
            }
        }

        public string TemplateContentHeader
        {
            get => _templateContentHeader;
            set
            {
                _templateContentHeader = value;
                OnPropertyChanged();
            }
        }

        public string TemplateQuantityHeader
        {
            get => _templateQuantityHeader;
            set
            {
                _templateQuantityHeader = value;
                OnPropertyChanged();
            }
        }

        public string TemplateSurfaceHeader
        {
            get => _templateSurfaceHeader;
            set
            {
                _templateSurfaceHeader = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The master template's header of the field being renamed, in the project's language.
        /// </summary>
        public string OriginalFieldHeader
        {
            get => _originalFieldHeader;
            set
            {
                _originalFieldHeader = value;
                OnPropertyChanged();
            }
        }

        #region Counts
        /// <summary>
        /// -1 marks a failed request, never a real count.
        /// </summary>
        public async Task<long> GetHardwarePackagesCount()
        {
            _hardwarePackagesCount = await GetCount("hardwarePackages");
            return _hardwarePackagesCount;
        }

        public async Task<long> GetDoorPackagesCount()
        {
            _doorPackagesCount = await GetCount("doorPackages");
            return _doorPackagesCount;
        }

        private async Task<long> GetCount(string packages)
        {
            HttpResponseMessage response = await VML.Client.GetAsync("projects/" + VML.ProjectViewModel.CurrentProject.Id + "/" + packages + "/count");
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsAsync<long>();
            }

            Logger.ServerResponseError(response, nameof(GetCount));
            return -1;
        }

        /// <summary>
        /// A new project has no packages, so any template may be chosen.
        /// </summary>
        public void ResetCountsAndEnabledInfo()
        {
            _hardwarePackagesCount = 0;
            _doorPackagesCount = 0;
            IsTemplateChangeEnabled = true;
        }

        public bool IsEnableTemplateChange()
        {
            IsTemplateChangeEnabled = _hardwarePackagesCount == 0 && _doorPackagesCount == 0;
            return IsTemplateChangeEnabled;
        }
        #endregion

        #region Template fields
        /// <summary>
        /// Loads the fields of SelectedTemplate; the empty name stands for the project's own
        /// fields.
        /// </summary>
        public async Task SetDoorTemplateByName()
        {
            await VML.DoorTemplateViewModel.SetDoorTemplateByName(SelectedTemplate);
        }

        /// <summary>
        /// The edited fields, in their current order, become the project's door structure.
        /// </summary>
        public void AdjustTemplateStructure()
        {
            VML.ProjectViewModel.CurrentProject.ProjectDoorStructure = VML.DoorTemplateViewModel.SelectedStructure.ToList();
        }

        /// <summary>
        /// A ".Content" field goes with its ".Qty" and ".Surf" columns. When editing a project the
        /// columns also leave its screens, which are saved with the template.
        /// </summary>
        public async void RemoveSelectedField()
        {
            DoorTemplateStructure field = SelectedField;
            if (field == null)
                return;

            ObservableCollection<DoorTemplateStructure> structure = VML.DoorTemplateViewModel.SelectedStructure;
            structure.Remove(field);
            if (field.FieldName.EndsWith(".Content"))
            {
                string fieldBase = field.FieldName.Substring(0, field.FieldName.Length - ".Content".Length);
                structure.Remove(VML.DoorTemplateViewModel.GetQtyField(fieldBase));
                structure.Remove(VML.DoorTemplateViewModel.GetSurfField(fieldBase));
            }
            SelectedField = null;
            if (structure.Count > 0)
            {
                VML.DoorTemplateViewModel.AdjustColumnOrders(0, structure.Count - 1);
            }

            if (VML.AddEditProjectsFlyoutViewModel.CurrentMode == AddEditProjectFlyoutViewModel.Mode.Edit)
            {
                await VML.ScreensViewModel.RemoveFieldFromProjectScreens(field);
            }
        }
        #endregion

        #region Header editing
        /// <summary>
        /// Takes the selected field's parts and their headers for the header dialog. A selected
        /// ".Qty" or ".Surf" column edits its field's parts as well.
        /// </summary>
        public void SetTemplateEditableFields()
        {
            DoorTemplateViewModel templates = VML.DoorTemplateViewModel;
            string fieldName = SelectedField.FieldName;
            string fieldBase;
            if (fieldName.EndsWith(".Qty") || fieldName.EndsWith(".Surf"))
            {
                fieldBase = fieldName.Substring(0, fieldName.LastIndexOf('.'));
                _contentField = templates.SelectedStructure.FirstOrDefault(f => f.FieldName.Equals(fieldBase + ".Content"));
            }
            else
            {
                fieldBase = fieldName.EndsWith(".Content") ? fieldName.Substring(0, fieldName.Length - ".Content".Length) : fieldName;
                _contentField = SelectedField;
            }
            _quantityField = templates.GetQtyField(fieldBase);
            _surfaceField = templates.GetSurfField(fieldBase);

            HasTemplateContent = _contentField != null;
            HasTemplateQuantity = _quantityField != null;
            HasTemplateSurface = _surfaceField != null;
            TemplateContentHeader = _contentField?.Header;
            TemplateQuantityHeader = _quantityField?.Header;
            TemplateSurfaceHeader = _surfaceField?.Header;
        }

        /// <summary>
        /// With no header in the project's language the master's first header is taken.
        /// </summary>
        public void SetOriginalFieldHeader()
        {
            string fieldName = (_contentField ?? SelectedField).FieldName;
            MasterDoorTemplateStructure master = VML.DoorTemplateViewModel.MasterTemplateStructure?.FirstOrDefault(s => s.FieldName.Equals(fieldName));
            int languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
            OriginalFieldHeader = (master?.LanguageHeaders.FirstOrDefault(h => h.Language == languageId)
                ?? master?.LanguageHeaders.FirstOrDefault())?.Header;
        }

        /// <summary>
        /// Gives the parts the headers typed in the dialog; they are saved with the template.
        /// </summary>
        public Task UpdateTemplateHeaders()
        {
            if (_contentField != null)
                _contentField.Header = TemplateContentHeader;
            if (_quantityField != null)
                _quantityField.Header = TemplateQuantityHeader;
            if (_surfaceField != null)
                _surfaceField.Header = TemplateSurfaceHeader;

            // The fields don't notify, so the grid is refreshed to show the new headers.
            CollectionViewSource.GetDefaultView(VML.DoorTemplateViewModel.SelectedStructure).Refresh();
            return Task.CompletedTask;
        }
        #endregion
    }
}
