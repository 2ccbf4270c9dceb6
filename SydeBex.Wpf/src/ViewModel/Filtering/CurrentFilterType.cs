namespace SydeBex.Wpf.ViewModel.Filtering
{
    /// <summary>
    /// The grid whose filter FilterViewModel works on.
    /// </summary>
    public enum CurrentFilterType
    {
        DOOR_GRID,
        HARDWARE_COLLECTION_GRID,
        REVISIONS,
        PROJECT_GRID
    }
}
