namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A door field that holds its value in Content.
    /// </summary>
    public class DoorField : BaseDTO
    {
        private string _content;

        public string Content { get => _content; set => SetProperty(ref _content, value); }
    }
}
