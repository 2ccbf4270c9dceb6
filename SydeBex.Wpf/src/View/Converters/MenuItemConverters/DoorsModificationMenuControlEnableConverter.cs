using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Converters.MenuItemConverters
{
    /// <summary>
    /// Expects values in binding order: current page, the selected doors collection, then the
    /// editing flag.
    /// </summary>
    public class DoorsModificationMenuControlEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// Enable option for the menu item for doors modification if there are selected doors on the door page and no door is being edited
        /// </summary>
        /// <param name="values"></param>
        /// <returns>False to disable the menu item and true to enable</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                if (values.Length == 3)
                {
                    BreadCrumbEnum currentPage = (BreadCrumbEnum)values[0];
                    // A null or non-bool third value gives a null flag, which fails the "== false"
                    // test and keeps the item disabled.
                    bool? isEditing = values[2] as bool?;

                    if (values[1] != null)
                    {
                        bool selectedDoorsNotNull = values[1] != null;
                        // Anything other than an ObservableCollection of Door becomes null here
                        // and disables the item.
                        ObservableCollection<Door> selectedDoors = values[1] as ObservableCollection<Door>;

                        return currentPage == BreadCrumbEnum.DoorPage &&
                            selectedDoorsNotNull != false && 
                            selectedDoors != null && 
                            selectedDoors.Count > 0 
                            && isEditing == false;
                    }

                }
            }
            // A null array, a count other than three or no selection all disable the item.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
