/*
 * Reads doors and their properties from an IFC file through an Xbim IfcStore that is held in a
 * static field. Each open disposes the previous store first, so only one file is open at a time.
 * ReadDoorProperties caches the file's doors in IfcDoors and builds the parameter list: six fixed
 * "~" attribute fields, then every distinct, sorted "SetName#PropertyName" key that has a
 * non-blank single value on at least one door. ReadAllDoors must run after ReadDoorProperties,
 * because it walks the cached IfcDoors. It turns each door into a DTO that holds one detail for
 * each requested parameter it can resolve. GetDoorsWithSpecificProps does the same mapping for a
 * door list passed in by the caller, such as one from GetIfcDoorsFromFile.
 */
using GalroVik.API.Dto;
using SydeBex.Wpf.Models;
using Xbim.Common.Model;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.SharedBldgElements;
using Xbim.Ifc4.UtilityResource;
using Xbim.IO.Esent;
using Xbim.Ifc4.ProductExtension;
using System.Collections.Generic;
using System.Linq;
using Xbim.Ifc4.SharedBldgServiceElements;
using SydeBex.Wpf.ViewModel;
using System;

namespace SydeBex.Wpf.Utils
{
    public class IfcImporterUtil
    {
        /// <summary>
        /// Shared by ReadDoorProperties and GetIfcDoorsFromFile; each of them disposes the current
        /// store before it opens the next file.
        /// </summary>
        private static IfcStore ifcStore;
        private static IIfcProject ifcProject;
        #region doors

        /// <summary>
        /// Set by ReadDoorProperties and read by ReadAllDoors; it stays null until
        /// ReadDoorProperties has run once.
        /// </summary>
        public static List<IIfcDoor> IfcDoors;
        /// <summary>
        /// For example, a door whose set "Pset_DoorCommon" has the single value FireRating = "EI30"
        /// adds the key "Pset_DoorCommon#FireRating". The key is added once however many doors
        /// carry it, and it comes after the six fixed fields.
        /// </summary>
        public static List<IfcDoorParameterDto> ReadDoorProperties(string fileName, string projectId)
        {
            List<IfcDoorParameterDto> result = new List<IfcDoorParameterDto>();
            if (ifcStore != null)
            {
                ifcStore.Dispose();
            }
            ifcStore = IfcStore.Open(fileName);
            // Cached here so that a later ReadAllDoors call works on the same doors without
            // opening the file again.
            IfcDoors = ifcStore.Instances.OfType<IIfcDoor>().ToList();
            List<string> familyParamsBulk = new List<string>();
            IfcDoors.ForEach(d =>
            {
                // Keeps only relations whose definition is a property set; other property-set
                // definitions, such as element quantities, are dropped.
                var propSetDefs = d.IsDefinedBy.Where(r => r.RelatingPropertyDefinition is IIfcPropertySet).Select(ps => (IIfcPropertySet)ps.RelatingPropertyDefinition);
                foreach (var psdef in propSetDefs)
                {
                    var psdefName = psdef?.Name.Value.Value;
                    foreach (var p in psdef.HasProperties)
                    {
                        // Only single-value properties with a non-blank nominal value count. Other
                        // property kinds make the cast null, which short-circuits the chain to
                        // null, so they are skipped.
                        if (!string.IsNullOrWhiteSpace((p as IIfcPropertySingleValue)?.NominalValue?.Value.ToString()))
                        {
                            // ReadAllDoors splits this key on '#' and needs exactly two parts. A
                            // set or property name that itself contains '#' gives a key that
                            // resolves to nothing there.
                            string name = $"{psdefName}#{p.Name}";
                            familyParamsBulk.Add(name);
                        }
                    }
                }
            });
            // Distinct folds the same key from many doors into one entry, and the sort fixes the
            // order in which details are later added to each door.
            familyParamsBulk.Distinct().OrderBy(x => x).ToList().ForEach(p =>
            {


                result.Add(new IfcDoorParameterDto
                {
                    ProjectId = projectId,
                    Name = p,
                    StorageType = StorageType.Door.ToString(),
                    IsFamily = true
                });

            });
            // These names start with '~' and have IsFamily false, so ReadAllDoors fills them from
            // direct door attributes rather than from property sets.
            List<IfcDoorParameterDto> doorFields = new List<IfcDoorParameterDto>
            {
                   new IfcDoorParameterDto() {
                        Name = "~Name" ,
                        IsFamily= false,
                        ProjectId= projectId,
                        StorageType= StorageType.Door.ToString(),
                   },
                   new IfcDoorParameterDto() {
                        Name = "~ObjectType" ,
                        IsFamily = false,
                        ProjectId= projectId,
                        StorageType = StorageType.Door.ToString(),
                   },
                    new IfcDoorParameterDto() {
                        Name = "~Tag" ,
                        IsFamily = false,
                        ProjectId= projectId,
                        StorageType = StorageType.Door.ToString(),
                   },
                    new IfcDoorParameterDto() {
                        Name = "~OverallHeight" ,
                        IsFamily = false,
                        ProjectId= projectId,
                        StorageType = StorageType.Door.ToString(),
                   },
                    new IfcDoorParameterDto() {
                        Name = "~OverallWidth" ,
                        IsFamily = false,
                        ProjectId= projectId,
                        StorageType = StorageType.Door.ToString(),
                   },
                    new IfcDoorParameterDto() {
                        Name = "~Guid" ,
                        IsFamily = false,
                        ProjectId= projectId,
                        StorageType = StorageType.Door.ToString(),
                   }
                };

            // The fixed fields stay at the front and the sorted family keys follow.
            doorFields.AddRange(result);
            return doorFields;
        }
        /// <summary>
        /// Opens the file like ReadDoorProperties but returns the doors without storing them in
        /// IfcDoors; its result is meant for GetDoorsWithSpecificProps.
        /// </summary>
        public static List<IIfcDoor> GetIfcDoorsFromFile(string fileName)
        {
            if (ifcStore != null)
            {
                ifcStore.Dispose();
            }
            ifcStore = IfcStore.Open(fileName);
            return ifcStore.Instances.OfType<IIfcDoor>().ToList();
        }
        public static string GetProjectName()
        {
            return "?";
        }
        /// <summary>
        /// Each door gets a RevitId from its position in IfcDoors: "ifc_id_0", "ifc_id_1", and so
        /// on. The counter is local, so every call starts again at 0.
        /// </summary>
        public static List<IfcMbeDoorDto> ReadAllDoors(List<IfcDoorParameterDto> doorProperties, string projectId)
        {
            List<IfcMbeDoorDto> result = new List<IfcMbeDoorDto>();
            int counter = 0;
            foreach (IIfcDoor ifcDoor in IfcDoors)
            {
                var door = new IfcMbeDoorDto
                {
                    ProjectId = projectId,
                    RevitId = $"ifc_id_{counter++}",
                    RoomId = string.Empty,
                    FromRoomId = string.Empty,
                    ToRoomId = string.Empty,
                    Host = string.Empty,
                    DoorDetails = new List<IfcDoorPropertyDto>()
                };
                // Same property-set filter as in ReadDoorProperties. The query is lazy, so each
                // family lookup below runs it again.
                var propSetDefs = ifcDoor.IsDefinedBy.Where(r => r.RelatingPropertyDefinition is IIfcPropertySet).Select(ps => (IIfcPropertySet)ps.RelatingPropertyDefinition);
                // Details are appended in the order of doorProperties, so with ReadDoorProperties'
                // list the fixed fields come first.
                Array.ForEach(doorProperties.ToArray(), propInfo =>
                {
                    if (propInfo.IsFamily)
                    {
                        // "Pset_DoorCommon#FireRating" splits into the set name and the property
                        // name. A null name, or any other number of parts, adds no detail.
                        var propPath = propInfo.Name?.Split('#');
                        if (propPath is not null && propPath.Count() == 2)
                        {
                            // Uses the first set with a matching name and the first property with
                            // a matching name in it. If no set matches, the ?. makes propVal null.
                            IIfcProperty propVal = propSetDefs
                    .FirstOrDefault(psdef => psdef?.Name.Value.Value.ToString() == propPath[0])?.HasProperties
                    .FirstOrDefault(p => p.Name == propPath[1]);
                            if (propVal is not null)
                            {
                                // Adds nothing when the property is not a single value or its
                                // nominal value is null.
                                AddPropValueToDoor(door, propVal, propInfo);
                            }
                        }
                    }
                    else
                    {
                        // A non-family name without a leading '~' adds nothing. A '~' name that is
                        // not one of the six below also adds nothing.
                        if (propInfo.Name[0] == '~')
                        {
                            //skip non-parameter fields

                            if (propInfo.Name == "~Tag")
                            {
                                // A missing tag still adds a detail with empty content, so each of
                                // the six known fields appears once on every door.
                                if (ifcDoor.Tag is not null && ifcDoor.Tag.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.Tag.Value.Value.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~ObjectType")
                            {
                                if (ifcDoor.ObjectType is not null && ifcDoor.ObjectType.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.ObjectType.Value.Value.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~OverallHeight")
                            {
                                if (ifcDoor.OverallHeight.HasValue)
                                {
                                    // Math.Round on a double rounds half to even: 2100.4 gives
                                    // "2100", 2100.5 gives "2100" and 2101.5 gives "2102". The
                                    // number stays in the model's length unit.
                                    AddDirectPropValueToDoor(door, Math.Round(ifcDoor.OverallHeight.Value).ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~OverallWidth")
                            {
                                if (ifcDoor.OverallWidth.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, Math.Round(ifcDoor.OverallWidth.Value).ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~Guid")
                            {
                                // Only a GlobalId equal to one built from null gives empty
                                // content; any other id is written as its string form.
                                if (ifcDoor.GlobalId != new IfcGloballyUniqueId(null))
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.GlobalId.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~Name")
                            {
                                if (ifcDoor.Name.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.Name.Value, propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }


                        }
                    }
                });
                result.Add(door);
            }
            return result;
        }
        /// <summary>
        /// The detail takes its Name from the requested parameter, that is the
        /// "SetName#PropertyName" key, and not from the IFC property, so details line up with the
        /// parameter list. The content is the value's ToString.
        /// </summary>
        private static void AddPropValueToDoor(IfcMbeDoorDto iDoor, IIfcProperty prop, IfcDoorParameterDto propPrototype)
        {
            if (prop is IIfcPropertySingleValue propSimple)
            {
                var propValue = propSimple.NominalValue?.Value;
                if (propValue is not null)
                {
                    var item = new IfcDoorPropertyDto
                    {
                        Name = propPrototype.Name,
                        Content = propValue?.ToString(),
                        IsFamily = false,
                        StorageType = StorageType.Door.ToString(),
                    };

                    iDoor.DoorDetails.Add(item);
                }

            }

        }
        /// <summary>
        /// Callers pass string.Empty for missing attributes, so those still add a detail with empty
        /// content; only a null value adds none.
        /// </summary>
        private static void AddDirectPropValueToDoor(IfcMbeDoorDto iDoor, string propVal, IfcDoorParameterDto propPrototype)
        {
            if (propVal is not null)
            {
                var item = new IfcDoorPropertyDto
                {
                    Content = propVal?.ToString(),
                    IsFamily = false,
                    StorageType = StorageType.Door.ToString(),
                    Name = propPrototype.Name
                };

                iDoor.DoorDetails.Add(item);
            }
        }
        /// <summary>
        /// Uses the same per-door mapping as ReadAllDoors, but over the list given and with only
        /// DoorDetails set. ProjectId, RevitId and the room and host fields keep their defaults.
        /// </summary>
        public static List<IfcMbeDoorDto> GetDoorsWithSpecificProps(List<IIfcDoor> ifcDoorsList, IfcDoorParameterDto[] propNamesToExtract)
        {
            List<IfcMbeDoorDto> result = new List<IfcMbeDoorDto>();

            foreach (IIfcDoor ifcDoor in ifcDoorsList)
            {
                var door = new IfcMbeDoorDto
                {
                    DoorDetails = new List<IfcDoorPropertyDto>()
                };
                var propSetDefs = ifcDoor.IsDefinedBy.Where(r => r.RelatingPropertyDefinition is IIfcPropertySet).Select(ps => (IIfcPropertySet)ps.RelatingPropertyDefinition);
                // Details follow the order of propNamesToExtract, with the same family and '~'
                // rules as in ReadAllDoors.
                Array.ForEach(propNamesToExtract, propInfo =>
                {
                    if (propInfo.IsFamily)
                    {
                        var propPath = propInfo.Name?.Split('#');
                        if (propPath is not null && propPath.Count() == 2)
                        {
                            IIfcProperty propVal = propSetDefs
                    .FirstOrDefault(psdef => psdef?.Name.Value.Value.ToString() == propPath[0])?.HasProperties
                    .FirstOrDefault(p => p.Name == propPath[1]);
                            if (propVal is not null)
                            {
                                AddPropValueToDoor(door, propVal, propInfo);

                            }
                        }
                    }
                    else
                    {
                        // As in ReadAllDoors, non-family names without '~', or with an unknown '~'
                        // name, add nothing to the door.
                        if (propInfo.Name[0] == '~')
                        {
                            //skip non-parameter fields

                            if (propInfo.Name == "~Tag")
                            {
                                if (ifcDoor.Tag is not null && ifcDoor.Tag.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.Tag.Value.Value.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~ObjectType")
                            {
                                if (ifcDoor.ObjectType is not null && ifcDoor.ObjectType.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.ObjectType.Value.Value.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~OverallHeight")
                            {
                                if (ifcDoor.OverallHeight.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, Math.Round(ifcDoor.OverallHeight.Value).ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~OverallWidth")
                            {
                                if (ifcDoor.OverallWidth.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, Math.Round(ifcDoor.OverallWidth.Value).ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~Guid")
                            {
                                if (ifcDoor.GlobalId != new IfcGloballyUniqueId(null))
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.GlobalId.ToString(), propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }
                            else if (propInfo.Name == "~Name")
                            {
                                if (ifcDoor.Name.HasValue)
                                {
                                    AddDirectPropValueToDoor(door, ifcDoor.Name.Value, propInfo);
                                }
                                else
                                {
                                    AddDirectPropValueToDoor(door, string.Empty, propInfo);
                                }
                            }


                        }
                    }
                });

                // A door is added even when none of the requested names resolved, leaving its
                // DoorDetails empty.
                result.Add(door);
            }
            return result;
        }
        #endregion
    }
}
