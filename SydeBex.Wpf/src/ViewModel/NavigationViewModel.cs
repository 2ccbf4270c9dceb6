using SydeBex.Wpf.Enums;
using SydeBex.Wpf.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The main pages with their header bars and side bars, by breadcrumb, and the page shown.
    /// </summary>
    public class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// A main page with the header bar and side bar shown with it.
        /// </summary>
        public class PageBundle
        {
            public UserControl Page { get; set; }
            public UserControl HeaderBar { get; set; }
            public UserControl SideBar { get; set; }
        }

        private readonly Dictionary<BreadCrumbEnum, PageBundle> _bundles = new Dictionary<BreadCrumbEnum, PageBundle>();

        // The projects page is where the application starts and where closing it leaves from.
        private BreadCrumbEnum _currentPage = BreadCrumbEnum.ProjectPage;

        public BreadCrumbEnum CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                OnPropertyChanged();
            }
        }

        public PageBundle DoorPageBundle => GetBundle(BreadCrumbEnum.DoorPage);

        public void SetHeaderBar(BreadCrumbEnum page, UserControl headerBar)
        {
            GetBundle(page).HeaderBar = headerBar;
        }

        public void SetSideBar(BreadCrumbEnum page, UserControl sideBar)
        {
            GetBundle(page).SideBar = sideBar;
        }

        public void SetMainPage(BreadCrumbEnum page, UserControl mainPage)
        {
            GetBundle(page).Page = mainPage;
        }

        /// <summary>
        /// Shows the page's header bar and side bar only, and the page in the main window's
        /// content container.
        /// </summary>
        public void LoadPage(BreadCrumbEnum page)
        {
            PageBundle bundle = GetBundle(page);
            foreach (PageBundle other in _bundles.Values)
            {
                SetVisibility(other.HeaderBar, Visibility.Collapsed);
                SetVisibility(other.SideBar, Visibility.Collapsed);
            }
            SetVisibility(bundle.HeaderBar, Visibility.Visible);
            SetVisibility(bundle.SideBar, Visibility.Visible);

            if (bundle.Page != VML.CurrentPage)
            {
                // MainWindow removes this entry when the page has loaded.
                VML.LoaderViewModel.Add(ActivityMessageKey.RenderingPage.ToString(), ActivityType.Rendering, null, ActivitySeverity.Low);
                VML.PreviousPage = VML.CurrentPage;
                VML.CurrentPage = bundle.Page;
                VML.MainWindow.MainContentContainer.ShowPage(bundle.Page);
            }
            CurrentPage = page;
        }

        private PageBundle GetBundle(BreadCrumbEnum page)
        {
            if (!_bundles.TryGetValue(page, out PageBundle bundle))
            {
                bundle = new PageBundle();
                _bundles[page] = bundle;
            }
            return bundle;
        }

        private static void SetVisibility(UserControl control, Visibility visibility)
        {
            if (control != null)
            {
                control.Visibility = visibility;
            }
        }
    }
}
