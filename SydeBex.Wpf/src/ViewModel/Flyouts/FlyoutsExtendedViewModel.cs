/*
 * Drives the main window's extended flyout host and a few inner hosts reached through VML, and
 * keeps the name of the page shown and a page to return to. Showing a page first closes both the
 * regular and the extended flyout, then opens the page on the extended host. A page can be saved
 * as the previous page together with the host's width at that moment, and later reopened at that
 * width. The layered methods pick an inner host by the page's exact type.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using SydeBex.Wpf.View.Flyouts;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class FlyoutsExtendedViewModel : BaseViewModel
    {
        private UserControl _previousPage;
        private double previousPageWidth;
		private string _flyoutName;
        public string FlyoutName
        {
            get
            {
                return _flyoutName;
            }

            set
            {
                if (value != _flyoutName)
                {
                    _flyoutName = value;
                    OnPropertyChanged("FlyoutName");
                }
            }
        }

        public FlyoutsExtendedViewModel()
        {
            Header = string.Empty;
        }

        private string _header;
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                // Unlike the other setters, this raises the change notification on every
                // assignment, even when the value is unchanged.
                _header = value;
                OnPropertyChanged("Header");
            }
        }

        public void HideFlyout()
        {
            VML.MainWindow.MBFExtended.HideFlyout();
        }
        
        /// <summary>
        /// Passing null closes both flyouts and leaves FlyoutName as it was, so the call works as a
        /// plain close.
        /// </summary>
        public void ShowFlyout(UserControl page)
        {
            VML.FlyoutsViewModel.HideFlyout();
            HideFlyout();

            if (page == null)
                return;

            // Keeps only the short class name. For example, "SydeBex.Wpf.View.Flyouts.X" becomes
            // "X".
            FlyoutName = page.GetType().ToString().Split('.').Last();

            VML.MainWindow.MBFExtended.ShowFlyout(page);
        }

        /// <summary>
        /// The width is applied to the host before the page is checked, so it changes even when
        /// page is null.
        /// </summary>
        public void ShowFlyout(UserControl page, double width)
        {
            VML.MainWindow.MBFExtended.FlyoutWidth = width;
            ShowFlyout(page);
        }

        /// <summary>
        /// Both flyouts are closed before the host's own ShowPrevious is called.
        /// </summary>
        public void ShowPrevious()
        {
            VML.FlyoutsViewModel.HideFlyout();
            HideFlyout();
            VML.MainWindow.MBFExtended.ShowPrevious();
        }

        public bool IsFlyoutOpen
        {
            get
            {
                return VML.MainWindow.MBFExtended.isOpen;
            }
        }

        #region PreviousPage
        public UserControl PreviousPage
        {
            get
            {
                return _previousPage;
            }
            set
            {
                // The width is captured when the page is stored, not when it is shown again, so
                // ShowPreviousPage restores the size the host had at that moment;
                // ForgetPreviousPage also overwrites it.
                previousPageWidth = VML.MainWindow.MBFExtended.FlyoutWidth;
                _previousPage = value;
            }
        }

        public void ShowPreviousPage()
        {
            // The current extended flyout is closed even when there is no previous page to show.
            HideFlyout();

            if (PreviousPage == null)
                return;

            ShowFlyout(PreviousPage, previousPageWidth);
        }

        public void ForgetPreviousPage()
        {
            PreviousPage = null;
        }
        #endregion

        #region Layered Extended Flyouts

        /// <summary>
        /// Pages of any other type are ignored, and page must not be null. A
        /// ScreenTemplateUserFlyout goes to a window host's ShowFlyout rather than to a layered
        /// call.
        /// </summary>
        public void ShowFlyoutLayered(UserControl page)
        {
            if(page.GetType().Equals(typeof(BundleDetailsAddFlyoutExtended)))
            {
                VML.BundlesFlyoutExtended.MBFExtendedInner.ShowFlyoutLayered(page);
            }
            else if(page.GetType().Equals(typeof(ProjectCodeDetailUpdateFlyout)))
            {
                VML.ProjectCodesFlyout.MBFExtendedInner.ShowFlyoutLayered(page);
            }
            else if (page.GetType().Equals(typeof(ScreenTemplateUserFlyout)))
            {
                VML.ScreenTemplatesWindows.MBFWindow.ShowFlyout(page);
            }
        }

        /// <summary>
        /// Whatever the page type, the project codes inner host is hidden at the end. A
        /// BundlesFlyoutExtended page also closes the main extended flyout first.
        /// </summary>
        public void HideFlyoutExtended(UserControl page)
        {
            if (page.GetType().Equals(typeof(BundlesFlyoutExtended)))
            {
                VML.FlyoutsExtendedViewModel.HideFlyout();
                
            }
            else if (page.GetType().Equals(typeof(ProjectCodeDetailUpdateFlyout)))
            {
                VML.ProjectCodesFlyout.MBFExtendedInner.ShowFlyoutLayered(page);
            }
            VML.ProjectCodesFlyout.MBFExtendedInner.HideFlyout();
        }

        public void HideFlyoutExtended()
        {
            VML.ProjectCodesFlyout.MBFExtendedInner.HideFlyout();
        }

        public void HideFlyoutLayered()
        {
            VML.BundlesFlyoutExtended.MBFExtendedInner.HideFlyout();
        }

        /// <summary>
        /// Reads the open state of the bundles inner host, while IsFlyoutOpenExtended below reads
        /// the project codes inner host.
        /// </summary>
        public bool IsFlyoutOpenLayered
        {
            get
            {
                return VML.BundlesFlyoutExtended.MBFExtendedInner.isOpen;
            }
        }

        public bool IsFlyoutOpenExtended
        {
            get
            {
                return VML.ProjectCodesFlyout.MBFExtendedInner.isOpen;
            }
        }
        #endregion
        
    }
}
