/*
 * Defines three TextBlock styles for labels in the add/edit project view. They differ in
 * foreground brush, enabled state and text decorations.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeBex.Wpf.View.Converters {
    public static class LocalStyles {
        /// <summary>
        /// Each of these properties is expression-bodied, so every read builds a new Style instance
        /// rather than sharing one. This style gives a black foreground and disables the label.
        /// </summary>
        public static Style AddEditProjectLabelSelected => new(typeof(TextBlock)) {
            Setters = {
                new Setter(TextBlock.ForegroundProperty, Brushes.Black),
                new Setter(UIElement.IsEnabledProperty, false)
            }
        };

        /// <summary>
        /// Enables the label and resets TextDecorations to null. The foreground comes from
        /// BrushConverter parsing "#FF6C6363".
        /// </summary>
        public static Style AddEditProjectLabelNotSelected => new(typeof(TextBlock)) {
            Setters = {
                new Setter(TextBlock.ForegroundProperty, new BrushConverter().ConvertFrom("#FF6C6363") as SolidColorBrush),
                new Setter(TextBlock.TextDecorationsProperty, null),
                new Setter(UIElement.IsEnabledProperty, true)
            }
        };

        /// <summary>
        /// Uses the same parsed brush as the not-selected style, but disables the label and leaves
        /// TextDecorations unset.
        /// </summary>
        public static Style AddEditProjectLabelDisabled => new(typeof(TextBlock)) {
            Setters = {
                new Setter(TextBlock.ForegroundProperty, new BrushConverter().ConvertFrom("#FF6C6363") as SolidColorBrush),
                new Setter(UIElement.IsEnabledProperty, false)
            }
        };
    }
}
