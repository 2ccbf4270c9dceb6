using System;
using System.Collections.ObjectModel;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A saved screen: which door fields are shown, in what order and width.
    /// </summary>
    public class Screen
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string LastModifiedUser { get; set; }
        public bool Locked { get; set; }
        public ObservableCollection<ScreenDetail> ScreenDetails { get; set; } = new ObservableCollection<ScreenDetail>();
    }
}
