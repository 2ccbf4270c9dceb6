/*
 * Holds keyboard shortcut descriptions: getShortcuts builds a new list of twenty ShortcutsItem
 * entries, each pairing a key combination string with a description read from the AppStrings
 * resources when the list is built. Shortcut is a separate name-and-keys pair that getShortcuts
 * does not use. Nothing here registers or handles a key; the strings are for display.
 */
using System.Collections.Generic;
using SydeBex.Wpf.Properties;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A name and key-combination text pair, independent of ShortcutsItem.
    /// </summary>
    public class Shortcut
    {
        public string Name { get; set; }
        public string Shortcutkeys { get; set; }
    }

    /// <summary>
    /// Stateless provider; the parameterless constructor does nothing, so any instance returns the
    /// same list contents.
    /// </summary>
    public class Shortcuts
    {

        public Shortcuts()
        {

        }

        /// <summary>
        /// Each call allocates a fresh list in the fixed order below, so callers may modify or sort
        /// their copy without affecting other callers; descriptions follow whatever AppStrings
        /// returns at call time.
        /// </summary>
        public List<ShortcutsItem> getShortcuts()
        {
            return new List<ShortcutsItem>()
            {
                new ShortcutsItem()
                {
                    // Item is literal key text, not a parsed key gesture; Ctrl+H and Ctrl+Shift+H
                    // are distinct entries with separate descriptions.
                    Item = "Ctrl+B",
                    Description = AppStrings.ShortCutTextCtrlPlusB
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+T",
                    Description = AppStrings.ShortCutTextCtrlPlusT
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+O",
                    Description = AppStrings.ShortCutTextCtrlPlusO
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+H",
                    Description = AppStrings.ShortCutTextCtrlPlusH
                },
                    new ShortcutsItem()
                {
                    Item = "Ctrl+Shift+H",
                    Description = AppStrings.ShortCutTextCtrlHideAllEmptyColumns
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+W",
                    Description = AppStrings.ShortCutTextCtrlPlusW
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+G",
                    Description = AppStrings.ShortCutTextCtrlPlusG
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+I",
                    Description = AppStrings.ShortCutTextCtrlPlusI
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+J",
                    Description = AppStrings.ShortCutTextCtrlPlusJ
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+L",
                    Description = AppStrings.ShortCutTextCtrlPlusL
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+N",
                    Description = AppStrings.ShortCutTextCtrlPlusN
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+P",
                    Description = AppStrings.ShortCutTextCtrlPlusP
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+Q",
                    Description =AppStrings.ShortCutTextCtrlPlusQ
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+R",
                    Description = AppStrings.ShortCutTextCtrlPlusR
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+S",
                    Description = AppStrings.ShortCutTextCtrlPlusS
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+D",
                    Description = AppStrings.ShortCutTextCtrlPlusD
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+K",
                    Description = AppStrings.ShortCutTextCtrlPlusK
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+F",
                    Description = AppStrings.ShortCutTextCtrlPlusF
                },
                new ShortcutsItem()
                {
                    Item = "Ctrl+E",
                    Description = AppStrings.ShortCutTextCtrlPlusE
                },
                new ShortcutsItem()
                {
                    Item = "F8",
                    Description = AppStrings.ShortCutTextF8
                },
            };
        }


    }

    /// <summary>
    /// One display row: Item holds the key combination text and Description the resource text
    /// explaining it.
    /// </summary>
    public class ShortcutsItem
    {
        public string Item { get; set; }
        public string Description { get; set; }
    }
}
