/*
 * Bindable client model of a named hardware package within a project; each setter announces its
 * change through BaseDTO.SetProperty, and the package holds one HardwarePackageDetails per
 * hardware field.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a hardware package (bundle).
    /// </summary>
    public class HardwarePackage : BaseDTO
    {
        private string _id;
        private DateTime? _createdDate;
        private DateTime? _changedDate;
        private string _projectId;
        private string _name;
        private List<HardwarePackageDetails> _hardwarePackageDetails = new List<HardwarePackageDetails>();

        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public DateTime? CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime? ChangedDate { get => _changedDate; set => SetProperty(ref _changedDate, value); }
        public string ProjectId { get => _projectId; set => SetProperty(ref _projectId, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        /// <summary>
        /// Starts empty rather than null; adding or removing details raises nothing on the package,
        /// and only assigning a new list does.
        /// </summary>
        public List<HardwarePackageDetails> HardwarePackageDetails
        {
            get => _hardwarePackageDetails;
            set => SetProperty(ref _hardwarePackageDetails, value);
        }
    }
}
