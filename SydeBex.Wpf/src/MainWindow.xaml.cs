/*
 * Hosts the application's main window and connects its named controls to the shared view-model
 * locator VML. The constructor registers the window with VML, maps each breadcrumb page to its
 * header bar and side bar, and adds a login loading message. LoadApplicationContent loads the
 * master template, starts ShowProjects and then clears that login message. Most other handlers
 * either run window chrome commands or route keyboard shortcuts and flyout close clicks to view
 * models and side-bar or menu handlers. The state they share, such as the current page, flyout
 * flags and the door grid, lives in VML, so which page is active decides what each shortcut does.
 */
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.DialogForms;
using SydeBex.Wpf.ViewModel;
using SydeBex.WpfControls.MBFlyout;
using SydeBex.WpfControls.MBFlyoutExtended;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
namespace SydeBex.Wpf
{
    public partial class MainWindow : MBWindow
    {        
        /// <summary>
        /// Each log entry from this window carries the class's full type name, and
        /// ReportError_Click reads its current log files from this logger.
        /// </summary>
        private Logger _logger = new Logger(typeof(MainWindow).ToString());
        /// <summary>
        /// InitializeComponent has to run first, because the later calls pass named elements such
        /// as DoorHB and DoorSideBar, which are only set once the XAML has loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Double-clicks on the custom title bar in the window template reach
            // TitleBar_MouseLeftButtonDown through this subscription.
            MainWindowTemplate.mouseButtonDown += new MouseButtonEventHandler(TitleBar_MouseLeftButtonDown);

            // LoadApplicationContent reaches this window through VML.MainWindow, so it must be
            // registered here before that method runs.
            VML.MainWindow = this;
         
            // The login loading message added here stays until LoadApplicationContent removes it
            // with the same key.
            VML.LoaderViewModel.Add(ActivityMessageKey.LoadMessageLogin.ToString(), ActivityType.API, AppStrings.LoadMessageLogin, ActivitySeverity.High);            

            // Each breadcrumb page gets its own header bar, and NavigationViewModel uses these
            // mappings when a page is loaded.
            VML.NavigationViewModel.SetHeaderBar(BreadCrumbEnum.DoorPage, DoorHB);
            VML.NavigationViewModel.SetHeaderBar(BreadCrumbEnum.ProjectPage, ProjectHB);
            VML.NavigationViewModel.SetHeaderBar(BreadCrumbEnum.HardwareCollectionPage, HardwareCollectionHB);
            VML.NavigationViewModel.SetHeaderBar(BreadCrumbEnum.RevisionPage, RevisionHB);

            VML.NavigationViewModel.SetSideBar(BreadCrumbEnum.DoorPage, DoorSideBar);
            // The project page has no side bar of its own and uses DefaultSideBar, which the
            // Ctrl+F, Ctrl+D and Ctrl+E shortcuts also call on that page.
            VML.NavigationViewModel.SetSideBar(BreadCrumbEnum.ProjectPage, DefaultSideBar);
            VML.NavigationViewModel.SetSideBar(BreadCrumbEnum.HardwareCollectionPage, HardwareCollectionSideBar);
            VML.NavigationViewModel.SetSideBar(BreadCrumbEnum.RevisionPage, RevisionSideBar);

            // This is a snapshot of the user reference at construction time. If UserViewModel
            // later points LoggedInUser to another object, this property keeps the old one until
            // someone sets it again.
            LoggedInUser = VML.UserViewModel.LoggedInUser;
        }
        public override void OnApplyTemplate()
        {
            // The native handle is read here so that a message hook can be placed on this window's
            // HwndSource.
            var windowHandle = new WindowInteropHelper(this).Handle;
            var windowSource = HwndSource.FromHwnd(windowHandle);

            // Every window message for this window passes through
            // DisplayMethods.MaximizedSizeFixWindowProc before WPF's own handling.
            windowSource.AddHook(new HwndSourceHook(DisplayMethods.MaximizedSizeFixWindowProc));
        }
        private static async void SetupCrashReporting()
        {
        }

        public User LoggedInUser { get; set; }

        public void ShowWelcomeMessage()
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // drag starts only while it is pressed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click toggles the state. A minimized window matches neither branch and
            // is left as it is.
            if (e.ClickCount == 2)
            {
                if (this.WindowState == WindowState.Normal)
                {
                    this.WindowState = WindowState.Maximized;
                }
                else if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it. It runs synchronously up to
        /// its first await, so the projects loading message is already added when
        /// LoadApplicationContent goes on to remove the login message.
        /// </summary>
        public async void ShowProjects()
        {
            VML.LoaderViewModel.Add(ActivityMessageKey.LoadingMessageProjects.ToString(), ActivityType.API, AppStrings.LoadingMessageProjects, ActivitySeverity.High);

            // The three loads run one after another. SetTemplateListForFlyout comes after
            // LoadDoorTemplateMap, which it follows in order. An exception from any of these
            // awaits ends the method before the projects loading message is removed.
            await VML.ProjectViewModel.GetProjects();
            await VML.DoorTemplateViewModel.LoadDoorTemplateMap();
            await VML.UserViewModel.GetUserRoles();
            VML.DoorTemplateViewModel.SetTemplateListForFlyout();
            // The projects page is registered first and then loaded through the same breadcrumb
            // key, which also shows the header bar and side bar mapped in the constructor.
            VML.NavigationViewModel.SetMainPage(BreadCrumbEnum.ProjectPage, new ProjectsPage());
            VML.NavigationViewModel.LoadPage(BreadCrumbEnum.ProjectPage);
            // ParentWindow is the first window in the application's collection. The cast throws if
            // that window is not an MBWindow.
            VML.ParentWindow = (MBWindow)System.Windows.Application.Current.Windows[0];
            _logger.InfoMethodExecutionComplete("ShowProjects");
            // The key matches the one added at the start of this method, so the projects loading
            // message disappears only after every step has finished.
            VML.LoaderViewModel.Remove(ActivityMessageKey.LoadingMessageProjects.ToString());
        }

        /// <summary>
        /// This method skips NavigationViewModel. It hides any open flyout, stores the page that
        /// was current as the previous page, appends the new bundle page to VML.Pages and shows it
        /// directly in MainContentContainer.
        /// </summary>
        public async void ShowBundlePage()
        {
            VML.FlyoutsViewModel.HideFlyout();
            var Page = new BundlePage();
            VML.PreviousPage = VML.CurrentPage;
            VML.CurrentPage = Page;
            VML.Pages.Add(Page);            
            MainContentContainer.ShowPage(Page);            
        }

        /// <summary>
        /// The master template is awaited before anything else, so ShowProjects starts only after
        /// it has loaded. ShowProjects itself is not awaited.
        /// </summary>
        public async Task LoadApplicationContent()
        {
            await VML.DoorTemplateViewModel.LoadMasterTemplate();

            VML.MainWindow.ShowWelcomeMessage();
            VML.MainWindow.ShowProjects();
            // This removes the message the constructor added. The projects loading message, added
            // synchronously by ShowProjects, keeps the loader busy until the projects page is
            // ready.
            VML.LoaderViewModel.Remove(ActivityMessageKey.LoadMessageLogin.ToString());
        }

        // Window Close
        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.SystemCommands.CloseWindow(this);
        }
        private void CommandBinding_CanExecute_ControlCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every window command bound to this handler, whether close, maximize, minimize or
            // restore, can always run.
            e.CanExecute = true;
        }

        // Maximize Window
        private void CommandBinding_Executed_Maximize(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.SystemCommands.MaximizeWindow(this);
        }

        // Minimize Window
        private void CommandBinding_Executed_Minimize(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.SystemCommands.MinimizeWindow(this);
        }

        // Restore Window
        private void CommandBinding_Executed_Restore(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.SystemCommands.RestoreWindow(this);
        }

        public void ShowProjectHeaderBar()
        {
            // The door bar is hidden rather than collapsed, so it keeps its layout space while the
            // project bar slides in with its own SlideContent storyboard. FindResource throws if
            // that storyboard is not in the bar's resources.
            DoorHB.Visibility = Visibility.Hidden;
            ProjectHB.Visibility = Visibility.Visible;
            ((System.Windows.Media.Animation.Storyboard)ProjectHB.FindResource("SlideContent")).Begin();
        }

        public void ShowDoorHeaderBar()
        {
            // This mirrors ShowProjectHeaderBar, with the roles of the two bars swapped.
            ProjectHB.Visibility = Visibility.Hidden;
            DoorHB.Visibility = Visibility.Visible;
            ((System.Windows.Media.Animation.Storyboard)DoorHB.FindResource("SlideContent")).Begin();
        }
        private async void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts work only while no loading spinner is shown. While it is shown, this
            // handler does nothing and the key passes on unhandled.
            if (!VML.LoaderViewModel.ShowSpinner)
            {
                // The key is marked handled up front, and only the branches that match no shortcut
                // set it back to false. Escape therefore stays handled even when nothing is open
                // to close.
                e.Handled = true;

                if (e.Key == Key.Escape)
                {
                    // Escape closes one thing in priority order: an open grid edit first, then the
                    // classic flyout, then the extended flyout.
                    if (VML.DoorViewModel.IsGridInEditMode == true)
                    {
                        VML.DoorPage.DoorsGrid.CancelEdit();
                    }
                    else if (VML.FlyoutsViewModel.IsFlyoutOpen == true)
                    {                        
                        VML.FlyoutsViewModel.HideFlyout();
                    }
                    // new flyout logic.
                    else if(VML.FlyoutsExtendedViewModel.IsFlyoutOpen == true)
                    {
                        VML.FlyoutsExtendedViewModel.HideFlyout();
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl)
                    || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Most Ctrl shortcuts act only on the door page. On other pages those keys
                    // fall through to the last else, which leaves the key unhandled.
                    if (e.Key == Key.B
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        MenuControl.HardwareCollection_Click(MenuControl, new RoutedEventArgs());
                    }
                    else if (e.Key == Key.T
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        // Actions that change doors are skipped when every column is read-only,
                        // and some also require that the matching menu item is enabled.
                        if (MenuControl.CreateHardwareFromDoor.IsEnabled
                            && VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            MenuControl.OnCreateHardwareClicked(MenuControl, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.O
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        if (MenuControl.CreateDoorPackageFromDoor.IsEnabled
                            && VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            MenuControl.CreateDoorPackageFromDoor_Click(MenuControl, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.H
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage
                        && (Keyboard.IsKeyDown(Key.LeftShift)
                        || Keyboard.IsKeyDown(Key.RightShift)))
                    {
                        if (VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            MenuControl.HideEmptyColumns_Click(MenuControl, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.H
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        if (MenuControl.CopyDoor.IsEnabled
                            && VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            MenuControl.OnCopyDoor(MenuControl, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.W
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        // A door package is created only when at least one door row is selected.
                        if (VML.DoorPage.DoorsGrid.SelectedItems != null
                            && VML.DoorPage.DoorsGrid.SelectedItems.Count > 0)
                        {
                            DoorSideBar.DoorPackage_Click(DoorSideBar, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.G
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        DoorSideBar.Button_Click_1(DoorSideBar, new RoutedEventArgs());
                    }
                    else if (e.Key == Key.I
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        // Screens are reloaded before the name prompt, so the new screen is
                        // created from the current list.
                        await VML.ScreensEditorViewModel.ReloadScreens();
                        var dialog = new TextInputDialog(AppStrings.ScreensEditor_CreateFirstScreen, AppStrings.ScreensEditor_NewScreenNameInputLabel);
                        if (dialog.ShowDialog(this) == true)
                        {
                            var screenName = dialog.InputText;
                            // A name that is empty or only whitespace is rejected with a message
                            // box, and no screen is created.
                            if (!string.IsNullOrEmpty(screenName) && !string.IsNullOrWhiteSpace(screenName))
                            {
                                await VML.ScreensEditorViewModel.CreateScreenFromWorkspace(screenName);
                            }
                            else
                            {
                                MessageBox.Show(this, AppStrings.ScreensEditor_InvalidScreenName, AppStrings.ScreensEditor_InvalidScreenName_MustBeNonEmpty, MessageBoxButton.OK);
                            }
                        }
                    }
                    else if (e.Key == Key.J
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        await VML.ScreensEditorViewModel.OpenScreensEditor(this);
                    }
                    else if (e.Key == Key.L
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        if (VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            VML.DoorPage.SetDoorsAsLeftSided();
                        }
                    }
                    else if (e.Key == Key.R
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        if (VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            VML.DoorPage.SetDoorsAsRightSided();
                        }
                    }
                    else if (e.Key == Key.N
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        if (VML.DoorViewModel.AreAllColumnsReadOnly == false)
                        {
                            MenuControl.CreateDoorButton_Click(MenuControl, new RoutedEventArgs());
                        }
                    }
                    else if (e.Key == Key.P
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        MenuControl.OnProjectDocumentDoor(MenuControl, new RoutedEventArgs());
                    }
                    else if (e.Key == Key.Q
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        MenuControl.OnRevisionClick(MenuControl, new RoutedEventArgs());
                    }
                    else if (e.Key == Key.S)
                    {
                    }
                    else if (e.Key == Key.F)
                    {
                        // Ctrl+F opens the filter of the current page. On the revision,
                        // hardware-collection and project pages, it does so only when a field or
                        // column header is selected.
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                        {
                            DoorSideBar.BtnFilter_Click(DoorSideBar, new RoutedEventArgs());
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.RevisionPage)
                        {
                            if (VML.RevisionViewModel.SelectedField != null)
                            {
                                RevisionSideBar.BtnFilter_Click(RevisionSideBar, new RoutedEventArgs());
                            }
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.HardwareCollectionPage)
                        {
                            if (VML.HardwareCollectionsViewModel.SelectedColumnHeader != null)
                            {
                                HardwareCollectionSideBar.FilterButton_Click(HardwareCollectionSideBar, new RoutedEventArgs());

                            }
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.ProjectPage)
                        {
                            if (VML.ProjectViewModel.SelectedColumnHeader != null)
                            {
                                DefaultSideBar.BtnFilter_Click(DefaultSideBar, new RoutedEventArgs());
                            }

                        }
                    }
                    else if (e.Key == Key.D)
                    {
                        // Ctrl+D clears filters only when some are set; on the door, revision and
                        // hardware-collection pages FilterViewModel clears them, while the project
                        // page only opens removal.
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                        {
                            if (VML.FilterViewModel.DoorGridFilterCount > 0)
                            {
                                VML.FilterViewModel.RemoveFilters();
                            }
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.RevisionPage)
                        {
                            if (VML.FilterViewModel.RevisionLogFilterCount > 0)
                            {
                                VML.FilterViewModel.RemoveFilters();
                            }
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.HardwareCollectionPage)
                        {
                            if (VML.FilterViewModel.HardwareCollectionFilterCount > 0)
                            {
                                VML.FilterViewModel.RemoveFilters();
                            }
                        }
                        else if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.ProjectPage)
                        {
                            // On the project page, removal counts the shared SelectedFilters list
                            // and not a page-specific filter count.
                            if (VML.FilterViewModel.SelectedFilters != null && VML.FilterViewModel.SelectedFilters.Count > 0)
                            {
                                DefaultSideBar.RemoveFilterButton_Click(DefaultSideBar, new RoutedEventArgs());
                            }
                        }
                    }
                    else if (e.Key == Key.E)
                    {
                        // Ctrl+E opens search on the current page. Separate if statements are
                        // used, but only the one matching CurrentPage runs, and MenuControl is
                        // passed as the sender to each side bar.
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.ProjectPage)
                        {
                            if (VML.ProjectViewModel.SelectedColumnHeader != null ) { DefaultSideBar.SearchButton_Click(MenuControl, new RoutedEventArgs()); }
                        }
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                        {
                            DoorSideBar.SearchButton_Click(MenuControl, new RoutedEventArgs());
                        }
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.RevisionPage)
                        {
                            if (VML.RevisionViewModel.SelectedField != null) { RevisionSideBar.SearchButton_Click(MenuControl, new RoutedEventArgs()); }
                            
                        }
                        if (VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.HardwareCollectionPage)
                        {
                            if (VML.HardwareCollectionsViewModel.SelectedColumnHeader != null) { HardwareCollectionSideBar.SearchButton_Click(MenuControl, new RoutedEventArgs()); }
                        }
                    }
                    else if (e.Key == Key.K
                        && VML.NavigationViewModel.CurrentPage == BreadCrumbEnum.DoorPage)
                    {
                        // Ctrl+K toggles the quantity columns of the door grid through the menu
                        // control.
                        MenuControl.ShowHideQtyColumns_Click(MenuControl, new RoutedEventArgs());
                    }
                    else
                    {
                        // Any other Ctrl combination is left unhandled so that it can still reach
                        // focused controls.
                        e.Handled = false;
                    }
                }
                else
                {
                    // Keys pressed without Ctrl, other than Escape, go on unhandled.
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// The close flyout trigger for MBFlyoutExtended
        /// </summary>        
        private void MBFExtended_CloseFlyoutClick(object sender, EventArgs e)
        {
            // When the extended flyout was opened from the doors grid, closing it also returns focus
            // to the door and column that were current.
            if (VML.DoorViewModel != null && VML.DoorViewModel.FromDoor == true)
            {

                // Select the item and move to cell selected.
                var door = VML.DoorViewModel.CurrentDoor;
                // Without a current door there is nothing to return to, so the flyout is only
                // hidden.
                if (door != null)
                {
                    // The flyout is hidden first, and the grid is laid out again before
                    // ScrollIntoView, so the row and column can be brought into view in the
                    // updated layout.
                    VML.FlyoutsExtendedViewModel.HideFlyout();
                    VML.DoorPage.DoorsGrid.UpdateLayout();
                    VML.DoorPage.DoorsGrid.ScrollIntoView(VML.DoorViewModel.CurrentDoor, VML.DoorPage.CurrentColumn);
                    VML.DoorPage.DoorsGrid.Focus();
                    if (VML.DoorPage.DoorsGrid.SelectedItem != null && VML.DoorPage.CurrentColumn != null)
                    {
                        // GetCellContent returns null when the row is not realized, so a missing
                        // cell only skips the focus step.
                        var cell = VML.DoorPage.DoorsGrid.Columns[VML.DoorPage.CurrentColumn.DisplayIndex].GetCellContent(VML.DoorPage.DoorsGrid.SelectedItem)?.Parent as DataGridCell;
                        if (cell != null)
                        {
                            cell.Focus();
                        }
                    }
                }
                else
                {
                    VML.FlyoutsExtendedViewModel.HideFlyout();                    
                }
            }
            else
                VML.FlyoutsExtendedViewModel.HideFlyout();

            // Closing the duplicate door numbers flyout clears the flag that records it was
            // opened.
            if (VML.FlyoutsExtendedViewModel.FlyoutName == "DuplicateDoorNumbersFlyoutExtended")
            {
                VML.DuplicateDoorNumberFlyoutViewModel.HasOpenedDoorNoDuplicateFlyout = false;
            }

        }

        // Close Flyout
        private void MBF_CloseFlyoutClick(object sender, RoutedEventArgs e)
        {
            // The template field selection flyout steps back to its previous page instead of
            // closing.
            if (VML.FlyoutsViewModel.FlyoutName == "TemplateFieldSelectionFlyout")
            {
                VML.FlyoutsViewModel.ShowPreviousPage();
                
            }
            else
            {
                VML.FlyoutsViewModel.HideFlyout();
            }
        }
        private void ReportError_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button text shows that sending is in progress until the continuation resets
                // it.
                ReportError.Content = AppStrings.ErrorReportSending;
                string[] logFiles = _logger.GetCurrentLogFile();

                if (logFiles != null)
                {
                    // The post runs on a thread-pool task, so the UI thread is not blocked while
                    // the log files are sent.
                    Task.Run(async () => // UI doesn't freeze.
                    {
                        // The current log file list is posted as JSON to the email/post endpoint
                        // of the shared HttpClient.
                        await VML.Client.PostAsJsonAsync("email/post", logFiles);
                    }).ContinueWith(t =>
                    {
                        this.Dispatcher.Invoke(() => { ReportError.Content = AppStrings.ErrorReportButton; });
                        VML.ErrorViewModel.ProjectLevelError = false;
                    });
                }
            }
            catch (Exception ex)
            {
                ReportError.Content = AppStrings.ErrorReportButton;
                _logger.Error(ex, "ReportError_Click");
                VML.ErrorViewModel.ProjectLevelError = false;
            }
        }
        private void MBC_ContentLoaded(object sender, EventArgs e)
        {
            // Turning Topmost on and then off brings the window to the front without leaving it
            // above other windows.
            Topmost = true;
            Topmost = false;
            // The rendering message is removed once the content control reports that its content
            // has loaded.
            VML.LoaderViewModel.Remove(ActivityMessageKey.RenderingPage.ToString());
        }
    }
}
