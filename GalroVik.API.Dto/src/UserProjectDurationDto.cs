/*
 * Time spent in one project, given with the project's id and name; Duration is nullable and may be
 * null.
 */
using System;

namespace GalroVik.API.Dto
{
    public class UserProjectDurationDto
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public TimeSpan? Duration { get; set; }
    }
}
