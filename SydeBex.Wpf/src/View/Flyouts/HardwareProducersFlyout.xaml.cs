/*
 * Edits the list of producer names and hands attach, detach and remove actions on producers to the
 * hardware collections view model. Producer prototypes are prepared before InitializeComponent, so
 * they exist before the XAML is loaded. Adding a name checks for duplicates, appends it, selects
 * and focuses it in ProducersList, then clears the input. The apply, detach and remove handlers
 * only await the matching view model call.
 */
using System.Linq;
using System.Windows.Controls;

using static SydeBex.Wpf.ViewModel.VML;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for HardwareProducersFlyout.xaml
    /// </summary>
    public partial class HardwareProducersFlyout : BaseUserControl
    {
        #region Constructor
        /// <summary>
        /// InitData runs first so the view model data exists when the XAML is loaded.
        /// </summary>
        public HardwareProducersFlyout()
        {
            InitData();
            InitializeComponent();
        }

        private void InitData()
        {
            HardwareCollectionsViewModel.InitProducerPrototypes();
        }
        #endregion
        #region Events
        private void AddButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {

            // The check is an exact, case-sensitive string match. A duplicate name is ignored and
            // left in the input box.
            if (!HardwareCollectionsViewModel.ProducerNames.Any(name => name == NewProducerNameInput.Text))
            {
                HardwareCollectionsViewModel.ProducerNames.Add(NewProducerNameInput.Text);
                // Selection looks the item up by value in ProducersList.Items, so it works only if
                // the list displays the new name.
                SelectItemByName(NewProducerNameInput.Text);
                NewProducerNameInput.Text = "";
            }
        }

        private void ClearButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            NewProducerNameInput.Text = "";
        }

        private async void ApplyButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            await HardwareCollectionsViewModel.AttachProducer();
        }

        private async void DetachButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            await HardwareCollectionsViewModel.DetachProducer();
        }

        private async void RemoveProducerFromProjectButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            await HardwareCollectionsViewModel.RemoveProducerFromProject();
        }
        #endregion Events

        private void SelectItemByName(string itemName)
        {
            // The loop does not stop at the first match, so with several equal entries the last
            // one ends up selected.
            for (int i = 0; i < this.ProducersList.Items.Count; i++)
            {
                var listBoxItem = this.ProducersList.Items[i];
                // object.Equals compares the strings by value, not by reference.
                if (object.Equals(listBoxItem, itemName))
                {
                    this.ProducersList.SelectedItem = listBoxItem;
                    // ScrollIntoView and UpdateLayout generate the item container; without them
                    // ContainerFromIndex can return null, in which case Focus is skipped.
                    this.ProducersList.ScrollIntoView(listBoxItem);
                    this.ProducersList.UpdateLayout();

                    ((ListBoxItem)this.ProducersList.ItemContainerGenerator.ContainerFromIndex(i))?.Focus();
                }
            }
        }
    }
}
