/*
 * Groups three lists: doors to create, update DTOs for existing doors, and doors to remove.
 */
namespace SydeBex.Wpf.Models.ResultObjects {
    public class DoorCRUDModal {
        public System.Collections.Generic.List<Door> NewDoors { get; set; }
        public System.Collections.Generic.List<GalroVik.API.Dto.Door.DoorUpdateDto> ToBeUpdated { get; set; }
        public System.Collections.Generic.List<Door> RemovedDoors { get; set; }
        /// <summary>
        /// All three lists start empty, never null, so callers can add items straight away.
        /// </summary>
        public DoorCRUDModal() {
            NewDoors = new System.Collections.Generic.List<Door>();
            ToBeUpdated = new System.Collections.Generic.List<GalroVik.API.Dto.Door.DoorUpdateDto>();
            RemovedDoors = new System.Collections.Generic.List<Door>();
        } // end of constructor
    } // end of class DoorCRUDModal
} // end of namespace SydeBex.Wpf.Models.ResultObjects
