/*
 * Plain client-side data for a company: its identity, nullable dates, address, logo and its users.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a company.
    /// </summary>
    public class Company
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string Name { get; set; }
        public string Adress1 { get; set; }
        public string Adress2 { get; set; }
        public string PostNo { get; set; }
        public string City { get; set; }
        public string CompanyLogo { get; set; }
        /// <summary>
        /// Users starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<CompanyUser> Users { get; set; } = new List<CompanyUser>();
    }
}
