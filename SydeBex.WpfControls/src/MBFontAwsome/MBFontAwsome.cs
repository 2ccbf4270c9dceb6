/*
 * A button whose content is the glyph for its Icon value, drawn in the font found under the
 * "FontAwesome" resource key. Setting Icon runs a change callback that looks up the glyph string
 * and puts it in Content; several icons map to the same string, such as add and plus, or cog and
 * Solid_Cog. AssingClickEvent lets callers swap one click handler without stacking them.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.WpfControls.MBFontAwsome
{
    /// <summary>
    /// A button showing the glyph of its Icon in the app's "FontAwesome" font resource; without
    /// that resource the default font is used.
    /// </summary>
    public class MBFontAwsome : Button
    {
        /// <summary>
        /// The callback runs only when the value changes, so a button left at the default none
        /// keeps whatever Content it already has; setting Icon back to none, or to a value with no
        /// entry, sets Content to an empty string.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon", typeof(MBFonts), typeof(MBFontAwsome),
            new PropertyMetadata(MBFonts.none, (d, e) => ((MBFontAwsome)d).Content = Glyph((MBFonts)e.NewValue)));

        public MBFonts Icon
        {
            get { return (MBFonts)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public MBFontAwsome()
        {
            // A resource reference rather than a fixed value, so the font follows the resource if
            // it is defined later or replaced.
            SetResourceReference(FontFamilyProperty, "FontAwesome");
        }

        /// <summary>
        /// The handler added by the last AssingClickEvent call; handlers attached to Click directly
        /// are never touched by it.
        /// </summary>
        private RoutedEventHandler _assignedClick;

        /// <summary>
        /// Makes handler the button's click handler in place of the one assigned before.
        /// </summary>
        public void AssingClickEvent(RoutedEventHandler handler)
        {
            // The previous handler is removed first, so passing the same handler twice still
            // leaves it attached once, and passing null only detaches the old one.
            if (_assignedClick != null)
            {
                Click -= _assignedClick;
            }
            _assignedClick = handler;
            Click += handler;
        }

        /// <summary>
        /// The Font Awesome code point of each icon.
        /// </summary>
        private static string Glyph(MBFonts icon) => icon switch
        {
            MBFonts.bars => "\uf0c9",
            MBFonts.cog => "\uf013",
            MBFonts.keyboard => "\uf11c",
            MBFonts.filter => "\uf0b0",
            MBFonts.user => "\uf007",
            MBFonts.add => "\uf067",
            MBFonts.history => "\uf1da",
            MBFonts.search => "\uf002",
            MBFonts.refresh => "\uf021",
            MBFonts.cubes => "\uf1b3",
            MBFonts.close => "\uf00d",
            MBFonts.bank => "\uf19c",
            MBFonts.lockIcon => "\uf023",
            MBFonts.share => "\uf064",
            MBFonts.back => "\uf060",
            MBFonts.group => "\uf247",
            MBFonts.ungroup => "\uf248",
            MBFonts.delete => "\uf1f8",
            MBFonts.undo => "\uf0e2",
            MBFonts.th_normal => "\uf00a",
            MBFonts.wifi => "\uf1eb",
            MBFonts.excel => "\uf1c3",
            MBFonts.documents => "\uf0c5",
            MBFonts.import => "\uf019",
            MBFonts.export => "\uf093",
            MBFonts.unsort => "\uf0dc",
            MBFonts.doorpivot => "\uf0ce",
            MBFonts.arrows_h => "\uf07e",
            MBFonts.text_width => "\uf035",
            MBFonts.plus => "\uf067",
            MBFonts.plus_circle => "\uf055",
            MBFonts.question => "\uf128",
            MBFonts.question_circle => "\uf059",
            MBFonts.cloud_download => "\uf0ed",
            MBFonts.edit => "\uf044",
            MBFonts.ban_circle => "\uf05e",
            MBFonts.check_sign => "\uf14a",
            MBFonts.unlocked_icon => "\uf09c",
            MBFonts.Solid_Cog => "\uf013",
            _ => string.Empty
        };
    }
}
