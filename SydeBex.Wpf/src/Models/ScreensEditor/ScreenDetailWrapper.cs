/*
 * Wraps a ScreenDetail with a header, field-kind flags and a notifying width that starts at the
 * detail's Width plus 18.
 */
namespace SydeBex.Wpf.Models.ScreensEditor
{
    public class ScreenDetailWrapper : BaseDTO
    {
        private int _varWidth;
        public string Header { get; set; }
        public ScreenDetail ScreenDetail { get; set; }
        public bool IsHardwarePackageField { get; set; }
        public bool IsDoorPackageField { get; set; }
        public DoorFieldType FieldType { get; set; }
        /// <summary>
        /// Setting raises a VarWidth change notification on every set, even when the value is
        /// unchanged.
        /// </summary>
        public int VarWidth
        {
            get { return _varWidth; }
            set
            {
                _varWidth = value;
                OnPropertyChanged("VarWidth");
            }
        }

        public ScreenDetailWrapper(string header, ScreenDetail screenDetail, bool isHardwarePackageField,
            bool isDoorPackageField, DoorFieldType fieldType)
        {
            Header = header;
            ScreenDetail = screenDetail;
            // Derived once here, e.g. a Width of 100 gives 118; later Width changes are not
            // reflected. A null screenDetail throws here.
            VarWidth = screenDetail.Width + 18;
            IsHardwarePackageField = isHardwarePackageField;
            IsDoorPackageField = isDoorPackageField;
            FieldType = fieldType;
        }
    }
}
