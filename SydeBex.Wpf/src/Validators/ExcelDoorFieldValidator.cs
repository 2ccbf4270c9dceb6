using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Utils;

namespace SydeBex.Wpf.Validators
{
    /// <summary>
    /// Class to validate the Door Field that is being mapped.
    /// If the field has errors, it'll cancel importing.
    /// </summary>
    /// <remarks>
    /// In order to be modular as possible, we have to make sure that this class doesn't interact with the
    /// ProjectCache and the CurrentDoorSchema. These caches are automatically generated depending on the
    /// header, but validated somewhere else. We need to be able to add all the mapped fields to these caches
    /// or the table schema of the db if we want to load excel doors at app start up.
    /// </remarks>
    public class ExcelDoorFieldValidator
    {
        public string ValidationHeader { get; set; }
        public string FieldName { get; set; }
        public bool HasFailures { get; set; }
        public List<object> ObjectsWithErrors { get; set; }
        public List<object> ObjectsWithNoValues { get; set; }

        //Hardware Qty fields will be validated differently.
        //They have to make sure the hardware will have a value if Hardware Qty has a value.
        public ICollection<DoorTemplateStructure> ProjectDoorStructure { get; set; }
        public Dictionary<string, string> SelectedHeaders { get; set; }

        //This will return any messages needed when it has failures
        public string ErrorMessage { get; set; }

        public ExcelDoorFieldValidator()
        {
            ReInitialize();
        }

        /// <summary>
        /// Clears the failure flag and both lists. ErrorMessage is not cleared here, so it keeps
        /// the last message until overwritten.
        /// </summary>
        private void ReInitialize()
        {
            HasFailures = false;
            ObjectsWithErrors = new List<object>();
            ObjectsWithNoValues = new List<object>();
        }

        /// <summary>
        /// Validates the mapped Door Field.
        /// DoorQty always has to have a value (Default is always 1)
        /// DoorNo always has to have a value and it has to be unique.
        /// Other fields are optional.
        /// </summary>
        /// <param name="fieldName"> mapped Door Field</param>
        /// <param name="selectedHeader">The header selected from the excel file</param>
        /// <param name="doors">The excel doors to validate</param>
        /// <param name="headerRow">This will be the Header row. We have to skip validation on this row</param>
        public void Validate(string fieldName, string selectedHeader, IEnumerable<dynamic> doors,
            dynamic headerRow)
        {
            ValidationHeader = selectedHeader;
            FieldName = fieldName;

            Validate(doors, headerRow);
        }

        public void Validate2(string fieldName, string selectedHeader, IEnumerable<dynamic> doors,
            List<dynamic> ignoredRows)
        {
            ValidationHeader = selectedHeader;
            FieldName = fieldName;

            Validate2(doors, ignoredRows);
        }

        /// <summary>
        /// Checked before any rows are read. A hardware quantity column cannot be imported unless
        /// its content field is also mapped to some header. ProjectDoorStructure must be set before
        /// calling, because IsHardwareQtyField reads it.
        /// </summary>
        public void ValidatePreConditions(Dictionary<string, string> selectedHeaders, string fieldName)
        {
            ReInitialize();

            SelectedHeaders = selectedHeaders;
            FieldName = fieldName;

            var hardwareContentField = string.Empty;

            //Validate if a field is Hardware Qty
            // 1. You can only Import it by selecting the Hardware Qty
            // 2. You have to choose the Hardware Content as well. Hardware Content must have a value
            if (IsHardwareQtyField(out hardwareContentField))
            {
                if (!IsFieldSelected(hardwareContentField))
                {
                    HasFailures = true;
                    ErrorMessage = AppStrings.ExcelImportHardwareQty_ContentNeeded_ErrorMessage;
                }
            }
        }

        /// <summary>
        /// Results are reset first, so each run reports only this pass. Any field other than
        /// DoorQty or DoorNo is sent to the hardware quantity check, which does nothing unless the
        /// field is a ".Qty" field with a matching content field.
        /// </summary>
        private void Validate(IEnumerable<dynamic> doors, dynamic headerRow)
        {
            ReInitialize();

            switch (FieldName)
            {
                case "DoorQty":
                    ValidateQty(doors, headerRow);
                    break;
                case "DoorNo":
                    ValidateDoorNo2(doors, headerRow);
                    break;
                default:
                    ValidateHardwareQtyField2(doors, headerRow);
                    break;
            }
        }

        private void Validate2(IEnumerable<dynamic> doors, List<dynamic> ignoredRows)
        {
            ReInitialize();

            switch (FieldName)
            {
                case "DoorQty":
                    ValidateQty2(doors, ignoredRows);
                    break;
                case "DoorNo":
                    ValidateDoorNo2(doors, ignoredRows);
                    break;
                default:
                    ValidateHardwareQtyField2(doors, ignoredRows);
                    break;
            }
        }

        /// <summary>
        /// Runs the full check again on the current rows, for example after cells have been edited.
        /// Earlier results are discarded.
        /// </summary>
        public void ReValidate(IEnumerable<dynamic> doors, dynamic headerRow)
        {
            Validate(doors, headerRow);
        }

        public void ReValidate2(IEnumerable<dynamic> doors, List<dynamic> ignoredRows)
        {
            Validate2(doors, ignoredRows);
        }

        private void ValidateQty(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            ValidateAllQty(objects, headerRow);
            // The default of 1 is written only when the whole column passed. If any row fails,
            // blank rows are left untouched so the import can be blocked without changing the
            // data.
            if (!HasFailures && ObjectsWithNoValues.Count > 0)
            {
                SetValueForTheField(ValidationHeader, "1", ObjectsWithNoValues);
            }
        }

        private void ValidateQty2(IEnumerable<dynamic> objects, List<dynamic> ignoredRows)
        {
            ValidateAllQty(objects, ignoredRows);
            if (!HasFailures && ObjectsWithNoValues.Count > 0)
            {
                SetValueForTheField(ValidationHeader, "1", ObjectsWithNoValues);
            }
        }

        private void ValidateHardwareQty(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            ValidateAllQty(objects, headerRow);
            if (!HasFailures && ObjectsWithNoValues.Count > 0)
            {
                SetValueForHardwareQtyField(ValidationHeader, "1", ObjectsWithNoValues);
            }
        }

        private void ValidateHardwareQty2(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            ValidateAllQty2(objects, headerRow);
            if (!HasFailures && ObjectsWithNoValues.Count > 0)
            {
                SetValueForHardwareQtyField(ValidationHeader, "1", ObjectsWithNoValues);
            }
        }

        private void ValidateHardwareQty(IEnumerable<dynamic> objects, List<dynamic> ignoredRows)
        {
            ValidateAllQty(objects, ignoredRows);
            if (!HasFailures && ObjectsWithNoValues.Count > 0)
            {
                SetValueForHardwareQtyField(ValidationHeader, "1", ObjectsWithNoValues);
            }
        }

        /// <summary>
        /// A cell that is null or only whitespace counts as "no value" and is never checked as a
        /// number. Any other text must satisfy NumberValidator.IsQty or the row fails.
        /// </summary>
        private void ValidateAllQty(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            foreach (var obj in objects)
            {
                if (!ExcelToDoorImportUtil.IsHeaderRow(obj, headerRow))
                {
                    var cellValue = obj[ValidationHeader];

                    if (cellValue == null || string.IsNullOrEmpty(cellValue.ToString().Trim()))
                    {
                        ObjectsWithNoValues.Add(obj);
                        continue;
                    }

                    if (!NumberValidator.IsQty(cellValue.ToString()))
                    {
                        HasFailures = true;
                        ObjectsWithErrors.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Same checks as ValidateAllQty, but the rows to skip are decided by
        /// ExcelToDoorImportUtil.IsIgnoredRow against headerRow.
        /// </summary>
        private void ValidateAllQty2(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            foreach (var obj in objects)
            {
                if (ExcelToDoorImportUtil.IsIgnoredRow(obj, headerRow))
                {
                    ObjectsWithErrors.Remove(obj);
                    ObjectsWithNoValues.Remove(obj);
                }
                else
                {
                    var cellValue = obj[ValidationHeader];

                    if (cellValue == null || string.IsNullOrEmpty(cellValue.ToString().Trim()))
                    {
                        ObjectsWithNoValues.Add(obj);
                        continue;
                    }

                    if (!NumberValidator.IsQty(cellValue.ToString()))
                    {
                        HasFailures = true;
                        ObjectsWithErrors.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Rows found in ignoredRows are removed from both result lists rather than checked, so
        /// they can neither block the import nor receive a default.
        /// </summary>
        private void ValidateAllQty(IEnumerable<dynamic> objects, List<dynamic> ignoredRows)
        {
            foreach (var obj in objects)
            {
                if (ExcelToDoorImportUtil.IsIgnoredRow(obj, ignoredRows))
                {
                    ObjectsWithErrors.Remove(obj);
                    ObjectsWithNoValues.Remove(obj);
                }
                else
                {
                    var cellValue = obj[ValidationHeader];

                    if (cellValue == null || string.IsNullOrEmpty(cellValue.ToString().Trim()))
                    {
                        ObjectsWithNoValues.Add(obj);
                        continue;
                    }

                    if (!NumberValidator.IsQty(cellValue.ToString()))
                    {
                        HasFailures = true;
                        ObjectsWithErrors.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value into every given row under the spreadsheet header, which changes the
        /// imported data itself.
        /// </summary>
        private void SetValueForTheField(string fieldName, string value, IEnumerable<dynamic> objects)
        {
            foreach (var obj in objects)
            {
                obj[fieldName] = value;
            }
        }

        /// <summary>
        /// Derives the content field from the quantity field, so "Frame.Qty" pairs with
        /// "Frame.Content". SelectedHeaders maps spreadsheet header (key) to door field (value), so
        /// a reverse lookup finds which column holds that content.
        /// </summary>
        private void SetValueForHardwareQtyField(string fieldName, string value, IEnumerable<dynamic> objects)
        {
            var splitValues = FieldName.Split('.');
            var contentName = splitValues[0] + ".Content";
            var contentPair = SelectedHeaders.FirstOrDefault(p => p.Value.Equals(contentName));
            // When no header is mapped to the content field, FirstOrDefault returns the default
            // pair whose Key is null, and the loop below is skipped, so no quantity is filled in.
            var contentKey = contentPair.Key;

            if (!string.IsNullOrEmpty(contentKey))
            {
                foreach (var obj in objects)
                {
                    //Just in case, all of the contents are empty.
                    //We don't want to amend the Hardware Qty
                    if (!string.IsNullOrEmpty((string)obj[contentKey].ToString()))
                    {
                        // Only rows that carry hardware content get the default quantity of 1. A
                        // row with neither content nor quantity stays blank.
                        obj[fieldName] = value;
                    }
                }
            }
        }

        /// <summary>
        /// A door number fails when it is empty or repeats one already seen. Rows the helper
        /// reports as ignored are taken out of the result lists instead of being checked.
        /// </summary>
        private void ValidateDoorNo2(IEnumerable<dynamic> objects, dynamic headerRow)
        {
            var checkedObjects = new List<dynamic>();

            foreach (var obj in objects)
            {
                if (ExcelToDoorImportUtil.IsIgnoredRow(obj, headerRow))
                {
                    ObjectsWithErrors.Remove(obj);
                    ObjectsWithNoValues.Remove(obj);
                }
                else
                {
                    ValidateIfStringIsEmpty(obj);
                    // This must run before the row is added to checkedObjects, or every row would
                    // match itself and be flagged as a duplicate.
                    ValidateIfDuplicateDoorNo(obj, checkedObjects);

                    checkedObjects.Add(obj);
                }
            }
        }

        private void ValidateIfStringIsEmpty(dynamic obj)
        {
            // Unlike the quantity checks, this does not trim, so a door number made only of spaces
            // passes this test.
            if (obj[ValidationHeader] == null || string.IsNullOrEmpty(obj[ValidationHeader].ToString()))
            {
                HasFailures = true;
                ObjectsWithErrors.Add(obj);
            }
        }

        private void ValidateIfDuplicateDoorNo(dynamic obj, List<dynamic> checkedDoors)
        {
            // Compares with Equals on the raw cell values, so the match depends on the cell type
            // as well as the text.
            dynamic duplicateRow = checkedDoors.Find(d => d[ValidationHeader].Equals(obj[ValidationHeader]));
            if (duplicateRow != null)
            {
                HasFailures = true;
                // The first occurrence is added only once, however many later rows repeat it.
                // Every later repeat is added on its own.
                AddIfDoesNotExist(duplicateRow);
                ObjectsWithErrors.Add(obj);
            }
        }

        private void AddIfDoesNotExist(dynamic existingObject)
        {
            if (!ObjectsWithErrors.Contains(existingObject))
            {
                ObjectsWithErrors.Add(existingObject);
            }
        }

        /// <summary>
        /// Returns true only for a field shaped "Name.Qty" whose "Name.Content" exists in
        /// ProjectDoorStructure. hardwareContentField is set whenever the name has a ".Qty" part,
        /// even if the structure lacks the content field.
        /// </summary>
        private bool IsHardwareQtyField(out string hardwareContentField)
        {
            hardwareContentField = string.Empty;

            // With no field chosen there is nothing to pair, so it is treated as not a hardware
            // quantity.
            if (FieldName == null) { return false; }

            var splitValues = FieldName.Split('.');

            if (splitValues.Length > 1 && splitValues[1].Equals("Qty"))
            {
                var contentFieldName = splitValues[0] + ".Content";
                var hardwareContentHeader =
                    ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(contentFieldName));

                hardwareContentField = contentFieldName;
                return hardwareContentHeader != null;
            }
            return false;
        }

        private bool IsHardwareQtyField2(out string hardwareContentField)
        {
            hardwareContentField = string.Empty;

            if (FieldName == null) { return false; }

            var splitValues = FieldName.Split('.');

            if (splitValues.Length > 1 && splitValues[1].Equals("Qty"))
            {
                var contentFieldName = splitValues[0] + ".Content";
                var hardwareContentHeader =
                    ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(contentFieldName));

                hardwareContentField = contentFieldName;
                return hardwareContentHeader != null;
            }
            return false;
        }

        private bool IsFieldSelected(string fieldName)
        {
            // Matches on the mapped field names (the dictionary values), not on the spreadsheet
            // headers.
            return SelectedHeaders.ContainsValue(fieldName);
        }

        private void ValidateHardwareQtyField2(IEnumerable<dynamic> doors, dynamic headerRow)
        {
            var hardwareContentField = string.Empty;
            if (IsHardwareQtyField2(out hardwareContentField))
            {
                ValidateHardwareQty2(doors, headerRow);
            }
        }
    }
}
