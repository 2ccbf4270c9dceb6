/*
 * Code-behind for a WPF flyout that manages door statuses: applying them to doors, creating,
 * renaming, recoloring, saving and removing them. Each handler hands the work to
 * DoorStatusViewModel through the static VML import. Each asynchronous handler registers a
 * LoaderViewModel entry under its own key while the call runs. Failures are logged and raise
 * ErrorViewModel.ProjectLevelError. Renaming takes two handlers in order: a double-click unlocks a
 * TextBox, and losing focus checks for a duplicate, then writes the new name or undoes the edit
 * before locking the box again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using Logger = SydeBex.Wpf.Logging.Logger;

namespace SydeBex.Wpf.View.Flyouts
{
    public partial class DoorStatusFlyout : BaseUserControl
    {
        #region Fields
        /// <summary>
        /// True only while Shortname_OnLostFocus is validating and committing a rename. It is reset
        /// before the TextBox is made read-only again.
        /// </summary>
        bool _isEditEnding;
        #endregion  Fields
        public DoorStatusFlyout()
        {
            InitializeComponent();
        }

        #region Methods 

        #region Event Handlers
        private async void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var message = AppStrings.OverlayApplyDoorStatus;
                // The key joins the type name, the caller name and a per-handler suffix (1 to 4 in
                // this class), so each handler's loader entry has its own key and removes only
                // that entry.
                var loaderKey = $"{GetType().Name}-({Helpers.CommonHelper.GetCallerName()})-1";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, message, ActivitySeverity.Low);

                await DoorStatusViewModel.UpdateAllDoors();
                // The flyout closes only after UpdateAllDoors has finished.
                VML.FlyoutsViewModel.HideFlyout();

                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(ApplyButton_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void CreateStatusButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddDoorStatusInnerPage innerPage = new AddDoorStatusInnerPage();
                // The inner page raises this event when it is done, and SubActionCompleted then
                // closes the inner flyout.
                innerPage.AddStatusActionCompleted += new ActionCompletedEvent(SubActionCompleted);
                MBFExtendedInner.ShowFlyout(innerPage);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(CreateStatusButton_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }

        }

        void SubActionCompleted(object sender, EventArgs e, string action)
        {
            MBFExtendedInner.HideFlyout();
        }

        void Shortname_OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing is blocked while a loader spinner is showing, so a name can't change during
            // a pending operation.
            if (VML.LoaderViewModel.ShowSpinner)
                return;
            if (!VML.DoorViewModel.AreAllColumnsReadOnly)
            {
                (sender as TextBox).IsReadOnly = false;
                (sender as TextBox).SelectAll();
            }
        }

        void Shortname_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (!VML.DoorViewModel.AreAllColumnsReadOnly)
            {
                _isEditEnding = true;
                var senderTextbox = sender as TextBox;
                // The Tag carries the status item's id, which is passed to the duplicate check and
                // then used to find the list entry to update.
                var taggedStatusItemId = senderTextbox.Tag.ToString();

                bool isDuplicateStatus = DoorStatusViewModel.IsExistingStatus(senderTextbox.Text, taggedStatusItemId);

                // For a duplicate name, the user is warned and Undo reverts the box's last edit.
                // Otherwise the matching entry in DoorStatusList takes the new text.
                if (isDuplicateStatus)
                {
                    MessageBox.Show(AppStrings.StatusExistsMessage, AppStrings.Error, MessageBoxButton.OK);
                    senderTextbox.Undo();
                }
                else
                    DoorStatusViewModel.DoorStatusList.FirstOrDefault(s => s.Id.Equals(taggedStatusItemId)).Status = senderTextbox.Text;

                // The box is locked again in both branches, so the next edit needs another
                // double-click.
                _isEditEnding = false;
                (sender as TextBox).IsReadOnly = true;
            }
        }

        private async void UpdateStatusButton_Click(object sender, RoutedEventArgs e)
        {
            var message = AppStrings.OverlayApplyDoorStatus;
            // The key is built before the try block because the Remove call after the catch needs
            // it. The loader entry is therefore removed whether the update succeeds, returns false
            // or throws.
            var loaderKey = $"{GetType().Name}-({Helpers.CommonHelper.GetCallerName()})-2";
            try
            {
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, message, ActivitySeverity.Low);

                bool success = await DoorStatusViewModel.UpdateAllStatus();
                // A false result raises the project error flag without an exception, in the same
                // way as the catch block.
                if (!success)
                {
                    VML.ErrorViewModel.ProjectLevelError = true;
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(UpdateStatusButton_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }

            VML.LoaderViewModel.Remove(loaderKey);
        }

        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The color changes only when a status is selected and the combo box has a
                // non-empty string value. Other selections leave the status as it is.
                if (DoorStatusViewModel.SelectedStatus != null)
                {
                    var cb = sender as ComboBox;
                    var selectedItem = cb.SelectedValue as string;
                    if (!string.IsNullOrEmpty(selectedItem))
                    {
                        DoorStatusViewModel.SelectedStatus.Color = selectedItem;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(ComboBox_SelectionChanged));
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void RemoveStatusButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Choosing No closes the dialog and changes nothing.
                if (MessageBox.Show(AppStrings.RemoveDoorStatusMessageFromProjectContent, AppStrings.DeleteStatusFromDoor, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var message = AppStrings.OverlayApplyDoorStatus;
                    var loaderKey = $"{GetType().Name}-({Helpers.CommonHelper.GetCallerName()})-3";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, message, ActivitySeverity.Low);

                    bool result = await DoorStatusViewModel.RemoveDoorStatusFromProject();

                    // The loader entry is removed before any failure dialog appears. A false
                    // result shows a message here and does not set the project error flag.
                    VML.LoaderViewModel.Remove(loaderKey);
                    if (!result)
                    {
                        MessageBox.Show(AppStrings.StatusDeletionFromProjectFailureMessage, AppStrings.DeleteStatusFromDoor, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(RemoveStatusButton_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        async void DeleteDoorStatus_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled for the whole handler to stop repeated clicks. It is
            // enabled again after the try/catch, including when the user declines or an exception
            // is caught.
            DeleteDoorStatus.IsEnabled = false;
            try
            {
                if (MessageBox.Show(AppStrings.RemoveDoorStatusMessageFromDoorViewContent, AppStrings.DeleteStatusFromDoor, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var message = AppStrings.OverlayApplyDoorStatus;
                    var loaderKey = $"{GetType().Name}-({Helpers.CommonHelper.GetCallerName()})-4";
                    VML.LoaderViewModel.Add(loaderKey, ActivityType.API, message, ActivitySeverity.Low);

                    await DoorStatusViewModel.RemoveStatusFromDoors();

                    VML.LoaderViewModel.Remove(loaderKey);
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, nameof(DeleteDoorStatus_Click));
                VML.ErrorViewModel.ProjectLevelError = true;
            }
            DeleteDoorStatus.IsEnabled = true;
        }
        #endregion  Event Handlers
        #endregion  Methods
    }
}
