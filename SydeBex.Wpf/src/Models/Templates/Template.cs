/*
 * Base record shared by the templates, holding identity, timestamps, name and ChangeBy; Users
 * starts as an empty list, so a new template can be iterated without a null check.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models.Templates
{
    /// <summary>
    /// Base of the shared templates.
    /// </summary>
    public class Template
    {
        public string Id { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string MBDTemplateId { get; set; }
        public string Name { get; set; }
        public string ChangeBy { get; set; }
        public List<TemplateUser> Users { get; set; } = new List<TemplateUser>();
    }
}
