/*
 * Keeps the door-template names and the ordered column structures of the chosen template for the
 * views, loading them over HTTP through the shared VML client and mapper. LoadDoorTemplateMap
 * fills the map of every template, and SetTemplateListForFlyout or SetTemplateInformation then
 * narrows the names to the current project's language and hands a copy to the door template
 * flyout. SetDoorTemplateByName and GetDoorTemplateByName add structures to SelectedStructure,
 * either from the project's own structure when the name is empty or from the server.
 * ShiftDoorTemplates reorders columns, carries each column's Qty and Surf companions along, and
 * renumbers ColumnOrder from the moved position.
 */
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalroVik.API.Dto.Door;
using SydeBex.Wpf.ViewModel.Flyouts;

namespace SydeBex.Wpf.ViewModel
{
    public class DoorTemplateViewModel : BaseViewModel
    {                               
        private ObservableCollection<string> _doorTemplates;

        /// <summary>
        /// Templates of every language, as read from the server; SetTemplateListForFlyout filters
        /// it by language.
        /// </summary>
        private ObservableCollection<DoorTemplateMapItem> _doorTemplatesMap;

        /// <summary>
        /// Columns of the shown template, kept in display order, which ShiftDoorTemplates indexes
        /// by position.
        /// </summary>
        private ObservableCollection<DoorTemplateStructure> _selectedStructure;


        public DoorTemplateViewModel()
        {
            // Created up front so AddOrderedItems and the shift methods always have a collection
            // to work on.
            SelectedStructure = new ObservableCollection<DoorTemplateStructure>();
        }

        public ObservableCollection<DoorTemplateMapItem> DoorTemplatesMap
        {
            get => _doorTemplatesMap;
            set
            {
                _doorTemplatesMap = value;
                // Rebuilds the name list from all entries, across every language, so the value
                // must not be null. Setting DoorTemplates raises its own change notice before this
                // property's.
                DoorTemplates = new ObservableCollection<string>(
                    _doorTemplatesMap.Select(a => a.Name)
                    );
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> DoorTemplates
        {
            get => _doorTemplates;
            set
            {
                _doorTemplates = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<DoorTemplateStructure> SelectedStructure
        {
            get => _selectedStructure;
            set
            {
                _selectedStructure = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by a successful LoadMasterTemplate; a failed load leaves the previous value.
        /// </summary>
        public ICollection<MasterDoorTemplateStructure> MasterTemplateStructure { get; set; }

        public async Task<bool> LoadMasterTemplate()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("doorTemplates/master");
            if (response.IsSuccessStatusCode)
            {
                MasterDoorTemplateDto masterTemplate = await response.Content.ReadAsAsync<MasterDoorTemplateDto>();
                MasterDoorTemplate item = VML.Mapper.Map<MasterDoorTemplate>(masterTemplate);
                MasterTemplateStructure = item.DoorTemplateStructure;
                return true;
            }

            // On a failed status the error is logged and false is returned, with no state changed.
            Logger.ServerResponseError(response, "LoadMasterTemplate");

            return false;
        }

        public async Task<bool> LoadDoorTemplateMap()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("doorTemplates/map");
            if (response.IsSuccessStatusCode)
            {
                ObservableCollection<DoorTemplateMetadataDto> doorTemplateMap =
                    await response.Content.ReadAsAsync<ObservableCollection<DoorTemplateMetadataDto>>();
                // Goes through the DoorTemplatesMap setter, so DoorTemplates is rebuilt with the
                // unfiltered names.
                DoorTemplatesMap = VML.Mapper.Map<ObservableCollection<DoorTemplateMapItem>>(doorTemplateMap);

                return true;
            }

            Logger.ServerResponseError(response, "LoadDoorTemplateMap");

            return false;
        }

        public async Task<bool> SetDoorTemplateByName(string templateName)
        {
            // A null name returns false. An empty name means the project's own structure. Any
            // other name is fetched from the server.
            if (templateName != null)
            {
                if (templateName.Equals(""))
                {
                    ICollection<DoorTemplateStructure> structures =
                        VML.ProjectViewModel.CurrentProject.ProjectDoorStructure;
                    if (structures != null)
                    {
                        // Returns false if the project has no structure. Otherwise its columns are
                        // added with ColumnOrder as the ordering key.
                        SelectedStructure.AddOrderedItems(structures, s => s.ColumnOrder);
                        return true;
                    }
                }
                else
                {
                    // Delegates to the overload that takes the template name from the flyout's
                    // SelectedTemplate.
                    return await GetDoorTemplateByName();
                }
            }

            return false;
        }

        public async Task<bool> GetDoorTemplateByName()
        {
            string templateName = VML.DoorTemplateFlyoutViewModel.SelectedTemplate;
            return await GetDoorTemplateByName(templateName);
        }

        public async Task<bool> GetDoorTemplateByName(string templateName)
        {
            // The name is appended directly to the route, for example "doorTemplates/" plus the
            // name.
            HttpResponseMessage response = await VML.Client.GetAsync("doorTemplates/" + templateName);
            if (response.IsSuccessStatusCode)
            {
                List<DoorTemplateStructureDto> doorTemplateStructures =
                    (await response.Content.ReadAsAsync<DoorTemplateDto>()).DoorTemplateStructure;
                ObservableCollection<DoorTemplateStructure> structures =
                    VML.Mapper.Map<ObservableCollection<DoorTemplateStructure>>(doorTemplateStructures);

                // The server's columns are added using ColumnOrder as the key, the same as the
                // project-structure path.
                SelectedStructure.AddOrderedItems(structures, s => s.ColumnOrder);

                return true;
            }

            Logger.ServerResponseError(response, "GetDoorTemplateByName");

            return false;
        }

        public void SetTemplateListForFlyout()
        {
            // Does nothing without a current project. DoorTemplatesMap must already be loaded or
            // the Where call fails.
            if (VML.ProjectViewModel.CurrentProject != null)
            {
                if (VML.ProjectViewModel.CurrentProject.LanguageId == 0)
                {
                    // A project with no language takes the user's language: "2", "3" or "4" map to
                    // 2, 3 or 4, and any other string, null included, maps to 1.
                    VML.ProjectViewModel.CurrentProject.LanguageId =
                        VML.UserViewModel.LoggedInUser.LanguageId switch
                        {
                            "2" => 2,
                            "3" => 3,
                            "4" => 4,
                            _ => 1
                        };
                }

                int languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
                var names = DoorTemplatesMap.Where(a => a.LanguageId == languageId).Select(a => a.Name).OrderBy(a => a);
                // Names are sorted with the default string comparer.
                DoorTemplates = new ObservableCollection<string>(names);
                // The flyout gets its own copy, so the empty entry that SetTemplateInformation
                // inserts does not appear in DoorTemplates.
                VML.DoorTemplateFlyoutViewModel.DoorTemplates = 
                    new ObservableCollection<string>(DoorTemplates);
                
                // Outside Edit mode the first name is preselected, or null when the language has
                // no templates; in Edit mode the flyout keeps its selection.
                if (VML.AddEditProjectsFlyoutViewModel.CurrentMode != AddEditProjectFlyoutViewModel.Mode.Edit)
                {
                    VML.DoorTemplateFlyoutViewModel.SelectedTemplate = DoorTemplates.FirstOrDefault();
                }
            }
        }

        public void SetTemplateInformation()
        {
            SetTemplateListForFlyout();
            // The empty entry at the top stands for the project's own structure, matching the
            // empty-name case of SetDoorTemplateByName.
            VML.DoorTemplateFlyoutViewModel.DoorTemplates.Insert(0, "");
            VML.DoorTemplateFlyoutViewModel.SelectedTemplate = "";
            VML.DoorTemplateViewModel.SelectedStructure.AddOrderedItems(VML.ProjectViewModel.CurrentProject.ProjectDoorStructure,
                s => s.ColumnOrder);
            // Renumbers every column to 1..N. With no columns the call is (0, -1) and the loop
            // does not run.
            AdjustColumnOrders(0, SelectedStructure.Count - 1);
        }

        /// <summary>
        /// Gives positions start..end consecutive orders, continuing from the item before start, or
        /// from 1 when start is 0. For example, orders [1,2,7,9] with (2,3) become [1,2,3,4]. When
        /// end is below start, nothing changes.
        /// </summary>
        public void AdjustColumnOrders(int start, int end)
        {
            int updatedOrder = 1;
            if (start != 0)
                updatedOrder = SelectedStructure[start - 1].ColumnOrder + 1;

            while (start <= end)
            {
                SelectedStructure[start].ColumnOrder = updatedOrder;
                updatedOrder = updatedOrder + 1;
                start = start + 1;
            }
        }

        /// <summary>
        /// Moves a column and keeps its linked "&lt;base&gt;.Qty" and "&lt;base&gt;.Surf" columns
        /// right after it. The base is the FieldName text before the first '.'. movingLeft is true
        /// when the column moves left.
        /// </summary>
        public void ShiftDoorTemplates(int currentIndex, int newIndex)
        {
            bool movingLeft = currentIndex > newIndex;

            // Moving right past a column also skips that column's Qty and Surf companions, so the
            // moved column never lands between a base column and its companions.
            if (!movingLeft)
                newIndex = GetPossibleMovableIndex(newIndex);

            DoorTemplateStructure structure = SelectedStructure[currentIndex];
            ShiftDoorTemplate(currentIndex, newIndex, structure);

            // add extra check for qty and surf fields
            string fieldBase = structure.FieldName.Split('.')[0];
            DoorTemplateStructure movableQtyField = GetQtyField(fieldBase);
            DoorTemplateStructure movableSurfField = GetSurfField(fieldBase);
            if (movableQtyField != null)
            {
                currentIndex = SelectedStructure.IndexOf(movableQtyField);
                // Moving left, the companion goes right after the column just placed. Moving
                // right, the same index works, because removing the companion from before it
                // shifts the column down by one. For example, [A, A.Qty, B, C] with A moved to 3
                // gives [B, C, A, A.Qty].
                newIndex = movingLeft ? newIndex + 1 : newIndex;
                ShiftDoorTemplate(currentIndex, newIndex, movableQtyField);
            }

            if (movableSurfField != null)
            {
                currentIndex = SelectedStructure.IndexOf(movableSurfField);
                newIndex = movingLeft ? newIndex + 1 : newIndex;
                ShiftDoorTemplate(currentIndex, newIndex, movableSurfField);
            }
        }

        /// <summary>
        /// This func is to check to see if the newIndex contains Qty and/or Surf, and set the newIndex to those indexes
        /// </summary>
        /// <param name="newIndex"></param>
        /// <returns></returns>
        private int GetPossibleMovableIndex(int newIndex)
        {
            // Adds one for each companion of the target column found anywhere in
            // SelectedStructure.
            string fieldBase = SelectedStructure[newIndex].FieldName.Split('.')[0];
            DoorTemplateStructure movableQtyField = GetQtyField(fieldBase);
            DoorTemplateStructure movableSurfField = GetSurfField(fieldBase);
            if (movableQtyField != null)
            {
                newIndex++;
            }
            if (movableSurfField != null)
            {
                newIndex++;
            }

            return newIndex;
        }

        private void ShiftDoorTemplate(int currentIndex, int newIndex, DoorTemplateStructure structure)
        {
            // Moving a column onto its own position changes neither the list nor the orders.
            if (currentIndex == newIndex) return;
            
            // default to moving from right to left
            int startIndex = 0;
            int endIndex = 0;
            int adjustStartIndex = 0;

            // moving field from left to right
            if (currentIndex < newIndex)
            {
                endIndex = SelectedStructure.Count - 1;

                // A left-to-right move onto the last index starts at the last index itself, since
                // there is no position after it.
                if (newIndex != (SelectedStructure.Count - 1))
                    startIndex = newIndex + 1;
                else startIndex = newIndex;

                // Renumbering starts from the earlier of the two positions, because every column
                // from there to the end may have shifted.
                adjustStartIndex = currentIndex;
            }
            else
            {
                startIndex = newIndex + 1;
                endIndex = currentIndex - 1;
                // Moving left, the columns from newIndex+1 to currentIndex-1 are the ones that
                // shift right by one.
                adjustStartIndex = newIndex;
            }

            IncreaseStructureOrder(startIndex, endIndex, 1);

            // The column is removed before it is inserted, so newIndex counts positions in the
            // list without it.
            SelectedStructure.RemoveAt(currentIndex);
            SelectedStructure.Insert(newIndex, structure);

            // After the move, every column from the earlier position to the end gets consecutive
            // orders.
            AdjustColumnOrders(adjustStartIndex, SelectedStructure.Count - 1);
        }

        /// <summary>
        /// Walks from endIndex down to startIndex and hands out descending orders, beginning with
        /// the order at startIndex plus endIndex plus gap. For example, orders [3,4,5] at indices
        /// 2..4 with gap 1 give 8 to index 4, 7 to index 3 and 6 to index 2.
        /// </summary>
        private void IncreaseStructureOrder(int startIndex, int endIndex, int gap)
        {
            var tempEnd = endIndex;
            int updatedOrder = (SelectedStructure[startIndex].ColumnOrder + endIndex) + gap;
            while (tempEnd >= startIndex)
            {
                SelectedStructure[tempEnd].ColumnOrder = updatedOrder;
                updatedOrder = updatedOrder - 1;
                tempEnd = tempEnd - 1;
            }
        }

        public DoorTemplateStructure GetQtyField(string fieldName)
        {
            // Matches only the exact name base plus ".Qty" and returns the first match, or null if
            // there is none.
            return VML.DoorTemplateViewModel.SelectedStructure
                .FirstOrDefault(f => f.FieldName.Equals(fieldName + ".Qty"));
        }

        public DoorTemplateStructure GetSurfField(string fieldName)
        {
            // Matches only the exact name base plus ".Surf" and returns the first match, or null
            // if there is none.
            return VML.DoorTemplateViewModel.SelectedStructure
                .FirstOrDefault(f => f.FieldName.Equals(fieldName + ".Surf"));
        }
    }
}
