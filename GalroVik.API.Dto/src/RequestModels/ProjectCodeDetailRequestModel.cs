using System.Collections.Generic;

namespace GalroVik.API.Dto.RequestModels
{
    /// <summary>
    /// Creates a project code and, where SelectedDoorIds is given, sets it on those doors.
    /// </summary>
    public class ProjectCodeDetailRequestModel
    {
        public string Name { get; set; }
        public string SystemCodeId { get; set; }
        public string ProjectId { get; set; }
        public string FieldName { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public List<string> SelectedDoorIds { get; set; }
    }
}
