/*
 * Code-behind for a flyout that adds hardware bundle details, then saves them, showing a loading
 * indicator while each async call runs. The Save button is gated: a successful add enables it, a
 * failed add disables it, and a successful save disables it again, so a save has to follow an add.
 * Errors are logged and set a project-level error flag instead of propagating.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for BundleDetailsAddFlyout.xaml
    /// </summary>
    public partial class BundleDetailsAddFlyout : BaseUserControl
    {
        public BundleDetailsAddFlyout()
        {
            InitializeComponent();
        }

        private async void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // The key joins the class name and the caller name, so the Add and Remove calls below
            // refer to the same loader entry.
            var loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
            try
            {
                LoaderViewModel.Add(loaderKey, ActivityType.Loading);
                var added = await HardwareBundleViewModel.AddHardwareBundleDetails();

                if(added)
                    SaveButton.IsEnabled = true;
                else
                    SaveButton.IsEnabled = false;

                LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                // Removing the entry here too keeps the loading indicator from staying on when the
                // add throws.
                LoaderViewModel.Remove(loaderKey);
                Logger.Error(ex, nameof(AddButton_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var loaderKey = this.GetType().Name + "_" + CommonHelper.GetCallerName();
                LoaderViewModel.Add(loaderKey, ActivityType.Loading);

                var saved = await HardwareBundleViewModel.SaveHardwareBundleDetails();
                // A false result leaves the button as it was, so the user can try saving again.
                if(saved)
                    SaveButton.IsEnabled = false;

                LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(SaveButton_Click));
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void ProjectTemplateDropDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selected item is cast straight to DoorTemplateStructure, so an item of
                // another type throws, and the catch below logs it and sets the error flag.
                var selection = (sender as ComboBox).SelectedItem;
                HardwareBundleViewModel.SetHardwareName((DoorTemplateStructure)selection);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(ProjectTemplateDropDown_SelectionChanged));
                ErrorViewModel.ProjectLevelError = true;
            }
        }
    }
}
