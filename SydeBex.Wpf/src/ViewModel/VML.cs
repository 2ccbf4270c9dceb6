/*
 * Holds the app's shared state in static members: the HTTP clients for the engineering API and for
 * identity calls, the two hub clients, the windows and pages, and one instance of each view model.
 * The instance constructor fills the view model properties one after another, so code that reads
 * them needs it to have run first, and building a second instance would swap every view model for
 * a fresh one. Windows, pages, flyouts, hub clients, the token and the mapper have public setters
 * and are assigned from outside; nothing here creates them. Client is the one member built lazily,
 * from the address held in EnvironmentViewModel.AppConfigs.
 */
using AutoMapper;
using GalroVik.SignalR.Clients;
using SydeBex.Wpf.View;
using SydeBex.Wpf.View.ChildWindows;
using SydeBex.Wpf.View.Flyouts;
using SydeBex.Wpf.View.Templates;
using SydeBex.Wpf.ViewModel.ExportToExcel;
using SydeBex.Wpf.ViewModel.Flyouts;
using SydeBex.Wpf.ViewModel.Templates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// View model locator: the app's shared HTTP clients, windows, pages and view models.
    /// App creates it once at startup; every member is static.
    /// </summary>
    public class VML
    {
        #region Infrastructure
        /// <summary>
        /// Backing field for Client; it stays null until a read of Client succeeds in building one.
        /// </summary>
        private static HttpClient _client;

        /// <summary>
        /// The API client. Created on first use, because the API address is loaded after startup.
        /// </summary>
        public static HttpClient Client
        {
            get
            {
                // The client is built only once, so later changes to the configured address never
                // reach it. If the address is null or not a valid absolute URI, the Uri
                // constructor throws, the field stays null and the next read tries again.
                if (_client == null)
                {
                    _client = new HttpClient { BaseAddress = new Uri(EnvironmentViewModel.AppConfigs.EngineeringApi) };
                }
                return _client;
            }
        }

        /// <summary>
        /// Has no base address, so every request sent through it needs an absolute URI; it is
        /// created with the class and shared for the app's lifetime.
        /// </summary>
        public static HttpClient IdentityClient { get; } = new HttpClient();

        /// <summary>
        /// Set from outside; nothing in this class reads it.
        /// </summary>
        public static string Token { get; set; }

        /// <summary>
        /// Set from outside and null until then; this class never creates a mapper.
        /// </summary>
        public static IMapper Mapper { get; set; }

        /// <summary>
        /// Serializes with Newtonsoft's default settings into a UTF-8 body with content type
        /// application/json; for example new { Name = "A" } gives {"Name":"A"}, and a null value
        /// gives the body null.
        /// </summary>
        public static HttpContent GetStringContent(object value)
        {
            return new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Both hub clients are assigned from outside and stay null until then.
        /// </summary>
        public static ProjectHubClient ProjectHub { get; set; }
        public static DoorHubClient DoorHub { get; set; }
        #endregion

        #region Windows and pages
        public static SignInWindow SignInWindow { get; set; }
        public static MainWindow MainWindow { get; set; }
        /// <summary>
        /// Checked first by ActiveParentWindow, ahead of MainWindow and then SignInWindow; when
        /// none of the three is set, ActiveParentWindow returns null.
        /// </summary>
        public static MBWindow ParentWindow { get; set; }

        /// <summary>
        /// The window that child windows and overlays belong to: the main window once it is
        /// shown, the sign-in window before.
        /// </summary>
        public static MBWindow ActiveParentWindow => ParentWindow ?? MainWindow ?? (MBWindow)SignInWindow;

        /// <summary>
        /// The last window pushed sits on top, so Peek and Pop give the most recently opened one.
        /// </summary>
        public static Stack<MBWindow> OpenedWindows { get; } = new Stack<MBWindow>();
        /// <summary>
        /// Pages kept in memory; CurrentPage and PreviousPage are set separately, and nothing here
        /// makes them members of this list.
        /// </summary>
        public static List<UserControl> Pages { get; } = new List<UserControl>();
        public static UserControl CurrentPage { get; set; }
        public static UserControl PreviousPage { get; set; }

        /// <summary>
        /// Page, flyout and child window instances are assigned from outside; each is null until
        /// then.
        /// </summary>
        public static DoorPage DoorPage { get; set; }
        public static ProjectsPage ProjectsPage { get; set; }
        public static HardwareCollectionPage HardwareCollectionPage { get; set; }
        public static RevisionPage RevisionPage { get; set; }
        public static ProjectCodesFlyout ProjectCodesFlyout { get; set; }
        public static BundlesFlyoutExtended BundlesFlyoutExtended { get; set; }
        public static ProjectDocumentChildWindow ProjectDocumentChildWindow { get; set; }
        public static RevitToolsChildWindow RevitToolsChildWindow { get; set; }
        public static IFCToolsChildWindow IFCToolsChildWindow { get; set; }
        public static DrofusSyncChildWindow DrofusChildWindow { get; set; }
        /// <summary>
        /// Read through on every access, so it returns whatever window ScreenTemplateViewModel
        /// holds at that moment.
        /// </summary>
        public static ScreenTemplatesWindow ScreenTemplatesWindows => ScreenTemplateViewModel.ScreenTemplateWindow;

        /// <summary>
        /// Drops the revision log pages, when a project is opened or left.
        /// </summary>
        public static void RemoveRevision()
        {
            // Removes every RevisionPage in the list, not just the first, and does nothing when
            // there is none. CurrentPage and PreviousPage are left untouched, so a revision page
            // can still be referenced from there.
            Pages.RemoveAll(page => page is RevisionPage);
        }
        #endregion

        #region View models
        /// <summary>
        /// Private setters: only the constructor below assigns these.
        /// </summary>
        public static LoaderViewModel LoaderViewModel { get; private set; }
        public static ErrorViewModel ErrorViewModel { get; private set; }
        public static EnvironmentViewModel EnvironmentViewModelInstance { get; private set; }
        public static NavigationViewModel NavigationViewModel { get; private set; }
        public static LanguageViewModel LanguageViewModel { get; private set; }
        public static UserViewModel UserViewModel { get; private set; }
        public static UserSettingsViewModel UserSettingsViewModel { get; private set; }
        public static CompaniesViewModel CompaniesViewModel { get; private set; }
        public static ReleaseInformationViewModel ReleaseInformationViewModel { get; private set; }
        public static ProjectViewModel ProjectViewModel { get; private set; }
        public static DoorViewModel DoorViewModel { get; private set; }
        public static DoorPackageViewModel DoorPackageViewModel { get; private set; }
        public static HardwarePackageViewModel HardwareBundleViewModel { get; private set; }
        public static HardwareCollectionsViewModel HardwareCollectionsViewModel { get; private set; }
        public static ProjectCodeViewModel ProjectCodeViewModel { get; private set; }
        public static ProjectDocumentViewModel ProjectDocumentViewModel { get; private set; }
        public static FilterViewModel FilterViewModel { get; private set; }
        public static ScreenViewModel ScreensViewModel { get; private set; }
        public static ScreensEditorViewModel ScreensEditorViewModel { get; private set; }
        public static RevisionViewModel RevisionViewModel { get; private set; }
        public static SnapshotViewModel SnapshotViewModel { get; private set; }
        public static TemplateViewModel TemplateViewModel { get; private set; }
        public static DoorTemplateViewModel DoorTemplateViewModel { get; private set; }
        public static DoorTemplateFlyoutViewModel DoorTemplateFlyoutViewModel { get; private set; }
        public static DoorPackageTemplateViewModel DoorPackageTemplateViewModel { get; private set; }
        public static HardwarePackageTemplateViewModel HardwarePackageTemplateViewModel { get; private set; }
        public static ScreenTemplateViewModel ScreenTemplateViewModel { get; private set; }
        public static ExportToExcelViewModel ExportToExcelViewModel { get; private set; }
        /// <summary>
        /// Unlike its neighbours this one has a public setter and the constructor never assigns it,
        /// so it stays null until set from outside.
        /// </summary>
        public static ExcelImporterViewModel ExcelImporterViewModel { get; set; }
        public static ReportViewModel ReportViewModel { get; private set; }
        public static ArchiveViewModel ArchiveViewModel { get; private set; }
        public static RevitViewModel RevitViewModel { get; private set; }
        public static IFCViewModel IFCViewModel { get; private set; }
        public static DrofusViewModel DrofusViewModel { get; private set; }

        /// <summary>
        /// Flyout, menu and search view models, created in the second block of the constructor.
        /// </summary>
        public static FlyoutsViewModel FlyoutsViewModel { get; private set; }
        public static FlyoutsExtendedViewModel FlyoutsExtendedViewModel { get; private set; }
        public static FlyoutStateViewModel FlyoutStateViewModel { get; private set; }
        public static MenuControlViewModel MenuControlViewModel { get; private set; }
        public static AddEditProjectFlyoutViewModel AddEditProjectsFlyoutViewModel { get; private set; }
        public static DoorPivotFlyoutViewModel DoorPivotFlyoutViewModel { get; private set; }
        public static ProjectCodesFlyoutViewModel ProjectCodesFlyoutViewModel { get; private set; }
        public static DoorStatusViewModel DoorStatusViewModel { get; private set; }
        public static DoorPackageAddFlyoutViewModel DoorPackageAddFlyoutViewModel { get; private set; }
        public static TemplateFieldSelectionViewModel TemplateFieldSelectionViewModel { get; private set; }
        public static DoorProjectDocumentFlyoutViewModel DoorProjectDocumentFlyoutViewModel { get; private set; }
        public static DuplicateDoorNumberFlyoutViewModel DuplicateDoorNumberFlyoutViewModel { get; private set; }
        public static HardwareCollectionSearchFlyoutViewModel HardwareCollectionSearchFlyoutViewModel { get; private set; }
        public static DoorSearchFlyoutViewModel DoorSearchFlyoutViewModel { get; private set; }
        public static RevisionSearchFlyoutViewModel RevisionSearchFlyoutViewModel { get; private set; }
        public static ProjectSearchFlyoutViewModel ProjectSearchFlyoutViewModel { get; private set; }
        public static DoorFilterRemovalFlyoutViewModel DoorFilterFlyoutViewModel { get; private set; }
        public static RevisionFilterRemovalFlyoutViewModel RevisionFilterFlyoutViewMode { get; private set; }
        public static HardwareCollectionFilterRemovalFlyoutViewModel HardwareCollectionFilterFlyoutViewMode { get; private set; }
        public static ExternalProjectsViewModel ExternalProjectsViewModel { get; private set; }
        #endregion

        /// <summary>
        /// Creates the view models in the order written. A view model whose constructor reads
        /// another VML property sees null for any created further down this list, so reordering
        /// these lines can change what each one finds at startup.
        /// </summary>
        public VML()
        {
            LoaderViewModel = new LoaderViewModel();
            ErrorViewModel = new ErrorViewModel();
            EnvironmentViewModelInstance = new EnvironmentViewModel();
            NavigationViewModel = new NavigationViewModel();
            LanguageViewModel = new LanguageViewModel();
            UserViewModel = new UserViewModel();
            UserSettingsViewModel = new UserSettingsViewModel();
            CompaniesViewModel = new CompaniesViewModel();
            ReleaseInformationViewModel = new ReleaseInformationViewModel();
            ProjectViewModel = new ProjectViewModel();
            DoorViewModel = new DoorViewModel();
            DoorPackageViewModel = new DoorPackageViewModel();
            HardwareBundleViewModel = new HardwarePackageViewModel();
            HardwareCollectionsViewModel = new HardwareCollectionsViewModel();
            ProjectCodeViewModel = new ProjectCodeViewModel();
            ProjectDocumentViewModel = new ProjectDocumentViewModel();
            FilterViewModel = new FilterViewModel();
            ScreensViewModel = new ScreenViewModel();
            ScreensEditorViewModel = new ScreensEditorViewModel();
            RevisionViewModel = new RevisionViewModel();
            SnapshotViewModel = new SnapshotViewModel();
            TemplateViewModel = new TemplateViewModel();
            DoorTemplateViewModel = new DoorTemplateViewModel();
            DoorTemplateFlyoutViewModel = new DoorTemplateFlyoutViewModel();
            DoorPackageTemplateViewModel = new DoorPackageTemplateViewModel();
            HardwarePackageTemplateViewModel = new HardwarePackageTemplateViewModel();
            ScreenTemplateViewModel = new ScreenTemplateViewModel();
            ExportToExcelViewModel = new ExportToExcelViewModel();
            ReportViewModel = new ReportViewModel();
            ArchiveViewModel = new ArchiveViewModel();
            RevitViewModel = new RevitViewModel();
            IFCViewModel = new IFCViewModel();
            DrofusViewModel = new DrofusViewModel();

            FlyoutsViewModel = new FlyoutsViewModel();
            FlyoutsExtendedViewModel = new FlyoutsExtendedViewModel();
            FlyoutStateViewModel = new FlyoutStateViewModel();
            MenuControlViewModel = new MenuControlViewModel();
            AddEditProjectsFlyoutViewModel = new AddEditProjectFlyoutViewModel();
            DoorPivotFlyoutViewModel = new DoorPivotFlyoutViewModel();
            ProjectCodesFlyoutViewModel = new ProjectCodesFlyoutViewModel();
            DoorStatusViewModel = new DoorStatusViewModel();
            TemplateFieldSelectionViewModel = new TemplateFieldSelectionViewModel();
            DoorProjectDocumentFlyoutViewModel = new DoorProjectDocumentFlyoutViewModel();
            DuplicateDoorNumberFlyoutViewModel = new DuplicateDoorNumberFlyoutViewModel();
            HardwareCollectionSearchFlyoutViewModel = new HardwareCollectionSearchFlyoutViewModel();
            DoorSearchFlyoutViewModel = new DoorSearchFlyoutViewModel();
            RevisionSearchFlyoutViewModel = new RevisionSearchFlyoutViewModel();
            ProjectSearchFlyoutViewModel = new ProjectSearchFlyoutViewModel();
            DoorFilterFlyoutViewModel = new DoorFilterRemovalFlyoutViewModel();
            RevisionFilterFlyoutViewMode = new RevisionFilterRemovalFlyoutViewModel();
            HardwareCollectionFilterFlyoutViewMode = new HardwareCollectionFilterRemovalFlyoutViewModel();
            ExternalProjectsViewModel = new ExternalProjectsViewModel();

            DoorPackageAddFlyoutViewModel = new DoorPackageAddFlyoutViewModel();
        }
    }
}
