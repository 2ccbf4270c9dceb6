/*
 * Request naming a project, a door and a door package by id and by name, with the package object
 * alongside.
 */
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;

namespace GalroVik.API.Dto.RequestModels
{
    public class DoorPackageRequestDto
    {
        public string ProjectId { get; set; }
        public string DoorPackageId { get; set; }
        public DoorPackageDto Package { get; set; }
        public string DoorId { get; set; }
        public string DoorPackageName { get; set; }
    }
}
