/*
 * Filter entry for a project: its Id, revision and selected field.
 */
using System;
namespace SydeBex.Wpf.Models.ResultObjects {
    public class ProjectFilter {
        public String Id { get; set; }
        public String Revision { get; set; }
        public string SelectedField { get; set; }
    }
}
