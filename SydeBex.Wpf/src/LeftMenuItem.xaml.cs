/*
 * A user control that shows a header text and a value text, each paired with its own background
 * and text style, plus a header height. Each setting is a WPF dependency property, so it can be
 * set, styled or bound in XAML rather than only through the CLR wrappers, which just read and
 * write the property store.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for LeftMenuItem.xaml
    /// </summary>
    public partial class LeftMenuItem : UserControl
    {

        public float LeftItemHeaderHeight
        {
            // The cast relies on the registered type being float, so only float values can be
            // stored; SetValue with another numeric type such as double is rejected by the
            // property system.
            get { return (float)GetValue(LeftItemHeaderHeightProperty); }
            set { SetValue(LeftItemHeaderHeightProperty, value); }
        }
        /// <summary>
        /// The default of 0 applies until a value is set on an instance.
        /// </summary>
        public static readonly DependencyProperty LeftItemHeaderHeightProperty =
          DependencyProperty.Register("LeftItemHeaderHeight", typeof(float), typeof(LeftMenuItem),
            new UIPropertyMetadata(default(float)));



        public Style LeftItemBackgroundStyle
        {
            get { return (Style)GetValue(LeftItemBackgroundStyleProperty); }
            set { SetValue(LeftItemBackgroundStyleProperty, value); }
        }
        /// <summary>
        /// The single empty Style built here at registration is the default for every instance that
        /// is not given its own style; the same holds for the other Style properties below.
        /// </summary>
        public static readonly DependencyProperty LeftItemBackgroundStyleProperty =
          DependencyProperty.Register("LeftItemBackgroundStyle", typeof(Style), typeof(LeftMenuItem),
            new UIPropertyMetadata(new Style()));




        public string ItemHeaderText
        {
            get { return (string)GetValue(ItemHeaderTextProperty); }
            set { SetValue(ItemHeaderTextProperty, value); }
        }
        /// <summary>
        /// Defaults to an empty string rather than null, so an unset header reads as "".
        /// </summary>
        public static readonly DependencyProperty ItemHeaderTextProperty =
          DependencyProperty.Register("ItemHeaderText", typeof(string), typeof(LeftMenuItem),
            new UIPropertyMetadata(string.Empty));



        public Style LeftItemTextStyle
        {
            get { return (Style)GetValue(LeftItemTextStyleProperty); }
            set { SetValue(LeftItemTextStyleProperty, value); }
        }
        public static readonly DependencyProperty LeftItemTextStyleProperty =
          DependencyProperty.Register("LeftItemTextStyle", typeof(Style), typeof(LeftMenuItem),
            new UIPropertyMetadata(new Style()));




        public Style RightItemBackgroundStyle
        {
            get { return (Style)GetValue(RightItemBackgroundStyleProperty); }
            set { SetValue(RightItemBackgroundStyleProperty, value); }
        }
        public static readonly DependencyProperty RightItemBackgroundStyleProperty =
          DependencyProperty.Register("RightItemBackgroundStyle", typeof(Style), typeof(LeftMenuItem),
            new UIPropertyMetadata(new Style()));




        public string ItemValueText
        {
            get { return (string)GetValue(ItemValueTextProperty); }
            set { SetValue(ItemValueTextProperty, value); }
        }
        /// <summary>
        /// Defaults to an empty string, so an unset value reads as "".
        /// </summary>
        public static readonly DependencyProperty ItemValueTextProperty =
          DependencyProperty.Register("ItemValueText", typeof(string), typeof(LeftMenuItem),
            new UIPropertyMetadata(string.Empty));




        public Style RightItemTextStyle
        {
            get { return (Style)GetValue(RightItemTextStyleProperty); }
            set { SetValue(RightItemTextStyleProperty, value); }
        }
        public static readonly DependencyProperty RightItemTextStyleProperty =
          DependencyProperty.Register("RightItemTextStyle", typeof(Style), typeof(LeftMenuItem),
            new UIPropertyMetadata(new Style()));





        public LeftMenuItem()
        {
            // Loads the control's XAML; the visual parts it defines exist only after this call.
            InitializeComponent();
        }


    }
}
