/*
 * Links a project to a view by id and title, with a flag that marks export mappings.
 */
namespace GalroVik.API.Dto.Revit
{
  public  class ProjectViewMappingDto
    {
        public string Id { get; set; }
        public string ProjectId { get; set; }
        public bool IsExport { get; set; }
        public string ViewId { get; set; }
        public string Title { get; set; }
    }
}
