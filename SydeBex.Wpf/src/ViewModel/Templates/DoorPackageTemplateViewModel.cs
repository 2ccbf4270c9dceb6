/*
 * Manages door package templates stored on a server. It builds templates from the selected door
 * packages and posts them, loads and sorts the template list, shares templates with users, removes
 * users from a template, deletes templates, and assembles new door packages from templates for the
 * current project. Calls go through VML.Client, with VML.Mapper converting between models and
 * DTOs. Failed responses are logged with Logger.ServerResponseError and reported as false or as
 * error entries. SelectedTemplate is the shared state for the single-template calls, while
 * SelectedTemplates feeds sharing and applying. Field headers and layout checks depend on the
 * master structure and the current project held by other view models.
 */
namespace SydeBex.Wpf.ViewModel.Templates
{
    #region Using

    using AutoMapper;
    using GalroVik.API.Dto.Door;
    using GalroVik.API.Dto.User;
    using SydeBex.Wpf.Extension;
    using SydeBex.Wpf.Models;
    using SydeBex.Wpf.Models.ResultObjects;
    using SydeBex.Wpf.Models.Templates;
    using SydeBex.Wpf.Utils;
    using SydeBex.Wpf.View.Templates;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Data;

    #endregion Using

    public class DoorPackageTemplateViewModel : BaseViewModel
    {
        #region Private declaration

        private DoorPackageTemplate _selectedTemplate;
        private CollectionView _templatesCollectionView;
        private ObservableCollection<DoorPackageTemplate> _templatesList;
        private ObservableCollection<DoorPackageDetail> _packageDetails;
        private ObservableCollection<User> _sharedUsers;
        private CollectionView _sharedUsersCollectionView;
        private ObservableCollection<DoorPackageTemplate> _doorPackageTemplateCollection;

        #endregion Private declaration

        #region Constructor

        public DoorPackageTemplateViewModel()
        {
            // PackageDetails is created here and afterwards only cleared and refilled in place, so
            // LoadDoorPackageDetails can call Clear without a null check and bindings keep the
            // same collection instance.
            PackageDetails = new ObservableCollection<DoorPackageDetail>();
        }

        #endregion Constructor

        #region Properties

        public DoorPackageTemplate SelectedTemplate
        {
            get => _selectedTemplate;

            set
            {
                _selectedTemplate = value;
                OnPropertyChanged(nameof(SelectedTemplate));
            }
        }

        public CollectionView TemplatesCollectionView
        {
            get => _templatesCollectionView;

            set
            {
                _templatesCollectionView = value;
                OnPropertyChanged(nameof(TemplatesCollectionView));
            }
        }

        public ObservableCollection<DoorPackageTemplate> TemplatesList
        {
            get => _templatesList;

            set
            {
                _templatesList = value;
                OnPropertyChanged(nameof(TemplatesList));
            }
        }

        public ObservableCollection<DoorPackageDetail> PackageDetails
        {
            get => _packageDetails;

            set
            {
                _packageDetails = value;
                OnPropertyChanged(nameof(PackageDetails));
            }
        }

        public ObservableCollection<User> SharedUsers
        {
            get => _sharedUsers;

            set
            {
                _sharedUsers = value;
                OnPropertyChanged(nameof(SharedUsers));
            }
        }

        public CollectionView SharedUsersCollectionView
        {
            get => _sharedUsersCollectionView;

            set
            {
                _sharedUsersCollectionView = value;
                OnPropertyChanged(nameof(SharedUsersCollectionView));
            }
        }

        /// <summary>
        /// This multi-selection is read by ShareWithUsers and ApplyTemplates and is not initialised
        /// here, so it must be assigned before either is called, because iterating a null list
        /// throws.
        /// </summary>
        public List<DoorPackageTemplate> SelectedTemplates { get; set; }

        public ObservableCollection<DoorPackageTemplate> DoorPackageTemplateCollection
        {
            get
            {
                return _doorPackageTemplateCollection;
            }

            set
            {
                // The notification and auto-selection run only when a different instance is
                // assigned. The value must then be non-null because Count is read right after
                // assignment. An empty collection leaves SelectedTemplate unchanged.
                if (_doorPackageTemplateCollection != value)
                {
                    _doorPackageTemplateCollection = value;
                    OnPropertyChanged(nameof(DoorPackageTemplateCollection));

                    if (_doorPackageTemplateCollection.Count > 0) SelectedTemplate = _doorPackageTemplateCollection[0];
                }
            }
        }

        public DoorPackageTemplateWindow DoorPackageTemplateWindow { get; set; }

        #endregion Properties

        #region Functions

        public async Task<Boolean> CreateDoorPackageTemplates()
        {
            // Posts one template per selected door package and runs the posts concurrently. The
            // individual Boolean results are not inspected, so this returns true once every post
            // has finished, whatever their outcomes.
            await Task.WhenAll(VML.DoorPackageViewModel.SelectedDoorPackages.Select(t => CreateDoorPackageTemplate(t)));
            return true;
        }

        public async Task<Boolean> CreateDoorPackageTemplate(DoorPackage doorPackage)
        {
            // Copies the package's field values into a new template. The object initializer sets
            // no Id.
            DoorPackageTemplate templateSend = new DoorPackageTemplate
            {
                Name = doorPackage.Name,
                D11 = doorPackage.D11,
                D2 = doorPackage.D2,
                D20 = doorPackage.D20,
                D21 = doorPackage.D21,
                D22 = doorPackage.D22,
                D23 = doorPackage.D23,
                D24 = doorPackage.D24,
                D25 = doorPackage.D25,
                D26 = doorPackage.D26,
                D27 = doorPackage.D27,
                D28 = doorPackage.D28,
                D3 = doorPackage.D3,
                D4 = doorPackage.D4,
                D5 = doorPackage.D5,
                D6 = doorPackage.D6,
                D7 = doorPackage.D7,
                D8 = doorPackage.D8,
                D9 = doorPackage.D9,
                Fly = doorPackage.Fly,
                Panel = doorPackage.Panel
            };

            String url = $"templates/doorPackage";
            DoorPackageTemplateDto templateDto = VML.Mapper.Map<DoorPackageTemplateDto>(templateSend);
            HttpResponseMessage response = await VML.Client.PostAsJsonAsync(url, templateDto);
            // Success is decided by the status code alone and the response body is not read. On
            // failure the response is logged under this method's name and false is returned.
            if (response.IsSuccessStatusCode) return true;
            Logger.ServerResponseError(response, "CreateDoorPackageTemplate");
            return false;
        }

        public async Task<Boolean> GetDoorPackageTemplates()
        {
            HttpResponseMessage response = await VML.Client.GetAsync($"templates/doorPackage");
            if (response.IsSuccessStatusCode)
            {
                IEnumerable<DoorPackageTemplateDto> dtoTemplates = await response.Content.ReadAsAsync<IEnumerable<DoorPackageTemplateDto>>();
                IEnumerable<DoorPackageTemplate> templates = VML.Mapper.Map<IEnumerable<DoorPackageTemplate>>(dtoTemplates);
                // Templates are sorted by Name before wrapping. A new collection and a new default
                // view are built on every call, so a view obtained earlier keeps pointing at the
                // old list.
                TemplatesList = new ObservableCollection<DoorPackageTemplate>(templates.OrderBy(x => x.Name));
                TemplatesCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(TemplatesList);
                return true;
            }
            Logger.ServerResponseError(response, "GetDoorPackageTemplates");
            return false;
        }

        public async Task<Boolean> GetSharedUsers()
        {
            // SelectedTemplate must be set because its Id forms the request path. On success
            // SharedUsers and its view are replaced wholesale rather than updated in place.
            HttpResponseMessage response = await VML.Client.GetAsync($"templates/doorPackage/{SelectedTemplate.Id}/users");
            if (response.IsSuccessStatusCode)
            {
                ObservableCollection<UserDto> usersDto = await response.Content.ReadAsAsync<ObservableCollection<UserDto>>();
                SharedUsers = VML.Mapper.Map<ObservableCollection<User>>(usersDto);
                SharedUsersCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(SharedUsers);
                return true;
            }
            Logger.ServerResponseError(response, "GetSharedUsers");
            return false;
        }

        public void LoadDoorPackageDetails()
        {
            // Clearing first means repeated calls never leave stale rows behind. With no selection
            // the list simply ends up empty.
            PackageDetails.Clear();
            if (SelectedTemplate != null)
            {
                // Nested fields are passed with a '.Content' suffix so the name matches the master
                // structure entry. D2, D5 and D6 are dereferenced directly and must be non-null,
                // while D7, D8 and D9 may be null and then give a null Content.
                CreateAndAddPackageDetail("D11", SelectedTemplate.D11);
                CreateAndAddPackageDetail("D2.Content", SelectedTemplate.D2.Content);
                CreateAndAddPackageDetail("D20", SelectedTemplate.D20);
                CreateAndAddPackageDetail("D21", SelectedTemplate.D21);
                CreateAndAddPackageDetail("D22", SelectedTemplate.D22);
                CreateAndAddPackageDetail("D23", SelectedTemplate.D23);
                CreateAndAddPackageDetail("D24", SelectedTemplate.D24);
                CreateAndAddPackageDetail("D25", SelectedTemplate.D25);
                CreateAndAddPackageDetail("D26", SelectedTemplate.D26);
                CreateAndAddPackageDetail("D27", SelectedTemplate.D27);
                CreateAndAddPackageDetail("D28", SelectedTemplate.D28);
                CreateAndAddPackageDetail("D3", SelectedTemplate.D3);
                CreateAndAddPackageDetail("D4", SelectedTemplate.D4);
                CreateAndAddPackageDetail("D5.Content", SelectedTemplate.D5.Content);
                CreateAndAddPackageDetail("D6.Content", SelectedTemplate.D6.Content);
                CreateAndAddPackageDetail("D7.Content", SelectedTemplate.D7?.Content);
                CreateAndAddPackageDetail("D8.Content", SelectedTemplate.D8?.Content);
                CreateAndAddPackageDetail("D9.Content", SelectedTemplate.D9?.Content);
                CreateAndAddPackageDetail("Fly", SelectedTemplate.Fly);
            }
        }

        private void CreateAndAddPackageDetail(String fieldName, String value)
        {
            // A master entry with this exact field name must exist, because masterField is
            // dereferenced below without a null check.
            MasterDoorTemplateStructure masterField = VML.DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(s => s.FieldName.Equals(fieldName));

            Project currentProject = VML.ProjectViewModel.CurrentProject;
            // The header comes from the entry in the project's language, or else from the first
            // header. An empty LanguageHeaders list makes First throw.
            String header = masterField.LanguageHeaders.FirstOrDefault(h => h.Language == currentProject.LanguageId) != null ?
                            masterField.LanguageHeaders.FirstOrDefault(h => h.Language == currentProject.LanguageId).Header : masterField.LanguageHeaders.First().Header;

            DoorPackageDetail detail = new DoorPackageDetail
            {
                FieldHeader = header,
                FieldName = fieldName.Split('.')[0],
                Content = value
            };

            PackageDetails.Add(detail);
        }

        public async Task<List<String>> ShareWithUsers()
        {
            // Holds the name of a template that is skipped because every selected user already had
            // it, just before that name goes into the error list.
            String templateName = null;

            List<String> errorTemplateList = new List<String>();

            foreach (DoorPackageTemplate template in SelectedTemplates)
            {
                if (template.Users == null)
                    template.Users = new List<TemplateUser>();

                // This is an inner join on user Id, where each selected user already listed in the
                // template's Users yields one entry. With three selected users of whom one is
                // already listed, Count is 1.
                var alreadySharedUsers = VML.UserViewModel.SelectedUsers.Join(template.Users,
                k => k.Id,
                p => p.UserId,
                (k, p) => new { TestUser = k }).ToList();

                // Join plus ToList never yields null, so the count decides the branch. If every
                // selected user is already listed, the template name goes into the error list and
                // nothing is sent.
                if (alreadySharedUsers != null && alreadySharedUsers.Count != VML.UserViewModel.SelectedUsers.Count)
                {
                    // For each selected user the missing link is added and then the whole Users
                    // list is PUT again, so one request is made per selected user, including users
                    // already present. Owner is true only for the current project's user.
                    foreach (User user in VML.UserViewModel.SelectedUsers)
                    {
                        if (!template.Users.Any(x => x.UserId.Equals(user.Id)))
                        {
                            template.Users.Add(new TemplateUser { UserId = user.Id, Owner = VML.ProjectViewModel.CurrentProject.UserId.Equals(user.Id) });
                        }

                        DoorPackageTemplateDto dtoTemplate = VML.Mapper.Map<DoorPackageTemplateDto>(template);

                        HttpResponseMessage response = await VML.Client.PutAsJsonAsync(
                            $"templates/doorPackage/{dtoTemplate.Id}/users", dtoTemplate.Users);

                        if (response.IsSuccessStatusCode)
                        {
                            DoorPackageTemplateDto updatedTemplate = await response.Content.ReadAsAsync<DoorPackageTemplateDto>();
                            DoorPackageTemplate updatedDoorPackageTemplate = VML.Mapper.Map<DoorPackageTemplate>(updatedTemplate);

                            if (updatedDoorPackageTemplate != null)
                            {
                                // The server's copy replaces the entry with the same Id in
                                // TemplatesList of the instance held by VML, keeping the displayed
                                // list in step with the server.
                                VML.DoorPackageTemplateViewModel.TemplatesList.ReplaceItem(e => e.Id.Equals(template.Id), updatedDoorPackageTemplate);
                            }
                        }
                        else
                        {
                            Logger.ServerResponseError(response, nameof(ShareWithUsers));
                            // A template name is added once per failed request, so the returned
                            // list can hold the same name more than once.
                            errorTemplateList.Add(template.Name);
                        }
                    }
                }
                else
                {
                    templateName = template.Name;
                    errorTemplateList.Add(templateName);
                }
            }

            // The list is empty when every template was shared without an error response.
            // Otherwise it names the templates that were skipped or got a failing response.
            return errorTemplateList;
        }

        public DoorPackage GetAssembledPackage(DoorPackageTemplate template)
        {
            // The new package gets a name not yet used by an existing door package, as built by
            // GetName.
            String packageName = GetName(template.Name);

            ICollection<DoorTemplateStructure> doorPackageFields = VML.ProjectViewModel.GetDoorPackageFields();

            // Each field keeps the template's value only if the project layout contains it, and is
            // null otherwise. Nested fields are wrapped in fresh DoorField objects, and D2, D5 and
            // D6 must be non-null on the template.
            DoorPackage package = new DoorPackage()
            {
                Name = packageName,
                D11 = GetValueForPackage(doorPackageFields, template.D11, "D11"),
                D2 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D2.Content, "D2.Content")
                },
                D20 = GetValueForPackage(doorPackageFields, template.D20, "D20"),
                D21 = GetValueForPackage(doorPackageFields, template.D21, "D21"),
                D22 = GetValueForPackage(doorPackageFields, template.D22, "D22"),
                D23 = GetValueForPackage(doorPackageFields, template.D23, "D23"),
                D24 = GetValueForPackage(doorPackageFields, template.D24, "D24"),
                D25 = GetValueForPackage(doorPackageFields, template.D25, "D25"),
                D26 = GetValueForPackage(doorPackageFields, template.D26, "D26"),
                D27 = GetValueForPackage(doorPackageFields, template.D27, "D27"),
                D28 = GetValueForPackage(doorPackageFields, template.D28, "D28"),
                D3 = GetValueForPackage(doorPackageFields, template.D3, "D3"),
                D4 = GetValueForPackage(doorPackageFields, template.D4, "D4"),
                D5 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D5.Content, "D5.Content")
                },
                D6 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D6.Content, "D6.Content")
                },
                D7 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D7?.Content, "D7.Content")
                },
                D8 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D8?.Content, "D8.Content")
                },
                D9 = new DoorField
                {
                    Content = GetValueForPackage(doorPackageFields, template.D9?.Content, "D9.Content")
                },
                Fly = GetValueForPackage(doorPackageFields, template.Fly, "Fly"),
                Panel = GetValueForPackage(doorPackageFields, template.Panel, "Panel"),
                ProjectID = VML.ProjectViewModel.CurrentProject.Id
            };

            // Project codes are created from the same field list after the package is built and
            // before it is returned.
            VML.ProjectCodeViewModel.CreateProjectCodesForDoorPackageTemplate(package, doorPackageFields);

            return package;
        }

        public String GetValueForPackage(ICollection<DoorTemplateStructure> doorPackageFields, String value, String fieldName)
        {
            // For example, if the layout lists 'D11' but not 'D23', a call for 'D11' returns the
            // given value and a call for 'D23' returns null whatever the value.
            Boolean templatePropertyInDoorPackage = doorPackageFields.Any(s => s.FieldName.Equals(fieldName));
            if (templatePropertyInDoorPackage)
                return value;
            return null;
        }

        public async Task<List<DoorPackageCreationResult>> ApplyTemplates()
        {
            List<DoorPackageCreationResult> results = new List<DoorPackageCreationResult>();
            // Templates are applied one after another, each awaited before the next. Results
            // therefore appear in the same order as SelectedTemplates.
            foreach (DoorPackageTemplate template in SelectedTemplates)
            {
                DoorPackageCreationResult result = await CreateDoorPackageFromTemplate(template);
                results.Add(result);
            }

            return results;
        }

        public async Task<DoorPackageCreationResult> CreateDoorPackageFromTemplate(DoorPackageTemplate template)
        {
            DoorPackage doorPackage = GetAssembledPackage(template);
            DoorPackageCreationResult result = new DoorPackageCreationResult() { Name = template.Name };

            // Failure is reported only as a flag. On success NonExistingFields lists the headers
            // of fields the project layout lacks, or stays null when there are none.
            Boolean success = await VML.DoorPackageViewModel.ValidateAndAddDoorPackage(doorPackage);

            if (!success) result.Failure = true;
            else
            {
                String additionalValuesString = GetAdditionalValuesString(doorPackage);
                result.NonExistingFields = additionalValuesString;
            }

            return result;
        }

        private String GetAdditionalValuesString(DoorPackage package)
        {
            // This call goes through the instance held by VML.
            List<String> additionalValues = VML.DoorPackageTemplateViewModel.GetAdditionalValues(package);
            if (additionalValues.Count > 0)
            {
                String valuesString = String.Empty;
                // Items are joined with commas and no trailing separator. For ['Width', 'Height']
                // the loop adds 'Width,' and then 'Height' is appended, giving 'Width,Height'. An
                // empty list returns null rather than an empty string.
                for (int a = 0; a < additionalValues.Count - 1; a++)
                {
                    valuesString += additionalValues[a] + ",";
                }
                valuesString += additionalValues[additionalValues.Count - 1];
                return valuesString;
            }

            return null;
        }

        public List<String> GetAdditionalValues(DoorPackage doorPackage)
        {
            IEnumerable<DoorTemplateStructure> nonPackageDoorFields = GetNonPackageFields();
            List<String> additionalValues = new List<String>();

            foreach (DoorTemplateStructure field in nonPackageDoorFields)
            {
                // The lookup is made against SelectedTemplate, and the field's header is collected
                // whenever the lookup for its name returns non-null.
                object templateProperty = ObjectUtil.GetPropertyInfo(SelectedTemplate, field.FieldName);
                if (templateProperty != null)
                {
                    additionalValues.Add(field.Header);
                }
            }

            return additionalValues;
        }

        /// <summary>
        /// Lazily yields every known package field that the project's layout lacks. The header is
        /// taken in the project's language, falling back to the first header the field has.
        /// </summary>
        private IEnumerable<DoorTemplateStructure> GetNonPackageFields()
        {
            ICollection<DoorTemplateStructure> doorPackageFields = VML.ProjectViewModel.GetDoorPackageFields();
            // Iterates the fixed list of package field names, so the output follows that list's
            // order. GetDoorPackageFields is read once per enumeration, not once per item.
            foreach (String doorPackageField in DoorPackageUtil.doorPackageFields)
            {
                if (!doorPackageFields.Any(f => f.FieldName.Equals(doorPackageField)))
                {
                    // A master entry with this name must exist, because its FieldName and
                    // LanguageHeaders are read without a null check.
                    MasterDoorTemplateStructure masterDoorTemplate =
                        VML.DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(s => s.FieldName.Equals(doorPackageField));
                    DoorTemplateStructure doorPackageField1 = new DoorTemplateStructure()
                    {
                        FieldName = masterDoorTemplate.FieldName,
                        Header = (masterDoorTemplate.LanguageHeaders.FirstOrDefault(h => h.Language == VML.ProjectViewModel.CurrentProject.LanguageId) ?? masterDoorTemplate.LanguageHeaders.First()).Header
                    }
                    ;
                    yield return doorPackageField1;
                }
            }
        }

        private String GetName(String name)
        {
            int postfixCounter = 0;
            String newName = name;
            // Suffixes are always appended to the original name. If 'Door' and 'Door_1' exist, the
            // loop tries 'Door_1' and then 'Door_2' and returns 'Door_2'. An unused name is
            // returned unchanged.
            while (HasName(newName))
            {
                postfixCounter++;
                newName = name + "_" + postfixCounter;
            }
            return newName;
        }

        private Boolean HasName(String name)
        {
            // Compares exactly and case-sensitively against each door package name. Every Name
            // must be non-null because Equals is called on it.
            foreach (DoorPackage doorPackage in VML.DoorPackageViewModel.DoorPackageCollection)
            {
                if (doorPackage.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        #region Remove Functions

        public async Task RemoveUsersFromTemplate()
        {
            // Deletes run concurrently, and the selection is cleared only after all of them
            // finish, whether or not each one succeeded.
            await Task.WhenAll(VML.UserViewModel.SelectedUsers.Select(s => RemoveUserById(s.Id)));
            VML.UserViewModel.SelectedUsers = null;
        }

        public async Task<Boolean> RemoveUserById(string userId)
        {
            // SelectedTemplate must be non-null because its Id forms the request path.
            HttpResponseMessage response = await VML.Client.DeleteAsync($"templates/doorPackage/{SelectedTemplate.Id}/users/{userId}");

            if (response.IsSuccessStatusCode)
            {
                // If the user is not in SharedUsers, FirstOrDefault yields null and Remove leaves
                // the collection unchanged.
                SharedUsers.Remove(SharedUsers.FirstOrDefault(x => x.Id.Equals(userId)));
                return true;
            }
            Logger.ServerResponseError(response, "RemoveUserById");
            return false;
        }

        public async Task<Boolean> RemoveSelectedTemplate()
        {
            // SelectedTemplate must be non-null here.
            HttpResponseMessage response = await VML.Client.DeleteAsync($"templates/doorPackage/{(SelectedTemplate).Id}");

            if (response.IsSuccessStatusCode)
            {
                // Removal runs before SelectedTemplate is reassigned because the predicate reads
                // SelectedTemplate.Id. Afterwards the first remaining template is selected, or
                // null when the list is empty.
                TemplatesList.Remove(t => t.Id.Equals(SelectedTemplate.Id));

                if (TemplatesList.Count > 0)
                    SelectedTemplate = TemplatesList[0];
                else
                    SelectedTemplate = null;

                return true;
            }
            Logger.ServerResponseError(response, "RemoveSelectedTemplate");
            return false;
        }

        #endregion Remove Functions

        #endregion Functions
    }
}
