/*
 * Base template record with a name, a change marker and a user list, and ScreenTemplateDto builds
 * on it. The constructor starts Users empty.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto
{
    public class TemplateDto : BaseDto
    {
        public string MBDTemplateId { get; set; }
        public string Name { get; set; }
        public string ChangeBy { get; set; }
        public TemplateDto()
        {
            this.Users = new List<TemplateUserDto>();
        }

        public List<TemplateUserDto> Users { get; set; }
    }
}
