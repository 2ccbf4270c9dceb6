using System.Collections.Generic;

namespace GalroVik.API.Dto.Company
{
    /// <summary>
    /// Groups a company's users for billing, with one entry per user in CompanyUserInfo.
    /// </summary>
    public class CompanyUserDetailsBillingDto
    {
        public CompanyUserDetailsBillingDto()
        {
            // CompanyUserInfo starts as an empty List, so it is never null unless a caller sets it
            // to null. A company with no users gives an empty list.
            CompanyUserInfo = new List<CompanyUserDetailsDto>();
        }
        /// <summary>
        /// Id of the Company
        /// </summary>
        public string           CompanyId       { get; set; }
        /// <summary>
        /// Name of the Company
        /// </summary>
        public string           CompanyName     { get; set; }
        /// <summary>
        /// List of CompanyUserDetailsDto. This contains information for User in Company.
        /// </summary>
        public IList<CompanyUserDetailsDto> CompanyUserInfo { get; set; }

    }
}
