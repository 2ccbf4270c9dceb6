namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// What the classic application login is asked for.
    /// </summary>
    public enum ClassicAppLoginContextEnum
    {
        GetAllProjects,
        GetProjectList,
        ImportProject
    }
}
