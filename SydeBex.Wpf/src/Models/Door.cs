/*
 * Bindable client model of one door: every property setter raises change notification, and changes
 * inside its child objects become changes of the door itself. Plain values go through
 * BaseDTO.SetProperty. RoomType and the DoorField slots go through SetNested, which moves the
 * door's PropertyChanged handler from the old child to the new one. Hardware slots go through
 * SetHardware, which also moves the door's Content handlers and then calls SetNested. A listener
 * on the door therefore hears child property changes under the child's own property name, and
 * hears Hardware Content changes through the two door events with the Hardware as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Client copy of a door. Changes inside its RoomType, DoorFields and Hardware are raised as
    /// changes of the door, and Hardware Content changes also through the two events.
    /// </summary>
    public class Door : BaseDTO
    {
        /// <summary>
        /// Backing fields for the plain string columns; they start null and are set through their
        /// properties so that every change is announced.
        /// </summary>
        private string _id, _projectId, _doorNo, _building, _comment, _revision, _roomNo, _func, _lr, _d3, _d4,
            _d10, _d11, _d20, _d21, _d22, _d23, _d24, _d25, _d26, _d27, _d28, _dc1, _dc2, _dc3, _dc4, _floor,
            _fly, _hb, _h26, _hc, _doorBundle, _changedBy, _panel, _secure, _urf1, _urf2, _urf3, _urf4, _urf5,
            _urf6, _urf7, _urf8, _doorId, _status;
        private DateTime? _createdDate, _changedDate;
        private int _mbeProductionId;
        /// <summary>
        /// These are nullable, so a quantity can be absent instead of 0; MbeProductionId has no
        /// such state and starts at 0.
        /// </summary>
        private int? _doorQty, _d11Qty;
        /// <summary>
        /// Child objects start null, and the door subscribes to them only once they are assigned
        /// through their properties, so writing these fields directly would bypass the event
        /// wiring.
        /// </summary>
        private RoomType _roomType;
        private DoorField _d2, _d5, _d6, _d7, _d8, _d9;
        private Hardware _h1, _h10, _h11, _h12, _h13, _h14, _h15, _h16, _h17, _h19, _h2, _h22, _h23, _h24,
            _h25, _h27, _h28, _h29, _h3, _h30, _h31, _h32, _h33, _h35, _h5, _h6, _h7, _h8, _h9, _h40, _h41,
            _h42, _h43, _h44, _h45, _h46, _h47, _h48, _h49;
        /// <summary>
        /// _revit is set through SetProperty, so changes made inside the Revit object are not
        /// forwarded as door changes; only replacing it is.
        /// </summary>
        private Revit _revit;
        /// <summary>
        /// Starts as an empty list rather than null; adding to or removing from it raises nothing,
        /// and only assigning a new list does.
        /// </summary>
        private List<AttachedProjectDocument> _attachedProjectDocumentList = new List<AttachedProjectDocument>();

        /// <summary>
        /// Raised before the Content of one of the door's Hardware changes.
        /// </summary>
        public event ContentChangedEventHandler HardwareContentChanged;

        /// <summary>
        /// Raised after the Content of one of the door's Hardware has changed.
        /// </summary>
        public event ContentChangedEventHandler AfterHardwareContentChanged;

        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public DateTime? CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public DateTime? ChangedDate { get => _changedDate; set => SetProperty(ref _changedDate, value); }
        public string ProjectId { get => _projectId; set => SetProperty(ref _projectId, value); }
        public int MbeProductionId { get => _mbeProductionId; set => SetProperty(ref _mbeProductionId, value); }
        public int? DoorQty { get => _doorQty; set => SetProperty(ref _doorQty, value); }
        public string DoorNo { get => _doorNo; set => SetProperty(ref _doorNo, value); }
        public string Building { get => _building; set => SetProperty(ref _building, value); }
        public string Comment { get => _comment; set => SetProperty(ref _comment, value); }
        public string Revision { get => _revision; set => SetProperty(ref _revision, value); }
        public string RoomNo { get => _roomNo; set => SetProperty(ref _roomNo, value); }
        /// <summary>
        /// Goes through SetNested, so edits inside the assigned RoomType reach the door's
        /// listeners; the same applies to D2 and D5 to D9 below.
        /// </summary>
        public RoomType RoomType { get => _roomType; set => SetNested(ref _roomType, value); }
        public string Func { get => _func; set => SetProperty(ref _func, value); }
        public string LR { get => _lr; set => SetProperty(ref _lr, value); }
        public DoorField D2 { get => _d2; set => SetNested(ref _d2, value); }
        public string D3 { get => _d3; set => SetProperty(ref _d3, value); }
        public string D4 { get => _d4; set => SetProperty(ref _d4, value); }
        public DoorField D5 { get => _d5; set => SetNested(ref _d5, value); }
        public DoorField D6 { get => _d6; set => SetNested(ref _d6, value); }
        public DoorField D7 { get => _d7; set => SetNested(ref _d7, value); }
        public DoorField D8 { get => _d8; set => SetNested(ref _d8, value); }
        public DoorField D9 { get => _d9; set => SetNested(ref _d9, value); }
        public string D10 { get => _d10; set => SetProperty(ref _d10, value); }
        public string D11 { get => _d11; set => SetProperty(ref _d11, value); }
        public int? D11Qty { get => _d11Qty; set => SetProperty(ref _d11Qty, value); }
        public string D20 { get => _d20; set => SetProperty(ref _d20, value); }
        public string D21 { get => _d21; set => SetProperty(ref _d21, value); }
        public string D22 { get => _d22; set => SetProperty(ref _d22, value); }
        public string D23 { get => _d23; set => SetProperty(ref _d23, value); }
        public string D24 { get => _d24; set => SetProperty(ref _d24, value); }
        public string D25 { get => _d25; set => SetProperty(ref _d25, value); }
        public string D26 { get => _d26; set => SetProperty(ref _d26, value); }
        public string D27 { get => _d27; set => SetProperty(ref _d27, value); }
        public string D28 { get => _d28; set => SetProperty(ref _d28, value); }
        public string DC1 { get => _dc1; set => SetProperty(ref _dc1, value); }
        public string DC2 { get => _dc2; set => SetProperty(ref _dc2, value); }
        public string DC3 { get => _dc3; set => SetProperty(ref _dc3, value); }
        public string DC4 { get => _dc4; set => SetProperty(ref _dc4, value); }
        public string Floor { get => _floor; set => SetProperty(ref _floor, value); }
        public string Fly { get => _fly; set => SetProperty(ref _fly, value); }
        public string HB { get => _hb; set => SetProperty(ref _hb, value); }
        /// <summary>
        /// Each Hardware slot goes through SetHardware; assigning the same Hardware to two slots
        /// subscribes the door twice, so each of its Content changes is raised twice on the door.
        /// </summary>
        public Hardware H1 { get => _h1; set => SetHardware(ref _h1, value); }
        public Hardware H10 { get => _h10; set => SetHardware(ref _h10, value); }
        public Hardware H11 { get => _h11; set => SetHardware(ref _h11, value); }
        public Hardware H12 { get => _h12; set => SetHardware(ref _h12, value); }
        public Hardware H13 { get => _h13; set => SetHardware(ref _h13, value); }
        public Hardware H14 { get => _h14; set => SetHardware(ref _h14, value); }
        public Hardware H15 { get => _h15; set => SetHardware(ref _h15, value); }
        public Hardware H16 { get => _h16; set => SetHardware(ref _h16, value); }
        public Hardware H17 { get => _h17; set => SetHardware(ref _h17, value); }
        public Hardware H19 { get => _h19; set => SetHardware(ref _h19, value); }
        public Hardware H2 { get => _h2; set => SetHardware(ref _h2, value); }
        public Hardware H22 { get => _h22; set => SetHardware(ref _h22, value); }
        public Hardware H23 { get => _h23; set => SetHardware(ref _h23, value); }
        public Hardware H24 { get => _h24; set => SetHardware(ref _h24, value); }
        public Hardware H25 { get => _h25; set => SetHardware(ref _h25, value); }
        /// <summary>
        /// H26 is a plain string, unlike the Hardware slots around it, so it uses SetProperty.
        /// </summary>
        public string H26 { get => _h26; set => SetProperty(ref _h26, value); }
        public Hardware H27 { get => _h27; set => SetHardware(ref _h27, value); }
        public Hardware H28 { get => _h28; set => SetHardware(ref _h28, value); }
        public Hardware H29 { get => _h29; set => SetHardware(ref _h29, value); }
        public Hardware H3 { get => _h3; set => SetHardware(ref _h3, value); }
        public Hardware H30 { get => _h30; set => SetHardware(ref _h30, value); }
        public Hardware H31 { get => _h31; set => SetHardware(ref _h31, value); }
        public Hardware H32 { get => _h32; set => SetHardware(ref _h32, value); }
        public Hardware H33 { get => _h33; set => SetHardware(ref _h33, value); }
        public Hardware H35 { get => _h35; set => SetHardware(ref _h35, value); }
        public Hardware H5 { get => _h5; set => SetHardware(ref _h5, value); }
        public Hardware H6 { get => _h6; set => SetHardware(ref _h6, value); }
        public Hardware H7 { get => _h7; set => SetHardware(ref _h7, value); }
        public Hardware H8 { get => _h8; set => SetHardware(ref _h8, value); }
        public Hardware H9 { get => _h9; set => SetHardware(ref _h9, value); }
        public Hardware H40 { get => _h40; set => SetHardware(ref _h40, value); }
        public Hardware H41 { get => _h41; set => SetHardware(ref _h41, value); }
        public Hardware H42 { get => _h42; set => SetHardware(ref _h42, value); }
        public Hardware H43 { get => _h43; set => SetHardware(ref _h43, value); }
        public Hardware H44 { get => _h44; set => SetHardware(ref _h44, value); }
        public Hardware H45 { get => _h45; set => SetHardware(ref _h45, value); }
        public Hardware H46 { get => _h46; set => SetHardware(ref _h46, value); }
        public Hardware H47 { get => _h47; set => SetHardware(ref _h47, value); }
        public Hardware H48 { get => _h48; set => SetHardware(ref _h48, value); }
        public Hardware H49 { get => _h49; set => SetHardware(ref _h49, value); }
        public string HC { get => _hc; set => SetProperty(ref _hc, value); }
        public string DoorBundle { get => _doorBundle; set => SetProperty(ref _doorBundle, value); }
        public string ChangedBy { get => _changedBy; set => SetProperty(ref _changedBy, value); }
        public string Panel { get => _panel; set => SetProperty(ref _panel, value); }
        public string Secure { get => _secure; set => SetProperty(ref _secure, value); }
        public string URF1 { get => _urf1; set => SetProperty(ref _urf1, value); }
        public string URF2 { get => _urf2; set => SetProperty(ref _urf2, value); }
        public string URF3 { get => _urf3; set => SetProperty(ref _urf3, value); }
        public string URF4 { get => _urf4; set => SetProperty(ref _urf4, value); }
        public string URF5 { get => _urf5; set => SetProperty(ref _urf5, value); }
        public string URF6 { get => _urf6; set => SetProperty(ref _urf6, value); }
        public string URF7 { get => _urf7; set => SetProperty(ref _urf7, value); }
        public string URF8 { get => _urf8; set => SetProperty(ref _urf8, value); }
        public Revit Revit { get => _revit; set => SetProperty(ref _revit, value); }
        public string DoorId { get => _doorId; set => SetProperty(ref _doorId, value); }
        public string Status { get => _status; set => SetProperty(ref _status, value); }
        public List<AttachedProjectDocument> AttachedProjectDocumentList
        {
            get => _attachedProjectDocumentList;
            set => SetProperty(ref _attachedProjectDocumentList, value);
        }

        /// <summary>
        /// Moves the door's PropertyChanged handler from the old child to the new one, then raises
        /// the door property named by the caller, for example "D5" when called from the D5 setter.
        /// It raises even when value is the same instance as field. Removing before adding means
        /// that reassigning the same child leaves exactly one handler on it. A null value simply
        /// clears the slot. T must derive from BaseDTO because the PropertyChanged event used here
        /// comes from BaseDTO.
        /// </summary>
        private void SetNested<T>(ref T field, T value, [CallerMemberName] string propertyName = null) where T : BaseDTO
        {
            if (field != null)
            {
                field.PropertyChanged -= Nested_PropertyChanged;
            }
            field = value;
            if (field != null)
            {
                field.PropertyChanged += Nested_PropertyChanged;
            }
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Does the Content-event half of the wiring for a Hardware slot and leaves the
        /// PropertyChanged half, the field write and the notification to SetNested. The old
        /// handlers are removed from field before value gets new ones, so assigning the same
        /// Hardware again, as in H1 = H1, ends with one handler per event rather than two.
        /// propertyName is passed on explicitly because a CallerMemberName inside SetHardware would
        /// otherwise resolve to "SetHardware".
        /// </summary>
        private void SetHardware(ref Hardware field, Hardware value, [CallerMemberName] string propertyName = null)
        {
            if (field != null)
            {
                field.BeforeContentChanged -= Hardware_BeforeContentChanged;
                field.ContentChanged -= Hardware_ContentChanged;
            }
            if (value != null)
            {
                value.BeforeContentChanged += Hardware_BeforeContentChanged;
                value.ContentChanged += Hardware_ContentChanged;
            }
            SetNested(ref field, value, propertyName);
        }

        /// <summary>
        /// The door raises the nested object's property name, e.g. "Content".
        /// </summary>
        private void Nested_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Because only the name travels, a Content change in H1 and one in H2 both reach door
            // listeners as "Content"; the Hardware events carry the Hardware itself when that
            // matters.
            OnPropertyChanged(e.PropertyName);
        }

        private void Hardware_BeforeContentChanged(Hardware sender, EventArgs e)
        {
            // Passes the Hardware on as sender, so subscribers to the door event get the Hardware
            // whose Content is about to change, not the door.
            HardwareContentChanged?.Invoke(sender, e);
        }

        private void Hardware_ContentChanged(Hardware sender, EventArgs e)
        {
            // Same forwarding, raised after the change, so a subscriber to both events sees each
            // Content change twice: once before it and once after.
            AfterHardwareContentChanged?.Invoke(sender, e);
        }
    }
}
