/*
 * Records one change to a door field as before-and-after pairs for value, quantity and surface,
 * along with the user and time of the change. As in the other BaseDTO types, every setter passes
 * its backing field by reference to SetProperty. Write through the properties and not the fields,
 * or that logic is skipped.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a revision entry. FieldColumnHeaderName is the header shown for FieldName.
    /// </summary>
    public class Revision : BaseDTO
    {
        private string _id;
        private DateTime? _createdDate;
        private DateTime? _changedDate;
        private string _projectId;
        private string _doorId;
        private string _doorNo;
        /// <summary>
        /// DoorQty, OldQty and NewQty are nullable, so a record can carry no quantity at all
        /// instead of a zero quantity.
        /// </summary>
        private int? _doorQty;
        /// <summary>
        /// ProjectStructureId is a plain int, so a record that never sets it reads as zero.
        /// </summary>
        private int _projectStructureId;
        private string _oldValue;
        private string _newValue;
        private int? _oldQty;
        private int? _newQty;
        private string _oldSurface;
        private string _newSurface;
        private string _userId;
        /// <summary>
        /// RevisionDate is not nullable, unlike CreatedDate and ChangedDate; when it is never set
        /// it holds DateTime.MinValue.
        /// </summary>
        private DateTime _revisionDate;
        private string _fieldName;
        private string _description;
        /// <summary>
        /// RevisionValue, UserName and FieldColumnHeaderName are stored next to the old and new
        /// pairs; nothing in this type derives them from the other fields, so whoever fills the
        /// record must set them.
        /// </summary>
        private string _revisionValue;
        private string _userName;
        private string _fieldColumnHeaderName;

        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public DateTime? CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime? ChangedDate { get => _changedDate; set => SetProperty(ref _changedDate, value); }
        public string ProjectId { get => _projectId; set => SetProperty(ref _projectId, value); }
        public string DoorId { get => _doorId; set => SetProperty(ref _doorId, value); }
        public string DoorNo { get => _doorNo; set => SetProperty(ref _doorNo, value); }
        public int? DoorQty { get => _doorQty; set => SetProperty(ref _doorQty, value); }
        public int ProjectStructureId { get => _projectStructureId; set => SetProperty(ref _projectStructureId, value); }
        public string OldValue { get => _oldValue; set => SetProperty(ref _oldValue, value); }
        public string NewValue { get => _newValue; set => SetProperty(ref _newValue, value); }
        public int? OldQty { get => _oldQty; set => SetProperty(ref _oldQty, value); }
        public int? NewQty { get => _newQty; set => SetProperty(ref _newQty, value); }
        public string OldSurface { get => _oldSurface; set => SetProperty(ref _oldSurface, value); }
        public string NewSurface { get => _newSurface; set => SetProperty(ref _newSurface, value); }
        public string UserId { get => _userId; set => SetProperty(ref _userId, value); }
        public DateTime RevisionDate { get => _revisionDate; set => SetProperty(ref _revisionDate, value); }
        public string FieldName { get => _fieldName; set => SetProperty(ref _fieldName, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }
        public string RevisionValue { get => _revisionValue; set => SetProperty(ref _revisionValue, value); }
        public string UserName { get => _userName; set => SetProperty(ref _userName, value); }
        public string FieldColumnHeaderName { get => _fieldColumnHeaderName; set => SetProperty(ref _fieldColumnHeaderName, value); }
    }
}
