using SydeBex.Wpf.Models;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for AddDoorStatusInnerPage.xaml
    /// </summary>
    public partial class AddDoorStatusInnerPage : BaseUserControl
    {
        public event ActionCompletedEvent AddStatusActionCompleted;
        #region Override Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDoorStatusInnerPage"/> class.
        /// </summary>
        public AddDoorStatusInnerPage()
        {
            // Each page starts with a fresh status and no leftover error from an earlier use of
            // the page.
            DoorStatusViewModel.SelectedStatus = new DoorStatus();
            DoorStatusViewModel.ErrorMessage = string.Empty;
            this.InitializeComponent();            
        }
        
        /// <summary>
        /// Handles the Click event of the Add button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
                VML.LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayCreateDoorStatus, ActivitySeverity.High);
                if (await DoorStatusViewModel.ValidateAndCreateDoorStatus())
                {
                    // Listeners are told only when validation and creation succeed; a failed
                    // validation keeps the page open.
                    AddStatusActionCompleted?.Invoke(sender, e, AppStrings.Add);
                }
                // On an exception this Remove is skipped, so the loader entry stays and the catch
                // only logs and flags a project-level error.
                VML.LoaderViewModel.Remove(loaderKey);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                VML.ErrorViewModel.ProjectLevelError = true;
            }
        }

        #endregion
    }
}
