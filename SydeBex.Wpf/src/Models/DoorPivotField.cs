/*
 * Bindable row of the door pivot view: a door field's name and header beside its content and an
 * optional quantity, with each setter announcing its change through BaseDTO.SetProperty.
 */
namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One row of the door pivot view.
    /// </summary>
    public class DoorPivotField : BaseDTO
    {
        private string _fieldName;
        private string _fieldHeader;
        private string _content;
        private int? _qty;
        private bool _isReadOnly;

        public string FieldName { get => _fieldName; set => SetProperty(ref _fieldName, value); }
        public string FieldHeader { get => _fieldHeader; set => SetProperty(ref _fieldHeader, value); }
        public string Content { get => _content; set => SetProperty(ref _content, value); }
        public int? Qty { get => _qty; set => SetProperty(ref _qty, value); }
        /// <summary>
        /// Held per row, so one row can be read-only while others stay editable.
        /// </summary>
        public bool IsReadOnly { get => _isReadOnly; set => SetProperty(ref _isReadOnly, value); }
    }
}
