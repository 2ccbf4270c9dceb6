/*
 * Stored record pairing a name with a numeric CompanyId, plus BaseDto's id and timestamps.
 */
using GalroVik.API.DTO;

namespace GalroVik.API.Dto
{
    public class CodeCompanyDto : BaseDto
    {
        public string Name { get; set; }
        public int CompanyId { get; set; }
    }
}
