/*
 * Supplies the main menu panel's state, with entry lists built once at construction and visibility
 * that the view model drives directly on the main window's menu control. Each section is an
 * ObservableCollection of Shortcut or Project items that the view binds to. ShowHideMenuControl
 * reads the control's current Visibility and passes it to a private show or hide method, and each
 * of those also updates MenuControlOpen. OpenScreenTemplates reaches other view models through
 * VML: it registers a loader entry, awaits the template and user loads, and then opens the
 * templates window modally.
 */
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.Templates;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    /// <summary>
    /// Backs the main menu panel: its open state and the fixed entries of each menu section.
    /// </summary>
    public class MenuControlViewModel : BaseViewModel
    {
        /// <summary>
        /// These are public delegate fields rather than events, so outside code can replace or
        /// invoke the handler outright, not only add to it.
        /// </summary>
        public EventRaisedEventHandler AdjustHeaderButtonClik;
        public EventRaisedEventHandler AdjustHeaderButtonByContentClik;
        private bool _menuControlsOpen;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// so bindings refresh each time the show or hide method runs.
        /// </summary>
        public bool MenuControlOpen
        {
            get => _menuControlsOpen;
            set
            {
                _menuControlsOpen = value;
                OnPropertyChanged("MenuControlOpen");
            }
        }

        /// <summary>
        /// The collections notify bound menus when items are added or removed, but their property
        /// setters raise nothing, so replacing a whole collection after binding would not reach the
        /// view.
        /// </summary>
        public ObservableCollection<Shortcut> Shortcuts { get; set; }

        public ObservableCollection<Project> RecentProjects { get; set; }

        public ObservableCollection<Shortcut> FileMenus { get; set; }

        public ObservableCollection<Shortcut> FunctionMenus { get; set; }

        public ObservableCollection<Shortcut> CopyMenus { get; set; }

        public ObservableCollection<Shortcut> ViewMenus { get; set; }

        public ObservableCollection<Shortcut> DeveloperMenus { get; set; }

        public MenuControlViewModel()
        {
            // Entries are fixed at construction; the shortcut text is only shown as a label here
            // and binds no key.
            Shortcuts = new ObservableCollection<Shortcut>
            {
                new Shortcut
                {
                    // Names are read from AppStrings once, when the entry is created, so they keep
                    // the resource culture in effect at construction.
                    Name = AppStrings.NewProject,
                    Shortcutkeys = "Ctrl + S"
                },
                new Shortcut
                {
                    Name = AppStrings.OpenProject,
                    Shortcutkeys = "Ctrl + O"
                },
                new Shortcut
                {
                    Name = AppStrings.CloseProject,
                    Shortcutkeys = "Ctrl + X"
                }
            };

            // Recent projects are a fixed list of names built here.
            RecentProjects = new ObservableCollection<Project>
            {
                new Project
                {
                    // A Project here carries only a display name; nothing in this class opens the
                    // project it names.
                    Name = AppStrings.DormaDoors
                },
                new Project
                {
                    Name = AppStrings.MDBOPD
                },
                new Project
                {
                    Name = AppStrings.BimServerTest
                }
            };

            // Every file menu entry carries the same shortcut text.
            FileMenus = new ObservableCollection<Shortcut>
            {
                // Filer
                 new Shortcut
                {
                    Name = AppStrings.SaveTSM,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.ExportViewtoExcel,
                    Shortcutkeys = "Ctrl+S",
                   
                },
                new Shortcut
                {
                    Name = AppStrings.ImportFromExcel,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.ExportToFile,
                    Shortcutkeys = "Ctrl+S",
                  
                }
            };

            // The function section holds door actions and project-level settings, each showing the
            // same shortcut label as the file section.
            FunctionMenus = new ObservableCollection<Shortcut>
            {
                // Funksjon
                new Shortcut
                {
                    Name = AppStrings.NewDoor,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.EditDoor,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.DeleteDoor,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.ProjectLock,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.ChangeHeaderName,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.ProjectComment,
                    Shortcutkeys = "Ctrl+S",
                  
                }
            };

            // Copy entries show no shortcut, so their text is empty.
            CopyMenus = new ObservableCollection<Shortcut>
            {
                new Shortcut
                {
                    Name = AppStrings.CopyDoor,
                    Shortcutkeys = string.Empty,
                  
                },

                new Shortcut
                {
                    Name = AppStrings.CopyFloor,
                    Shortcutkeys = string.Empty,
                  
                }
            };

            // The view section covers grid fields, saved screen layouts, column order and quantity
            // display; the trailing comma after the last entry is valid in a C# collection
            // initializer.
            ViewMenus = new ObservableCollection<Shortcut>
            {
                new Shortcut
                {
                    Name = AppStrings.RemoveFields,
                    Shortcutkeys = "Ctrl+S",
                  
                },
                new Shortcut
                {
                    Name = AppStrings.AddFields,
                    Shortcutkeys = "Ctrl+S",
                
                },
                 new Shortcut
                {
                    Name =  AppStrings.SaveScreen,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.OpenScreen,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.ReorderColumns,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                 new Shortcut
                {
                     Name = AppStrings.ShowHideQuantity,
                    Shortcutkeys = "Ctrl+S",
                 
                },
            };

            // The developer section groups project import and maintenance entries, again with the
            // shared shortcut label.
            DeveloperMenus = new ObservableCollection<Shortcut>
            {
                new Shortcut
                {
                    Name = AppStrings.ImportProject,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.AddProject,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.EditProject,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.DeletedDetail,
                    Shortcutkeys = "Ctrl+S",
                 
                },
                new Shortcut
                {
                    Name = AppStrings.StartAutoDoorUpdate,
                    Shortcutkeys = "Ctrl+S",
                 
                }
            };
        }



        /// <summary>
        /// Toggles on the control's real visibility rather than MenuControlOpen, so the two are
        /// kept in step only through the show and hide methods below.
        /// </summary>
        public void ShowHideMenuControl()
        {
            // The control is looked up on the main window at each call, so the toggle acts on
            // whichever instance the window holds at that moment.
            UserControl frame = VML.MainWindow.MenuControl;
            // Any state other than Visible takes the show branch, so a control left Collapsed by
            // other code is shown, not hidden.
            if (frame.Visibility == Visibility.Visible)
            {
                HideMenuControl(frame);
            }
            else
            {
                ShowMenuControl(frame);
            }
        }

        private void ShowMenuControl(UserControl menuControl)
        {
            menuControl.Visibility = Visibility.Visible;
            // The flag is set after the visibility change, so a handler reacting to
            // MenuControlOpen finds the control already shown.
            MenuControlOpen = true;
        }

        private void HideMenuControl(UserControl menuControl)
        {
            // Hidden keeps the control's layout space reserved, unlike Collapsed.
            menuControl.Visibility = Visibility.Hidden;
            // MenuControlOpen goes false only here, so it reflects the control only if all hiding
            // passes through this method.
            MenuControlOpen = false;
        }

        /// <summary>
        /// Returning Task lets callers await the whole sequence. If either load throws, the
        /// exception passes to the caller after the loader entry is removed, and the window is
        /// never opened.
        /// </summary>
        public async Task OpenScreenTemplates(MBWindow parentWindow)
        {
            // The loader key joins the type name and caller name so this activity can be removed
            // by the same key once loading ends.
            string loaderKey = GetType().Name + "_" + CommonHelper.GetCallerName(nameof(OpenScreenTemplates));
            // The loader entry is removed once both loads end, whether or not one of them throws.
            VML.LoaderViewModel.Add(loaderKey, ActivityType.API, null, ActivitySeverity.High, false, 0);
            try
            {
                // Templates and users load one after the other, and both must be present before the
                // templates window opens.
                await VML.ScreenTemplateViewModel.LoadTemplateInfoAsync();
                // Users load only after the templates finish; if the template load fails, the user
                // load does not run.
                await VML.UserViewModel.LoadUsersAsync();
            }
            finally
            {
                VML.LoaderViewModel.Remove(loaderKey);
            }
            // A new window is created on every call, so no state carries over between openings.
            ScreenTemplatesWindow screenTemplatesWindow = new ScreenTemplatesWindow();
            // The title is a fixed string set in code rather than read from AppStrings like the
            // menu names.
            screenTemplatesWindow.Title = "Skjermbilde maler";
            // Opened modally, so this call returns only when the window closes.
            screenTemplatesWindow.ShowDialog(parentWindow);
        }
    }
}
