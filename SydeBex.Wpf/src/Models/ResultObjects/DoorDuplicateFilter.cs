namespace SydeBex.Wpf.Models.ResultObjects
{
    /// <summary>
    /// A door whose number is used by more than one door.
    /// </summary>
    public class DoorDuplicateFilter
    {
        public string Id { get; set; }
        public string DoorNumber { get; set; }
        public string RoomType { get; set; }
    }
}
