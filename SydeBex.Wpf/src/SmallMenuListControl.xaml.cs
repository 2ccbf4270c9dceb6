/*
 * A user control that exposes a Title string and a MenuItemSource collection of Shortcut items as
 * dependency properties for its XAML to bind. Title defaults to an empty string.
 */
using SydeBex.Wpf.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for SmallMenuListControl.xaml
    /// </summary>
    public partial class SmallMenuListControl : UserControl
    {
        #region MenuItem Property
        /// <summary>
        /// The default List is created once, at registration, so every instance without its own
        /// MenuItemSource shares that same list, and items added to it through one control appear
        /// in all of them.
        /// </summary>
        public static readonly DependencyProperty MenuItemSourceProperty = DependencyProperty.Register("MenuItemSource", typeof(ICollection<Shortcut>), typeof(SmallMenuListControl), new UIPropertyMetadata(new List<Shortcut>()));
        public ICollection<Shortcut> MenuItemSource
        {
            get { return (ICollection<Shortcut>)GetValue(MenuItemSourceProperty); }
            set { SetValue(MenuItemSourceProperty, value); }
        }
        #endregion

        public SmallMenuListControl()
        {
            InitializeComponent();
        }

        #region Title property
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(String), typeof(SmallMenuListControl), new UIPropertyMetadata(String.Empty));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        #endregion
    }
}
