using System.Collections.Generic;

namespace SydeBex.Wpf.Models.Templates
{
    /// <summary>
    /// A screen saved as a template.
    /// </summary>
    public class ScreenTemplate : Template
    {
        public List<ScreenDetail> ScreenDetails { get; set; }
    }
}
