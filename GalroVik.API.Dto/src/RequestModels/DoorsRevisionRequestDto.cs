/*
 * Request carrying a list of door numbers; the constructor starts it empty, so a payload without
 * the list still gives an empty one.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.RequestModels
{
    public class DoorsRevisionRequestDto
    {
        public DoorsRevisionRequestDto()
        {
            this.DoorNos = new List<string>();
        }

        public List<string> DoorNos { get; set; }
    }
}
