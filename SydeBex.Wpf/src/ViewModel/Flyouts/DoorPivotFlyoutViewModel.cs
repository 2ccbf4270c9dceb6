/*
 * Turns the current door into a vertical list of field rows for a flyout, and sends edits made in
 * that list back to be saved. GeneratePivotView walks the project's door template in column order.
 * Each template name becomes a hardware content or surface row, a document-count row, or a plain
 * text row, and all rows are added to DoorPivotFields. The collection's PropertyUpdateHandler is
 * wired to SetValuesFromDoorPivot, which passes CurrentDoorPivotField to the door view model.
 * CurrentProject and CurrentDoor on the shared VML view models must be set before generation, and
 * CurrentDoorPivotField must point at the edited row when an edit fires.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System.Data;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Enums;
using System;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    /// <summary>
    /// Builds a vertical field/value list for the current door from the project's door template, in
    /// column order.
    /// </summary>
    public class DoorPivotFlyoutViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs NavigationIndex; this class only reads and writes it through that property.
        /// </summary>
        private int _navigateIndex;
        /// <summary>
        /// Created in the constructor, so generation and clearing can use it without a null check
        /// unless a caller assigns null through the setter.
        /// </summary>
        private ObservableDoorPivotCollection _doorPivotFields;
        private DoorPivotField _currentDoorPivotField;
        private string _editingField;
        private bool _fromDoorPivotView;

        /// <summary>
        /// Starts with an empty collection so GeneratePivotView can call Clear on first use. The
        /// update handler is attached later, during generation.
        /// </summary>
        public DoorPivotFlyoutViewModel()
        {
            DoorPivotFields = new ObservableDoorPivotCollection();
            
        }
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is the same,
        /// unlike the other properties here.
        /// </summary>
        public int NavigationIndex
        {
            get => _navigateIndex;
            set
            {
                _navigateIndex = value;
                OnPropertyChanged("NavigationIndex");
            }
        }
        /// <summary>
        /// Has no equality check. A collection assigned here has no PropertyUpdateHandler until
        /// GeneratePivotView runs again, so edits in it are not saved before then.
        /// </summary>
        public ObservableDoorPivotCollection DoorPivotFields
        {
            get => _doorPivotFields;
            set
            {
                _doorPivotFields = value;
                OnPropertyChanged("DoorPivotFields");
            }
        }
        /// <summary>
        /// SetValuesFromDoorPivot saves this value, not the row that raised the event. It must be
        /// set to the edited row before the edit fires, or the wrong row, or null, is handed to the
        /// save.
        /// </summary>
        public DoorPivotField CurrentDoorPivotField
        {
            get => _currentDoorPivotField;
            set
            {

                if (_currentDoorPivotField != value)
                {
                    _currentDoorPivotField = value;
                    OnPropertyChanged("CurrentDoorPivotField");
                }
            }
        }
        /// <summary>
        /// Raises a change notification only when the text actually changes.
        /// </summary>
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
        /// <summary>
        /// One of the "From…" flags; DoorPackageAddFlyoutViewModel.SetCurrentHeader sets this one
        /// to false when the package-add flyout takes over editing.
        /// </summary>
        public bool FromDoorPivotView
        {
            get { return _fromDoorPivotView; }
            set { if (value != _fromDoorPivotView) { _fromDoorPivotView = value; OnPropertyChanged("FromDoorPivotView"); } }
        }
        /// <summary>
        /// Each template field becomes at most one row: hardware slots first, then the document
        /// count, then plain door properties. Empty values are skipped, so the row count can be
        /// smaller than the template.
        /// </summary>
        public void GeneratePivotView()
        {

            // CurrentProject is dereferenced here even when no door is selected. The ordering
            // query is deferred, so ProjectDoorStructure is only read during the foreach.
            IEnumerable<DoorTemplateStructure> templateFields = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.OrderBy(p => p.ColumnOrder);
            // Captured only for the null test; the helper methods read
            // VML.DoorViewModel.CurrentDoor again themselves.
            Door currentDoor = VML.DoorViewModel.CurrentDoor;

            // Cleared even when no door is selected, so a stale door's rows never remain on
            // screen.
            DoorPivotFields.Clear();
            // With no door the collection stays empty and the handler subscription is left as it
            // was.
            if (currentDoor != null)
            {

                foreach (DoorTemplateStructure dts in templateFields)
                {
                    // Hardware lookup is tried first for every template name; for example
                    // "H12.Surf" returns the door's H12 object.
                    Hardware hw = GetHardware(dts.FieldName);
                    // Keeps only the part before the first dot, e.g. "H12.Surf" becomes "H12". A
                    // name with no dot is returned whole.
                    string polishedFieldName = dts.FieldName.Split('.')[0];
                    // A null here means either the name is not a hardware slot or the door's slot
                    // object is null. In the second case "H12.Content" falls through to GetValue,
                    // whose default returns null, so no row is shown.
                    if (hw != null)
                    {
                        // The row is chosen from the ".Content" or ".Surf" suffix of the full
                        // template name.
                        AddFields(hw, polishedFieldName, dts);
                        continue;
                    }
                    else if (dts.FieldName.Equals("AttachedProjectDocumentList"))
                    {
                        // Adds a row even for zero documents, so this field is never hidden the
                        // way empty plain values are.
                        RenderProjectDocumentCount(dts);
                        continue;
                    }
                    // Covers every name that is neither a hardware slot nor the document list,
                    // including "H26", which is read as a plain string here.
                    string value = GetValue(dts.FieldName);
                    // Null or empty values add no row, so a template field with no data on this
                    // door is simply absent.
                    AddStringField(value, dts);
                }
                // Unsubscribed before subscribing, so repeated generation against the same
                // collection keeps a single handler and each edit triggers one save.
                DoorPivotFields.PropertyUpdateHandler -= SetValuesFromDoorPivot;
                // Attaches to whichever collection instance DoorPivotFields holds at this moment.
                DoorPivotFields.PropertyUpdateHandler += SetValuesFromDoorPivot;
            }
        }
        /// <summary>
        /// Always adds a row, even when there are no documents. A count of 0 uses the singular
        /// suffix and any positive count the plural one, e.g. "0 &lt;singular&gt;", "3
        /// &lt;plural&gt;".
        /// </summary>
        private void RenderProjectDocumentCount(DoorTemplateStructure doorTemplate)
        {
            // A missing document list counts as 0. Count() enumerates the list each time the pivot
            // is built.
            int count = VML.DoorViewModel.CurrentDoor.AttachedProjectDocumentList?.Count() ?? 0;
            // Like every row builder here, it puts the template's Header into FieldName and the
            // template's FieldName into FieldHeader. Code that reads the rows must follow this
            // swap.
            DoorPivotFields.Add(new DoorPivotField()
            {
                FieldName = doorTemplate.Header,
                FieldHeader = doorTemplate.FieldName,
                Content = count > 0 ?
                           count.ToString() + " " + AppStrings.DocumentCountEndStringPlural :
                           count.ToString() + " " + AppStrings.DocumentCountEndStringSingular,
                IsReadOnly = doorTemplate.ReadOnly

            });

        }
        /// <summary>
        /// Maps both the ".Content" and ".Surf" template names of a hardware slot to the same
        /// Hardware object; AddFields then decides which part to show. Unlisted names return null
        /// so the caller falls through to the plain fields.
        /// </summary>
        private Hardware GetHardware(string fieldname)
        {
            // Matching is exact and case-sensitive. Slot numbers not listed, such as H4, H18 or
            // H26, return null and are treated as plain fields.
            switch (fieldname)
            {
                case "H1.Content":
                case "H1.Surf": return VML.DoorViewModel.CurrentDoor.H1;

                case "H10.Content":
                case "H10.Surf": return VML.DoorViewModel.CurrentDoor.H10;

                case "H11.Content":
                case "H11.Surf": return VML.DoorViewModel.CurrentDoor.H11;

                case "H12.Content":
                case "H12.Surf": return VML.DoorViewModel.CurrentDoor.H12;

                case "H13.Content":
                case "H13.Surf": return VML.DoorViewModel.CurrentDoor.H13;

                case "H14.Content":
                case "H14.Surf": return VML.DoorViewModel.CurrentDoor.H14;

                case "H15.Content":
                case "H15.Surf": return VML.DoorViewModel.CurrentDoor.H15;

                case "H16.Content":
                case "H16.Surf": return VML.DoorViewModel.CurrentDoor.H16;

                case "H17.Content":
                case "H17.Surf": return VML.DoorViewModel.CurrentDoor.H17;

                case "H19.Content":
                case "H19.Surf": return VML.DoorViewModel.CurrentDoor.H19;

                case "H2.Content":
                case "H2.Surf": return VML.DoorViewModel.CurrentDoor.H2;

                case "H24.Content":
                case "H24.Surf": return VML.DoorViewModel.CurrentDoor.H24;

                case "H25.Content":
                case "H25.Surf": return VML.DoorViewModel.CurrentDoor.H25;

                case "H27.Content":
                case "H27.Surf": return VML.DoorViewModel.CurrentDoor.H27;

                case "H28.Content":
                case "H28.Surf": return VML.DoorViewModel.CurrentDoor.H28;

                case "H29.Content":
                case "H29.Surf": return VML.DoorViewModel.CurrentDoor.H29;

                case "H3.Content":
                case "H3.Surf": return VML.DoorViewModel.CurrentDoor.H3;

                case "H30.Content":
                case "H30.Surf": return VML.DoorViewModel.CurrentDoor.H30;

                case "H31.Content":
                case "H31.Surf": return VML.DoorViewModel.CurrentDoor.H31;

                case "H32.Content":
                case "H32.Surf": return VML.DoorViewModel.CurrentDoor.H32;

                case "H33.Content":
                case "H33.Surf": return VML.DoorViewModel.CurrentDoor.H33;

                case "H35.Content":
                case "H35.Surf": return VML.DoorViewModel.CurrentDoor.H35;

                case "H5.Content":
                case "H5.Surf": return VML.DoorViewModel.CurrentDoor.H5;

                case "H6.Content":
                case "H6.Surf": return VML.DoorViewModel.CurrentDoor.H6;

                case "H7.Content":
                case "H7.Surf": return VML.DoorViewModel.CurrentDoor.H7;

                case "H8.Content":
                case "H8.Surf": return VML.DoorViewModel.CurrentDoor.H8;

                case "H9.Content":
                case "H9.Surf": return VML.DoorViewModel.CurrentDoor.H9;

                case "H40.Content":
                case "H40.Surf": return VML.DoorViewModel.CurrentDoor.H40;

                case "H41.Content":
                case "H41.Surf": return VML.DoorViewModel.CurrentDoor.H41;

                case "H42.Content":
                case "H42.Surf": return VML.DoorViewModel.CurrentDoor.H42;

                case "H43.Content":
                case "H43.Surf": return VML.DoorViewModel.CurrentDoor.H43;

                case "H44.Content":
                case "H44.Surf": return VML.DoorViewModel.CurrentDoor.H44;

                case "H45.Content":
                case "H45.Surf": return VML.DoorViewModel.CurrentDoor.H45;

                case "H46.Content":
                case "H46.Surf": return VML.DoorViewModel.CurrentDoor.H46;

                case "H47.Content":
                case "H47.Surf": return VML.DoorViewModel.CurrentDoor.H47;

                case "H48.Content":
                case "H48.Surf": return VML.DoorViewModel.CurrentDoor.H48;
                
                case "H49.Content":
                case "H49.Surf": return VML.DoorViewModel.CurrentDoor.H49;

                // A null result sends GeneratePivotView on to the document-count check and then
                // GetValue.
                default: return null;
            }
        }
        /// <summary>
        /// Returns null for any name not listed, and such template fields are not shown. Entries
        /// such as "RoomType.Content" or "D2.Content" dereference their sub-object without a null
        /// check.
        /// </summary>
        private string GetValue(string fieldName)
        {
            // Not null-checked here because GeneratePivotView only reaches this method when a door
            // is selected.
            Door door = VML.DoorViewModel.CurrentDoor;

            switch (fieldName)
            {
                // Plain string properties are returned as they are; a null or empty value hides
                // the row.
                case "ProjectId": return door.ProjectId;
                // The case label has a trailing space, so it matches only a template name with
                // that exact trailing space.
                case "MbeProductionId ": return door.MbeProductionId.ToString();
                // The null-conditional call yields null for a missing quantity, so the row is
                // skipped rather than shown as empty.
                case "DoorQty": return door.DoorQty?.ToString();
                case "DoorNo": return door.DoorNo;
                case "Status": return door.Status;
                case "DoorBundle": return door.DoorBundle;
                case "Building": return door.Building;
                case "Comment": return door.Comment;
                case "Revision": return door.Revision;
                case "RoomNo": return door.RoomNo;
                case "RoomType.Content": return door.RoomType.Content;
                case "Func": return door.Func;
                case "LR": return door.LR;
                case "D10": return door.D10;
                case "D11": return door.D11;
                case "D11Qty": return door.D11Qty?.ToString();
                case "D2.Content": return door.D2.Content;
                case "D3": return door.D3;
                case "D4": return door.D4;
                case "D5.Content": return door.D5.Content;
                case "D6.Content": return door.D6.Content;
                case "D7.Content": return door.D7.Content;
                case "D8.Content": return door.D8.Content;
                case "D9.Content": return door.D9.Content;
                case "D20": return door.D20;
                case "D21": return door.D21;
                case "D22": return door.D22;
                case "D23": return door.D23;
                case "D24": return door.D24;
                case "D25": return door.D25;
                case "D26": return door.D26;
                case "D27": return door.D27;
                case "D28": return door.D28;
                case "DC1": return door.DC1;
                case "DC2": return door.DC2;
                case "DC3": return door.DC3;
                case "DC4": return door.DC4;
                case "Floor": return door.Floor;
                case "Fly": return door.Fly;
                case "HC": return door.HC;
                case "H26": return door.H26;
                case "HB": return door.HB;
                case "Panel": return door.Panel;
                case "Secure": return door.Secure;
                case "URF1": return door.URF1;
                case "URF2": return door.URF2;
                case "URF3": return door.URF3;
                case "URF4": return door.URF4;
                case "URF5": return door.URF5;
                case "URF6": return door.URF6;
                case "URF7": return door.URF7;
                case "URF8": return door.URF8;
                case "DoorId": return door.DoorId;
                case "Id": return door.Id;
                // If the door has no Revit object, every "Revit." entry yields null and none of
                // those rows appear.
                case "Revit.RevitId": return door.Revit?.RevitId;
                case "Revit.SoundProof": return door.Revit?.SoundProof;
                case "Revit.Format": return door.Revit?.Format;
                case "Revit.WallThickness": return door.Revit?.WallThickness;
                case "Revit.Fireres": return door.Revit?.Fireres;
                case "Revit.R1": return door.Revit?.R1;
                case "Revit.R2": return door.Revit?.R2;
                case "Revit.R3": return door.Revit?.R3;
                case "Revit.R4": return door.Revit?.R4;
                case "Revit.R5": return door.Revit?.R5;
                case "Revit.R6": return door.Revit?.R6;
                case "Revit.R7": return door.Revit?.R7;
                // Unknown names, and hardware content names whose slot object was null, end up
                // here.
                default: return null;
            }
        }
        /// <summary>
        /// ".Content" is checked first; a name containing neither suffix adds nothing.
        /// </summary>
        private void AddFields(Hardware hardware, string doorFieldName, DoorTemplateStructure structure)
        {
            // Contains matches the suffix anywhere in the name. A name holding both suffixes is
            // treated as content because this test runs first.
            if (structure.FieldName.Contains(".Content"))
            {
                AddField(hardware, structure);
                return;
            }
            if (structure.FieldName.Contains(".Surf"))
            {
                AddSurface(hardware, structure);
            }
        }
        /// <summary>
        /// The quantity is carried only on the content row, not on the surface row.
        /// </summary>
        private void AddField(Hardware hardware, DoorTemplateStructure structure)
        {
            // A slot with a quantity but empty content gets no row, so its Qty is not shown.
            if (!string.IsNullOrEmpty(hardware.Content))
            {
                DoorPivotFields.Add(new DoorPivotField()
                {
                    FieldName = structure.Header,
                    FieldHeader = structure.FieldName,
                    Content = hardware.Content,
                    Qty = hardware.Qty,
                    IsReadOnly = structure.ReadOnly

                });
            }
        }
        /// <summary>
        /// Adds a surface row only when Surf has text; the row has no quantity.
        /// </summary>
        private void AddSurface(Hardware hardware, DoorTemplateStructure structure)
        {
            if (!string.IsNullOrEmpty(hardware.Surf))
            {
                DoorPivotFields.Add(
                new DoorPivotField()
                {
                    FieldName = structure.Header,
                    FieldHeader = structure.FieldName,
                    Content = hardware.Surf,
                    IsReadOnly = structure.ReadOnly
                });
            }
        }
        /// <summary>
        /// Final step for non-hardware fields: empty values produce no row, which keeps the list
        /// short for sparsely filled doors.
        /// </summary>
        private void AddStringField(string value, DoorTemplateStructure structure)
        {
            if (!string.IsNullOrEmpty(value))
            {
                DoorPivotFields.Add(new DoorPivotField()
                {
                    FieldName = structure.Header,
                    FieldHeader = structure.FieldName,
                    Content = value,
                    IsReadOnly = structure.ReadOnly
                });
            }

        }
        /// <summary>
        /// Removes the rows but keeps the collection instance and its PropertyUpdateHandler
        /// subscription. The next generation removes and re-adds that subscription, so there is
        /// still only one.
        /// </summary>
        public void CleanPivoData()
        {
            DoorPivotFields?.Clear();
        }
        /// <summary>
        /// Async void event handler: exceptions from the save cannot be awaited by the raiser, so
        /// they are logged and raise the project-level error flag here. It saves
        /// CurrentDoorPivotField rather than the sender argument. The loader entry is removed even
        /// if the save throws.
        /// </summary>
        public async void SetValuesFromDoorPivot(DoorPivotField door, EventArgs e)
        {
            // Both parts of the key are fixed for this method, so every invocation uses the same
            // key string.
            string loaderKey = $"{GetType().Name}_{CommonHelper.GetCallerName(nameof(SetValuesFromDoorPivot))}";
            // Registered before the try so the finally block can always remove it, whether the
            // save succeeds or throws.
            VML.LoaderViewModel.Add(loaderKey, ActivityType.Loading);
            try
            {
                // Read from VML.DoorPivotFlyoutViewModel rather than from the door argument, so
                // the event sender is ignored.
                DoorPivotField doorPivotField = VML.DoorPivotFlyoutViewModel.CurrentDoorPivotField;
                // The save is awaited, so the loader entry stays registered until the door view
                // model finishes.
                await VML.DoorViewModel.SetValuesFromDoorPivot(doorPivotField);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, because an async void handler has no
                // caller that could observe it.
                Logger.Error(ex);
                // Raises the project-level error flag so the failure is visible outside this
                // flyout.
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            finally
            {
                // Runs after both success and failure, so the loading indicator for this key is
                // always cleared.
                VML.LoaderViewModel.Remove(loaderKey);
            }
        }
    }
}
