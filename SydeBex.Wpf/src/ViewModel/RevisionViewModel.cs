/*
 * Loads a project's revision records from a web API, either all of them or only those for the
 * doors selected elsewhere, and maps them into a bindable collection. Both load paths work the
 * same way: an HTTP call, then SetRevisionFieldHeaders to give each record a display header, then
 * storing the collection on VML.RevisionViewModel and building a view sorted newest first. Header
 * lookup reads VML.ProjectViewModel.CurrentProject and the master template structure, so both must
 * be set before loading. The class also saves and restores the revision grid's column filters and
 * fetches an older revision log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SydeBex.Wpf.Models;
using GalroVik.API.Dto;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Net.Http;
using GalroVik.API.Dto.RequestModels;

namespace SydeBex.Wpf.ViewModel
{
    public class RevisionViewModel : BaseViewModel
    {
        private string _selectedField;
        public string SelectedField
        {
            get { return _selectedField; }
            set
            {
                if (value != _selectedField)
                {
                    _selectedField = value;
                    this.OnPropertyChanged("SelectedField");
                }
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public ProjectRevision _projectRevision;
        public ProjectRevision ProjectRevision
        {
            get { return _projectRevision; }
            set
            {
                if (_projectRevision != value)
                {
                    _projectRevision = value;
                }
                OnPropertyChanged("ProjectRevision");
            }
        }


        public Revision _currentRevision;
        public Revision CurrentRevision
        {
            get { return _currentRevision; }
            set
            {
                if (_currentRevision != value)
                {
                    _currentRevision = value;
                }
                OnPropertyChanged("CurrentRevision");
            }
        }

        private CollectionView _revisionCollectionView;
        public CollectionView RevisionCollectionView
        {
            get { return _revisionCollectionView; }
            set
            {
                if (_revisionCollectionView != value)
                {
                    _revisionCollectionView = value;
                    this.OnPropertyChanged("RevisionCollectionView");
                }

            }
        }


        private ObservableRevisionCollection _revisionCollection;
        public ObservableRevisionCollection RevisionCollection
        {
            get { return _revisionCollection; }
            set
            {
                if (_revisionCollection != value)
                {
                    _revisionCollection = value;
                    OnPropertyChanged("RevisionCollection");
                }
            }
        }

        public List<OldRevisionLog> _oldRevisionLog;
        public List<OldRevisionLog> OldRevisionLog
        {
            get { return _oldRevisionLog; }
            set
            {
                if (_oldRevisionLog != value)
                {
                    _oldRevisionLog = value;
                }
                OnPropertyChanged("OldRevisionLog");
            }
        }

        private bool _grouped;
        /// <summary>
        /// Raises PropertyChanged on every assignment, with no equality check.
        /// </summary>
        public bool Grouped
        {
            get => _grouped;
            set
            {
                _grouped = value;
                OnPropertyChanged("Grouped");
            }
        }

        /// <summary>
        /// Returns false when there is no current project or when GetRevision returns null after a
        /// failed request. On success the collection and its sorted view are replaced.
        /// </summary>
        public async Task<bool> LoadRevision(string projectId, bool isCurrent = true)
        {
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                var revisionCollection = await GetRevision(projectId, isCurrent);
                if (revisionCollection != null)
                {
                    SetRevisionFieldHeaders(revisionCollection);
                    // The collection is stored on VML.RevisionViewModel, and the view below is
                    // built from that instance's collection.
                    VML.RevisionViewModel.RevisionCollection = revisionCollection;

                    // The view wraps a LINQ query ordered by RevisionDate descending rather than
                    // using SortDescriptions. The cast assumes the default view for that sequence
                    // is a CollectionView.
                    this.RevisionCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.RevisionViewModel.RevisionCollection.OrderByDescending(x => x.RevisionDate));

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empties the existing collection in place, so bound views see the removal; a null
        /// collection is skipped.
        /// </summary>
        public void CleanRevisionData()
        {
            RevisionCollection?.Clear();
        }

        /// <summary>
        /// Sends the DoorNo of each selected door; an empty selection sends an empty list. Null
        /// from the request means failure, and the current data is left alone.
        /// </summary>
        public async Task<bool> LoadRevisionForSelectedDoors()
        {
            var revisionCollection = await GetRevisionForSelectedDoors(VML.DoorViewModel.SelectedDoors.Select(x => x.DoorNo).ToList());
            if (revisionCollection != null)
            {
                SetRevisionFieldHeaders(revisionCollection);
                VML.RevisionViewModel.RevisionCollection = revisionCollection;

                this.RevisionCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.RevisionViewModel.RevisionCollection.OrderByDescending(x => x.RevisionDate));

                return true;
            }
            return false;
        }


        /// <summary>
        /// The URL takes the project id from CurrentProject and adds the bool as text, e.g. id 42
        /// and isCurrent true give "projects/42/revision/True". On a non-success status it logs the
        /// response and returns null, which callers treat as failure.
        /// </summary>
        public async Task<ObservableRevisionCollection> GetRevision(string projectId, bool isCurrent = true)
        {
            HttpResponseMessage httpResponse = await VML.Client.GetAsync($"projects/"
                + $"{VML.ProjectViewModel.CurrentProject.Id}/revision/" +
                $"{isCurrent}");

            if (httpResponse.IsSuccessStatusCode)
            {
                var dtoRevisionCollection = await httpResponse.Content.ReadAsAsync<ObservableCollection<RevisionDto>>();
                return VML.Mapper.Map<ObservableRevisionCollection>(dtoRevisionCollection);
            }
            else
            {
                Logger.ServerResponseError(httpResponse, "GetRevision");
                return null;
            }
        }

        /// <summary>
        /// Posts the door numbers as a DoorsRevisionRequestDto body. It handles the response the
        /// same way as GetRevision: mapped collection on success, logged response and null
        /// otherwise.
        /// </summary>
        public async Task<ObservableRevisionCollection> GetRevisionForSelectedDoors(List<string> selectedDoorNumbers)
        {
            var requestModel = new DoorsRevisionRequestDto
            {
                DoorNos = selectedDoorNumbers
            };

            HttpResponseMessage httpResponse = await VML.Client.PostAsJsonAsync($"projects" +
                $"/{VML.ProjectViewModel.CurrentProject.Id}/revisions/selected",requestModel);

            if (httpResponse.IsSuccessStatusCode)
            {
                var dtoRevisionCollection = await httpResponse.Content.ReadAsAsync<ObservableCollection<RevisionDto>>();
                return VML.Mapper.Map<ObservableRevisionCollection>(dtoRevisionCollection);
            }
            else
            {
                Logger.ServerResponseError(httpResponse, "GetRevisionForSelectedDoors");
                return null;
            }
        }

        /// <summary>
        /// Tries the lookups in a fixed order and stops at the first non-null header. Example:
        /// ".Leaf.Qty" becomes "Leaf.Qty", which is tried in the project template. If that fails,
        /// it is normalized to "Leaf.Content" and tried in the project template, then
        /// "Leaf.Content.Content" in the project template, then "Leaf.Content" in the master
        /// template. Records with no match keep a null header.
        /// </summary>
        private void SetRevisionFieldHeaders(ObservableRevisionCollection revisions)
        {
            var projectTemplate = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;
            var masterTemplate = VML.DoorTemplateViewModel.MasterTemplateStructure;
            foreach (var item in revisions)
            {
                var fieldName = GetSearchableFieldName(item.FieldName);
                item.FieldColumnHeaderName = GetFieldHeaderFromProjectDoorTemplate(projectTemplate, fieldName);
                if (item.FieldColumnHeaderName == null)
                {
                    var normalizedFieldName = GetNormalizedFieldName(fieldName);
                    if(item.FieldColumnHeaderName == null)
                    {
                        item.FieldColumnHeaderName = GetFieldHeaderFromProjectDoorTemplate(projectTemplate, normalizedFieldName);
                    }
                    if (item.FieldColumnHeaderName == null)
                    {
                        item.FieldColumnHeaderName = GetFieldHeaderFromProjectDoorTemplate(projectTemplate, normalizedFieldName + ".Content");
                    }
                    if (item.FieldColumnHeaderName == null)
                    {
                        item.FieldColumnHeaderName = GetFieldHeaderFromMasterTemplate(masterTemplate, normalizedFieldName);
                    }
                    // When the normalized name is null, the lifted negation yields null, so the
                    // comparison is false and this lookup is skipped. The lookup is also skipped
                    // when the name already contains ".Content".
                    if (item.FieldColumnHeaderName == null && !normalizedFieldName?.Contains(".Content") == true)
                    {
                        item.FieldColumnHeaderName = GetFieldHeaderFromMasterTemplate(masterTemplate, normalizedFieldName + ".Content");
                    }
                    
                }
            }
        }

        private string GetFieldHeaderFromProjectDoorTemplate(ICollection<DoorTemplateStructure> projectTemplate, string fieldName)
        {
            // Uses the first template entry whose FieldName matches exactly. It returns null when
            // there is no match or when that entry's Header is null.
            var result = projectTemplate.FirstOrDefault(f => f.FieldName == fieldName)?.Header;
            return result;
        }

        private string GetFieldHeaderFromMasterTemplate(ICollection<MasterDoorTemplateStructure> masterTemplate, string fieldName)
        {
            // The header is chosen for the current project's LanguageId. A field with no header in
            // that language returns null, so the caller can try the next lookup.
            var languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
            var field = masterTemplate.FirstOrDefault(f => f.FieldName == fieldName);
            if (field == null)
            {
                return null;
            }
            var result = field.LanguageHeaders.FirstOrDefault(lang => lang.Language == languageId)?.Header;
            return result;
        }

        /// <summary>
        /// Removes only one leading dot: ".A.B" becomes "A.B" and "..A" becomes ".A". Null or empty
        /// input is returned unchanged.
        /// </summary>
        private string GetSearchableFieldName(string fieldName)
        {
            if(!string.IsNullOrEmpty(fieldName))
            {
                if (fieldName.First().Equals('.'))
                {
                    fieldName = fieldName.Substring(1);
                }
            }
            return fieldName;
        }

        /// <summary>
        /// ".Qty" is checked before ".Surf", so a name containing both only has ".Qty" replaced.
        /// Replace changes every occurrence, e.g. "Leaf.Qty" becomes "Leaf.Content". Null passes
        /// through.
        /// </summary>
        private string GetNormalizedFieldName(string fieldName)
        {
            if(fieldName?.Contains(".Qty") == true)
            {
                fieldName = fieldName.Replace(".Qty", ".Content");
            }
            else if (fieldName?.Contains(".Surf") == true)
            {
                fieldName = fieldName.Replace(".Surf", ".Content");
            }
            return fieldName;
        }


        private List<SydeBex.WpfControls.MBDataGrid.MBFilters> _revisioFilters = new List<SydeBex.WpfControls.MBDataGrid.MBFilters>();
        /// <summary>
        /// The setter always raises PropertyChanged, even for the same list.
        /// </summary>
        public List<SydeBex.WpfControls.MBDataGrid.MBFilters> RevisionFilters { get => _revisioFilters; set
            {
                _revisioFilters = value;
                base.OnPropertyChanged("RevisionFilters");
            }
        }

        /// <summary>
        /// Copies the grid's current filters into a new list, so later adds or removes on the grid
        /// do not change the saved set. The filter objects themselves are shared between both
        /// lists.
        /// </summary>
        public void SetFilters()
        {
            RevisionFilters = new List<SydeBex.WpfControls.MBDataGrid.MBFilters>(VML.RevisionPage.RevisionGrid.MBColumnFilters);
        }

        /// <summary>
        /// Replaces the grid's filters with the saved ones and reapplies them. The grid is cleared
        /// first, so the saved list must be a separate list, as SetFilters produces.
        /// </summary>
        public void GetFilters()
        {
            VML.RevisionPage.RevisionGrid.MBColumnFilters.Clear();
            foreach (var filter in RevisionFilters)
            {
                VML.RevisionPage.RevisionGrid.MBColumnFilters.Add(filter);
            }
            VML.RevisionPage.RevisionGrid.ApplyFilters();
        }

        /// <summary>
        /// On a non-success status OldRevisionLog keeps its previous value, and nothing is logged.
        /// </summary>
        public async Task GetOldRevisionLogs()
        {
            var httpResponse = await VML.Client.GetAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/oldrevisions");
            if (httpResponse.IsSuccessStatusCode)
            {
                var oldLog = await httpResponse.Content.ReadAsAsync<List<OldRevisionLogDto>>();
                OldRevisionLog = VML.Mapper.Map<List<OldRevisionLog>>(oldLog);
            }
        }
    }
}
