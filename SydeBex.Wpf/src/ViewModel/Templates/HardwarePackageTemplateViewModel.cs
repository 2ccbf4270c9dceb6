/*
 * Backs the hardware package template screen: it loads templates from the hardwarepackagetemplates
 * endpoint, tracks one selected template whose details fill a detail collection, and manages which
 * users a template is shared with. Templates are created from the packages selected in
 * VML.HardwareBundleViewModel and applied back as new hardware packages of the current project.
 * Selection drives the detail list: replacing the template collection selects its first item, and
 * the selection setter reloads the details. Requests go through VML.Client with DTOs converted by
 * VML.Mapper, and each method that sends one passes a non-success response to
 * Logger.ServerResponseError instead of throwing.
 */
using AutoMapper;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.User;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;
using SydeBex.Wpf.View.Templates;
using SydeBex.Wpf.Utils;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Templates
{
    public class HardwarePackageTemplateViewModel : BaseViewModel
    {
        #region Properties
        private Boolean _busy;

        public Boolean Busy
        {
            get { return _busy; }
            set { _busy = value; OnPropertyChanged("Busy"); }
        }  

        /// <summary>
        /// Multi-selection of templates that AssignUsers and ApplyHardwarePackageTemplate loop
        /// over, separate from the single SelectedHardwarePackageTemplate that drives the detail
        /// list.
        /// </summary>
        public List<HardwarePackageTemplate> SelectedHardwarePackageTemplates { get; set; }

        private CollectionView _hardwarePackageTemplateCollectionView;
        public CollectionView HardwarePackageTemplateCollectionView
        {
            get { return _hardwarePackageTemplateCollectionView; }
            set { _hardwarePackageTemplateCollectionView = value; OnPropertyChanged("HardwarePackageTemplateCollectionView"); }
        }

        private CollectionView _hardwarePackageTemplateDetailCollectionView;
        public CollectionView HardwarePackageTemplateDetailCollectionView
        {
            get { return _hardwarePackageTemplateDetailCollectionView; }
            set { _hardwarePackageTemplateDetailCollectionView = value; OnPropertyChanged("HardwarePackageTemplateDetailCollectionView"); }
        }

        private ObservableCollection<HardwarePackageTemplate> _hardwarePackageTemplateCollection;

        public ObservableCollection<HardwarePackageTemplate> HardwarePackageTemplateCollection
        {
            get { return _hardwarePackageTemplateCollection; }
            set
            {
                // A reference check, so assigning the same instance again raises no notification
                // and does not reset the selection.
                if (_hardwarePackageTemplateCollection != value)
                {
                    _hardwarePackageTemplateCollection = value;
                    OnPropertyChanged("HardwarePackageTemplateCollection");

                    // Selecting the first item also runs the selection setter, which loads that
                    // template's details; an empty collection leaves the previous selection
                    // unchanged.
                    if (_hardwarePackageTemplateCollection.Count > 0)
                    {
                        SelectedHardwarePackageTemplate = _hardwarePackageTemplateCollection[0];
                    }
                }
            }
        }

        private HardwarePackageTemplate _selectedHardwarePackageTemplate;

        public HardwarePackageTemplate SelectedHardwarePackageTemplate
        {
            get { return _selectedHardwarePackageTemplate; }
            set
            {
                // Details are reloaded only when a different instance is selected, so re-assigning
                // the current template does not rebuild the detail view.
                if (_selectedHardwarePackageTemplate != value)
                {
                    _selectedHardwarePackageTemplate = value;
                    OnPropertyChanged("SelectedHardwarePackageTemplate");
                    LoadHardwarePackageTemplateDetails();
                }
            }
        }

        private ObservableCollection<HardwarePackageDetails> _hardwarePackageTemplateDetailCollection;

        public ObservableCollection<HardwarePackageDetails> HardwarePackageTemplateDetailCollection
        {
            get { return _hardwarePackageTemplateDetailCollection; }
            set
            {
                if (_hardwarePackageTemplateDetailCollection != value)
                {
                    _hardwarePackageTemplateDetailCollection = value;
                    OnPropertyChanged("HardwarePackageTemplateDetailCollection");
                }
            }
        }

        private CollectionView _sharedUsersCollectionView;
        
        public CollectionView SharedUsersCollectionView
        {
            get { return _sharedUsersCollectionView; }
            set { _sharedUsersCollectionView = value; OnPropertyChanged("SharedUsersCollectionView"); }
        }

        private ObservableCollection<User> _sharedUsers;
        public ObservableCollection<User> SharedUsers
        {
            get { return _sharedUsers; }
            set
            {
                if (_sharedUsers != value)
                {
                    _sharedUsers = value;
                    OnPropertyChanged("SharedUsers");
                }
            }
        }

        public HardwarePackageTemplateWindow HardwarePackageTemplateWindow { get; set; }

        #endregion

        #region Load and Add HardwarePackageTemplateCollection
        /// <summary>
        /// Rebuilds the detail collection and its default view from the selected template; a null
        /// selection yields an empty detail list, so the detail grid is cleared rather than left
        /// showing the previous template.
        /// </summary>
        public void LoadHardwarePackageTemplateDetails()
        {

            if (SelectedHardwarePackageTemplate != null)
            {
                // The details are copied into a new ObservableCollection, so edits to this
                // collection do not add to or remove from the template's own detail list.
                HardwarePackageTemplateDetailCollection = new ObservableCollection<HardwarePackageDetails>(SelectedHardwarePackageTemplate.HardwarePackageDetails);
            }
            else
            {
                HardwarePackageTemplateDetailCollection = new ObservableCollection<HardwarePackageDetails>();
            }

            // The view must be fetched again after each replacement, because the default view
            // belongs to the collection instance it was created for.
            HardwarePackageTemplateDetailCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(HardwarePackageTemplateDetailCollection);
      
        }

        #endregion

        #region Create/Get/Delete HardwarePackageTemplate

        public async Task<Boolean> CreateHardwarePackageTemplate()
        {
            // Starts one Create request per selected package and waits for all of them; true is
            // returned once they finish, whatever each Create returned.
            await Task.WhenAll(VML.HardwareBundleViewModel.SelectedHardwarePackages.Select(t => Create(t)).ToList());
            return true;
        }

        public async Task<Boolean> Create(HardwarePackage hardwarePackage)
        {
            // ToList gives the template its own list of the package's detail objects, so the
            // template is not tied to the package's collection.
            HardwarePackageTemplate template = new HardwarePackageTemplate() { Name = hardwarePackage.Name, HardwarePackageDetails = hardwarePackage.HardwarePackageDetails.ToList() };
            var dto = VML.Mapper.Map<HardwarePackageTemplateDto>(template);
            var response = await VML.Client.PostAsJsonAsync("hardwarepackagetemplates", dto);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                Logger.ServerResponseError(response, "Create");
                return false;
            }
        }

        public async Task<Boolean> GetHardwarePackageTemplateAsync()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("hardwarepackagetemplates");
            if (response.IsSuccessStatusCode)
            {
                var temp = await response.Content.ReadAsAsync<IEnumerable<HardwarePackageTemplateDto>>();
                var converted = VML.Mapper.Map<IEnumerable<HardwarePackageTemplate>>(temp);

                // Templates are sorted by Name; assigning the collection selects the first sorted
                // template, and that loads its details before the list view below is created.
                HardwarePackageTemplateCollection = new ObservableCollection<HardwarePackageTemplate>(converted.OrderBy(x => x.Name));
                HardwarePackageTemplateCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(HardwarePackageTemplateCollection);

                return true;
            }
            else
            {
                Logger.ServerResponseError(response, "GetHardwarePackageTemplateAsync");
                return false;
            }
        }

        #endregion

        #region GetSharedUsers/Share and Remove Selected Users

        public async Task GetSharedUsers()
        {
            // Reads SelectedHardwarePackageTemplate.Id, so a template must be selected before this
            // is called.
            var response = await VML.Client.GetAsync("hardwarepackagetemplates/" + SelectedHardwarePackageTemplate.Id + "/users");
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsAsync<ObservableCollection<UserDto>>();
                // The server's user DTOs are mapped into model users and stored, with their view,
                // on VML.HardwarePackageTemplateViewModel.
                VML.HardwarePackageTemplateViewModel.SharedUsers = VML.Mapper.Map < ObservableCollection<SydeBex.Wpf.Models.User>>(result);
                VML.HardwarePackageTemplateViewModel.SharedUsersCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(SharedUsers);
            }
            else
            {
                Logger.ServerResponseError(response, "GetSharedUsers");
            }
        }

        /// <summary>
        /// Shares each selected template with every selected user. Returns the names of templates
        /// where all selected users already had access, so there was nothing to add, and a name
        /// for each share request the server rejected.
        /// </summary>
        public async Task<List<string>> AssignUsers()
        {
            string tempTemplate = null;
            List<string> errorTemplateList = new List<string>();

            // Each template is handled on its own; a template that is skipped or fails does not
            // stop the remaining ones.
            foreach (var template in SelectedHardwarePackageTemplates) 
            {
                if (template.Users == null)
                {
                    template.Users = new List<TemplateUser>();
                }

                // Pairs each selected user with the template's TemplateUser entries that have the
                // same id. For example, with two selected users of whom one already has access,
                // one pair results, the counts differ, and sharing goes ahead.
                var comboList = VML.UserViewModel.SelectedUsers.Join(template.Users,
                                                          x => x.Id,
                                                          p => p.UserId,
                                                          (k, p) => new { k }).ToList();

                // When the pair count equals the number of selected users, the template is
                // skipped; with no selected users both counts are 0, so every template name is
                // reported and no request is sent.
                if (comboList == null || comboList.Count == VML.UserViewModel.SelectedUsers.Count)
                {
                    tempTemplate = template.Name;
                    errorTemplateList.Add(tempTemplate);
                    continue;
                }

                foreach (User user in VML.UserViewModel.SelectedUsers)
                {

                    // Only users not already on the template are added; Owner is true when the
                    // user's id equals the UserId of the current project.
                    if (!template.Users.Any(x => x.UserId.Equals(user.Id)))
                    {
                        template.Users.Add(new TemplateUser() { UserId = user.Id, Owner = VML.ProjectViewModel.CurrentProject.UserId.Equals(user.Id) });
                    }

                    // The PUT is sent inside the per-user loop, so with three selected users three
                    // requests go out, each carrying the users added up to that point.
                    var dto = VML.Mapper.Map<HardwarePackageTemplateDto>(template);
                    var response = await VML.Client.PutAsJsonAsync("hardwarepackagetemplates", dto);

                    if (response.IsSuccessStatusCode)
                    {
                        var updatedDTO = await response.Content.ReadAsAsync<HardwarePackageTemplateDto>();
                        var updatedTemplate = VML.Mapper.Map<HardwarePackageTemplate>(updatedDTO);

                        if (updatedTemplate != null)
                        {
                            // The entry in the visible collection is replaced with the server's
                            // version, found by the template's Id; the local template object keeps
                            // being used for the next user's request.
                            VML.HardwarePackageTemplateViewModel.HardwarePackageTemplateCollection.ReplaceItem(e => e.Id.Equals(template.Id), updatedTemplate);
                        }
                    }
                    else
                    {
                        Logger.ServerResponseError(response, nameof(AssignUsers));
                        errorTemplateList.Add(template.Name);
                    }
                }

                
            }

            return errorTemplateList;
        }

        /// <summary>
        /// Method to remove selected users of the *selected* hardware package template
        /// </summary>
        public async Task RemoveSelectedUsersFromTemplate()
        {
            // Deletes run concurrently, one per selected user, against the currently selected
            // template.
            await Task.WhenAll(VML.UserViewModel.SelectedUsers.Select(s => RemoveSelectedUser(s.Id)));
            // The user selection is cleared after all deletes finish, whether or not each one
            // succeeded.
            VML.UserViewModel.SelectedUsers = null;
        }

        /// <summary>
        /// Method to remove a user of the *selected* hardware package template
        /// </summary>
        /// <param name="userId">user id</param>
        public async Task<bool> RemoveSelectedUser(string userId)
        {
            // Builds the path hardwarepackagetemplates/{template id}/users/{user id} from the
            // selected template, so a template must be selected.
            string query = "hardwarepackagetemplates/" + VML.HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplate.Id + "/users/" + userId;
            var response = await VML.Client.DeleteAsync(query);

            if (response.IsSuccessStatusCode)
            {
                // Removes the first shared user with this id; if none matches, FirstOrDefault
                // yields null and the collection is left unchanged.
                VML.HardwarePackageTemplateViewModel.SharedUsers.Remove(VML.HardwarePackageTemplateViewModel.SharedUsers.FirstOrDefault(x=>x.Id.Equals(userId)));
                return true;

            }
            else
            {
                Logger.ServerResponseError(response, "RemoveSelectedUser");
                return false;
            }
        }

        #endregion

        #region Apply HardwarePackage Template
        /// <summary>
        /// Returns false when another package of the project, one with a different Id, has exactly
        /// the same fields with similar hardware. For example, if both packages have three details
        /// and all three field names pair up with SimilarHardware true, the match count is 3, every
        /// count agrees, and the package is treated as already existing.
        /// </summary>
        private Boolean ValidPackage(HardwarePackage hardwarePackage)
        {
            foreach (var hp in VML.HardwareBundleViewModel.HardwarePackages)
            {
                if (!hp.Id.Equals(hardwarePackage.Id))
                {
                    // Details are paired by FieldName, and only pairs whose hardware
                    // SimilarHardware accepts are counted.
                    var matching = hp.HardwarePackageDetails.Join(hardwarePackage.HardwarePackageDetails,
                                pdb => pdb.FieldName,
                                cp => cp.FieldName,
                                (p, c) => new { p, c } )
                                .Where(a => HardwarePackageUtil.SimilarHardware(a.p.Hardware, a.c.Hardware))
                                .Select(a => new { hp = a.p }).ToList();

                    if (matching != null && matching.Count() > 0 && hp.HardwarePackageDetails.Count() == hardwarePackage.HardwarePackageDetails.Count() && hardwarePackage.HardwarePackageDetails.Count() == matching.Count())
                    { 
                        // Already exist
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns each selected template into a new package for the current project, keeps only
        /// packages that are not duplicates of an existing one, and gives each kept package a name
        /// not yet used. Returns false when nothing was kept, so no request is sent.
        /// </summary>
        public async Task<Boolean> ApplyHardwarePackageTemplate()
        {
            List<HardwarePackage> hardwarePackages = new List<HardwarePackage>();

            foreach (var item in VML.HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplates)
            {
                HardwarePackage hardwarePackage = new HardwarePackage() { Name = item.Name, ProjectId = VML.ProjectViewModel.CurrentProject.Id, HardwarePackageDetails = new List<HardwarePackageDetails>() };
                // Copies only the template details whose field appears in the bundle's
                // HardwarePackageFields, so details for other fields are dropped.
                AttachPackageDetails(item.HardwarePackageDetails, hardwarePackage);

                // The project's packages are loaded on first use, because ValidPackage and GetName
                // both loop over this list.
                if (VML.HardwareBundleViewModel.HardwarePackages == null)
                {
                    await VML.HardwareBundleViewModel.GetHardwarePackagesByProjectId();
                }

                VML.HardwareBundleViewModel.HardwarePackages.ToList().Contains(s=>s.Name.Equals(item.Name));

                if (ValidPackage(hardwarePackage))
                { 
                    // Renaming happens only after validation, so the duplicate check compares
                    // details and hardware, not names.
                    hardwarePackage.Name = GetName(item.Name);
                    hardwarePackages.Add(hardwarePackage);
                }
            }

            if (hardwarePackages.Count > 0)
            {
                // The project's door structure is read once and passed to code creation for every
                // new package.
                var projectTemplate = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;

                // All packages are added before any project codes are created, because the second
                // WhenAll starts only after every add has finished.
                await Task.WhenAll(hardwarePackages.Select(s => VML.HardwareBundleViewModel.AddHardwarePackageByProjectId(s)));
                await Task.WhenAll(hardwarePackages.Select(s => VML.ProjectCodeViewModel.CreateProjectCodesForHardwarePackageTemplate(s, projectTemplate)));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to add suffix to package name in order to avoid duplicates
        /// </summary>
        /// <param name="name">hardware package name</param>
        /// <returns></returns>
        private string GetName(string name)
        {
            Int32 count = 0;
            String temp = name;
            var b = HasName(temp);

            while (b)
            {
                count++;
                temp = name + "_" + count;
                b = HasName(temp);
            }

            return temp;
        }

        /// <summary>
        /// Name comparison is exact and case-sensitive, so "door" does not collide with "Door".
        /// </summary>
        private Boolean HasName(string name)
        {
            foreach (var item in VML.HardwareBundleViewModel.HardwarePackages)
            {
                if (item.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the bundle's field list in order and, for each field name, attaches the first
        /// template detail with that name. Because the index suffix is stripped, fields such as
        /// "Lock.0" and "Lock.1" attach a single Lock detail.
        /// </summary>
        private void AttachPackageDetails(ICollection<HardwarePackageDetails> packageDetails, HardwarePackage package)
        {
            foreach (var item in VML.HardwareBundleViewModel.HardwarePackageFields)
            {
                // Remove assigned field index "name.0"
                var itemName = item.FieldName.Split('.')[0];

                // Skips field names already attached, which keeps one detail per name in the
                // package.
                if (!package.HardwarePackageDetails.Contains(d=>d.FieldName.Equals(itemName)))
                {
                    var hardwarePackageDetail = packageDetails.FirstOrDefault(d => d.FieldName.Equals(itemName));
                    if (hardwarePackageDetail != null)
                    { 
                        package.HardwarePackageDetails.Add(hardwarePackageDetail);
                    }
                }
            }
        }

        #endregion

        #region RemoveHardwarePackageTemplate

        public async Task<Boolean> RemoveHardwarePackageTemplate()
        {
            // Reads SelectedHardwarePackageTemplate.Id, so a template must be selected before this
            // is called.
            var response = await VML.Client.DeleteAsync("hardwarepackagetemplates/" + SelectedHardwarePackageTemplate.Id);
            if (response.IsSuccessStatusCode)
            {
                // The local copy is removed only after the server confirms the delete, so a failed
                // request leaves the list as it was.
                VML.HardwarePackageTemplateViewModel.HardwarePackageTemplateCollection.Remove(t => t.Id.Equals(SelectedHardwarePackageTemplate.Id));
                // Moves the selection to the first remaining template, or to null when none is
                // left; the selection setter then reloads the details, and null clears them.
                if (VML.HardwarePackageTemplateViewModel.HardwarePackageTemplateCollection.Count > 0)
                {
                    VML.HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplate = VML.HardwarePackageTemplateViewModel.HardwarePackageTemplateCollection[0];
                }
                else 
                {
                    VML.HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplate = null;
                }
                return true;
            }
            else
            {
                Logger.ServerResponseError(response, "RemoveHardwarePackageTemplate");
                return false;
            }
        }

        #endregion
    }
}
