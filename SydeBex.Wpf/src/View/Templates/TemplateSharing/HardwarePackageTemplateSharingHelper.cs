using SydeBex.Wpf.Models.Templates;
using static SydeBex.Wpf.ViewModel.VML;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Templates.TemplateSharing
{
    /// <seealso cref="SydeBex.Wpf.View.Templates.TemplateSharing.ITemplateSharingHelper" />
    public class HardwarePackageTemplateSharingHelper : ITemplateSharingHelper
    {
        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>
        /// The data source.
        /// </value>
        public CollectionView DataSource => HardwarePackageTemplateViewModel.SharedUsersCollectionView;

        /// <summary>
        /// Gets the selected template.
        /// </summary>
        public Template GetSelectedTemplate()
        {
            return HardwarePackageTemplateViewModel.SelectedHardwarePackageTemplate;
        }

        /// <summary>
        /// Removes the user from template.
        /// </summary>
        public async Task RemoveUserFromTemplateAsync()
        {
            // Removal comes before the reload so the refreshed templates no longer list the
            // removed users.
            await HardwarePackageTemplateViewModel.RemoveSelectedUsersFromTemplate();
            await HardwarePackageTemplateViewModel.GetHardwarePackageTemplateAsync();
            // Hides the flyout hosted by the hardware package window, which must already be set on
            // the view model.
            FlyoutsViewModel.HideFlyoutInChildWindow(HardwarePackageTemplateViewModel.HardwarePackageTemplateWindow);
        }

        /// <summary>
        /// Shares the template. Not supported for hardware package templates.
        /// </summary>
        public Task<bool> ShareTemplateAsync()
        {
            // Not async, unlike the other helpers, so the exception is thrown at the call itself
            // rather than through the task.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Shares the template.
        /// </summary>
        public async Task<List<string>> ShareTemplates()
        {
            // The flyout closes after AssignUsers finishes; if that call throws, the flyout stays
            // open.
            List<string> shareResultList= await HardwarePackageTemplateViewModel.AssignUsers();
            FlyoutsViewModel.HideFlyoutInChildWindow(HardwarePackageTemplateViewModel.HardwarePackageTemplateWindow);

            return shareResultList;
        }
    }
}
