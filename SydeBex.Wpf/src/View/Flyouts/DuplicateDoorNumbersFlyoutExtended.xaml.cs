/*
 * Syncs the main doors grid with the duplicate-number search: selecting a row there finds the door
 * with the same Id, makes it current, scrolls it into view and focuses its first-column cell. The
 * constructor fills the duplicate filter list first.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using VML = SydeBex.Wpf.ViewModel.VML;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for DuplicateDoorNumbersFlyoutExtended.xaml
    /// </summary>
    public partial class DuplicateDoorNumbersFlyoutExtended : BaseUserControl
    {
        public DuplicateDoorNumbersFlyoutExtended()
        {
            InitializeComponent();
            DuplicateDoorNumberFlyoutViewModel.AddValuesToDuplicateDoorFilterList();
        }

        private void DoorDuplicateSearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var filteredDoor = DuplicateDoorNumberFlyoutViewModel.SelectedSearchabledDoor;
                if (filteredDoor != null)
                {
                    VML.DoorPage.DoorsGrid.UpdateLayout();
                    // FirstOrDefault yields null when no door has that Id. CurrentDoor is still
                    // set and the scroll still runs, but focusing a cell is skipped.
                    var door = DoorViewModel.Doors.Where(x => x.Id.Equals(filteredDoor.Id)).FirstOrDefault();
                    DoorViewModel.CurrentDoor = door;
                    VML.DoorPage.DoorsGrid.ScrollIntoView(door, VML.DoorPage.DoorsGrid.Columns[0]);

                    VML.DoorPage.DoorsGrid.Focus();
                    if (door != null)
                    {
                        // GetCellContent can return null, so the parent cast is null-checked
                        // before focusing.
                        DataGridCell cell = VML.DoorPage.DoorsGrid.Columns[0].GetCellContent(door)?.Parent as DataGridCell;
                        if (cell != null)
                        {
                            cell.Focus();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged and flags a project-level error instead of propagating
                // from the handler.
                Logger.Error(exc, "DoorDuplicateSearchGrid_SelectionChanged");
                ErrorViewModel.ProjectLevelError = true;
            }
        }
    }
}
