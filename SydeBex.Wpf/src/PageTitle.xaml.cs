/*
 * A user control that exposes two string dependency properties, LightHeader and BoldHeader, for
 * its XAML to bind as a two-part page title. Both default to an empty string, so an unset header
 * is empty rather than null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for PageTitle.xaml
    /// </summary>
    public partial class PageTitle : UserControl
    {
        /// <summary>
        /// Registered with PageTitle as owner, so the header can be set in XAML or bound from a
        /// view model.
        /// </summary>
        public static readonly DependencyProperty LightHeaderProperty = DependencyProperty.Register("LightHeader", typeof(String), typeof(PageTitle), new UIPropertyMetadata(String.Empty));

        public string LightHeader
        {
            get { return (string)GetValue(LightHeaderProperty); }
            set { SetValue(LightHeaderProperty, value); }
        }

        public static readonly DependencyProperty BoldHeaderProperty = DependencyProperty.Register("BoldHeader", typeof(String), typeof(PageTitle), new UIPropertyMetadata(String.Empty));

        public string BoldHeader
        {
            get { return (string)GetValue(BoldHeaderProperty); }
            set { SetValue(BoldHeaderProperty, value); }
        }

        public PageTitle()
        {
            InitializeComponent();
        }
    }
}
