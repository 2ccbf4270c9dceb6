namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A user row of the IFC and Revit tools, marked when the user is in the linked model project.
    /// </summary>
    public class UserWrapperForIfc
    {
        public User User { get; set; }
        public bool IsInIfc { get; set; }
    }
}
