/*
 * Maps a flyout control to its FlyoutViewType by runtime type name: "DoorPivotFlyout" gives PIVOT,
 * and any other control gives NONE.
 */
using SydeBex.Wpf.Models;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    static class ViewsToTypeMapper
    {
        public static FlyoutViewType GetViewType(UserControl view)
        {
            if (view.GetType().Name is "DoorPivotFlyout")
            {
                return FlyoutViewType.PIVOT;
            }
            return FlyoutViewType.NONE;
        }
    }
}
