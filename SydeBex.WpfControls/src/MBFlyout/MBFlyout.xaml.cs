using System.Windows;
using System.Windows.Controls;

namespace SydeBex.WpfControls.MBFlyout
{
    /// <summary>
    /// The side panel that shows one flyout page over the right edge of the content beneath it.
    /// </summary>
    public partial class MBFlyout : UserControl
    {
        public static readonly RoutedEvent CloseFlyoutClickEvent = EventManager.RegisterRoutedEvent(
            "CloseFlyoutClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MBFlyout));

        /// <summary>
        /// Raised by the close button. The panel does not hide itself; the handler decides.
        /// </summary>
        public event RoutedEventHandler CloseFlyoutClick
        {
            add { AddHandler(CloseFlyoutClickEvent, value); }
            remove { RemoveHandler(CloseFlyoutClickEvent, value); }
        }

        public MBFlyout()
        {
            InitializeComponent();
        }

        public void ShowFlyout(UserControl page)
        {
            FlyoutContent.Content = page;
            Visibility = Visibility.Visible;
            PageTransitions.Play(FlyoutPanel, PageTransitionType.FlyoutSlide, Width);
        }

        /// <summary>
        /// Also lets go of the page, so it can be shown in another panel afterwards.
        /// </summary>
        public void HideFlyout()
        {
            FlyoutContent.Content = null;
            Visibility = Visibility.Collapsed;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CloseFlyoutClickEvent, this));
        }
    }
}
