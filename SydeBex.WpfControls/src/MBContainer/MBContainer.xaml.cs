using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.WpfControls.MBContainer
{
    /// <summary>
    /// Hosts the main page and brings each new page in with TransitionType.
    /// </summary>
    public partial class MBContainer : UserControl
    {
        /// <summary>
        /// Raised once the page given to ShowPage has loaded.
        /// </summary>
        public event EventHandler ContentLoaded;

        public PageTransitionType TransitionType { get; set; } = PageTransitionType.SlideAndFade;

        public MBContainer()
        {
            InitializeComponent();
        }

        public void ShowPage(UserControl page)
        {
            page.Loaded += Page_Loaded;
            PageContent.Content = page;
            PageTransitions.Play(PageContent, TransitionType, ActualWidth);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ((UserControl)sender).Loaded -= Page_Loaded;
            ContentLoaded?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
