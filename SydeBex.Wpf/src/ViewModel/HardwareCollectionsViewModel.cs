/*
 * Holds the state of a grid page that sums the hardware values of the loaded doors and lets the
 * user attach producers to them through the project's hardwareProducers HTTP endpoints.
 * CreateHardwareCollection must run first: it loads the producers, builds HardwareCollectionList
 * from the doors, fills in descriptions and suppliers, and shows the detailed view. Every view is
 * recomputed from HardwareCollectionList by Summarize, and the last flags are kept so that
 * producer edits can summarize the same way. InitProducerPrototypes must fill _producerPrototypes
 * from the grid selection before AttachProducer or DetachProducer runs, and _producers follows the
 * server after each successful call.
 */
using GalroVik.API.Dto;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;
using SydeBex.WpfControls.MBDataGrid;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The hardware collection page: the hardware values of the project's doors summed in the
    /// standard, surface or detailed view, and the producers (suppliers) attached to them.
    /// </summary>
    public class HardwareCollectionsViewModel : BaseViewModel
    {
        private ObservableCollection<HardwareCollection> _hardwareCollections;
        private CollectionView _hardwareCollectionView;
        private HardwareCollection _currentHardwareCollection;
        private MBDataGrid _hardwareCollectionGrid;
        private string _selectedColumnHeader;
        private bool _grouped;
        private ObservableCollection<string> _producerNames = new ObservableCollection<string>();
        private string _selectedProducerName;
        /// <summary>
        /// Mirrors the project's producers on the server: replaced on load, extended after a
        /// successful post, and shortened only after each successful delete.
        /// </summary>
        private List<HardwareProducer> _producers = new List<HardwareProducer>();
        /// <summary>
        /// The keys taken from the selected rows, each carrying the project id; they decide which
        /// producers an attach or a detach acts on.
        /// </summary>
        private List<HardwareProducer> _producerPrototypes = new List<HardwareProducer>();
        /// <summary>
        /// Both flags start true to match the detailed view shown first, and they record the last
        /// view shown so that UpdateSuppliers summarizes the same way.
        /// </summary>
        private bool _withSurface = true;
        private bool _detailed = true;

        /// <summary>
        /// The rows of the view shown.
        /// </summary>
        public ObservableCollection<HardwareCollection> HardwareCollections
        {
            get => _hardwareCollections;
            set
            {
                _hardwareCollections = value;
                // The name passed must equal the property name for WPF bindings to update; the
                // same holds for each setter below.
                OnPropertyChanged("HardwareCollections");
            }
        }

        /// <summary>
        /// The detailed rows that every view is summed from.
        /// </summary>
        public List<HardwareCollection> HardwareCollectionList { get; private set; } = new List<HardwareCollection>();

        public CollectionView HardwareCollectionView
        {
            get => _hardwareCollectionView;
            set
            {
                _hardwareCollectionView = value;
                OnPropertyChanged("HardwareCollectionView");
            }
        }

        public HardwareCollection CurrentHardwareCollection
        {
            get => _currentHardwareCollection;
            set
            {
                _currentHardwareCollection = value;
                OnPropertyChanged("CurrentHardwareCollection");
            }
        }

        public MBDataGrid HardwareCollectionGrid
        {
            get => _hardwareCollectionGrid;
            set
            {
                _hardwareCollectionGrid = value;
                OnPropertyChanged("HardwareCollectionGrid");
            }
        }

        public string SelectedColumnHeader
        {
            get => _selectedColumnHeader;
            set
            {
                _selectedColumnHeader = value;
                OnPropertyChanged("SelectedColumnHeader");
            }
        }

        /// <summary>
        /// Set to true by GroupRows; nothing in this class sets it back to false.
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
        /// The producer names of the project, offered in the producers flyout.
        /// </summary>
        public ObservableCollection<string> ProducerNames
        {
            get => _producerNames;
            set
            {
                _producerNames = value;
                OnPropertyChanged("ProducerNames");
            }
        }

        /// <summary>
        /// The producer chosen in the producers flyout.
        /// </summary>
        public string SelectedProducerName
        {
            get => _selectedProducerName;
            set
            {
                _selectedProducerName = value;
                OnPropertyChanged("SelectedProducerName");
            }
        }

        /// <summary>
        /// Loads the project's producers and sums the hardware of the loaded doors, then shows the
        /// detailed view.
        /// </summary>
        public async Task CreateHardwareCollection()
        {
            // Producers are loaded first because SetSuppliers below matches the rows against them;
            // the current project must already be set, since GetProducers reads its Id.
            await GetProducers();
            HardwareCollectionList = HardwareCollectionUtil.FromDoors(VML.DoorViewModel.Doors, VML.ProjectViewModel.CurrentProject.ProjectDoorStructure);
            foreach (var row in HardwareCollectionList)
            {
                // The description is taken from the first project code whose field name and name
                // equal the row's field and content; with no code details loaded or no match it
                // stays null.
                row.Description = VML.ProjectCodeViewModel.CodeDetails?.FirstOrDefault(c => c.FieldName == row.FieldName && c.Name == row.Content)?.Description;
            }
            SetSuppliers();
            // Ends on the detailed view, which matches the starting values of the two flags.
            GetDetailView();
        }

        /// <summary>
        /// GetStandardView, GroupBySurface and GetDetailView differ only in the flags they pass to
        /// ShowView: neither flag, surface only, or both.
        /// </summary>
        public void GetStandardView()
        {
            ShowView(false, false);
        }

        public void GroupBySurface()
        {
            ShowView(true, false);
        }

        public void GetDetailView()
        {
            ShowView(true, true);
        }

        /// <summary>
        /// Groups the grid by the selected column and keeps the current row and column in view.
        /// </summary>
        public void GroupRows(string fieldName, DataGridColumn column)
        {
            Grouped = true;
            // HardwareCollectionGrid must be assigned before this call. Every call adds one more
            // group description and none is cleared here, so calling twice with different fields
            // nests the grouping.
            HardwareCollectionGrid.MBGroupDescription.Add(new PropertyGroupDescription(fieldName));
            var currentRow = HardwareCollectionGrid.CurrentItem;
            if (currentRow != null)
            {
                HardwareCollectionGrid.ScrollIntoView(currentRow, column);
            }
            // Focus goes back to the grid so that keyboard navigation continues after grouping.
            HardwareCollectionGrid.Focus();
        }

        /// <summary>
        /// Takes the producer keys (field, content, surface) of the selected grid rows, and the
        /// project's producer names for the flyout.
        /// </summary>
        public void InitProducerPrototypes()
        {
            // Only HardwareCollection items in the selection count; OfType drops any other
            // selected item.
            var selectedRows = HardwareCollectionGrid.SelectedItems.OfType<HardwareCollection>().ToList();
            _producerPrototypes = HardwareCollectionUtil.GetProducerKeys(selectedRows, HardwareCollectionList, _withSurface);
            // Every key receives the current project's id, which AttachProducer copies into the
            // producers it creates.
            _producerPrototypes.ForEach(p => p.ProjectId = VML.ProjectViewModel.CurrentProject.Id);
            // The names are made distinct and sorted and come only from producers already loaded,
            // so a name that has no producer left is not offered.
            ProducerNames = new ObservableCollection<string>(_producers.Select(p => p.Name).Distinct().OrderBy(n => n));
            // The choice is cleared so that the flyout opens with no producer selected.
            SelectedProducerName = null;
        }

        /// <summary>
        /// Attaches the selected producer to the selected rows; another producer attached to them
        /// before is detached.
        /// </summary>
        public async Task AttachProducer()
        {
            // Without a chosen name the method returns before adding any loader entry.
            if (string.IsNullOrEmpty(SelectedProducerName))
            {
                return;
            }
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("AttachProducer")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.High);

            // Producers of other names on the selected keys are deleted first, so each key ends
            // with at most the chosen producer. For example, attaching B to a key held by A
            // deletes A's record and then creates B's.
            await DeleteProducers(_producers.Where(p => p.Name != SelectedProducerName && MatchesPrototype(p)).ToList());
            // Keys that still have a producer after the deletions are skipped: those the chosen
            // name already holds, and those whose delete failed.
            var newProducers = _producerPrototypes
                .Where(k => !_producers.Any(p => HardwareCollectionUtil.IsProducerOf(p, k.FieldName, k.Content, k.Surf)))
                .Select(k => new HardwareProducer { ProjectId = k.ProjectId, FieldName = k.FieldName, Content = k.Content, Surf = k.Surf, Name = SelectedProducerName })
                .ToList();
            if (newProducers.Count > 0)
            {
                var producerDtos = VML.Mapper.Map<List<HardwareProducerDto>>(newProducers);
                // All new producers go in a single POST; the records the server returns, which
                // carry ids, are what get added to _producers, and later deletes build their URLs
                // from those ids.
                var response = await VML.Client.PostAsJsonAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/hardwareProducers", producerDtos);
                if (response.IsSuccessStatusCode)
                {
                    var created = await response.Content.ReadAsAsync<List<HardwareProducerDto>>();
                    _producers.AddRange(VML.Mapper.Map<List<HardwareProducer>>(created));
                }
                else
                {
                    // On failure the response is logged and nothing is added, so those keys are
                    // left without a supplier.
                    Logger.ServerResponseError(response, "AttachProducer");
                }
            }
            // The suppliers are recomputed whether or not the post succeeded.
            UpdateSuppliers();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Detaches every producer from the selected rows.
        /// </summary>
        public async Task DetachProducer()
        {
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("DetachProducer")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.High);
            // Deletes every loaded producer that matches any selected key, whatever its name; a
            // producer whose delete fails stays in _producers and keeps showing as the supplier.
            await DeleteProducers(_producers.Where(MatchesPrototype).ToList());
            UpdateSuppliers();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// Detaches the selected producer from all hardware of the project and drops its name.
        /// </summary>
        public async Task RemoveProducerFromProject()
        {
            // The name is read once into a local, so every step below uses the same name.
            var name = SelectedProducerName;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            var loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName("RemoveProducerFromProject")}";
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.High);
            await DeleteProducers(_producers.Where(p => p.Name == name).ToList());
            // The name leaves the flyout list only when all of its deletes succeeded; if any
            // failed, the name stays in the list and stays selected.
            if (!_producers.Any(p => p.Name == name))
            {
                ProducerNames.Remove(name);
                SelectedProducerName = null;
            }
            UpdateSuppliers();
            VML.LoaderViewModel.Remove(loaderKey);
        }

        private async Task GetProducers()
        {
            var response = await VML.Client.GetAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/hardwareProducers");
            if (response.IsSuccessStatusCode)
            {
                var producers = await response.Content.ReadAsAsync<List<HardwareProducerDto>>();
                _producers = VML.Mapper.Map<List<HardwareProducer>>(producers);
            }
            else
            {
                Logger.ServerResponseError(response, "GetProducers");
                // A failed response empties the list, so no row gets a supplier, rather than
                // keeping producers that were loaded before.
                _producers = new List<HardwareProducer>();
            }
        }

        /// <summary>
        /// Deletes one producer at a time, in order. Callers pass a ToList copy because successful
        /// deletes remove items from _producers while this loop runs, and iterating _producers
        /// itself would throw.
        /// </summary>
        private async Task DeleteProducers(List<HardwareProducer> producers)
        {
            foreach (var producer in producers)
            {
                var response = await VML.Client.DeleteAsync($"projects/{VML.ProjectViewModel.CurrentProject.Id}/hardwareProducers/{producer.Id}");
                if (response.IsSuccessStatusCode)
                {
                    // Only a successful delete drops the local record, which keeps _producers in
                    // step with the server.
                    _producers.Remove(producer);
                }
                else
                {
                    Logger.ServerResponseError(response, "DeleteProducers");
                }
            }
        }

        private bool MatchesPrototype(HardwareProducer producer)
        {
            // True when the producer belongs to any of the selected keys; with no keys it is
            // always false, so a detach then deletes nothing.
            return _producerPrototypes.Any(k => HardwareCollectionUtil.IsProducerOf(producer, k.FieldName, k.Content, k.Surf));
        }

        private void ShowView(bool withSurface, bool detailed)
        {
            _withSurface = withSurface;
            _detailed = detailed;
            // A new collection receives its own new default view, which replaces the view held
            // before.
            HardwareCollections = new ObservableCollection<HardwareCollection>(HardwareCollectionUtil.Summarize(HardwareCollectionList, withSurface, detailed));
            HardwareCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(HardwareCollections);
        }

        private void SetSuppliers()
        {
            foreach (var row in HardwareCollectionList)
            {
                // A row's supplier is the name of the first loaded producer that matches its
                // field, content and surface; when none matches it becomes null.
                row.Supplier = _producers.FirstOrDefault(p => HardwareCollectionUtil.IsProducerOf(p, row.FieldName, row.Content, row.Surface))?.Name;
            }
        }

        /// <summary>
        /// Sets the suppliers again after a producer change, keeping the rows, filters and sorting
        /// of the view shown.
        /// </summary>
        private void UpdateSuppliers()
        {
            SetSuppliers();
            // Needs a view shown before, since only ShowView sets HardwareCollections and
            // HardwareCollectionView. The shown rows are kept, and each takes the supplier of the
            // summed row that equals it in field, content, surface, LR and D10, or null when none
            // matches.
            var summed = HardwareCollectionUtil.Summarize(HardwareCollectionList, _withSurface, _detailed);
            foreach (var row in HardwareCollections)
            {
                row.Supplier = summed.FirstOrDefault(s => s.FieldName == row.FieldName && s.Content == row.Content && s.Surface == row.Surface && s.LR == row.LR && s.D10 == row.D10)?.Supplier;
            }
            // Refresh applies the view's sorting, grouping and filters again to the rows that were
            // just updated.
            HardwareCollectionView.Refresh();
        }
    }
}
