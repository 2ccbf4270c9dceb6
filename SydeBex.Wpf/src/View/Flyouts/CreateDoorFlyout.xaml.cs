/*
 * Shows a form for creating a door. The constructor asks the shared door view model to prepare a
 * new door and queues keyboard focus to the door number box. On save, the box is checked, then a
 * loader overlay is shown while the view model creates the door. A false result or an exception
 * sets the project-level error flag, after which the flyout closes and the overlay is removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for CreateDoorFlyout.xaml
    /// </summary>
    public partial class CreateDoorFlyout : BaseUserControl
    {
        public CreateDoorFlyout()
        {
            InitializeComponent();
            //Initilaize new door
            InitializeNewDoor();
            // Focus is queued at Input priority so it runs after the constructor returns and
            // pending dispatcher work has been processed, rather than while the control is still
            // being built.
            this.Dispatcher.BeginInvoke(
           DispatcherPriority.Input,
           new Action(delegate ()
           {
               DoorNoText.Focus();
               Keyboard.Focus(DoorNoText);
           }));

        }
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            FlyoutsExtendedViewModel.HideFlyout();
        }
        private async void onSaveButtonClick(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only door number stops here with a message box; nothing is
            // created and the flyout stays open.
            if (string.IsNullOrEmpty(DoorNoText.Text) || string.IsNullOrWhiteSpace(DoorNoText.Text))
                MessageBox.Show(AppStrings.Create_Door_MessageBox_Error_Message, AppStrings.Create_Door_MessageBox_Error_Header, MessageBoxButton.OK);
            else
            {
                var SaveDoorLoaderMessage = AppStrings.OverlayCreateDoor;
                // The key joins the type name, the caller name and a fixed suffix, and the same
                // key is passed to Remove below to clear this overlay.
                var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + 1;
                LoaderViewModel.Add(loaderKey, ActivityType.API, SaveDoorLoaderMessage, ActivitySeverity.Low, false);
                try
                {
                    if (!await DoorViewModel.CreateDoor())
                    {
                        ErrorViewModel.ProjectLevelError = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, nameof(onSaveButtonClick));
                    ErrorViewModel.ProjectLevelError = true;
                }
                // Closing and clearing the overlay happen whether creation succeeded, returned
                // false or threw.
                FlyoutsExtendedViewModel.HideFlyout();
                LoaderViewModel.Remove(loaderKey);
            }
        }
        private void InitializeNewDoor()
        {
            DoorViewModel.InitilaizeNewDoor();
        }
    }
}
