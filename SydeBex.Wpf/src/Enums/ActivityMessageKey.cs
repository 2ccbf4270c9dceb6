namespace SydeBex.Wpf.Enums
{
    /// <summary>
    /// Loader keys, used through ToString().
    /// </summary>
    public enum ActivityMessageKey
    {
        LoadMessageLogin,
        LoadingMessageProjects,
        RenderingPage
    }
}
