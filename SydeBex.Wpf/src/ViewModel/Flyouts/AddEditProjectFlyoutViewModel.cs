/*
 * Drives the add/edit project flyout. It holds the flyout's mode, button text, displayed content
 * and the click handler to use, and prepares the shared view models reached through VML before the
 * flyout opens. SetToAddProject starts a fresh Project with the first door template preselected.
 * SetToEditProject loads the selected project and waits for its hardware and door package data
 * before filling in template information. SelectPage swaps pages by hiding the flyout, changing
 * its content through ChangeFlyoutContent and showing it again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using System.Windows.Input;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class AddEditProjectFlyoutViewModel : BaseViewModel
    {
        private string _addEditButtonText;
        private UserControl _currentContent;
        private string _currentProjectName;

        public string CurrentProjectName
        {
            get { return _currentProjectName; }
            set
            {
                _currentProjectName = value;
                OnPropertyChanged("CurrentProjectName");
            }
        }
        

        public AddEditProjectFlyoutViewModel()
        {
        }

        public enum Mode
        {
            Add,
            Edit,
            Info,
            Template
        }

        public string AddEditButtonText
        {
            get => _addEditButtonText;
            set
            {
                _addEditButtonText = value;
                OnPropertyChanged(nameof(AddEditButtonText));
            }
        }

        /// <summary>
        /// Copies the new handler into CurrentEvent only if the flyout is already in Add mode.
        /// Changing CurrentMode later does not update CurrentEvent, so assign the handlers after
        /// SetToAddProject or SetToEditProject has set the mode.
        /// </summary>
        public RoutedEventHandler AddEvent
        {
            get => _addEvent;
            set
            {
                _addEvent = value;

                if (CurrentMode == Mode.Add)
                {
                    CurrentEvent = AddEvent;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as AddEvent, for Edit mode.
        /// </summary>
        public RoutedEventHandler EditEvent
        {
            get => _editEvent;
            set
            {
                _editEvent = value;
                if (CurrentMode == Mode.Edit)
                {
                    CurrentEvent = EditEvent;
                }
            }
        }

        /// <summary>
        /// Filled by the AddEvent and EditEvent setters when their mode matches. Nothing here
        /// resets it when CurrentMode changes.
        /// </summary>
        public RoutedEventHandler CurrentEvent
        {
            get => _currentEvent;
            set
            {
                _currentEvent = value;
            }
        }

        public MouseButtonEventHandler ChangeToProjectTemplate { get; set; }

        private RoutedEventHandler _addEvent;
        private RoutedEventHandler _editEvent;
        private RoutedEventHandler _currentEvent;
        private event EventHandler _projectInfoEvent;
        private event EventHandler _projectTemplateEvent;
        private Mode _infoMode;
        private Mode _currentMode;

        public Mode CurrentMode
        {
            get => _currentMode;
            set
            {
                _currentMode = value;
                OnPropertyChanged(nameof(CurrentMode));
            }


        }

        /// <summary>
        /// Mode of the page shown in CurrentContent, set by ChangeFlyoutContent. It is kept apart
        /// from CurrentMode, which tracks add versus edit; SetToAddProject resets it to Info.
        /// </summary>
        public Mode InfoMode
        {
            get => _infoMode;
            set
            {
                _infoMode = value;
                OnPropertyChanged(nameof(InfoMode));
            }
        }

        public UserControl CurrentContent
        {
            get => _currentContent;
            set
            {
                _currentContent = value;
                OnPropertyChanged(nameof(CurrentContent));
            }
        }

        public void SetToAddProject()
        {
            // The template list is rebuilt before the default is chosen, so index 0 is the first
            // template of the refreshed list. With no templates the selection becomes null.
            VML.ProjectViewModel.CurrentProject = new Project();
            VML.DoorTemplateViewModel.SetTemplateListForFlyout();
            VML.DoorTemplateFlyoutViewModel.SelectedTemplate = VML.DoorTemplateViewModel.DoorTemplates.Count > 0 ? VML.DoorTemplateViewModel.DoorTemplates[0] : null;
            VML.FlyoutsViewModel.Header = AppStrings.AddNewProject;
            AddEditButtonText = AppStrings.Continue;
            CurrentMode = Mode.Add;
            InfoMode = Mode.Info;
            VML.DoorTemplateFlyoutViewModel.ResetCountsAndEnabledInfo();
        }

        public void SetToEditProject()
        {
            VML.FlyoutsViewModel.Header = AppStrings.EditProject;
            AddEditButtonText = AppStrings.Update;
            CurrentMode = Mode.Edit;
            // If the projects view has no current item, CurrentProject keeps whatever project it
            // held before.
            var currentSelectedItem = VML.ProjectViewModel.ProjectsView.CurrentItem;
            if (currentSelectedItem != null)
            {
                VML.ProjectViewModel.CurrentProject = (Project)currentSelectedItem;
            }


            // Blocks the calling thread until all four loads have finished, one after another. The
            // two template calls below run only once these package lists and counts are loaded.
            Task.Run(async () =>
            {
                await VML.HardwareBundleViewModel.GetHardwarePackagesByProjectId();
                await VML.DoorPackageViewModel.GetDoorPackagesByProjectId();

                await VML.DoorTemplateFlyoutViewModel.GetHardwarePackagesCount();
                await VML.DoorTemplateFlyoutViewModel.GetDoorPackagesCount();

            }).GetAwaiter().GetResult();

            VML.DoorTemplateViewModel.SetTemplateInformation();
            VML.ProjectViewModel.ExtractProjectTemplateInfo();
        }

        /// <summary>
        /// Raises ChangeToProjectTemplate with null event args, so the handler cannot read mouse
        /// details from them.
        /// </summary>
        public void TriggerChangeToTemplatePage(object sender)
        {
            ChangeToProjectTemplate(sender, null);
        }
        public void SetDefaultTemplate()
        {
            int? langId = VML.ProjectViewModel.CurrentProject.LanguageId;
            VML.DoorTemplateViewModel.SetTemplateListForFlyout();
        }

        public void SelectPage(UserControl page, Mode mode, double width, UserControl container)
        {
            // The content is changed while the flyout is hidden. ShowFlyoutAndDisableGrids then
            // reopens it in container at the given width.
            VML.FlyoutsViewModel.HideFlyout();
            VML.AddEditProjectsFlyoutViewModel.ChangeFlyoutContent(page, mode);
            VML.FlyoutsViewModel.ShowFlyoutAndDisableGrids(container, width);            
        }

        public void ChangeFlyoutContent(UserControl userControl, Mode mode)
        {
            // Writes to the instance held by VML rather than to this one; the two are the same
            // object only when VML holds this instance.
            VML.AddEditProjectsFlyoutViewModel.InfoMode = mode;
            VML.AddEditProjectsFlyoutViewModel.CurrentContent = userControl;
        }
    }
}
