/*
 * Replaces the element's render transform with a fresh scale-plus-translate group, then starts a
 * fade, slide or grow animation on it according to the transition type.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SydeBex.WpfControls
{
    /// <summary>
    /// Plays a PageTransitionType on the element that presents a page or flyout.
    /// </summary>
    internal static class PageTransitions
    {
        /// <summary>
        /// The slides start <paramref name="distance"/> to the right and move into place.
        /// </summary>
        public static void Play(FrameworkElement element, PageTransitionType type, double distance)
        {
            // FlyoutSlide takes 250 ms; every other type takes 400 ms.
            var duration = new Duration(TimeSpan.FromMilliseconds(type == PageTransitionType.FlyoutSlide ? 250 : 400));
            var ease = new CubicEase { EasingMode = EasingMode.EaseOut };
            var scale = new ScaleTransform(1, 1);
            var translate = new TranslateTransform();
            // A centred origin makes Grow expand from the middle, not the top-left corner.
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            // Any transform the element already had is discarded.
            element.RenderTransform = new TransformGroup { Children = { scale, translate } };

            bool fade = type == PageTransitionType.Fade || type == PageTransitionType.SlideAndFade || type == PageTransitionType.GrowAndFade;
            // Passing null clears an opacity animation left by an earlier call, so types without a
            // fade show at the element's own opacity; the fade itself has no easing.
            element.BeginAnimation(UIElement.OpacityProperty, fade ? new DoubleAnimation(0, 1, duration) : null);

            if (type == PageTransitionType.Slide || type == PageTransitionType.SlideAndFade || type == PageTransitionType.FlyoutSlide)
            {
                // With distance 300 the element starts 300 units to the right and eases in to 0.
                translate.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(distance, 0, duration) { EasingFunction = ease });
            }
            else if (type == PageTransitionType.Grow || type == PageTransitionType.GrowAndFade)
            {
                // One animation drives both axes, so width and height grow together; any other
                // type only gets the reset transform.
                var grow = new DoubleAnimation(0, 1, duration) { EasingFunction = ease };
                scale.BeginAnimation(ScaleTransform.ScaleXProperty, grow);
                scale.BeginAnimation(ScaleTransform.ScaleYProperty, grow);
            }
        }
    }
}
