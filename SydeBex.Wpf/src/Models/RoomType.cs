namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// The room type of a door, held in Content.
    /// </summary>
    public class RoomType : BaseDTO
    {
        private string _content;

        public string Content { get => _content; set => SetProperty(ref _content, value); }
    }
}
