/*
 * Filter entry holding a revision Id and a selected field.
 */
namespace SydeBex.Wpf.Models.ResultObjects {
    public class RevisionFilter {
        public string Id { get; set; }
        public string SelectedField { get; set; }
    }
}
