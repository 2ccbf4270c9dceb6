using System;
using System.Linq;

namespace SydeBex.WpfControls.MBTokenSearchBox
{
    /// <summary>
    /// A search box for several tokens: the text is split at white space, and an item matches
    /// when its searchable text holds every token, in any order and ignoring case.
    /// </summary>
    public class MBTokenSearchBox : MBESearchTextBox.MBESearchTextBox
    {
        protected override bool IsMatch(string itemText, string search)
        {
            return search.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                         .All(token => itemText.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
