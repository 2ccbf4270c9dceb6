/*
 * Bindable client model of a door package: a name tied to a project, plus a subset of the door's D
 * columns (D2 to D9, D11 and D20 to D28). Each setter announces its change through
 * BaseDTO.SetProperty. Unlike Door, it does not forward changes made inside its DoorField objects;
 * only replacing one raises a change.
 */
using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a door package. ProjectID is spelled as its callers spell it.
    /// </summary>
    public class DoorPackage : BaseDTO
    {
        private string _id;
        private DateTime? _createdDate;
        private DateTime? _changedDate;
        private string _projectID;
        private string _name;
        private string _fly;
        private string _panel;
        /// <summary>
        /// The DoorField slots start as fresh DoorField instances, not null, so bindings to their
        /// members have an object to reach from the first read; Door leaves its matching slots
        /// null.
        /// </summary>
        private DoorField _d2 = new DoorField();
        private string _d3;
        private string _d4;
        private DoorField _d5 = new DoorField();
        private DoorField _d6 = new DoorField();
        private DoorField _d7 = new DoorField();
        private DoorField _d8 = new DoorField();
        private DoorField _d9 = new DoorField();
        /// <summary>
        /// D11 is a plain string here, with no quantity beside it as Door has with D11Qty.
        /// </summary>
        private string _d11;
        private string _d20;
        private string _d21;
        private string _d22;
        private string _d23;
        private string _d24;
        private string _d25;
        private string _d26;
        private string _d27;
        private string _d28;

        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public DateTime? CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime? ChangedDate { get => _changedDate; set => SetProperty(ref _changedDate, value); }
        public string ProjectID { get => _projectID; set => SetProperty(ref _projectID, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string Fly { get => _fly; set => SetProperty(ref _fly, value); }
        public string Panel { get => _panel; set => SetProperty(ref _panel, value); }
        /// <summary>
        /// Uses SetProperty only, so editing a member of the current D2 raises nothing on the
        /// package, and only assigning a new DoorField raises a change; D5 to D9 behave the same.
        /// </summary>
        public DoorField D2 { get => _d2; set => SetProperty(ref _d2, value); }
        public string D3 { get => _d3; set => SetProperty(ref _d3, value); }
        public string D4 { get => _d4; set => SetProperty(ref _d4, value); }
        public DoorField D5 { get => _d5; set => SetProperty(ref _d5, value); }
        public DoorField D6 { get => _d6; set => SetProperty(ref _d6, value); }
        public DoorField D7 { get => _d7; set => SetProperty(ref _d7, value); }
        public DoorField D8 { get => _d8; set => SetProperty(ref _d8, value); }
        public DoorField D9 { get => _d9; set => SetProperty(ref _d9, value); }
        public string D11 { get => _d11; set => SetProperty(ref _d11, value); }
        public string D20 { get => _d20; set => SetProperty(ref _d20, value); }
        public string D21 { get => _d21; set => SetProperty(ref _d21, value); }
        public string D22 { get => _d22; set => SetProperty(ref _d22, value); }
        public string D23 { get => _d23; set => SetProperty(ref _d23, value); }
        public string D24 { get => _d24; set => SetProperty(ref _d24, value); }
        public string D25 { get => _d25; set => SetProperty(ref _d25, value); }
        public string D26 { get => _d26; set => SetProperty(ref _d26, value); }
        public string D27 { get => _d27; set => SetProperty(ref _d27, value); }
        public string D28 { get => _d28; set => SetProperty(ref _d28, value); }
    }
}
