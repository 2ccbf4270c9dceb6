/*
 * Gates the main and extended flyouts: each Validate method sets that flyout's Header and shows
 * the page only when CanOpen passes. CanOpen fails just while the door page is current and
 * VML.DoorViewModel reports errors.
 */
using SydeBex.Wpf.Enums;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class FlyoutStateViewModel
    {
        public void ValidateAndShowExtendedFlyout(UserControl page, string header)
        {
            if(CanOpen())
            {
                VML.FlyoutsExtendedViewModel.Header = header;
                VML.FlyoutsExtendedViewModel.ShowFlyout(page);
            }    
        }
        public void ValidateAndShowFlyout(UserControl page, string header, bool moveContentToLeft = false)
        {
            if (CanOpen())
            {
                VML.FlyoutsViewModel.Header = header;
                VML.FlyoutsViewModel.ShowFlyout(page, moveContentToLeft);
            }
            
        }

        bool CanOpen()
        {
            return VML.NavigationViewModel.CurrentPage != BreadCrumbEnum.DoorPage || !VML.DoorViewModel.DoorViewHasErrors();
        }
    }
}
