/*
 * Holds a user's display and loading preferences, plus a ProjectSettings entry for each project
 * that records the chosen screen, filters and sort descriptions.
 */
using System.Collections.Generic;

namespace SydeBex.Wpf.Models {
    public class UserSettings {
        public string UserName { get; set; }
        public bool LoadScreens { get; set; }
        public bool LoadFilters { get; set; }
        public bool LoadSortings { get; set; }
        public bool ShowGridLines { get; set; }
        public bool IsSelectedLineDark { get; set; }
        public string base64String { get; set; }
        public List<ProjectSettings> ProjectSettings { get; set; }
    }
    
    /// <summary>
    /// One project's saved screen, filter list and sort order.
    /// </summary>
    public class ProjectSettings {
        public string ProjectId { get; set; }
        public string ScreenId { get; set; }
        public List<Filter> Filters { get; set; }
        public List<System.ComponentModel.SortDescription> SortDescriptions { get; set; }
    }
}
