using SydeBex.Wpf.Models.Templates;
using static SydeBex.Wpf.ViewModel.VML;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Templates.TemplateSharing
{
    /// <seealso cref="SydeBex.Wpf.View.Templates.TemplateSharing.ITemplateSharingHelper" />
    public class ScreenTemplateSharingHelper : ITemplateSharingHelper
    {
        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>
        /// The data source.
        /// </value>
        public CollectionView DataSource => ScreenTemplateViewModel.SharedUsersCollectionView;

        /// <summary>
        /// Gets the selected template.
        /// </summary>
        public Template GetSelectedTemplate()
        {
            return ScreenTemplateViewModel.SelectedTemplate;
        }

        /// <summary>
        /// Removes the user from template.
        /// </summary>
        public async Task RemoveUserFromTemplateAsync()
        {
            // Removes the selected users, then reloads template info so the list and the
            // shared-user data stay in step.
            await ScreenTemplateViewModel.RemoveSelectedUsersFromTemplate();
            await ScreenTemplateViewModel.LoadTemplateInfoAsync();
            // Relies on the window reference set in the ScreenTemplatesWindow constructor.
            FlyoutsViewModel.HideFlyoutInChildWindow(ScreenTemplateViewModel.ScreenTemplateWindow);
        }

        /// <summary>
        /// Shares the template. Not supported for screen templates.
        /// </summary>
        public async Task<bool> ShareTemplateAsync()
        {
            // Async method, so the NotSupportedException shows up only when the returned task is
            // awaited.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Shares the template.
        /// </summary>
        public async Task<List<string>> ShareTemplates()
        {
            // The share results are returned after the flyout is closed, so showing them is up to
            // the caller.
            List<string> shareResultList = await ScreenTemplateViewModel.AssignUsers();
            FlyoutsViewModel.HideFlyoutInChildWindow(ScreenTemplateViewModel.ScreenTemplateWindow);
            return shareResultList;
        }
    }
}
