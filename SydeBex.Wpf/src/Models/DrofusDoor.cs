namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A door read from dRofus; its fields are read by name.
    /// </summary>
    public class DrofusDoor
    {
        public string DoorId { get; set; }
        public string RoomFunctionNumber { get; set; }
        public string ArticleId { get; set; }
        public string ArticleName { get; set; }
        public string Room_Architect_No { get; set; }
        public string OccurenceData1 { get; set; }
        public string OccurenceData2 { get; set; }
        public string OccurenceData3 { get; set; }
    }
}
