/*
 * Offers master template fields not yet in the door template so the user can pick some and add
 * them. The constructor creates NewFields once and a default view over it, filtered by
 * DoorTemplateFilters. LoadNewFields refills that same collection from
 * VML.DoorTemplateViewModel.MasterTemplateStructure, skipping fields already in SelectedStructure
 * and localizing each to the current project's language. AddSelectedFields then walks the ticked
 * entries and adds each one to the project screens and to SelectedStructure. For a SCREENS field
 * whose name contains ".Content", it also adds the matching ".Qty" and ".Surf" fields when the
 * master structure has them.
 */
using System.Collections.ObjectModel;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.ViewModel.Filters;
using System.Threading.Tasks;
using SydeBex.Wpf.Extension;
using System.Linq;
using SydeBex.Wpf.Utils;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class TemplateFieldSelectionViewModel : BaseViewModel
    {
        private ObservableCollection<TemplateSelectionField> _newFields;
        public ObservableCollection<TemplateSelectionField> NewFields 
        {
            get
            {
                return _newFields;
            }

            set
            {
                _newFields = value;
                OnPropertyChanged(nameof(NewFields));
            }
        }
        public CollectionView NewFiledsView { get; set; }
        public TemplateFieldSelectionViewModel()
        {
            NewFields = new ObservableCollection<TemplateSelectionField>();
            // The view and its filter are bound to this collection instance, which is why
            // LoadNewFields clears and refills it instead of replacing it.
            NewFiledsView = (CollectionView)CollectionViewSource.GetDefaultView(NewFields);
            NewFiledsView.Filter = new DoorTemplateFilters().TemplateSelectionFieldFilter;
        }

        public void LoadNewFields()
        {
            // Clearing rather than assigning a new collection keeps the filtered view attached.
            NewFields.Clear();
            foreach (var field in VML.DoorTemplateViewModel.MasterTemplateStructure)
            {
                // A field counts as added when SelectedStructure already holds an entry with
                // exactly the same FieldName.
                if (IsAdded(field.FieldName))
                {
                    continue;
                }

                // Reads CurrentProject for each field, so a project must be current before
                // loading.
                var languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
                TemplateSelectionField newField = new()
                {
                    Field = field.GetStructureFromMasterStructure(languageId)
                };
                NewFields.Add(newField);
            }
        }

        public async Task AddSelectedFields()
        {
            // Entries whose Selected flag is not set are skipped.
            foreach (var fieldView in NewFields)
            {
                if (!fieldView.Selected)
                {
                    continue;
                }

                DoorTemplateStructure field = fieldView.Field;
                DoorTemplateStructure fieldQty = null;
                DoorTemplateStructure fieldSurf = null;
                string fieldName = field.FieldName;
                // For example "A.Content" becomes "A", and the companions "A.Qty" and "A.Surf" are
                // looked up; Replace removes every ".Content" in the name, not just a trailing
                // one.
                if (field.FieldType == DoorFieldType.SCREENS && field.FieldName.Contains(".Content"))
                {
                    fieldName = fieldName.Replace(".Content", string.Empty);
                    fieldQty = GetQtyField(fieldName);
                    fieldSurf = GetSurfField(fieldName);
                }

                // Screens are reloaded once for each selected field, before that field and its
                // companions are added.
                await VML.ScreensViewModel.ReloadScreens();
                await VML.ScreensViewModel.AddFieldToProjectScreens(field);
                VML.DoorTemplateViewModel.SelectedStructure.Add(field);
                // A companion is added only when a master field with that exact name exists.
                if (fieldQty is not null)
                {
                    await VML.ScreensViewModel.AddFieldToProjectScreens(fieldQty);
                    VML.DoorTemplateViewModel.SelectedStructure.Add(fieldQty);
                }
                if (fieldSurf is not null)
                {
                    await VML.ScreensViewModel.AddFieldToProjectScreens(fieldSurf);
                    VML.DoorTemplateViewModel.SelectedStructure.Add(fieldSurf);
                }
                fieldQty = null;
                fieldSurf = null;
            }
        }

        /// <summary>
        /// Returns the first master field named exactly fieldName plus ".Qty", localized to the
        /// project's language, or null when there is none.
        /// </summary>
        public DoorTemplateStructure GetQtyField(string fieldName)
        {
            MasterDoorTemplateStructure field = VML.DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(f => f.FieldName.Equals(fieldName + ".Qty"));
            if (field is not null)
            {
                int languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
                return field.GetStructureFromMasterStructure(languageId);
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetQtyField, but for the ".Surf" companion.
        /// </summary>
        public DoorTemplateStructure GetSurfField(string fieldName)
        {
            MasterDoorTemplateStructure field = VML.DoorTemplateViewModel.MasterTemplateStructure.FirstOrDefault(f => f.FieldName.Equals(fieldName + ".Surf"));
            if (field is not null)
            {
                int languageId = VML.ProjectViewModel.CurrentProject.LanguageId;
                return field.GetStructureFromMasterStructure(languageId);
            }

            return null;
        }

        /// <summary>
        /// Uses case-sensitive string.Equals, so names that differ only in case are not treated as
        /// already added.
        /// </summary>
        private bool IsAdded(string fieldName)
        {
            return VML.DoorTemplateViewModel.SelectedStructure.Contains(s => s.FieldName.Equals(fieldName));
        }
    }
}
