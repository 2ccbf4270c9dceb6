/*
 * Reads door data from an IFC file through GeometryGym. It first gathers the property names found
 * on doors, then builds door DTOs that hold the values of a chosen list of those names. Either
 * ReadDoorProperties overload loads the file into the static fields ifcDb, ifcProject and
 * IfcDoors. GetProjectName and ReadAllDoors read those fields, so a load must run first. Names
 * come in three forms: "~" names read door attributes, "set#property" names with IsFamily true
 * read the door type's property sets, and other names read the door instance. GetIfcDoorsFromFile
 * and GetDoorsWithSpecificProps do not use the shared fields.
 */
using GalroVik.API.Dto;
using static GalroVik.API.Dto.IfcConsts;
using static SydeBex.Wpf.Models.NativeParameters;
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using GeometryGym.Ifc;
using GeometryGym.IO;
using MediaStorage = GalroVik.API.Dto.MediaStorage;
using IfcWindow = GeometryGym.Ifc.IfcWindow;

namespace SydeBex.Wpf.Utils
{
    public class IfcImporterUtil_Old
    {
        /// <summary>
        /// These static fields hold the state of the most recent load, shared by every caller; a
        /// later load replaces what ReadAllDoors and GetProjectName see.
        /// </summary>
        private static DatabaseIfc ifcDb;
        private static IfcProject ifcProject;
        public static List<IfcDoor> IfcDoors;

        /// <summary>
        /// Returns the six "~" attribute entries first, then the sorted instance names, then the
        /// sorted type names, all with Text storage and the given projectId. For example, two doors
        /// that both carry "FireRating" yield one "FireRating" entry.
        /// </summary>
        public static List<IfcDoorParameterDto> ReadDoorProperties(string fileName, string projectId)
        {
            var uniqueDoorFields = new List<IfcDoorParameterDto>();

            ifcDb = new DatabaseIfc(fileName);
            ifcProject = ifcDb.Project;
            IfcDoors = ifcProject.Extract<IfcDoor>();

            var paramsBulk = new List<string>();
            var familyParamsBulk = new List<string>();
            IfcDoors.ForEach(d =>
            {
                // Extract collects every property reachable from the door; names repeat across
                // doors and are deduplicated after the loop.
                paramsBulk.AddRange(d.Extract<IfcProperty>().Select(p => p.Name));

                //do family parametara doci cemo preko IfcPropertySet u klasi IfcDoorType kojoj se parametri mogu dohvatiti preko HasPropertySets propertija
                //dakle ne preko samih instanci.
                if (d.RelatingType == null) return;
                var propertySetDefinitions = d.RelatingType.HasPropertySets;
                foreach (IfcPropertySetDefinition propSetDef in propertySetDefinitions)
                {
                    // Only plain property sets are read; other set definitions are skipped, and
                    // the cast on the next line depends on this check.
                    if (propSetDef.KeyWord != "IfcPropertySet") continue;
                    var propSet = propSetDef as IfcPropertySet;
                    foreach (KeyValuePair<string, IfcProperty> keyValue in propSet.HasProperties)
                    {
                        // The key joins set and property name with "#", for example
                        // "Pset_DoorCommon#FireRating", and ReadAllDoors splits it back on that
                        // character.
                        var fieldFullName = propSet.Name + "#" + keyValue.Value?.Name;
                        familyParamsBulk.Add(fieldFullName);
                    }
                }
            });

            var instanceParamNames = paramsBulk.Distinct().OrderBy(x => x).ToList();
            var typeParamNames = familyParamsBulk.Distinct().OrderBy(x => x).ToList();
            instanceParamNames.ForEach(p => { uniqueDoorFields.Add(new IfcDoorParameterDto { ProjectId = projectId, Name = p, StorageType = StorageType.Text.ToString(), IsFamily = false}); });
            typeParamNames.ForEach(p => { uniqueDoorFields.Add(new IfcDoorParameterDto { ProjectId = projectId, Name = p, StorageType = StorageType.Text.ToString(), IsFamily = true }); });

            // The "~" prefix marks names that ReadAllDoors maps to direct door attributes instead
            // of looking them up as properties.
            var customDoorProps = new List<IfcDoorParameterDto>()
            {
                new IfcDoorParameterDto{ Name = "~Name", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
                new IfcDoorParameterDto{ Name = "~ObjectType", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
                new IfcDoorParameterDto{ Name = "~Tag", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
                new IfcDoorParameterDto{ Name = "~OverallHeight", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
                new IfcDoorParameterDto{ Name = "~OverallWidth", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
                new IfcDoorParameterDto{ Name = "~Guid", IsFamily = false, ProjectId = projectId, StorageType = StorageType.Text.ToString()},
            };
            customDoorProps.AddRange(uniqueDoorFields);

            return customDoorProps;
        }

        /// <summary>
        /// Reads a fresh door list from the file without touching the shared static fields.
        /// </summary>
        public static List<IfcDoor> GetIfcDoorsFromFile(string fileName)
        {
            return new DatabaseIfc(fileName).Project.Extract<IfcDoor>();
        }

        /// <summary>
        /// Also refreshes the shared fields, but returns only instance property names in first-seen
        /// order, with ProjectId unset and no "~" or type entries. The Any check rescans the list
        /// for each property.
        /// </summary>
        public static List<IfcDoorParameterDto> ReadDoorProperties(string fileName)
        {
            var uniqueDoorFields = new List<IfcDoorParameterDto>();

            ifcDb = new DatabaseIfc(fileName);
            ifcProject = ifcDb.Project;
            IfcDoors = ifcProject.Extract<IfcDoor>();
            IfcDoors.ForEach(d =>
            {
                d.Extract<IfcProperty>().ForEach(p =>
                {
                    if(!uniqueDoorFields.Any(x => x.Name == p.Name))
                        uniqueDoorFields.Add(new IfcDoorParameterDto { Name = p.Name, StorageType = StorageType.Text.ToString(), IsFamily = false});
                });
            });
            return uniqueDoorFields;
        }

        /// <summary>
        /// Needs ifcDb from an earlier load; if it was never set, reading Project throws. A project
        /// without a name yields an empty string.
        /// </summary>
        public static string GetProjectName()
        {
            ifcProject = ifcDb.Project;
            if (ifcProject != null)
            {
                return ifcProject.Name.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds one DTO per door of the last load. RevitId counts up in extraction order:
        /// "ifc_id_0", "ifc_id_1", and so on. A detail is added only for properties that resolve to
        /// a value.
        /// </summary>
        public static List<IfcMbeDoorDto> ReadAllDoors(List<IfcDoorParameterDto> doorProperties, string projectId)
        {
            var doors = new List<IfcMbeDoorDto>();
            var id = 0;
            foreach (IfcDoor ifcDoor in IfcDoors)
            {
                var iDoor = new IfcMbeDoorDto
                {
                    ProjectId = projectId,
                    RevitId = $"ifc_id_{id++}",
                    RoomId = string.Empty,
                    FromRoomId = string.Empty,
                    ToRoomId = string.Empty,
                    Host = string.Empty,
                    DoorDetails = new List<IfcDoorPropertyDto>()  //ubaciti propertije
                };

                // IsFamily is tested first, so a type name starting with "~" still takes the
                // property-set path. A non-family name must be non-empty, because its first
                // character is read.
                Array.ForEach(doorProperties.ToArray(), propInfo =>
                {
                    if (propInfo.IsFamily)
                    {
                        var propPath = propInfo.Name?.Split('#');
                        // Names without exactly one "#" are skipped; "a#b#c" splits into three
                        // parts and adds nothing.
                        if(propPath == null || propPath.Count() != 2) return;

                        // Takes the first plain property set on the door type whose name matches
                        // the part before "#".
                        var propSet = ifcDoor.RelatingType?.HasPropertySets?.FirstOrDefault(_propSet => _propSet.KeyWord == "IfcPropertySet" && _propSet?.Name == propPath[0]) as IfcPropertySet;
                        // When no property matches, FirstOrDefault yields a default pair whose
                        // Value is null, so prop is null and nothing is added.
                        var prop = propSet?.HasProperties?.FirstOrDefault(p => p.Value?.Name == propPath[1]).Value;
                        // Only single-value properties are copied; other property kinds on the
                        // type are ignored.
                        if (prop is IfcPropertySingleValue)
                        {
                            AddPropValueToDoor(iDoor, (IfcPropertySingleValue)prop, propInfo);
                        }
                    }
                    else if (propInfo.Name[0] == '~')
                    {
                        if (propInfo.Name == "~Tag")
                        {
                            AddDirectPropValueToDoor(iDoor, ifcDoor.Tag, propInfo);
                        }
                        else if (propInfo.Name == "~OverallHeight")
                        {
                            // Math.Round on a double rounds halves to even, so 2.5 becomes 2 and
                            // 3.5 becomes 4. The value stays in the file's own length unit.
                            AddDirectPropValueToDoor(iDoor, Math.Round(ifcDoor.OverallHeight).ToString(), propInfo);
                        }
                        else if (propInfo.Name == "~OverallWidth")
                        {
                            AddDirectPropValueToDoor(iDoor, Math.Round(ifcDoor.OverallWidth).ToString(), propInfo);
                        }
                        else if (propInfo.Name == "~Guid")
                        {
                            AddDirectPropValueToDoor(iDoor, ifcDoor.Guid.ToString(), propInfo);
                        }
                        else if (propInfo.Name == "~Name")
                        {
                            AddDirectPropValueToDoor(iDoor, ifcDoor.Name, propInfo);
                        }
                        else if (propInfo.Name == "~ObjectType")
                        {
                            AddDirectPropValueToDoor(iDoor, ifcDoor.ObjectType, propInfo);
                        }
                    }
                    else
                    {
                        // A property that exists but is not a single value becomes null through
                        // the cast, and AddPropValueToDoor then skips it.
                        var prop = ifcDoor.FindProperty(propInfo.Name) as IfcPropertySingleValue;
                        AddPropValueToDoor(iDoor, prop, propInfo);
                    }
                });

                doors.Add(iDoor);
            }

            return doors;
        }

        /// <summary>
        /// Adds a detail only when the nominal value is non-null. The detail is marked non-family
        /// and Text even when it came from a type property set.
        /// </summary>
        private static void AddPropValueToDoor(IfcMbeDoorDto iDoor, IfcPropertySingleValue prop, IfcDoorParameterDto propPrototype)
        {
            var nominalValue = prop?.NominalValue?.Value ?? null;
            if (nominalValue != null)
            {
                var propFiller = new IfcDoorPropertyDto
                {
                    Content = nominalValue != null ? nominalValue.ToString() : null,
                    IsFamily = false,
                    StorageType = StorageType.Text.ToString(),
                    Name = propPrototype.Name
                };
                iDoor.DoorDetails.Add(propFiller);
            }
        }

        /// <summary>
        /// Skips only null; an empty attribute string is still stored as a detail.
        /// </summary>
        private static void AddDirectPropValueToDoor(IfcMbeDoorDto iDoor, string propVal, IfcDoorParameterDto propPrototype)
        {
            var value = propVal;
            if (value != null)
            {
                var propFiller = new IfcDoorPropertyDto
                {
                    Content = value != null ? value.ToString() : null,
                    IsFamily = false,
                    StorageType = StorageType.Text.ToString(),
                    Name = propPrototype.Name
                };
                iDoor.DoorDetails.Add(propFiller);
            }
        }

        /// <summary>
        /// Works on any door list given to it, looking up each name on the instance only, with no
        /// "~" or "#" handling. Each DTO sets nothing but DoorDetails.
        /// </summary>
        public static List<IfcMbeDoorDto> GetDoorsWithSpecificProps(List<IfcDoor> ifcDoorsList, string[] propNamesToExtract)
        {
            var doors = new List<IfcMbeDoorDto>();
            foreach (IfcDoor ifcDoor in ifcDoorsList)
            {
                var door = new IfcMbeDoorDto { DoorDetails = new List<IfcDoorPropertyDto>() };

                Array.ForEach(propNamesToExtract, propName =>
                {
                    var prop = ifcDoor.FindProperty(propName) as IfcPropertySingleValue;

                    var propVal = prop?.NominalValue?.Value ?? null;
                    if (propVal != null)
                    {
                        var propFiller = new IfcDoorPropertyDto
                        {
                            Content = prop?.NominalValue?.Value?.ToString(),
                            Name = propName
                        };

                        door.DoorDetails.Add(propFiller);
                    }

                });
                // A door is added even when none of its properties resolved, so the output has one
                // entry per input door.
                doors.Add(door);
            }

            return doors;
        }
    }
}
