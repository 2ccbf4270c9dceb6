/*
 * Loads, creates, renames, deletes and compares snapshots of the current project through the HTTP
 * API held by VML, and exposes the results as bindable properties and collection views.
 * GetAllSnapshots fills Snapshots newest first, and GetOlderSnapshots and
 * RemoveSelectedSnapshotAsync work on that loaded list. A comparison reads OlderSnapshot and
 * NewerSnapshot, or OlderSnapshot and the project's current state. It fetches the detail rows of
 * each side, joins them and publishes the nonzero differences through SnapshotDiffsCollectionView.
 * CurrentSnapshot is the target of rename and delete.
 */
using GalroVik.API.Dto;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    public class SnapshotViewModel : BaseViewModel
    {
        public SnapshotViewModel() => Prime();

        #region Private properties

        /// <summary>
        /// Created once by Prime. CreateSnapshot assigns its Authorization header before posting.
        /// </summary>
        private HttpClient SnapshotClient { get; set; }
        private Snapshot _selectedSnapshot;
        private ObservableCollection<Snapshot> _snapshots;
        private CollectionView _snapshotsCollectionView;
        private CollectionView _olderSnapshotsCollectionView;
        private Snapshot _currentSnapshot;
        private bool _isRowSelected;
        private bool _isNewerSnapShotSelected;
        private bool _isOlderSnapShotSelected;
        private Visibility _isVisibleDataGrid;
        private ObservableCollection<SnapshotDiff> _snapshotDiffs;
        private CollectionView _snapshotDiffsCollectionView;
        private bool _isToSaveSnapshotInRevisionEditDialog;
        /// <summary>
        /// Set by CheckSnapshotCount from the server count and the configured limit.
        /// </summary>
        private bool _isLimitNotExceeded;

        #endregion

        #region Public propreties

        /// <summary>
        /// Raises PropertyChanged only when the assigned value differs, unlike the other notifying
        /// setters here, which raise it on every assignment.
        /// </summary>
        public Snapshot SelectedSnapshot
        {
            get => _selectedSnapshot;
            set
            {
                if (_selectedSnapshot != value)
                {
                    _selectedSnapshot = value;
                    OnPropertyChanged("SelectedSnapshot");
                }
            }
        }

        /// <summary>
        /// Replacing this collection raises no notification. Bindings see the change only when
        /// SnapshotsCollectionView is reassigned afterwards, as GetAllSnapshots and
        /// RemoveSelectedSnapshotAsync do.
        /// </summary>
        public ObservableCollection<Snapshot> Snapshots
        {
            get => _snapshots;
            set => _snapshots = value;
        }

        public CollectionView SnapshotsCollectionView
        {
            get => _snapshotsCollectionView;
            set
            {
                _snapshotsCollectionView = value;
                OnPropertyChanged("SnapshotsCollectionView");
            }
        }

        public CollectionView OlderSnapshotsCollectionView
        {
            get => _olderSnapshotsCollectionView;
            set
            {
                _olderSnapshotsCollectionView = value;
                OnPropertyChanged("OlderSnapshotsCollectionView");
            }
        }

        public Snapshot CurrentSnapshot
        {
            get => _currentSnapshot;
            set
            {
                _currentSnapshot = value;
                OnPropertyChanged("CurrentSnapshot");
            }

        }

        public bool IsRowSelected
        {
            get { return _isRowSelected; }

            set
            {
                _isRowSelected = value;
                OnPropertyChanged("IsRowSelected");

            }

        }

        public bool IsNewerSnapShotSelected
        {
            get { return _isNewerSnapShotSelected; }
            set
            {
                _isNewerSnapShotSelected = value;
                OnPropertyChanged("IsNewerSnapShotSelected");
            }
        }

        public bool IsOlderSnapShotSelected
        {
            get { return _isOlderSnapShotSelected; }
            set
            {
                _isOlderSnapShotSelected = value;
                OnPropertyChanged("IsOlderSnapShotSelected");
            }
        }

        public Visibility IsVisibleDataGrid
        {
            get { return _isVisibleDataGrid; }
            set
            {
                _isVisibleDataGrid = value;
                OnPropertyChanged("IsVisibleDataGrid");
            }
        }

        /// <summary>
        /// OlderSnapshot and NewerSnapshot pick the two sides of a comparison and raise no change
        /// notification. If either is null, its id in the request path is null.
        /// </summary>
        public Snapshot OlderSnapshot { get; set; }
        public Snapshot NewerSnapshot { get; set; }

        /// <summary>
        /// Like Snapshots, this raises no notification itself; SnapshotDiffsCollectionView is
        /// reassigned after it.
        /// </summary>
        public ObservableCollection<SnapshotDiff> SnapshotDiffs
        {
            get => _snapshotDiffs; set => _snapshotDiffs = value;
        }

        public CollectionView SnapshotDiffsCollectionView
        {
            get => _snapshotDiffsCollectionView;
            set
            {
                _snapshotDiffsCollectionView = value;
                OnPropertyChanged("SnapshotDiffsCollectionView");
            }
        }

        public bool IsToSaveSnapshotInRevisionEditDialog
        {
            get { return _isToSaveSnapshotInRevisionEditDialog; }
            set
            {
                _isToSaveSnapshotInRevisionEditDialog = value;
                OnPropertyChanged("IsToSaveSnapshotInRevisionEditDialog");
            }
        }

        public bool IsLimitNotExceeded
        {
            get { return _isLimitNotExceeded; }
            set
            {
                _isLimitNotExceeded = value;
                OnPropertyChanged("IsLimitNotExceeded");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs from the constructor, and the null check keeps any existing client. The Uri
        /// constructor throws if the configured EngineeringApi value is null or not an absolute
        /// URI.
        /// </summary>
        private void Prime()
        {

            if (SnapshotClient == null)
            {
                var apiUri = EnvironmentViewModel.AppConfigs.EngineeringApi;
                SnapshotClient = new HttpClient()
                {
                    Timeout = TimeSpan.FromMinutes(10),
                    BaseAddress = new Uri(apiUri)
                };
                // Clearing first makes the Accept list hold exactly JSON and plain text.
                SnapshotClient.DefaultRequestHeaders.Accept.Clear();
                SnapshotClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                SnapshotClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));
                SnapshotClient.DefaultRequestHeaders.Add("appId", "YOUR_APP_ID");
            }
        }

        #endregion

        #region SnapshotMethods

        /// <summary>
        /// Returns false after logging on a non-success status. On success the mapped snapshots are
        /// sorted by CreatedDate, newest first. Each gets the Name of the user whose Id matches its
        /// UserId, or null when none matches, and a fresh default view is published.
        /// </summary>
        public async Task<bool> GetAllSnapshots()
        {
            var response = await VML.Client.GetAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshots");

            if (response.IsSuccessStatusCode)
            {
                var shotDto = await response.Content.ReadAsAsync<List<SnapshotDto>>();
                var snapshotDtoToSnapshot = VML.Mapper.Map<List<Snapshot>>(shotDto).OrderByDescending(x => x.CreatedDate);


                Snapshots = new ObservableCollection<Snapshot>(snapshotDtoToSnapshot);

                var users = await VML.UserViewModel.GetUsers();

                foreach (var snap in Snapshots)
                {
                    // SingleOrDefault throws if two users share the same Id.
                    var creator = users.Where(x => x.Id == snap.UserId).SingleOrDefault()?.Name;
                    snap.UserName = creator;
                }

                SnapshotsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(Snapshots);

                return true;
            }


            Logger.ServerResponseError(response, nameof(GetAllSnapshots));
            return false;
        }

        /// <summary>
        /// Keeps the loaded snapshots created strictly before NewerSnapshot. For example, with
        /// snapshots from days 1, 2 and 3 and the day-3 one chosen as newer, the view holds days 1
        /// and 2. Any exception, such as a null NewerSnapshot or an unloaded list, yields false. A
        /// new list on each call gives a new default view.
        /// </summary>
        public async Task<bool> GetOlderSnapshots()
        {
            try
            {
                var olderSnapshots = Snapshots.Where(x => x.CreatedDate < NewerSnapshot.CreatedDate).ToList();
                OlderSnapshotsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(olderSnapshots);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the server's count, or -1 after logging a failed request.
        /// </summary>
        public async Task<int> GetSnapshotsCountForCurrentProject()
        {
            var response = await VML.Client.GetAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshots/count");

            if (response.IsSuccessStatusCode)
            {
                var numberOfSnapshots = await response.Content.ReadAsAsync<int>();
                return numberOfSnapshots;
            }

            Logger.ServerResponseError(response, nameof(GetSnapshotsCountForCurrentProject));
            return -1;
        }

        /// <summary>
        /// A count equal to the limit still counts as not exceeded. A failed count of -1 also sets
        /// IsLimitNotExceeded to true. int.Parse throws if the SnapshotLimit setting is missing or
        /// not an integer.
        /// </summary>
        public async Task CheckSnapshotCount()
        {
            var numberOfSnapshots = await VML.SnapshotViewModel.GetSnapshotsCountForCurrentProject();
            var snapshotLimit = int.Parse(ConfigurationManager.AppSettings.Get("SnapshotLimit"));
            IsLimitNotExceeded = numberOfSnapshots <= snapshotLimit;
        }

        /// <summary>
        /// Returns the server's copy of the created snapshot mapped back to the model, or null
        /// after logging a failure.
        /// </summary>
        public async Task<Snapshot> CreateSnapshot(Snapshot snapshot)
        {
            VML.SnapshotViewModel.SnapshotClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", VML.Token);

            var snapshotDto = VML.Mapper.Map<SnapshotDto>(snapshot);
            var response = await VML.Client.PostAsJsonAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshot", snapshotDto);


            if (response.IsSuccessStatusCode)
            {
                var sp = await response.Content.ReadAsAsync<SnapshotDto>();
                var s = VML.Mapper.Map<Snapshot>(sp);
                return s;
            }
            Logger.ServerResponseError(response, nameof(CreateSnapshot));
            return null;
        }

        /// <summary>
        /// Fetches the project's present data as detail rows, the same form a stored snapshot has,
        /// so it can serve as the newer side of CompareSnapshots. Returns null after logging a
        /// failure.
        /// </summary>
        private async Task<List<SnapshotDetail>> GetCurrentStateAsSnapshotDetails()
        {
            var response = await VML.Client.GetAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshots/current");

            if (response.IsSuccessStatusCode)
            {
                var snapshotDetailsDto = await response.Content.ReadAsAsync<List<SnapshotDetailDto>>();
                var snapshotDetails = VML.Mapper.Map<List<SnapshotDetail>>(snapshotDetailsDto);
                return snapshotDetails;
            }
            Logger.ServerResponseError(response, nameof(GetCurrentStateAsSnapshotDetails));
            return null;
        }

        /// <summary>
        /// Materialises the deferred diff sequence into a new collection, then replaces the view so
        /// bindings refresh.
        /// </summary>
        public async Task SetDiffsForComparisonOf2Snapshots()
        {
            var diffs = await Compare2Snapshots();
            SnapshotDiffs = new ObservableCollection<SnapshotDiff>(diffs);
            SnapshotDiffsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(SnapshotDiffs);
        }

        public async Task SetDiffsForComparisonWithCurrent()
        {
            var diffs = await CompareSnapshotWithCurrentState();
            SnapshotDiffs = new ObservableCollection<SnapshotDiff>(diffs);
            SnapshotDiffsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(SnapshotDiffs);
        }

        private async Task<IEnumerable<SnapshotDiff>> Compare2Snapshots()
        {
            var olderSnapshotDetails = await GetSnapshotDetailsById(OlderSnapshot?.Id);
            var newerSnapshotDetails = await GetSnapshotDetailsById(NewerSnapshot?.Id);

            return CompareSnapshots(olderSnapshotDetails, newerSnapshotDetails);
        }

        /// <summary>
        /// The older side still comes from OlderSnapshot; the newer side is the live state.
        /// </summary>
        private async Task<IEnumerable<SnapshotDiff>> CompareSnapshotWithCurrentState()
        {
            var olderSnapshotDetails = await GetSnapshotDetailsById(OlderSnapshot?.Id);
            var newerSnapshotDetails = await GetCurrentStateAsSnapshotDetails();

            return CompareSnapshots(olderSnapshotDetails, newerSnapshotDetails);
        }

        /// <summary>
        /// GetSnapshotDetailsById and GetCurrentStateAsSnapshotDetails return null on a failed
        /// request; if either list is null, no diffs are returned.
        /// </summary>
        private IEnumerable<SnapshotDiff> CompareSnapshots(List<SnapshotDetail> olderSnapshotDetails, List<SnapshotDetail> newerSnapshotDetails)
        {
            if (olderSnapshotDetails == null || newerSnapshotDetails == null)
                return Enumerable.Empty<SnapshotDiff>();

            // The door structure supplies each diff's Header by FieldName; a field not listed
            // there gets a null Header.
            var doorStructure = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;


            // Rows are matched on FieldName, Content, Surf and LR. For a row found on only one
            // side, the other argument is null and every value comes from the side present. Qty is
            // the change in Count: newer minus older when both exist, so 5 older and 3 newer gives
            // -2. Only newer gives its Count, and only older gives minus its Count. Description
            // comes from the code detail with the same field name and content. The last argument
            // builds a string key from the result's four matching fields. Unchanged rows give Qty
            // 0 and are dropped.
            var differences = olderSnapshotDetails.FullOuterJoinDistinct(newerSnapshotDetails, o => new { o.FieldName, o.Content, o.Surf, o.LR }, n => new { n.FieldName, n.Content, n.Surf, n.LR },
              (o, n) => new SnapshotDiff
              {
                  FieldName = o != null ? o.FieldName : n.FieldName,
                  Header = (o != null ? doorStructure.FirstOrDefault(x => x.FieldName == o.FieldName)?.Header : doorStructure.FirstOrDefault(x => x.FieldName == n.FieldName)?.Header),
                  Content = o != null ? o.Content :n.Content,
                   Surface = o != null ? o.Surf : n.Surf,
                   Qty = (o == null || n == null) ? (o == null) ? n.Count : (-o.Count) : (n.Count - o.Count),
                   LR = o != null ? o.LR : n.LR,
                   D10 = o != null ? o.Width : n.Width,
                   Description = o != null ? VML.ProjectCodeViewModel.CodeDetails.Where(x => x.FieldName.Equals(o.FieldName) && x.Name.Equals(o.Content)).FirstOrDefault()?.Description :
                   VML.ProjectCodeViewModel.CodeDetails.Where(x => x.FieldName.Equals(n.FieldName) && x.Name.Equals(n.Content)).FirstOrDefault()?.Description
              }, r => r.FieldName + r.Content + r.Surface + r.LR)
          .Where(x => x.Qty != 0);

            return differences;
        }

        /// <summary>
        /// Unlike the other requests, a failed status returns null without logging.
        /// CompareSnapshots turns that null into an empty result.
        /// </summary>
        private async Task<List<SnapshotDetail>> GetSnapshotDetailsById(string snapshotId)
        {
            var response = await VML.Client.GetAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshots/{snapshotId}/details");

            if (!response.IsSuccessStatusCode)
                return null;

            var snapshotDetailsDto = await response.Content.ReadAsAsync<List<SnapshotDetailDto>>();
            var snapshotDetails = VML.Mapper.Map<List<SnapshotDetail>>(snapshotDetailsDto);
            return snapshotDetails;
        }

        /// <summary>
        /// Deletes CurrentSnapshot on the server. On success it drops the entry with the same Id
        /// from Snapshots and republishes the view. A non-success status or any exception, such as
        /// having no current snapshot, returns false.
        /// </summary>
        public async Task<bool> RemoveSelectedSnapshotAsync()
        {

            try
            {
                var response = await VML.Client.DeleteAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshots/{VML.SnapshotViewModel.CurrentSnapshot.Id}");

                if (response.IsSuccessStatusCode)
                {
                    Snapshots.Remove(s => s.Id.Equals(CurrentSnapshot.Id));
                    SnapshotsCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(Snapshots);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The name is assigned before the request, so CurrentSnapshot keeps the new name even when
        /// the PUT fails and false is returned. Failures are not logged here.
        /// </summary>
        public async Task<bool> EditSnapshotName(string changedCellValue)
        {
            CurrentSnapshot.Name = changedCellValue;
            var snapDto = VML.Mapper.Map<SnapshotDto>(CurrentSnapshot);
            var response = await VML.Client.PutAsJsonAsync($"project/{VML.ProjectViewModel.CurrentProject.Id}/snapshot", snapDto);

            if (response.IsSuccessStatusCode)
                return true;
            else return false;

        }


        #endregion
    }
}
