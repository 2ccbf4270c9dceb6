using SydeBex.Wpf.Models.Templates;
using static SydeBex.Wpf.ViewModel.VML;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Templates.TemplateSharing
{
    /// <seealso cref="SydeBex.Wpf.View.Templates.TemplateSharing.ITemplateSharingHelper" />
    public class DoorPackageTemplateSharingHelper : ITemplateSharingHelper
    {
        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>
        /// The data source.
        /// </value>
        public CollectionView DataSource => DoorPackageTemplateViewModel.SharedUsersCollectionView;

        /// <summary>
        /// Gets the selected template.
        /// </summary>
        public Template GetSelectedTemplate()
        {
            return DoorPackageTemplateViewModel.SelectedTemplate;
        }

        /// <summary>
        /// Removes the user from template.
        /// </summary>
        public async Task RemoveUserFromTemplateAsync()
        {
            // Users are removed first and the templates refetched afterwards, so the list shows
            // the reduced sharing.
            await DoorPackageTemplateViewModel.RemoveUsersFromTemplate();
            await DoorPackageTemplateViewModel.GetDoorPackageTemplates();
            // The flyout closes even when the template list is empty after the refetch.
            FlyoutsViewModel.HideFlyoutInChildWindow(DoorPackageTemplateViewModel.DoorPackageTemplateWindow);
        }

        /// <summary>
        /// Shares the template. Not supported for door package templates.
        /// </summary>
        public async Task<bool> ShareTemplateAsync()
        {
            // Declared async, so the exception is stored in the returned task and surfaces when
            // the task is awaited, not when the method is called.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Shares the template.
        /// </summary>
        public async Task<List<string>> ShareTemplates()
        {
            // Closes the flyout after sharing, whatever the result list holds; callers read the
            // outcome from the returned strings.
            List<string> shareResultList = await DoorPackageTemplateViewModel.ShareWithUsers();
            FlyoutsViewModel.HideFlyoutInChildWindow(DoorPackageTemplateViewModel.DoorPackageTemplateWindow);
            return shareResultList;
        }
    }
}
