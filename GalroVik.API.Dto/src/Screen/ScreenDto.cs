/*
 * Stored screen with a name, project, lock flag and last modifying user, holding a list of detail
 * rows.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Screen
{
    public class ScreenDto : BaseDto
    {
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public string LastModifiedUser { get; set; }
        public bool Locked { get; set; }

        /// <summary>
        /// ScreenDetails is typed as IList but starts as an empty List, so callers can add rows at
        /// once and any IList can replace it.
        /// </summary>
        public ScreenDto()
        {
            ScreenDetails = new List<ScreenDetailDto>();
        }

        public IList<ScreenDetailDto> ScreenDetails { get; set; }
    }
}
