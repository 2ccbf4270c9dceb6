/*
 * Code-behind of a child window that passes its load and button events to DrofusViewModel and
 * shows a loader entry while each call runs. Every handler builds a loader key from the class
 * name, the caller name and a fixed suffix from 1 to 5, adds that key to LoaderViewModel before it
 * awaits and removes it afterwards. Loading and the sync catch their exceptions, log them and set
 * ErrorViewModel.ProjectLevelError; the three mapping handlers have no try block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.ChildWindows
{
    /// <summary>
    /// Interaction logic for DrofusSyncChildWindow.xaml: the dRofus field mappings of the current
    /// project and the sync of the dRofus doors into it.
    /// </summary>
    public partial class DrofusSyncChildWindow : MBWindow
    {
        /// <summary>
        /// Logger named after the full type name; only the handlers that catch exceptions use it.
        /// </summary>
        private Logger logger;

        public DrofusSyncChildWindow()
        {
            InitializeComponent();
            logger = new Logger(GetType().ToString());
        }

        /// <summary>
        /// Loads the fields on both sides and the existing mappings once, when the window opens.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The numeric suffix keeps this key distinct from the other handlers' keys, so
            // removing one entry never removes another handler's entry.
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.Loading, AppStrings.DrofusSyncWindowTitle, ActivitySeverity.Low);
            try
            {
                await DrofusViewModel.GetMappingFieldsAndExisitingMappings();
            }
            catch (Exception ex)
            {
                logger.Error(ex, CommonHelper.GetCallerName());
                ErrorViewModel.ProjectLevelError = true;
            }
            // The removal comes after the try/catch, so the loader entry goes away both when
            // loading succeeds and when its exception is caught.
            LoaderViewModel.Remove(loaderKey);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void BtnSyncFromDrofus_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-2";
            // The sync is registered with High severity, unlike loading and the mapping edits,
            // which use Low.
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.DrofusSyncWindowTitle, ActivitySeverity.High);
            try
            {
                await DrofusViewModel.SyncDrofusDataToMbeProject();
            }
            catch (Exception ex)
            {
                logger.Error(ex, CommonHelper.GetCallerName());
                ErrorViewModel.ProjectLevelError = true;
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnCreateMapping_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-3";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_CreatingMapping, ActivitySeverity.Low);
            await DrofusViewModel.CreateDrofusMapping();
            LoaderViewModel.Remove(loaderKey);
        }

        /// <summary>
        /// The row's mapping is taken from the button Tag, which binds to the whole row.
        /// </summary>
        private async void BtnSetMappingAsUniqueKey_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-4";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_SettingUniqueKey, ActivitySeverity.Low);
            // The Tag is tested with a type pattern, so a button whose Tag is not a
            // DrofusMappingConfig only adds and removes the loader entry; a sender that is not a
            // Button gives null here and throws.
            if ((sender as Button).Tag is DrofusMappingConfig mappingconfig)
            {
                await DrofusViewModel.CheckSetMappingAsUnique(mappingconfig);
            }
            LoaderViewModel.Remove(loaderKey);
        }

        private async void BtnDeleteMapping_Click(object sender, RoutedEventArgs e)
        {
            string loaderKey = this.GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-5";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.IFCTools_Mapping_DeletingMapping, ActivitySeverity.Low);
            if ((sender as Button).Tag is DrofusMappingConfig mappingconfig)
            {
                // Same Tag pattern as setting the unique key; the object passed on is the row's
                // mapping itself and not a copy.
                await DrofusViewModel.RemoveMapping(mappingconfig);
            }
            LoaderViewModel.Remove(loaderKey);
        }
    }
}
