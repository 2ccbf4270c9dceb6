namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Item of ObservableProjectCodeDetailChildCollection.
    /// </summary>
    public class ProjectCodeDetailChild : BaseDTO
    {
    }
}
