using SydeBex.Wpf.Models;
using SydeBex.Wpf.View;
using SydeBex.Wpf.ViewModel.Flyouts;
using SydeBex.WpfControls.MBFlyout;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// Drives the main window's flyout panel (MBF) and the MBFWindow panel of child windows.
    /// </summary>
    public class FlyoutsViewModel : BaseViewModel
    {
        /// <summary>
        /// The panel's width in MBFlyout.xaml, used by pages shown without a width of their own.
        /// </summary>
        private const double DefaultFlyoutWidth = 400;

        private UserControl _shownPage;
        private bool _gridsDisabled;
        private UserControl _previousPage;
        private double previousPageWidth;
        private bool previousPageDisabledGrids;
        private string _flyoutName;
        private string _header;
        private bool _flyoutOpen;

        public FlyoutsViewModel()
        {
            Header = string.Empty;
        }

        public string Header
        {
            get => _header;
            set
            {
                _header = value;
                OnPropertyChanged();
            }
        }

        public string FlyoutName
        {
            get => _flyoutName;
            set
            {
                if (value != _flyoutName)
                {
                    _flyoutName = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsFlyoutOpen => VML.MainWindow.MBF.Visibility == Visibility.Visible;

        /// <summary>
        /// True while a child window's panel shows a page.
        /// </summary>
        public bool FlyoutOpen
        {
            get => _flyoutOpen;
            private set
            {
                _flyoutOpen = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also gives back the main content its room and enables the grids again.
        /// </summary>
        public void HideFlyout()
        {
            MainWindow window = VML.MainWindow;
            window.MBF.HideFlyout();
            _shownPage = null;
            window.MainContentContainer.Margin = new Thickness(0);
            if (_gridsDisabled)
            {
                SetGridsEnabled(true);
            }
        }

        /// <summary>
        /// With moveContentToLeft the main content narrows to the panel's width instead of lying
        /// under it.
        /// </summary>
        public void ShowFlyout(UserControl page, bool moveContentToLeft = false)
        {
            Show(page, DefaultFlyoutWidth, moveContentToLeft);
        }

        public void ShowFlyout(UserControl page, double width)
        {
            Show(page, width, false);
        }

        /// <summary>
        /// The header bar, side bar and main page stay disabled until the panel is hidden.
        /// </summary>
        public void ShowFlyoutAndDisableGrids(UserControl page, double width)
        {
            Show(page, width, false);
            SetGridsEnabled(false);
        }

        /// <summary>
        /// Shows the page over the extended panel, which stays open beneath it.
        /// </summary>
        public void ShowFlyoutLayered(UserControl page)
        {
            HideFlyout();
            FlyoutName = page.GetType().Name;
            _shownPage = page;
            MainWindow window = VML.MainWindow;
            window.MBF.Width = DefaultFlyoutWidth;
            Panel.SetZIndex(window.MBF, 1);
            window.MBF.ShowFlyout(page);
        }

        public FlyoutViewType CurrentViewType()
        {
            return _shownPage == null ? FlyoutViewType.NONE : ViewsToTypeMapper.GetViewType(_shownPage);
        }

        #region PreviousPage
        /// <summary>
        /// Set while the page to come back to is still shown, so its width and disabled grids are
        /// kept.
        /// </summary>
        public UserControl PreviousPage
        {
            get => _previousPage;
            set
            {
                previousPageWidth = VML.MainWindow.MBF.Width;
                previousPageDisabledGrids = _gridsDisabled;
                _previousPage = value;
            }
        }

        /// <summary>
        /// Hides the current panel even when there is no previous page to return to.
        /// </summary>
        public void ShowPreviousPage()
        {
            HideFlyout();

            if (PreviousPage == null)
                return;

            // A page that lives inside another flyout page (as the template page inside the
            // add/edit project panel) comes back with that page; it can't be shown on its own
            // while it has a parent.
            UserControl page = PreviousPage;
            for (DependencyObject parent = LogicalTreeHelper.GetParent(page); parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent is UserControl host)
                {
                    page = host;
                }
            }

            if (previousPageDisabledGrids)
            {
                ShowFlyoutAndDisableGrids(page, previousPageWidth);
            }
            else
            {
                ShowFlyout(page, previousPageWidth);
            }
        }
        #endregion

        #region Child windows
        public void ShowFlyoutInChildWindow(MBWindow window, UserControl page)
        {
            MBFlyout flyout = GetChildWindowFlyout(window);
            flyout.HideFlyout();
            flyout.ShowFlyout(page);
            FlyoutOpen = true;
        }

        public void HideFlyoutInChildWindow(MBWindow window)
        {
            GetChildWindowFlyout(window).HideFlyout();
            FlyoutOpen = false;
        }

        private static MBFlyout GetChildWindowFlyout(MBWindow window)
        {
            return (MBFlyout)window.FindName("MBFWindow");
        }
        #endregion

        /// <summary>
        /// Both panels are hidden first, so only one panel is open at a time; a null page still
        /// closes whatever was open.
        /// </summary>
        private void Show(UserControl page, double width, bool moveContentToLeft)
        {
            HideFlyout();
            VML.FlyoutsExtendedViewModel.HideFlyout();

            if (page == null)
                return;

            FlyoutName = page.GetType().Name;
            _shownPage = page;
            MainWindow window = VML.MainWindow;
            window.MBF.Width = width;
            Panel.SetZIndex(window.MBF, 0);
            if (moveContentToLeft)
            {
                window.MainContentContainer.Margin = new Thickness(0, 0, width, 0);
            }
            window.MBF.ShowFlyout(page);
        }

        private void SetGridsEnabled(bool enabled)
        {
            MainWindow window = VML.MainWindow;
            window.HeaderGrid.IsEnabled = enabled;
            window.SideBarGrid.IsEnabled = enabled;
            window.MainContentContainer.IsEnabled = enabled;
            _gridsDisabled = !enabled;
        }
    }
}
