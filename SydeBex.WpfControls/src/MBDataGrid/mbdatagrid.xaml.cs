/*
 * Extends DataGrid with text column filters, accumulating multi-column sorting and grouping, all
 * applied to the default collection view of ItemsSource. Filters live in MBColumnFilters and take
 * effect only once ApplyFilters installs a predicate on the view; UpdateFilter and RemoveFilter
 * just edit the list. Sorting and grouping are driven by the MBSortDescription and
 * MBGroupDescription collections: after OnApplyTemplate hooks their CollectionChanged events, each
 * Add rebuilds the view's sort or grouping from the whole collection. DataGridSorting turns the
 * grid's sort requests into entries of MBSortDescription, and Helpers supplies reflection-based
 * property reading and visual tree searches.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Windows.Media.Animation;
using System.Windows.Markup;

namespace SydeBex.WpfControls.MBDataGrid
{
    public partial class MBDataGrid : DataGrid, IComponentConnector
    {
        #region field

        /// <summary>
        /// Overwritten from ItemsSource on every read of CollectionView and in OnApplyTemplate; the
        /// methods below read the view through CollectionView rather than through this field.
        /// </summary>
        private ICollectionView cView = null;
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Null until OnApplyTemplate creates it, emptied whenever DataContext changes, and handed
        /// to GetPropertyValue for each filtered row.
        /// </summary>
        private Dictionary<string, PropertyInfo> propertyCache;

        #endregion field

        #region Property

        #region Column filter
        /// <summary>
        /// Entries with the same Field are alternatives, while entries with different fields must
        /// all match. Editing the list does not refresh the view; that happens through ApplyFilters
        /// or ClearFilter.
        /// </summary>
        public List<MBFilters> MBColumnFilters
        {
            get
            {
                return (List<MBFilters>)GetValue(MBColumnFiltersProperty);
            }
            set
            {
                SetValue(MBColumnFiltersProperty, value);
            }
        }
        /// <summary>
        /// The metadata default list is one instance shared by every grid, so the constructor gives
        /// each grid its own list.
        /// </summary>
        [Category("OPDDataGrid")]
        public static DependencyProperty MBColumnFiltersProperty = DependencyProperty.Register(
            "MBColumnFilters",
            typeof(List<MBFilters>),
            typeof(MBDataGrid),
            new PropertyMetadata(new List<MBFilters>()));
        /// <summary>
        /// True makes filter text match the row text in letter case; false compares with
        /// OrdinalIgnoreCase.
        /// </summary>
        [Category("OPDDataGrid")]
        public static DependencyProperty IsFilteringCaseSensitiveProperty = DependencyProperty.Register(
            "IsFilteringCaseSensitive",
            typeof(bool),
            typeof(MBDataGrid),
            new PropertyMetadata(true));
        /// <summary>
        /// True requires the whole row text to equal a filter's Content; false accepts row text
        /// that contains it. Both flags default to true.
        /// </summary>
        [Category("OPDDataGrid")]
        public static DependencyProperty IsFilteringExactMatchProperty = DependencyProperty.Register(
            "IsFilteringExactMatch",
            typeof(bool),
            typeof(MBDataGrid),
            new PropertyMetadata(true));
        public bool IsFilteringCaseSensitive
        {
            get
            {
                return (bool)GetValue(IsFilteringCaseSensitiveProperty);
            }
            set
            {
                SetValue(IsFilteringCaseSensitiveProperty, value);
            }
        }
        public bool IsFilteringExactMatch
        {
            get
            {
                return (bool)GetValue(IsFilteringExactMatchProperty);
            }
            set
            {
                SetValue(IsFilteringExactMatchProperty, value);
            }
        }
        #endregion Column filter

        #region Group Description

        /// <summary>
        /// Set to true when a group description is added and to false by ClearGrouping; nothing in
        /// this class reads it.
        /// </summary>
        public bool IsGrouped { get; set; }

        /// <summary>
        /// As with the filters, the default collection is shared by all grids until the constructor
        /// replaces it.
        /// </summary>
        public static readonly DependencyProperty MBGroupDescriptionProperty = DependencyProperty.Register(
            "MBGroupDescription",
            typeof(ObservableCollection<GroupDescription>),
            typeof(MBDataGrid),
            new FrameworkPropertyMetadata(new ObservableCollection<GroupDescription>()));

        [Category("OPDDataGrid")]
        public ObservableCollection<GroupDescription> MBGroupDescription
        {
            get { return (ObservableCollection<GroupDescription>)GetValue(MBGroupDescriptionProperty); }
            set { SetValue(MBGroupDescriptionProperty, value); }
        }

        public static readonly DependencyProperty GroupContainerMarginProperty = DependencyProperty.Register("GroupContainerMargin", typeof(Thickness), typeof(MBDataGrid), new FrameworkPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0)));

        [Category("OPDDataGrid")]
        public Thickness GroupContainerMargin
        {
            get { return (Thickness)GetValue(GroupContainerMarginProperty); }
            set { SetValue(GroupContainerMarginProperty, value); }
        }

        /// <summary>
        /// Read by ToggleStyle only when a group description is added, so a change takes effect at
        /// the next addition.
        /// </summary>
        public static readonly DependencyProperty AnimateGroupProperty = DependencyProperty.Register("AnimateGroup", typeof(bool), typeof(MBDataGrid), new FrameworkPropertyMetadata(true));

        [Category("OPDDataGrid")]
        public bool AnimateGroup
        {
            get { return (bool)GetValue(AnimateGroupProperty); }
            set { SetValue(AnimateGroupProperty, value); }
        }

        #endregion Group Description

        #region SortDescription

        /// <summary>
        /// Sort keys in priority order, first entry primary. Handlers attach in OnApplyTemplate to
        /// the collection present then, so a collection assigned later gets none.
        /// </summary>
        [Category("OPDDataGrid")]
        public ObservableCollection<SortDescription> MBSortDescription { get; set; }

        #endregion SortDescription

        #region Selected Column

        public static readonly DependencyProperty SelectedPropertyProperty = DependencyProperty.Register(
            "SelectedProperty",
            typeof(object),
            typeof(MBDataGrid),
            new FrameworkPropertyMetadata(null));

        [Category("OPDDataGrid")]
        public object SelectedProperty
        {
            get { return GetValue(SelectedPropertyProperty); }
            set { SetValue(SelectedPropertyProperty, value); }
        }

        #endregion Selected Column

        /// <summary>
        /// Each read fetches the default view of the current ItemsSource, so it follows ItemsSource
        /// changes and is null while ItemsSource is null.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                return cView = CollectionViewSource.GetDefaultView(ItemsSource);
            }
        }
        #endregion Property

        /// <summary>
        /// Fresh collections replace the shared metadata defaults, and they must exist before
        /// OnApplyTemplate attaches handlers to them.
        /// </summary>
        public MBDataGrid()
        {
            InitializeComponent();
            MBSortDescription = new ObservableCollection<SortDescription>();
            MBGroupDescription = new ObservableCollection<GroupDescription>();
            MBColumnFilters = new List<MBFilters>();
        }

        #region Column filter

        #region Custom methods
        /// <summary>
        /// Appends another filter without replacing existing ones for the column and without
        /// refreshing; ApplyFilters must run afterwards. A null or empty column name is ignored.
        /// </summary>
        public void UpdateFilter(string col, string _value)
        {
            if (!string.IsNullOrEmpty(col))
            {
                var optFilter = new MBFilters()
                {
                    Field = col,
                    Content = _value
                };
                MBColumnFilters.Add(optFilter);
            }
        }

        /// <summary>
        /// Unlike RemoveFilter, this re-applies at once; with the list empty the predicate accepts
        /// every row.
        /// </summary>
        public void ClearFilter()
        {
            MBColumnFilters.Clear();
            ApplyFilters();
        }

        /// <summary>
        /// Removes every filter on the column, not just one value, and leaves the view unchanged
        /// until ApplyFilters runs.
        /// </summary>
        public void RemoveFilter(string col)
        {
            if (!string.IsNullOrEmpty(col))
            {
                var filtersToRemove = MBColumnFilters.Where(f => col.Equals(f.Field)).ToList();

                // Remove the filters outside the iteration
                filtersToRemove.ForEach(f => MBColumnFilters.Remove(f));
            }
        }

        /// <summary>
        /// The predicate reads MBColumnFilters and both flags each time the view evaluates a row,
        /// not when ApplyFilters runs. Assigning Filter makes the view re-evaluate its rows.
        /// Nothing happens while ItemsSource is null.
        /// </summary>
        public void ApplyFilters()
        {
            var cv = CollectionView;

            if (cv != null)
            {
                cv.Filter = (item) =>
                {
                    bool fResult = true;

                    // The loop runs per entry, but each check looks at all entries for that field,
                    // giving OR within a field and AND across fields. Example: Color=Red,
                    // Color=Blue, Size=M accepts a row with Blue and M and rejects one with Green.
                    // With no filters every row passes.
                    foreach (MBFilters filter in MBColumnFilters)
                    {
                        // A missing final property yields null and is handled like a null value
                        // below.
                        object _value = Helpers.GetPropertyValue(item, filter.Field, propertyCache);

                        #region New Logic
                        // Dates are compared as text in day.month.year form with two-digit day and
                        // month and no time, so filters on date columns must use that form.
                        if (_value is DateTime)
                        {
                            _value=String.Format("{0:" + "dd.MM.yyyy" + "}", _value);
                        }

                        if (_value != null)
                        {
                            bool fColumnStringMatch = false;

                            // Other values compare through ToString: an int 30 matches exact text
                            // "30", and contain mode with Content "ed" accepts "Red".
                            if (IsFilteringCaseSensitive)
                            {
                                if (IsFilteringExactMatch)
                                {
                                    if (ExactMatchForFilter(filter.Field, _value.ToString()))
                                    {
                                        fColumnStringMatch = true;
                                    }
                                }
                                else if (ContainMatchForFilter(filter.Field, _value.ToString()))
                                {
                                    fColumnStringMatch = true;
                                }
                            }
                            else
                            {
                                if (IsFilteringExactMatch)
                                {
                                    if (ExactMatchForFilter(filter.Field, _value.ToString(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        fColumnStringMatch = true;
                                    }
                                }
                                else if (ContainMatchForFilter(filter.Field, _value.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    fColumnStringMatch = true;
                                }
                            }

                            // One field without a match rejects the row at once, and later filters
                            // are not read.
                            if (!fColumnStringMatch)
                            {
                                fResult = false;
                                break;
                            }
                            else
                            {
                                fResult = true;
                            }
                        }
                        else if (ExactMatchForFilter(filter.Field, null) || ExactMatchForFilter(filter.Field, string.Empty))
                        {
                            // A null row value passes only when some filter on that field has null
                            // or empty Content, in either match mode.
                            fResult = true;
                        }
                        else
                        {
                            fResult = false;
                            break;
                        }
                        #endregion New Logic
                    }

                    return fResult;
                };

            }
        }

        /// <summary>
        /// True when any filter for fieldName has Content equal to value; field names themselves
        /// are compared ordinally and case-sensitively.
        /// </summary>
        private bool ExactMatchForFilter(string fieldName, string value, StringComparison comparison = StringComparison.Ordinal)
        {
            var fFilterColumnMatches = MBColumnFilters.Where(f => f.Field.Equals(fieldName));
            // string.Equals is ordinal, and case-sensitive unless the comparison ignores case. Null
            // equals only null.
            return fFilterColumnMatches != null && fFilterColumnMatches.Any(f => string.Equals(f.Content, value, comparison));
        }

        /// <summary>
        /// An empty Content matches every non-null row value, since IndexOf of an empty string
        /// returns 0.
        /// </summary>
        private bool ContainMatchForFilter(string fieldName, string value, StringComparison comparison = StringComparison.Ordinal)
        {
            var fFilterColumnMatches = MBColumnFilters.Where(f => f.Field.Equals(fieldName));
            // Matches when the row value contains the filter content. Filters with null Content
            // never match in contain mode.
            return fFilterColumnMatches != null && fFilterColumnMatches.Any(f => f.Content != null && value.IndexOf(f.Content, comparison) >= 0);
        }
        #endregion Custom methods

        #endregion Column filter

        #region Group Description

        #region Custom methods
        /// <summary>
        /// Rebuilds from the whole collection, giving one grouping level per entry in collection
        /// order; with a null ItemsSource each step does nothing.
        /// </summary>
        private void GroupData()
        {
            CollectionView?.GroupDescriptions.Clear();

            foreach (GroupDescription groupDescription in MBGroupDescription)
            {
                CollectionView?.GroupDescriptions.Add(groupDescription);
            }
        }

        /// <summary>
        /// Only the view is cleared. MBGroupDescription keeps its entries, so the next Add regroups
        /// by all of them plus the new one.
        /// </summary>
        public void ClearGrouping()
        {
            CollectionView?.GroupDescriptions.Clear();
            IsGrouped = false;
        }

        /// <summary>
        /// Replaces the grid's group styles with one of two resources picked by AnimateGroup;
        /// FindResource throws when the key isn't found in scope.
        /// </summary>
        private void ToggleStyle()
        {
            this.GroupStyle.Clear();

            if (AnimateGroup)
            {
                var newStyle = this.FindResource("AnimatedGroupContainerStyle") as GroupStyle;

                this.GroupStyle.Add(newStyle);
            }
            else
            {
                var newStyle = this.FindResource("GroupContainerStyle") as GroupStyle;

                this.GroupStyle.Add(newStyle);
            }

        }

        #endregion Custom methods

        #region Event methods
        /// <summary>
        /// Only additions regroup. Removing, replacing or clearing entries leaves the view grouped
        /// as before; ClearGrouping resets the view directly.
        /// </summary>
        private void MBGroupDescriptionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    IsGrouped = true;
                    GroupData();
                    ToggleStyle();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                default:
                    break;
            }

        }

        #endregion Event methods

        #endregion Group Description

        #region Sort column

        #region Custom methods
        /// <summary>
        /// Setting Handled stops the DataGrid's own sorting, so the view's order comes only from
        /// MBSortDescription. Ctrl held during the request clears every sort instead.
        /// </summary>
        private void DataGridSorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ClearDataGridSort();
                return;
            }

            // The first column with the same SortMemberPath supplies the arrow state that picks
            // the next direction.
            var column = Columns.FirstOrDefault(x =>
                x.SortMemberPath == e.Column.SortMemberPath);
            // SortDescription is a struct, so for a column not yet sorted this is a default value,
            // never null.
            var sortColumn = MBSortDescription.FirstOrDefault(x => x.PropertyName == e.Column.SortMemberPath);

            // The column's displayed arrow, set by UpdateSortArrows, decides the next direction: none
            // goes to ascending, ascending to descending, descending back to ascending.
            if (column.SortDirection != null)
            {
                if (column.SortDirection == ListSortDirection.Ascending)
                {
                    // Removing does not re-sort; the following Add rebuilds from the whole list.
                    // Because the entry is appended it becomes the lowest-priority key: [Name asc,
                    // Age asc] and a Name click give [Age asc, Name desc], so Age becomes primary.
                    MBSortDescription.Remove(sortColumn);
                    var column2 = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Descending);
                    MBSortDescription.Add(column2);
                }
                else
                {
                    MBSortDescription.Remove(sortColumn);
                    var column1 = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Ascending);
                    MBSortDescription.Add(column1);
                }
            }
            else
            {
                // A first request appends the column behind the existing keys, so sorts accumulate
                // rather than replace one another.
                var column1 = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Ascending);
                MBSortDescription.Add(column1);
            }
        }

        /// <summary>
        /// Rebuilds the view's sort from MBSortDescription in list order. The first entry is the
        /// primary key. Nothing is sorted while ItemsSource is null.
        /// </summary>
        private void SortData()
        {
            var cv = CollectionView;
            if (cv == null)
            {
                return;
            }
            cv.SortDescriptions.Clear();
            foreach (var sort in MBSortDescription)
            {
                cv.SortDescriptions.Add(sort);
            }
            UpdateSortArrows(this, cv.SortDescriptions);
        }

        /// <summary>
        /// The view is cleared directly because clearing MBSortDescription raises a Reset the
        /// handler ignores; arrows are then reset from the now empty view.
        /// </summary>
        private void ClearDataGridSort()
        {
            var cv = CollectionView;
            cv.SortDescriptions.Clear();
            MBSortDescription.Clear();
            UpdateSortArrows(this, cv.SortDescriptions);
        }

        /// <summary>
        /// Arrows mirror the view's sort: every column is reset, then each key marks the first
        /// column whose SortMemberPath equals its property name.
        /// </summary>
        private void UpdateSortArrows(System.Windows.Controls.DataGrid grid, SortDescriptionCollection sortDescriptions)
        {
            foreach (var column in grid.Columns)
            {
                column.SortDirection = null;
            }

            foreach (var sort in sortDescriptions)
            {
                grid.Columns.FirstOrDefault(x =>
                    x.SortMemberPath == sort.PropertyName).SortDirection = sort.Direction;
            }
        }

        #endregion Custom methods

        #region Event methods
        /// <summary>
        /// Only Add re-sorts. In this class each Remove is followed by an Add in DataGridSorting,
        /// and clearing goes through ClearDataGridSort.
        /// </summary>
        private void MBSortDescriptionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    SortData();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                default:
                    break;
            }
        }
        #endregion Event methods

        #endregion Sort column

        #region Virtual methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            cView = CollectionViewSource.GetDefaultView(ItemsSource);

            // Sorting and grouping react only after the template is applied. Entries added before
            // this raise no handler. A template applied again attaches each handler only once.
            MBSortDescription.CollectionChanged -= MBSortDescriptionCollectionChanged;
            MBSortDescription.CollectionChanged += MBSortDescriptionCollectionChanged;
            MBGroupDescription.CollectionChanged -= MBGroupDescriptionCollectionChanged;
            MBGroupDescription.CollectionChanged += MBGroupDescriptionCollectionChanged;

            // Cache for reflected property infos
            propertyCache = new Dictionary<string, PropertyInfo>();

            // Register an event handler for DataContextChanged event
            DataContextChanged -= MBDataContextChanged;
            DataContextChanged += MBDataContextChanged;
        }
        #endregion Virtual methods

        #region Event methods
        /// <summary>
        /// Publishes the current column's sort member path through SelectedProperty; with no
        /// current column the last value stays.
        /// </summary>
        private void DataGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (CurrentColumn != null)
            {
                SelectedProperty = CurrentColumn.SortMemberPath;
            }
        }

        /// <summary>
        /// This handler is attached only after OnApplyTemplate has created the cache, so the cache
        /// exists whenever it runs.
        /// </summary>
        private void MBDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clear the cache when DataContext changes
            propertyCache.Clear();
        }
        #endregion Event methods

    }
    #region Helpers
    public static class Helpers
    {
        /// <summary>
        /// Searches depth-first, each child before its descendants. The first element carrying the
        /// name ends the search, and the cast gives null if it isn't a T; null also means no match.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetValue(FrameworkElement.NameProperty) as string == name)
                    return child as T;
                var result = FindVisualChildByName<T>(child, name);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Lazily yields every T below depObj, depth-first with each element before its
        /// descendants; depObj itself is not included and null yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Walks a dotted path on runtime types: for Customer.Name it reads item.Customer, then
        /// looks up Name on that value's type. Returns null when the last property isn't found or
        /// holds null.
        /// </summary>
        public static object GetPropertyValue(object item, string property, Dictionary<string, PropertyInfo> propertyCache)
        {
            object rtnValue = null;
            PropertyInfo pi = null;

            if (property.Contains("."))
            {
                var arrProperty = property.Split('.');

                for (int i = 0; i < arrProperty.Length - 1; i++)
                {
                    item = item.GetType().GetProperty(arrProperty[i]).GetValue(item);
                }

                pi = item.GetType().GetProperty(arrProperty[arrProperty.Length - 1]);
            }
            else
            {
                pi = item.GetType().GetProperty(property);
            }
            if (pi != null)
            {
                rtnValue = pi.GetValue(item, null);
            }
            return rtnValue;
        }



    }

    /// <summary>
    /// Field is a property path as GetPropertyValue accepts it, dotted paths included; Content is
    /// the text compared with the row value, and null or empty Content also admits rows whose value
    /// is null.
    /// </summary>
    public class MBFilters
    {
        public string Field { get; set; }
        public string Content { get; set; }
    }
    #endregion Helpers
}
