/*
 * Records one user's time in a project: when it was opened, and a closing time that is null until
 * set.
 */
using System;

namespace GalroVik.API.Dto
{
    public class ProjectActivityDto : BaseDto
    {
        public string ProjectId { get; set; }
        public string UserId { get; set; }
        public string CompanyId { get; set; }
        public DateTime TimeOpened { get; set; }
        public DateTime? TimeClosed { get; set; }
    }
}
