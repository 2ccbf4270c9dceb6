/*
 * Extends a WPF DataGrid with its own filter, grouping and sort lists, which it pushes into the
 * default collection view of ItemsSource, plus header buttons that resize, hide or edit columns.
 * Filters collect in MBColumnFilters and take effect only when ApplyFilters installs a predicate
 * on the view. Adding a group description or a sort description triggers its collection handler,
 * which rebuilds the view's groups or sorts from these lists. Header button clicks find their
 * column by the button's Tag and raise events, most of them deferred through the dispatcher. The
 * property cache used by filtering is created in OnApplyTemplate and cleared on each DataContext
 * change.
 */
using SydeBex.WpfControls.EventArgs;
using SydeBex.WpfControls.MBDataGrid;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalroVik.API.Dto.Door;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace SydeBex.WpfControls.MBDataGridExtended;

/// <summary>
/// Interaction logic for MBDataGridExtended.xaml
/// </summary>
public partial class MBDataGridExtended
{
    /// <summary>
    /// Reassigned on every read of CollectionView, so it holds the view for whichever ItemsSource
    /// was current at the last read.
    /// </summary>
    private ICollectionView cView;

    #region DependencyProperties
    public static readonly DependencyProperty HeadercontentButtonsProperty =
                DependencyProperty.Register("HeadercontentButtons", typeof(Visibility), typeof(MBDataGridExtended), new PropertyMetadata(Visibility.Hidden));

    public static readonly DependencyProperty SelectedPropertyProperty =
                    DependencyProperty.Register("SelectedProperty", typeof(string), typeof(MBDataGridExtended),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null));

    /// <summary>
    /// ColumnWidthToContentButton_OnIsVisibleChanged colours the hide button only while this is
    /// Visible.
    /// </summary>
    public static readonly DependencyProperty ColumnControlsVisibilityProperty =
        DependencyProperty.Register("ColumnControlsVisibility", typeof(Visibility), typeof(MBDataGridExtended), new FrameworkPropertyMetadata(Visibility.Hidden));

    /// <summary>
    /// Registered without metadata, so the default is false.
    /// </summary>
    public static readonly DependencyProperty IsGridInEditModeProperty = DependencyProperty.Register("IsGridInEditMode", typeof(bool), typeof(MBDataGridExtended));

    /// <summary>
    /// This event, ResizeColumnManually and EditColumnHeader are raised at Background dispatcher
    /// priority, while HideColumnFromColumnControls is raised synchronously inside the click
    /// handler.
    /// </summary>
    public event EventHandler ResizeColumnFromColumnControls;

    public event EventHandler HideColumnFromColumnControls;

    public event EventHandler ResizeColumnManually;

    public event EventHandler EditColumnHeader;

    /// <summary>
    /// The metadata default list would be shared by every grid; the constructor assigns a fresh
    /// list so each grid keeps its own filters.
    /// </summary>
    [Category("OPDDataGrid")]
    public static DependencyProperty MBColumnFiltersProperty = DependencyProperty.Register("MBColumnFilters", typeof(List<MBFilters>), typeof(MBDataGridExtended), new PropertyMetadata(new List<MBFilters>()));

    /// <summary>
    /// Together with IsFilteringExactMatch this picks one of four comparison branches in
    /// ApplyFilters; both default to true, meaning ordinal whole-text equality.
    /// </summary>
    [Category("OPDDataGrid")]
    public static DependencyProperty IsFilteringCaseSensitiveProperty = DependencyProperty.Register("IsFilteringCaseSensitive", typeof(bool), typeof(MBDataGridExtended), new PropertyMetadata(true));
    [Category("OPDDataGrid")]
    public static DependencyProperty IsFilteringExactMatchProperty = DependencyProperty.Register("IsFilteringExactMatch", typeof(bool), typeof(MBDataGridExtended), new PropertyMetadata(true));

    /// <summary>
    /// As with the filter list, the constructor replaces the shared default with a per-instance
    /// collection so the change handler can be attached to it.
    /// </summary>
    public static readonly DependencyProperty MBGroupDescriptionProperty =
               DependencyProperty.Register("MBGroupDescription", typeof(ObservableCollection<System.ComponentModel.GroupDescription>), typeof(MBDataGridExtended), new FrameworkPropertyMetadata(new ObservableCollection<System.ComponentModel.GroupDescription>()));


    public static readonly DependencyProperty GroupContainerMarginProperty =
                DependencyProperty.Register("GroupContainerMargin", typeof(Thickness), typeof(MBDataGridExtended), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));

    /// <summary>
    /// Read by ToggleStyle to pick the group container style whenever a group description is added.
    /// </summary>
    public static readonly DependencyProperty AnimateGroupProperty =
                DependencyProperty.Register("AnimateGroup", typeof(bool), typeof(MBDataGridExtended),
                new FrameworkPropertyMetadata(true)
                );

    #endregion
    /// <summary>
    /// Asks for the default view on every read, so it follows ItemsSource changes; it is null while
    /// ItemsSource is null.
    /// </summary>
    public ICollectionView CollectionView => cView = CollectionViewSource.GetDefaultView(ItemsSource);

    /// <summary>
    /// Passed to Helpers.GetPropertyValue by the filter predicate; created in OnApplyTemplate and
    /// emptied whenever DataContext changes.
    /// </summary>
    Dictionary<string, PropertyInfo> propertyCache;
    /// <summary>
    /// Set only through DefaultSortingMember; SortData appends it as a last ascending key unless
    /// the user already sorts by it.
    /// </summary>
    string _defaultSortMember;

    #region Constructor
    public MBDataGridExtended()
    {
        InitializeComponent();

        // These collections are created before their CollectionChanged handlers are attached
        // below; the handlers are bound to these instances.
        this.MBSortDescription = new ObservableCollection<SortDescription>();
        this.MBGroupDescription = new ObservableCollection<System.ComponentModel.GroupDescription>();
        this.MBColumnFilters = new List<MBFilters>();
        // At construction ItemsSource is normally not yet set, so this view may be null until
        // CollectionView is read later.
        cView = CollectionViewSource.GetDefaultView(ItemsSource);
        this.MBSortDescription.CollectionChanged += MBSortDescriptionCollectionChanged;
        this.MBGroupDescription.CollectionChanged += MBGroupDescriptionCollectionChanged;
        // Keeps SelectedItemsList in step with row selection; cell selection changes update it
        // too.
        this.SelectionChanged += MBDataGrid_SelectionChanged;
    }
    public Visibility HeadercontentButtons
    {
        get { return (Visibility)GetValue(HeadercontentButtonsProperty); }
        set { SetValue(HeadercontentButtonsProperty, value); }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // A new template gets an empty cache; detaching before attaching keeps the DataContext
        // handler from being added twice when the template is applied again.
        propertyCache = new Dictionary<string, PropertyInfo>();
        this.DataContextChanged -= MBDataContextChanged;
        this.DataContextChanged += MBDataContextChanged;
    }

    private void DataGridSelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
    {
        if (CurrentColumn != null)
        {
            // Publishes the current column's sort path, for example "Door.Content", rather than
            // its header text.
            SelectedProperty = CurrentColumn.SortMemberPath;
            this.SetSelectedItems();

        }
    }
    private void MBDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs args)
    {
        this.SetSelectedItems();
    }

    private void MBDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
            // Cached lookups are discarded so later filter runs look properties up again for the
            // new data.
            propertyCache.Clear();

    }

    [Category("OPDDataGrid")]
    public string SelectedProperty
    {
        get { return (string)GetValue(SelectedPropertyProperty); }
        set { SetValue(SelectedPropertyProperty, value); }
    }

    public Visibility ColumnControlsVisibility
    {
        get { return (Visibility)GetValue(ColumnControlsVisibilityProperty); }
        set { SetValue(ColumnControlsVisibilityProperty, value); }
    }
    private void SetColumnWidthToContent_ButtonClick(object sender, RoutedEventArgs e)
    {
        var btn = (Button)sender;
        var currentColumnHeader = btn.Tag;
        // Header and Tag are both typed object, so == compares references: the Tag must be the
        // very header object, not just equal text.
        var selectedColumn =
            GenaraicGrid.Columns.FirstOrDefault(c => c.Header == currentColumnHeader);

        if (selectedColumn != null)
        {
            // With the Auto unit the numeric value is ignored; the column sizes to its content.
            selectedColumn.Width = new DataGridLength(1,
                DataGridLengthUnitType.Auto);
        }

        var evArgs = new ScreenColumnDetailEventArgs();
        evArgs.Header = currentColumnHeader?.ToString();

        // Background priority runs after pending layout and render work, so handlers see the
        // column after its new width has been applied.
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
           new Action(() =>
           {
               ResizeColumnFromColumnControls?.Invoke(this, evArgs);
           }));
    }
    private void EditColumnContent_ButtonClick(object sender, RoutedEventArgs e)
    {
        var btn = (Button)sender;
        var currentColumnHeader = btn.Tag;
        var evArgs = new ScreenColumnDetailEventArgs();
        evArgs.Header = currentColumnHeader?.ToString();

        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
            new Action(() =>
            {
                this.EditColumnHeader?.Invoke(this, evArgs);
            }));
    }

    /// <summary>
    /// Marks the hide button green when no row has a value in this column and red when at least one
    /// does. The scan runs off the UI thread, so the path and the current view are read first and
    /// no column object is touched inside the task.
    /// </summary>
    async void ColorHideButton(DataGridColumn column, Button btn)
    {
        // Appending an empty string turns a null path into ""; GetPropertyValue then finds no
        // property named "" and returns null, so such a column counts as empty.
        string columnPath = column.SortMemberPath + string.Empty;
        ICollectionView view = CollectionView;
        bool isEmpty = true;
        await Task.Run(() =>
        {
            try
            {
                // The source collection is copied into a list first, so the loop walks a snapshot
                // of the rows.
                var rows = view?.SourceCollection.Cast<object>().ToList();
                if (rows != null)
                {
                    foreach (var item in rows)
                    {
                        object _value = GetPropertyValue(item, columnPath);
                        // Any non-null value with non-empty text counts; a numeric 0 has the text
                        // "0", so it marks the column as filled.
                        if (_value != null && _value.ToString() != string.Empty)
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                }
            }
            catch (System.InvalidCastException)
            {
            }
        });

        // After the await the method resumes on the UI thread, so the button can be touched; a
        // button hidden meanwhile keeps its old colour.
        if (btn.IsVisible)
        {
            if (isEmpty)
            {
                btn.Resources["RemoveButtonBrush"] = new SolidColorBrush(Colors.Green);
            }
            else
            {
                btn.Resources["RemoveButtonBrush"] = new SolidColorBrush(Colors.Red);
            }
        }
    }

    /// <summary>
    /// Walks a dotted path one public property at a time; for "Door.Content" it reads item.Door,
    /// then Door.Content, and returns null as soon as a link is null or a property name is not
    /// found.
    /// </summary>
    private object GetPropertyValue(object objectWithField, string field)
    {
        string[] propertyNameParts = field.Split('.');
        object nextObject = objectWithField;

        foreach (string propertyNamePart in propertyNameParts)
        {
            if (nextObject == null)
            {
                return null;
            }

            // The lookup uses the runtime type of each intermediate value, so the same path works
            // across different item classes that share the property names.
            PropertyInfo pInfo = nextObject.GetType().GetProperty(propertyNamePart);

            if (pInfo != null)
            {
                nextObject = pInfo.GetValue(nextObject, null);
            }
            else
            {
                nextObject = null;
            }
        }

        return nextObject;
    }

    private async void ColumnWidthToContentButton_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (ColumnControlsVisibility == Visibility.Visible)
        {
            var btn = (Button)sender;
            // Only buttons whose Tag is exactly of type string are coloured; any other Tag is
            // ignored.
            if (btn != null && btn.Tag != null && btn.Tag.GetType().ToString().Equals("System.String"))
            {
                var currentColumnHeader = btn.Tag;
                var selectedColumn =
                    GenaraicGrid.Columns.FirstOrDefault(c => c.Header == currentColumnHeader);

                if (selectedColumn != null)
                {
                    ColorHideButton(selectedColumn, btn);
                }
            }
        }
    }
    /// <summary>
    /// Hides each column in which no row has a value, as ColorHideButton counts one, with its
    /// paired quantity column.
    /// </summary>
    public void RemoveEmptyColumns()
    {
        foreach (var column in GenaraicGrid.Columns)
        {
            // When CollectionView is null the Any call yields null, and null != true holds, so
            // with no ItemsSource every column is hidden.
            if (column != null && CollectionView?.SourceCollection.Cast<object>().Any(item => !string.IsNullOrEmpty(GetPropertyValue(item, column.SortMemberPath)?.ToString())) != true)
            {
                column.Visibility = Visibility.Hidden;
                // A content column is paired with a quantity column by the first path segment:
                // hiding "Pos3.Content" also hides "Pos3.Qty"; for "A.B.Content" the pair is
                // "A.Qty".
                if (column.SortMemberPath.Contains(".Content"))
                {
                    var propertyNameParts = column.SortMemberPath.Split('.');
                    var qtyColumn = GenaraicGrid.Columns.FirstOrDefault(c => c.SortMemberPath.ToString() == propertyNameParts[0] + ".Qty");
                    if (qtyColumn != null)
                    {
                        qtyColumn.Visibility = Visibility.Hidden;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hides the clicked column and its quantity pair, then notifies listeners at once; FieldName
    /// is filled only for content columns, while Header is sent even when no column matched the
    /// Tag.
    /// </summary>
    private void HideColumn_ButtonClick(object sender, RoutedEventArgs e)
    {
        var btn = (Button)sender;
        var currentColumnHeader = btn.Tag;
        var evArgs = new ScreenColumnDetailEventArgs();
        var selectedColumn =
            GenaraicGrid.Columns.FirstOrDefault(c => c.Header == currentColumnHeader);

        if (selectedColumn != null)
        {
            selectedColumn.Visibility = Visibility.Hidden;
            if (selectedColumn.SortMemberPath.Contains(".Content"))
            {
                var propertyNameParts = selectedColumn.SortMemberPath.Split('.');
                var qtyColumn = GenaraicGrid.Columns.FirstOrDefault(c => c.SortMemberPath.ToString() == propertyNameParts[0] + ".Qty");
                if (qtyColumn != null)
                {
                    qtyColumn.Visibility = Visibility.Hidden;
                }

                evArgs.FieldName = selectedColumn.SortMemberPath;
            }
        }

        evArgs.Header = currentColumnHeader?.ToString();
        this.HideColumnFromColumnControls?.Invoke(this, evArgs);
    }

    private void OnResizeColumnManually(object sender, RoutedEventArgs e)
    {
        // The sender here is a resize Thumb, not a Button; its Tag carries the header.
        var btn = (Thumb)sender;
        var currentColumnHeader = btn.Tag;

        var evArgs = new ScreenColumnDetailEventArgs();
        evArgs.Header = currentColumnHeader?.ToString();

        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
            new Action(() =>
            {
                this.ResizeColumnManually?.Invoke(this, evArgs);
            }));
    }

    public bool IsGridInEditMode
    {
        get { return (bool)GetValue(IsGridInEditModeProperty); }
        set { SetValue(IsGridInEditModeProperty, value); }
    }
    #endregion 

    #region Filters

    /// <summary>
    /// Appends a filter without removing earlier ones on the same field and does not refresh the
    /// view; ApplyFilters must be called afterwards. Several filters on one field act as
    /// alternatives.
    /// </summary>
    public void UpdateFilter(string col, string _value)
    {
        if (!string.IsNullOrEmpty(col))
        {
            this.MBColumnFilters.Add(new MBFilters
            {
                Field = col,
                Content = _value
            });
        }
    }

    public void ClearFilter()
    {
        // Reapplying with an empty list installs a predicate whose loop never runs, so every item
        // passes.
        MBColumnFilters.Clear();
        ApplyFilters();
    }

    public void RemoveFilter(string col)
    {
        if (!string.IsNullOrEmpty(col))
        {
            // The matches are copied with ToList first, because removing from a List while
            // enumerating it throws. The view is not refreshed here.
            MBColumnFilters.Where(f => col.Equals(f.Field)).ToList().ForEach(f => MBColumnFilters.Remove(f));
        }
    }
    public void ApplyFilters()
    {
        // Pending row edits are committed and any leftover edit cancelled, because a WPF
        // collection view rejects a new Filter while an edit transaction is open.
        this.CommitEdit();
        this.CancelEdit();
        var view = CollectionView;
        if (view != null)
            view.Filter = item =>
            {
                var result = true;
                foreach (var filter in MBColumnFilters)
                {
                    var value = Helpers.GetPropertyValue(item, filter.Field, propertyCache);
                    bool isFound = false;
                    if (value is DateTime)
                    {
                        // Dates are compared as text in two-digit day, two-digit month, four-digit
                        // year form, separated by dots, so filter content must use that form.
                        value = string.Format("{0:dd.MM.yyyy}", value);
                    }

                    if (value != null)
                    {
                        // This field holds a document collection: content "True" keeps rows that
                        // have documents, "False" keeps rows without any, and any other content
                        // rejects the row.
                        if (filter.Field.Equals("AttachedProjectDocumentList"))
                        {
                            var documents = (ObservableCollection<AttachedProjectDocumentDto>)value;
                            if (filter.Content.Equals("True") && filter.Field.Equals("AttachedProjectDocumentList"))
                            {
                                isFound = documents.Count > 0;
                            }
                            else if (filter.Content.Equals("False") && filter.Field.Equals("AttachedProjectDocumentList"))
                            {
                                isFound = documents.Count == 0;
                            }
                        }
                        else if (IsFilteringCaseSensitive)
                        {
                            if (IsFilteringExactMatch)
                            {
                                if (ExactMatchForFilter(filter.Field, value.ToString()))
                                    isFound = true;
                            }
                            else
                            {
                                if (ContainMatchForFilter(filter.Field, value.ToString()))
                                    isFound = true;
                            }
                        }
                        else
                        {
                            if (IsFilteringExactMatch)
                            {
                                if (ExactMatchForFilter(filter.Field, value.ToString(), StringComparison.OrdinalIgnoreCase))
                                    isFound = true;
                            }
                            else
                            {
                                if (ContainMatchForFilter(filter.Field, value.ToString(), StringComparison.OrdinalIgnoreCase))
                                    isFound = true;
                            }
                        }

                        // The first unmatched filter rejects the item; reaching the end without a
                        // break means every filter matched.
                        if (!isFound)
                        {
                            result = false;
                            break;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else if (ExactMatchForFilter(filter.Field, null) || ExactMatchForFilter(filter.Field, string.Empty))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            };
    }

    /// <summary>
    /// Compares the filter content with the cell text using ordinal string equality, case-sensitive
    /// unless the comparison ignores case.
    /// </summary>
    private bool ExactMatchForFilter(string fieldName, string value, StringComparison comparison = StringComparison.Ordinal)
    {
        // Matches if any filter on this field has exactly this content; with OrdinalIgnoreCase a
        // filter "bern" matches the cell "Bern", with Ordinal it does not.
        var search = MBColumnFilters.Where(f => f.Field.Equals(fieldName));
        return search != null && search.Any(f => f.Content.Equals(value, comparison));
    }

    /// <summary>
    /// Matches when the cell text contains the filter content. For example, the filter "B1"
    /// matches a cell holding "AB12".
    /// </summary>
    private bool ContainMatchForFilter(string fieldName, string value, StringComparison comparison = StringComparison.Ordinal)
    {
        var search = MBColumnFilters.Where(f => f.Field.Equals(fieldName));
        // An empty filter content has IndexOf 0, so it matches every non-null cell.
        return search != null && search.Any(f => value.IndexOf(f.Content, comparison) >= 0);
    }

    public List<MBFilters> MBColumnFilters
    {
        get { return (List<MBFilters>)GetValue(MBColumnFiltersProperty); }
        set { SetValue(MBColumnFiltersProperty, value); }
    }
    public bool IsFilteringCaseSensitive
    {
        get { return (bool)GetValue(IsFilteringCaseSensitiveProperty); }
        set { SetValue(IsFilteringCaseSensitiveProperty, value); }
    }
    public bool IsFilteringExactMatch
    {
        get { return (bool)GetValue(IsFilteringExactMatchProperty); }
        set { SetValue(IsFilteringExactMatchProperty, value); }
    }

    #endregion

    #region Grouping
    /// <summary>
    /// Set true when a group description is added and false by ClearGrouping; nothing in this class
    /// reads it.
    /// </summary>
    public bool IsGrouped { get; set; }
    private void GroupData()
    {
        // The view's groups are rebuilt in the order of MBGroupDescription, so the first
        // description gives the outermost level.
        this.CollectionView.GroupDescriptions.Clear();
        foreach (var groupDescription in this.MBGroupDescription)
        {
            CollectionView.GroupDescriptions.Add(groupDescription);
        }
    }
    public void ClearGrouping()
    {
        this.CommitEdit();
        this.CancelEdit();
        // The view is cleared before the list; clearing the list raises Reset, which the change
        // handler ignores, so grouping is not rebuilt.
        this.CollectionView.GroupDescriptions.Clear();
        this.MBGroupDescription.Clear();
        this.IsGrouped = false;
    }
    void ToggleStyle()
    {
        // Exactly one group style stays in place, taken from the resource named for the
        // AnimateGroup setting.
        this.GroupStyle.Clear();
        if (AnimateGroup)
        {
            var s = this.FindResource("AnimatedGroupContainerStyleExtended") as GroupStyle;
            this.GroupStyle.Add(s);
        }
        else
        {
            var s = this.FindResource("GroupContainerStyle") as GroupStyle;
            this.GroupStyle.Add(s);
        }
    }
    /// <summary>
    /// Only Add regroups the view; removing or replacing a description changes nothing in the view
    /// until another Add or ClearGrouping.
    /// </summary>
    private void MBGroupDescriptionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Group descriptions cannot be changed on a view during an edit transaction, so any edit
        // is closed first.
        this.CommitEdit();
        this.CancelEdit();
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    this.IsGrouped = true;
                    this.GroupData();
                    ToggleStyle();
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
            default:
                break;
        }
    }
    [Category("OPDDataGrid")]
    public ObservableCollection<System.ComponentModel.GroupDescription> MBGroupDescription
    {
        get { return (ObservableCollection<System.ComponentModel.GroupDescription>)GetValue(MBGroupDescriptionProperty); }
        set { SetValue(MBGroupDescriptionProperty, value); }
    }
    [Category("OPDDataGrid")]
    public Thickness GroupContainerMargin
    {
        get { return (Thickness)GetValue(GroupContainerMarginProperty); }
        set { SetValue(GroupContainerMarginProperty, value); }
    }

    [Category("OPDDataGrid")]
    public bool AnimateGroup
    {
        get { return (bool)GetValue(AnimateGroupProperty); }
        set { SetValue(AnimateGroupProperty, value); }
    }
    #endregion
    #region SortOrder

    private void DataGridSorting(object sender, DataGridSortingEventArgs e)
    {
        // Marking the event handled stops the DataGrid's own sorting; all sorting goes through
        // MBSortDescription.
        e.Handled = true;
        // Ctrl plus header click drops every user sort and returns to ascending order by the
        // default member.
        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
        {
            this.ClearDataGridSort();
            if (!string.IsNullOrEmpty(_defaultSortMember))
            {
                this.Items.SortDescriptions.Add(new SortDescription(_defaultSortMember, ListSortDirection.Ascending));
            }
        }
        else
        {
            var column = Columns.FirstOrDefault(x => x.SortMemberPath == e.Column.SortMemberPath);
            var sort = MBSortDescription.FirstOrDefault(x => x.PropertyName == e.Column.SortMemberPath);
            if (column.SortDirection != null)
            {
                // Toggling removes the column's entry and re-adds it at the end, which makes it
                // the last key: with [Name asc, City asc], clicking Name gives [City asc, Name
                // desc].
                if (column.SortDirection == ListSortDirection.Ascending)
                {
                    MBSortDescription.Remove(sort);
                    var s = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Descending);
                    MBSortDescription.Add(s);
                }
                else
                {
                    MBSortDescription.Remove(sort);
                    var s = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Ascending);
                    MBSortDescription.Add(s);
                }
            }
            else
            {
                // An unsorted column is appended as ascending, so successive clicks on different
                // headers build a multi-column sort.
                var s = new SortDescription(e.Column.SortMemberPath, ListSortDirection.Ascending);
                MBSortDescription.Add(s);
            }

        }
    }

    /// <summary>
    /// Copies MBSortDescription into the view in order, then adds the default member ascending
    /// unless it is already there: [City desc] with default "Id" gives [City desc, Id asc].
    /// </summary>
    private void SortData()
    {
        var view = CollectionView;
        view.SortDescriptions.Clear();
        bool found = false;
        foreach (var sort in MBSortDescription)
        {
            if (sort.PropertyName.Equals(_defaultSortMember))
                found = true;

            view.SortDescriptions.Add(sort);
        }

        if (!found && _defaultSortMember != null)
        {
            view.SortDescriptions.Add(new SortDescription
            {
                PropertyName = _defaultSortMember,
                Direction = ListSortDirection.Ascending
            });
        }

        // Arrows are drawn from the view's final list, so the default member's column shows an
        // arrow too.
        this.UpdateSortArrows(this, view.SortDescriptions);
    }

    private void ClearDataGridSort()
    {
        var view = CollectionView;
        view.SortDescriptions.Clear();
        // Clearing raises Reset, which runs SortData and restores the default member sort before
        // the arrows are redrawn here.
        MBSortDescription.Clear();
        this.UpdateSortArrows(this, view.SortDescriptions);
    }
    /// <summary>
    /// All arrows are reset first, then each sort key sets the arrow on the column whose
    /// SortMemberPath equals its property name.
    /// </summary>
    private void UpdateSortArrows(DataGrid grid, SortDescriptionCollection sortDescriptions)
    {
        foreach (var column in grid.Columns)
        {
            column.SortDirection = null;
        }
        foreach (var sort in sortDescriptions)
        {
            if (sort.PropertyName != null)
            {
                var column = grid.Columns.FirstOrDefault(x => x.SortMemberPath == sort.PropertyName);
                column.SortDirection = sort.Direction;
            }
        }
    }

    private void MBSortDescriptionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // A pending cell edit is cancelled, not committed, before the view is resorted.
        this.CancelEdit();
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                SortData();
                break;
            // Remove is ignored because DataGridSorting always follows a Remove with an Add, which
            // triggers the rebuild.
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                SortData();
                break;
            default:
                break;
        }
    }

    [Category("OPDDataGrid")]
    public ObservableCollection<SortDescription> MBSortDescription { get; set; }

    public string DefaultSortingMember
    {
        set
        {
            _defaultSortMember = value;
            // With no user sorts the default sort is applied at once; otherwise it is appended the
            // next time SortData runs.
            if (MBSortDescription.Count == 0)
            {
                this.Items.SortDescriptions.Add(new SortDescription(_defaultSortMember, ListSortDirection.Ascending));
            }
        }
    }
    #endregion
    #region Selection

    public static readonly DependencyProperty SelectedItemsListProperty =
                DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(MBDataGridExtended), new PropertyMetadata((PropertyChangedCallback)null));

    public IList SelectedItemsList
    {
        get { return (IList)GetValue(SelectedItemsListProperty); }
        set { SetValue(SelectedItemsListProperty, value); }
    }

    public void SetSelectedItems()
    {
        // Passes on the collection returned by SelectedItems, so a binding on SelectedItemsList
        // sees the grid's current selection.
        this.SelectedItemsList = this.SelectedItems;
    }
    #endregion

}
