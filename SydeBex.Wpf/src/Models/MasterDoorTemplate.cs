/*
 * Plain data for the master door template: its name, description and the list of field structures
 * it defines.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// The master door template, holding every available field.
    /// </summary>
    public class MasterDoorTemplate
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<MasterDoorTemplateStructure> DoorTemplateStructure { get; set; } = new List<MasterDoorTemplateStructure>();
    }
}
