/*
 * Hosts a flyout with two pages, project info and door template, and switches between them through
 * the shared flyout view model. The constructor builds both pages once, so every switch passes the
 * same instances. It also hands the template-page handler to the view model as a delegate, so the
 * view model can switch pages too, and it opens on the info page. When the template page raises
 * TemplatedSaved, screens are reloaded and the flyout hides. Errors during a page switch are
 * logged and raised as a project-level error flag instead of propagating.
 */
using SydeBex.Wpf.ViewModel.Flyouts;
using static SydeBex.Wpf.ViewModel.VML;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeBex.Wpf.View.Flyouts
{
    /// <summary>
    /// Interaction logic for AddEditProjectFlyout
    /// </summary>
    public partial class AddEditProjectFlyout : BaseUserControl
    {
        /// <summary>
        /// These widths go to SelectPage with each page: 410 for the info page and 600 for the
        /// template page.
        /// </summary>
        private static readonly double InfoPageFlyoutWidth = 410;
        private static readonly double TemplateFlyoutWith = 600;

        private readonly AddEditprojectInfoPage _addEditProjectInfoPage;
        private readonly DoorTemplateFlyoutPage _doorTemplatePage;

        public AddEditProjectFlyout()
        {
            InitializeComponent();

            this.Logger.Info($"Intializing Info and template pages");
            this._addEditProjectInfoPage = new AddEditprojectInfoPage();
            this._doorTemplatePage = new DoorTemplateFlyoutPage();

            //Event subscription
            this._doorTemplatePage.TemplatedSaved += this.CloseFlyout;
            // Any call to this delegate by the view model switches to the template page, just as a
            // click on the template label does.
            AddEditProjectsFlyoutViewModel.ChangeToProjectTemplate = this.TemplateLabel_MouseLeftButtonDown;
            // The flyout always opens on the info page.
            AddEditProjectsFlyoutViewModel.SelectPage(this._addEditProjectInfoPage, AddEditProjectFlyoutViewModel.Mode.Info, InfoPageFlyoutWidth, this);
        }

        private void ProjectInfoLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AddEditProjectsFlyoutViewModel.SelectPage(this._addEditProjectInfoPage, AddEditProjectFlyoutViewModel.Mode.Info, InfoPageFlyoutWidth, this);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                ErrorViewModel.ProjectLevelError = true;
            }
        }

        /// <summary>
        /// The action argument is ignored, and screens are reloaded before the flyout is hidden.
        /// </summary>
        private void CloseFlyout(object sender, System.EventArgs args, string action)
        {
            ScreensViewModel.ReloadScreens();
            FlyoutsViewModel.HideFlyout();
        }

        private void TemplateLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AddEditProjectsFlyoutViewModel.SelectPage(this._doorTemplatePage, AddEditProjectFlyoutViewModel.Mode.Template, TemplateFlyoutWith, this);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                ErrorViewModel.ProjectLevelError = true;
            }
        }
    }
}
