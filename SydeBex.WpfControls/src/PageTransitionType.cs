using System.Windows.Media.Animation;

namespace SydeBex.WpfControls
{
    /// <summary>
    /// Defines the types of animations that can be used for a page transition.
    /// </summary>
    public enum PageTransitionType
    {
        /// <summary>
        /// Named transition styles; the enum holds no timing or direction values.
        /// </summary>
        Fade,
        Slide,
        SlideAndFade,
        Grow,
        GrowAndFade,
        FlyoutSlide
    }
}
