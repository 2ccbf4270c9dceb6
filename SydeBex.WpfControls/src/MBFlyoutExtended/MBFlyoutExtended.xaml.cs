using System.Windows;
using System.Windows.Controls;

namespace SydeBex.WpfControls.MBFlyoutExtended
{
    /// <summary>
    /// The extended side panel. Inside a flyout page it also serves as an inner panel that can lay
    /// a page over the whole of its host page.
    /// </summary>
    public partial class MBFlyoutExtended : UserControl
    {
        public static readonly RoutedEvent CloseFlyoutClickEvent = EventManager.RegisterRoutedEvent(
            "CloseFlyoutClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MBFlyoutExtended));

        private UserControl _shownPage;
        private UserControl _previousPage;

        /// <summary>
        /// Raised by the close button. The panel does not hide itself; the handler decides.
        /// </summary>
        public event RoutedEventHandler CloseFlyoutClick
        {
            add { AddHandler(CloseFlyoutClickEvent, value); }
            remove { RemoveHandler(CloseFlyoutClickEvent, value); }
        }

        /// <summary>
        /// The width ShowFlyout opens the panel at; set it before showing.
        /// </summary>
        public double FlyoutWidth { get; set; } = 400;

        public bool isOpen { get; private set; }

        public MBFlyoutExtended()
        {
            InitializeComponent();
        }

        public void ShowFlyout(UserControl page)
        {
            Show(page, FlyoutWidth, HorizontalAlignment.Right);
            PageTransitions.Play(FlyoutPanel, PageTransitionType.FlyoutSlide, FlyoutWidth);
        }

        /// <summary>
        /// Shows the page as a layer over the whole area the panel sits in, not at FlyoutWidth.
        /// </summary>
        public void ShowFlyoutLayered(UserControl page)
        {
            Show(page, double.NaN, HorizontalAlignment.Stretch);
            PageTransitions.Play(FlyoutPanel, PageTransitionType.Fade, 0);
        }

        /// <summary>
        /// Shows again the page that was shown before the last one; does nothing if there was none.
        /// </summary>
        public void ShowPrevious()
        {
            if (_previousPage != null)
                ShowFlyout(_previousPage);
        }

        /// <summary>
        /// Also lets go of the page, so it can be shown in another panel afterwards. The panel
        /// still remembers it for ShowPrevious.
        /// </summary>
        public void HideFlyout()
        {
            FlyoutContent.Content = null;
            Visibility = Visibility.Collapsed;
            isOpen = false;
        }

        private void Show(UserControl page, double width, HorizontalAlignment alignment)
        {
            if (page != _shownPage)
            {
                _previousPage = _shownPage;
                _shownPage = page;
            }
            Width = width;
            HorizontalAlignment = alignment;
            FlyoutContent.Content = page;
            Visibility = Visibility.Visible;
            isOpen = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CloseFlyoutClickEvent, this));
        }
    }
}
