/*
 * Keeps one project code as a bindable object: every setter hands its backing field by reference
 * to SetProperty, inherited from BaseDTO, so whatever change handling that method does applies to
 * each property alike.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a project code.
    /// </summary>
    public class ProjectCodeDetail : BaseDTO
    {
        /// <summary>
        /// Each private field backs the property of the same name below; write through the property
        /// and not the field, because only the property setter runs SetProperty.
        /// </summary>
        private string _id;
        private DateTime? _createdDate;
        private DateTime? _changedDate;
        private string _projectId;
        private string _systemCodeId;
        private string _fieldName;
        private string _name;
        private string _description;

        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public DateTime? CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime? ChangedDate { get => _changedDate; set => SetProperty(ref _changedDate, value); }
        public string ProjectId { get => _projectId; set => SetProperty(ref _projectId, value); }
        public string SystemCodeId { get => _systemCodeId; set => SetProperty(ref _systemCodeId, value); }
        public string FieldName { get => _fieldName; set => SetProperty(ref _fieldName, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }
    }
}
