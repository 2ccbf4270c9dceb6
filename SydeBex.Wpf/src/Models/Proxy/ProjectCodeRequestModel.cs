/*
 * Request data for a project code: its name, system code, project, field and description.
 */
namespace SydeBex.Wpf.Models.Proxy
{
    public class ProjectCodeRequestModel
    {
        public string Name { get; set; }
        public string SystemCodeId { get; set; }
        public string ProjectId { get; set; }
        public string FieldName { get; set; }
        public string Description { get; set; }


    }
}
