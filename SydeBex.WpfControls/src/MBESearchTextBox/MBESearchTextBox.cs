using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SydeBex.WpfControls.MBSeachTextBox;

namespace SydeBex.WpfControls.MBESearchTextBox
{
    /// <summary>
    /// A search box: as the text changes it filters SearchableCollection to the items whose
    /// searchable text holds the typed text, ignoring case, and that AdditionalFilter accepts.
    /// </summary>
    public class MBESearchTextBox : TextBox
    {
        public static readonly DependencyProperty SearchableCollectionProperty = DependencyProperty.Register(
            "SearchableCollection", typeof(ICollectionView), typeof(MBESearchTextBox), new PropertyMetadata(null));

        public ICollectionView SearchableCollection
        {
            get { return (ICollectionView)GetValue(SearchableCollectionProperty); }
            set { SetValue(SearchableCollectionProperty, value); }
        }

        /// <summary>
        /// Gives the text of an item that the search is matched against.
        /// </summary>
        public ISearchable SearchableHelper { get; set; }

        /// <summary>
        /// Must also accept an item for it to be shown, so searching keeps the caller's own filter.
        /// </summary>
        public Predicate<object> AdditionalFilter { get; set; }

        public void ResetText()
        {
            Text = string.Empty;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (SearchableCollection == null)
                return;

            string search = Text.Trim();
            Predicate<object> additionalFilter = AdditionalFilter;
            SearchableCollection.Filter = item => (additionalFilter == null || additionalFilter(item))
                && (search.Length == 0 || IsMatch(SearchableHelper.GetSearchableText(item) ?? string.Empty, search));
        }

        protected virtual bool IsMatch(string itemText, string search)
        {
            return itemText.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
