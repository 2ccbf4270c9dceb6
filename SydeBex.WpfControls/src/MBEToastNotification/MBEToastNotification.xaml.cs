/*
 * A user control that fades in, shows its Message for a few seconds and fades out, then collapses
 * so it takes no layout space until Show is called again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SydeBex.WpfControls.MBEToastNotification
{
    /// <summary>
    /// A note that Show fades in with its Message, keeps up for a few seconds and fades out again.
    /// </summary>
    public partial class MBEToastNotification : UserControl
    {
        /// <summary>
        /// Defaults to an empty string, so a toast shown without a message is blank.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message", typeof(string), typeof(MBEToastNotification), new PropertyMetadata(string.Empty));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public MBEToastNotification()
        {
            InitializeComponent();
        }

        public void Show()
        {
            // Opacity keyframes: 0 at the start, full at 0.3 s, held until 5 s, back to 0 at 5.5
            // s, leaving the note fully readable for 4.7 s.
            var fade = new DoubleAnimationUsingKeyFrames();
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.Zero)));
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.3))));
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(5))));
            fade.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(5.5))));
            // Collapses only after the whole fade, including the fade out, has run.
            fade.Completed += (s, e) => Visibility = Visibility.Collapsed;

            // Made visible before animating, since a collapsed control isn't drawn at all.
            Visibility = Visibility.Visible;
            BeginAnimation(OpacityProperty, fade);
        }
    }
}
