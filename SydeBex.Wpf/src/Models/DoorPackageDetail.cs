namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One field of a door package as shown in the package grid.
    /// </summary>
    public class DoorPackageDetail : BaseDTO
    {
        private string _fieldName;
        private string _fieldHeader;
        private string _content;

        public string FieldName { get => _fieldName; set => SetProperty(ref _fieldName, value); }
        public string FieldHeader { get => _fieldHeader; set => SetProperty(ref _fieldHeader, value); }
        public string Content { get => _content; set => SetProperty(ref _content, value); }
    }
}
