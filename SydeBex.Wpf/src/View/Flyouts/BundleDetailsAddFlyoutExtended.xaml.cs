/*
 * Code-behind for a layered flyout that adds a detail entry to a hardware bundle. Picking a
 * template structure in the drop-down sets the field name and hardware name on
 * HardwareBundleViewModel and clears the value and quantity boxes. Pressing F8 in the value or
 * surface box records which box asked, then swaps this flyout for the project code flyout. Typed
 * quantity input is filtered to digits, and the Add button is enabled only while the quantity text
 * parses as an int. Add also checks that a value accompanies a quantity before awaiting the view
 * model's add.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SydeBex.Wpf.Helpers;
using static SydeBex.Wpf.ViewModel.VML;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for BundleDetailsAddFlyoutExtended.xaml
    /// </summary>
    public partial class BundleDetailsAddFlyoutExtended : BaseUserControl
    {
        public BundleDetailsAddFlyoutExtended()
        {
            // Cleared before InitializeComponent so the page starts with no template structure
            // selected.
            HardwareBundleViewModel.SelectedDoorTemplateStructure = null;
            InitializeComponent();
        }
        private async void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A quantity with no value is rejected before any loader entry is added; both
                // boxes empty, or a value alone, passes.
                if (string.IsNullOrEmpty(ValueText.Text) && !string.IsNullOrEmpty(QuantityText.Text))
                {
                    MessageBox.Show(AppStrings.UpdateHardwareErrorContent, AppStrings.UpdateHardwareErrorHeader, MessageBoxButton.OK);
                    ValueText.Focus();
                    return;
                }
                var envelopeActionName = GetType().Name + "-(" + Helpers.CommonHelper.GetCallerName(nameof(AddButton_Click)) + ")-1";
                LoaderViewModel.Add(envelopeActionName, ActivityType.API);
                try
                {
                    var isAdded = await HardwareBundleViewModel.AddHardwareBundleDetails();
                    // The flyout closes only when the view model reports the detail was added;
                    // otherwise it stays open for correction.
                    if (isAdded) FlyoutsExtendedViewModel.HideFlyoutLayered();
                }
                finally
                {
                    LoaderViewModel.Remove(envelopeActionName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AddButton_Click");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void ProjectTemplateDropDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ComboBox).IsLoaded && HardwareBundleViewModel.SelectedDoorTemplateStructure != null)
                {
                    // Keeps only the text before the first dot: 'Frame.Width' gives 'Frame', and a
                    // name with no dot is kept whole.
                    HardwareBundleViewModel.SelectedDoorTemplateStructureFieldName = HardwareBundleViewModel.SelectedDoorTemplateStructure.FieldName.Split('.')[0];
                    HardwareBundleViewModel.SetHardwareName(HardwareBundleViewModel.SelectedDoorTemplateStructure);
                    if(ValueText != null) ValueText.Text = string.Empty;
                    if(QuantityText != null) QuantityText.Text = string.Empty;
                }
                else
                {
                    // Reached while the drop-down is not yet loaded or when nothing is selected.
                    HardwareBundleViewModel.SelectedDoorTemplateStructureFieldName = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ProjectTemplateDropDown_SelectionChanged");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            FlyoutsExtendedViewModel.HideFlyoutLayered();
        }

        private void ValueText_KeyDown(object sender, KeyEventArgs e)
        {
            // Records that the value box raised the key before the shared F8 handler runs.
            HardwareBundleViewModel.CurrentHardwareTextField = "Content";
            ShowProjectCodeDetailFlyout(e);
        }

        private void ShowProjectCodeDetailFlyout(KeyEventArgs e)
        {
            try
            {
                // When Alt is held, or for F10, WPF reports Key.System and puts the real key in
                // SystemKey, so SystemKey is used whenever it is set.
                Key keyPressed = (e.SystemKey == Key.None) ? e.Key : e.SystemKey;
                if (keyPressed == Key.F8)
                {
                    if (HardwareBundleViewModel.IsValueAddingFieldHasCode())
                    {
                        // Hide the current fly out - first
                        ViewModel.VML.MainWindow.MBFExtended.HideFlyout();

                        HardwareBundleViewModel.SetCurrentHeaderHardwarePackagAdd();

                        ProjectCodesFlyout _pCodeFlyout = new ProjectCodesFlyout();
                        FlyoutsExtendedViewModel.Header = AppStrings.ProjectSystemCodeHeader;
                        FlyoutsExtendedViewModel.ShowFlyout(_pCodeFlyout, width:410);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShowProjectCodeDetailFlyout");
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        private void SurfaceText_KeyDown(object sender, KeyEventArgs e)
        {
            HardwareBundleViewModel.CurrentHardwareTextField = "Surf";
            ShowProjectCodeDetailFlyout(e);
        }

        private void QuantityText_TextChanged(object sender, TextChangedEventArgs e)
        {
            int result;
            // Empty text, letters, or a number beyond int range such as '3000000000' fail the
            // parse and disable Add. AddButton is null-checked because the event can fire before
            // that named element is assigned.
            if (!int.TryParse((sender as TextBox).Text, out result))
            {
                QuantityText.Focus();
                if (AddButton != null) AddButton.IsEnabled = false;
            }
            else
            {
                if (AddButton != null) AddButton.IsEnabled = true;
            }
        }

        private void QuantityText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //  Only digit characters are permitted
            if (!Char.IsDigit(e.Text, e.Text.Length-1))
            {
                // Only the last character of the composed text is tested; marking the event
                // handled stops a non-digit from reaching the box.
                e.Handled = true;
            }
        }
    }
}
