/*
 * Pairs a door template field with whether it is selected.
 */
namespace SydeBex.Wpf.Models
{
    public class TemplateSelectionField
    {
        public bool Selected { get; set; }
        public DoorTemplateStructure Field { get; set; }
    }
}
