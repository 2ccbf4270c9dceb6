/*
 * Revit id paired with a list of name-value details.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Revit
{
    public class DoorForDirectRevitDto 
    {
        public DoorForDirectRevitDto()
        {
            // A list of pairs keeps insertion order and allows repeated keys, which a dictionary
            // would not.
            Details = new List<KeyValuePair<string, string>>();
        }
        public string RevitId { get; set; }
        public List<KeyValuePair<string, string>> Details { get; set; }
    }
}
