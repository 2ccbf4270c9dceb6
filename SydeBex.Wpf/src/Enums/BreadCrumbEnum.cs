namespace SydeBex.Wpf.Enums
{
    /// <summary>
    /// The main pages that navigation switches between.
    /// </summary>
    public enum BreadCrumbEnum
    {
        HomePage,
        ProjectPage,
        DoorPage,
        RevisionPage,
        HardwareCollectionPage,
        MasterData
    }
}
