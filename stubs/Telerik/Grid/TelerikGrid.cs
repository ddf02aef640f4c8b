// Stands in for the Telerik UI for Blazor product: the data grid, drawn as a plain HTML table.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.DataSource;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Windows.Documents.Spreadsheet.PropertySystem;

namespace Telerik.Blazor.Components
{
    [CascadingTypeParameter(nameof(TItem))]
    public class TelerikGrid<TItem> : ComponentBase, IGridOwner
    {
        private readonly List<GridColumnBase> _columns = new List<GridColumnBase>();
        private readonly List<GridAggregate> _aggregates = new List<GridAggregate>();
        private GridState<TItem> _state = new GridState<TItem>();
        private List<object> _rows = new List<object>();
        private List<TItem> _allFiltered = new List<TItem>();
        private int _total;
        private bool _initialized;
        private bool _loading;
        private bool _columnsChanged;
        private IEnumerable<TItem> _lastData;
        private IEnumerable<TItem> _lastSelectedParameter;
        private List<TItem> _selected = new List<TItem>();
        private string _searchText;
        private string _openFilterField;
        private FilterMenuTemplateContext _openFilterContext;
        private string _exportLink;
        private bool _editIsNew;
        /// <summary>Data before a toolbar button of an inline-edit grid ran; a row it adds is the row in edit mode (_addedRow).</summary>
        private List<TItem> _dataBeforeToolbarClick;
        private object _addedRow;
        private GridPagerSettings _pager;
        private GridExcelExport _export;
        private GridPopupEditSettings _popupSettings;
        private GridPopupEditFormSettings _popupFormSettings;
        private readonly Dictionary<string, string> _filterInputs = new Dictionary<string, string>();

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public EventCallback<GridReadEventArgs> OnRead { get; set; }
        [Parameter] public bool Pageable { get; set; }
        [Parameter] public int PageSize { get; set; } = 10;
        [Parameter] public EventCallback<int> PageSizeChanged { get; set; }
        [Parameter] public List<int?> PageSizes { get; set; }
        [Parameter] public bool Sortable { get; set; }
        [Parameter] public SortMode SortMode { get; set; }
        [Parameter] public GridFilterMode FilterMode { get; set; }
        /// <summary>
        /// Groupable is never read: this stub has no group panel to drag column headers into,
        /// unlike Telerik, and rows are grouped only by GroupDescriptors that come through the
        /// state.
        /// </summary>
        [Parameter] public bool Groupable { get; set; }
        [Parameter] public GridSelectionMode SelectionMode { get; set; }
        [Parameter] public IEnumerable<TItem> SelectedItems { get; set; }
        [Parameter] public EventCallback<IEnumerable<TItem>> SelectedItemsChanged { get; set; }
        [Parameter] public GridEditMode EditMode { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnAdd { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnCreate { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnUpdate { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnDelete { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnEdit { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnCancel { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnCellEdit { get; set; }
        [Parameter] public EventCallback<GridRowClickEventArgs> OnRowClick { get; set; }
        [Parameter] public Action<GridRowRenderEventArgs> OnRowRender { get; set; }
        [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateInit { get; set; }
        [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateChanged { get; set; }
        /// <summary>
        /// ConfirmDelete is never read here: the Delete command calls OnDelete at once, unlike
        /// Telerik, which first asks the user to confirm when this is true.
        /// </summary>
        [Parameter] public bool ConfirmDelete { get; set; }
        [Parameter] public bool EnableLoaderContainer { get; set; } = true;
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Class { get; set; }
        /// <summary>
        /// ScrollMode is never read: the stub always draws every row of the current page, unlike
        /// Telerik, whose Virtual mode renders only the rows in view as the user scrolls.
        /// </summary>
        [Parameter] public GridScrollMode ScrollMode { get; set; }
        [Parameter] public RenderFragment GridColumns { get; set; }
        [Parameter] public RenderFragment GridToolBarTemplate { get; set; }
        [Parameter] public RenderFragment GridToolBar { get; set; }
        [Parameter] public RenderFragment GridExport { get; set; }
        [Parameter] public RenderFragment GridExportSettings { get; set; }
        [Parameter] public GridFilterMenuWhiteList FilterMenuWhiteList { get; set; }
        [Parameter] public RenderFragment GridSettings { get; set; }
        [Parameter] public RenderFragment GridAggregates { get; set; }
        [Parameter] public RenderFragment NoDataTemplate { get; set; }
        [Parameter] public RenderFragment<TItem> DetailTemplate { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>The rows of the current page as shown (grouped rows flattened).</summary>
        private object EditItem { get; set; }

        string IGridOwner.SearchText => _searchText;
        string IGridOwner.ExportLink => _exportLink;
        string IGridOwner.ExportFileName => (_export?.FileName ?? "export") + ".xlsx";
        bool IGridOwner.AllSelected => _rows.OfType<TItem>().Any() && _rows.OfType<TItem>().All(r => _selected.Contains(r));

        private int CurrentPage => _state.Page ?? 1;
        private int EffectivePageSize => _state.PageSize ?? PageSize;

        // ---------------------------------------------------------------- lifecycle

        protected override async Task OnParametersSetAsync()
        {
            if (!ReferenceEquals(SelectedItems, _lastSelectedParameter))
            {
                _lastSelectedParameter = SelectedItems;
                _selected = SelectedItems?.ToList() ?? new List<TItem>();
            }

            if (!_initialized)
            {
                _initialized = true;
                var args = new GridStateEventArgs<TItem> { GridState = _state };
                await OnStateInit.InvokeAsync(args);
                _state = args.GridState ?? new GridState<TItem>();
                if (_state.SelectedItems?.Count > 0)
                {
                    _selected = _state.SelectedItems.ToList();
                }

                await LoadAsync();
                return;
            }

            if (!OnRead.HasDelegate)
            {
                await LoadAsync();
            }
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (_columnsChanged)
            {
                _columnsChanged = false;
                StateHasChanged();
            }
        }

        // ---------------------------------------------------------------- public API

        /// <summary>Reads the data again (calls OnRead) and redraws.</summary>
        public void Rebind()
        {
            // A grid that has not been rendered yet reads its data when it first renders.
            if (!_initialized)
            {
                return;
            }

            _ = InvokeAsync(async () =>
            {
                await LoadAsync();
                StateHasChanged();
            });
        }

        public GridState<TItem> GetState() => new GridState<TItem>
        {
            FilterDescriptors = _state.FilterDescriptors.ToList(),
            SortDescriptors = _state.SortDescriptors.ToList(),
            GroupDescriptors = _state.GroupDescriptors.ToList(),
            SearchFilter = _state.SearchFilter,
            Page = CurrentPage,
            Skip = (CurrentPage - 1) * EffectivePageSize,
            PageSize = EffectivePageSize,
            SelectedItems = _selected.ToList(),
            ExpandedItems = _state.ExpandedItems.ToList(),
            EditItem = EditItem is TItem edit ? edit : default,
            InsertedItem = _editIsNew && EditItem is TItem inserted ? inserted : default
        };

        public async Task SetStateAsync(GridState<TItem> state)
        {
            state ??= new GridState<TItem>();
            _state = new GridState<TItem>
            {
                FilterDescriptors = state.FilterDescriptors?.ToList() ?? new List<IFilterDescriptor>(),
                SortDescriptors = state.SortDescriptors?.ToList() ?? new List<SortDescriptor>(),
                GroupDescriptors = state.GroupDescriptors?.ToList() ?? new List<GroupDescriptor>(),
                SearchFilter = state.SearchFilter,
                Page = state.Page ?? (state.Skip.HasValue && EffectivePageSize > 0 ? state.Skip / EffectivePageSize + 1 : null),
                PageSize = state.PageSize,
                ExpandedItems = state.ExpandedItems?.ToList() ?? new List<TItem>()
            };
            if (state.SelectedItems != null)
            {
                _selected = state.SelectedItems.ToList();
            }

            _searchText = SearchTextOf(state.SearchFilter);
            // As the real grid: the state's inserted or edited item puts the grid in insert or edit mode; neither ends it.
            _editIsNew = state.InsertedItem is not null;
            EditItem = _editIsNew ? state.InsertedItem : state.EditItem;
            await LoadAsync();
            StateHasChanged();
        }

        /// <summary>The sorts, filters and search the grid applies now.</summary>
        public GridStateContainer StateContainer => new GridStateContainer
        {
            SortDescriptors = _state.SortDescriptors.ToList(),
            FilterDescriptors = _state.FilterDescriptors.ToList(),
            SearchFilter = _state.SearchFilter
        };

        public async Task SortBy(string field, ListSortDirection direction)
        {
            _state.SortDescriptors.Clear();
            _state.SortDescriptors.Add(new SortDescriptor(field, direction));
            await InvokeAsync(() => StateChangedAsync("SortDescriptors"));
        }

        /// <summary>The HTML table already sizes its columns to their content.</summary>
        public Task AutoFitAllColumnsAsync() => Task.CompletedTask;

        // ---------------------------------------------------------------- data

        private DataSourceRequest BuildRequest(bool allPages)
        {
            var request = new DataSourceRequest
            {
                Page = allPages ? 1 : CurrentPage,
                PageSize = allPages || !Pageable ? 0 : EffectivePageSize,
                Skip = allPages || !Pageable ? 0 : (CurrentPage - 1) * EffectivePageSize,
                Sorts = _state.SortDescriptors.ToList(),
                Groups = _state.GroupDescriptors.ToList(),
                Filters = _state.FilterDescriptors.ToList()
            };
            if (_state.SearchFilter != null)
            {
                request.Filters.Add(_state.SearchFilter);
            }

            return request;
        }

        private async Task LoadAsync()
        {
            if (OnRead.HasDelegate)
            {
                _loading = true;
                var args = new GridReadEventArgs(BuildRequest(false));
                await OnRead.InvokeAsync(args);
                _loading = false;
                List<object> data = args.Data?.Cast<object>().ToList() ?? new List<object>();
                _total = args.Total;
                _rows = data;
                _allFiltered = data.OfType<TItem>().ToList();
                return;
            }

            if (_dataBeforeToolbarClick != null && !ReferenceEquals(Data, _lastData))
            {
                // A row added to Data by a toolbar button opens in edit mode, its inputs writing to the row itself.
                _addedRow = (Data ?? Enumerable.Empty<TItem>()).LastOrDefault(d => !_dataBeforeToolbarClick.Any(p => ReferenceEquals(p, d)));
                _dataBeforeToolbarClick = null;
            }

            _lastData = Data;
            IEnumerable<object> items = (Data ?? Enumerable.Empty<TItem>()).Cast<object>();
            DataSourceRequest request = BuildRequest(false);
            items = DataSourceEngine.Filter(items, request.Filters);
            List<object> sorted = DataSourceEngine.Sort(items, request.Sorts).ToList();
            _allFiltered = sorted.OfType<TItem>().ToList();
            _total = sorted.Count;
            if (Pageable && EffectivePageSize > 0)
            {
                int pages = Math.Max(1, (int)Math.Ceiling(_total / (double)EffectivePageSize));
                if (CurrentPage > pages)
                {
                    _state.Page = pages;
                }

                sorted = sorted.Skip((CurrentPage - 1) * EffectivePageSize).Take(EffectivePageSize).ToList();
            }

            _rows = request.Groups.Count > 0
                ? DataSourceEngine.Group(sorted, request.Groups).Cast<object>().ToList()
                : sorted;
        }

        private async Task StateChangedAsync(string property)
        {
            await LoadAsync();
            await OnStateChanged.InvokeAsync(new GridStateEventArgs<TItem> { GridState = GetState(), PropertyName = property });
            StateHasChanged();
        }

        // ---------------------------------------------------------------- IGridOwner

        void IGridOwner.AddColumn(GridColumnBase column)
        {
            if (!_columns.Contains(column))
            {
                _columns.Add(column);
            }

            _columnsChanged = true;
        }

        void IGridOwner.RemoveColumn(GridColumnBase column)
        {
            if (_columns.Remove(column))
            {
                _columnsChanged = true;
            }
        }

        void IGridOwner.SetSettings(ComponentBase settings)
        {
            switch (settings)
            {
                case GridPagerSettings pager: _pager = pager; break;
                case GridExcelExport export: _export = export; break;
                case GridPopupEditSettings popup: _popupSettings = popup; break;
                case GridPopupEditFormSettings form: _popupFormSettings = form; break;
                case GridAggregate aggregate:
                    if (!_aggregates.Contains(aggregate))
                    {
                        _aggregates.Add(aggregate);
                    }

                    break;
            }
        }

        async Task IGridOwner.SearchAsync(string text, IList<string> fields)
        {
            _searchText = text;
            if (string.IsNullOrWhiteSpace(text))
            {
                _state.SearchFilter = null;
            }
            else
            {
                IEnumerable<string> searchFields = fields?.Count > 0
                    ? fields
                    : _columns.OfType<GridColumn>().Where(c => !string.IsNullOrEmpty(c.Field) && FieldType(c.Field) == typeof(string)).Select(c => c.Field);
                var composite = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
                foreach (string field in searchFields.Distinct())
                {
                    composite.FilterDescriptors.Add(new FilterDescriptor(field, FilterOperator.Contains, text) { MemberType = typeof(string) });
                }

                _state.SearchFilter = composite;
            }

            _state.Page = 1;
            await InvokeAsync(() => StateChangedAsync("SearchFilter"));
        }

        bool IGridOwner.IsSelected(object item) => item is TItem t && _selected.Contains(t);

        async Task IGridOwner.ToggleSelectionAsync(object item, bool selected)
        {
            if (item is not TItem row)
            {
                return;
            }

            if (SelectionMode == GridSelectionMode.Single)
            {
                _selected.Clear();
            }

            _selected.Remove(row);
            if (selected)
            {
                _selected.Add(row);
            }

            await SelectionChangedAsync();
        }

        async Task IGridOwner.SelectAllAsync(bool selected)
        {
            GridCheckboxColumn column = _columns.OfType<GridCheckboxColumn>().FirstOrDefault();
            IEnumerable<TItem> scope = column?.SelectAllMode == GridSelectAllMode.All ? _allFiltered : _rows.OfType<TItem>();
            foreach (TItem row in scope)
            {
                _selected.Remove(row);
                if (selected)
                {
                    _selected.Add(row);
                }
            }

            await SelectionChangedAsync();
        }

        private async Task SelectionChangedAsync()
        {
            _lastSelectedParameter = _selected.ToList();
            SelectedItems = _lastSelectedParameter;
            await SelectedItemsChanged.InvokeAsync(_lastSelectedParameter);
            StateHasChanged();
        }

        async Task IGridOwner.ExecuteCommandAsync(GridCommandButton button, GridRowContext row)
        {
            object item = row?.Item;
            var args = new GridCommandEventArgs { Item = item, IsNew = row != null && _editIsNew && ReferenceEquals(item, EditItem) };
            if (row == null && string.IsNullOrEmpty(button.Command) && EditMode == GridEditMode.Inline && !OnRead.HasDelegate)
            {
                _dataBeforeToolbarClick = Data?.ToList() ?? new List<TItem>();
            }

            await button.OnClick.InvokeAsync(args);
            if (args.IsCancelled)
            {
                return;
            }

            switch (button.Command)
            {
                case "Add":
                    // As the real grid does, the new item is made first and OnAdd gets it to set its defaults.
                    args.Item = CreateItem();
                    args.IsNew = true;
                    await OnAdd.InvokeAsync(args);
                    if (!args.IsCancelled && EditMode != GridEditMode.None)
                    {
                        EditItem = args.Item is TItem given ? given : CreateItem();
                        _editIsNew = EditItem != null;
                    }

                    break;
                case "Edit":
                    var editArgs = new GridCommandEventArgs { Item = item };
                    await OnEdit.InvokeAsync(editArgs);
                    if (!editArgs.IsCancelled && EditMode != GridEditMode.None)
                    {
                        EditItem = Clone(item);
                        _editIsNew = false;
                    }

                    break;
                case "Save":
                    await SaveEditAsync();
                    break;
                case "Cancel":
                    await OnCancel.InvokeAsync(new GridCommandEventArgs { Item = EditItem, IsNew = _editIsNew });
                    EditItem = null;
                    _editIsNew = false;
                    break;
                case "Delete":
                    await OnDelete.InvokeAsync(new GridCommandEventArgs { Item = item });
                    if (OnRead.HasDelegate)
                    {
                        await LoadAsync();
                    }

                    break;
                case "ExcelExport":
                    await ExportAsync();
                    break;
            }

            StateHasChanged();
        }

        private async Task SaveEditAsync()
        {
            if (EditItem == null)
            {
                return;
            }

            var args = new GridCommandEventArgs { Item = EditItem, IsNew = _editIsNew };
            if (_editIsNew)
            {
                await OnCreate.InvokeAsync(args);
            }
            else
            {
                await OnUpdate.InvokeAsync(args);
            }

            if (!args.IsCancelled)
            {
                EditItem = null;
                _editIsNew = false;
                if (OnRead.HasDelegate)
                {
                    await LoadAsync();
                }
            }
        }

        private static TItem CreateItem()
        {
            try
            {
                return Activator.CreateInstance<TItem>();
            }
            catch (MissingMethodException)
            {
                return default;
            }
        }

        private static object Clone(object item)
        {
            if (item == null)
            {
                return null;
            }

            MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return memberwiseClone.Invoke(item, null);
        }

        private async Task ExportAsync()
        {
            List<GridColumn> columns = _columns.OfType<GridColumn>().Where(c => c.Visible && !string.IsNullOrEmpty(c.Field)).ToList();
            var before = new GridBeforeExcelExportEventArgs
            {
                Columns = columns.Select(c => new GridExcelExportColumn { Field = c.Field, Title = c.Title ?? c.Field, Width = c.Width }).ToList()
            };
            if (_export != null)
            {
                await _export.OnBeforeExport.InvokeAsync(before);
            }

            if (before.IsCancelled)
            {
                return;
            }

            IEnumerable<object> rows;
            if (_export?.AllPages == true && OnRead.HasDelegate)
            {
                var args = new GridReadEventArgs(BuildRequest(true));
                await OnRead.InvokeAsync(args);
                rows = args.Data?.Cast<object>() ?? Enumerable.Empty<object>();
            }
            else
            {
                rows = _export?.AllPages == true ? _allFiltered.Cast<object>() : _rows.OfType<TItem>().Cast<object>();
            }

            using var workbook = new Workbook();
            Worksheet sheet = workbook.Worksheets.Add();
            workbook.Styles.Add("header", CellStyleCategory.Custom).IsBold = true;
            for (int c = 0; c < before.Columns.Count; c++)
            {
                sheet.Cells[0, c].SetValue(before.Columns[c].Title ?? before.Columns[c].Field);
            }

            if (before.Columns.Count > 0)
            {
                sheet.Cells[0, 0, 0, before.Columns.Count - 1].SetStyleName("header");
            }

            int r = 1;
            foreach (object row in rows)
            {
                for (int c = 0; c < before.Columns.Count; c++)
                {
                    object value = DataSourceEngine.GetValue(row, before.Columns[c].Field);
                    if (value is byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal)
                    {
                        sheet.Cells[r, c].SetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    else if (value != null)
                    {
                        sheet.Cells[r, c].SetValue(DataSourceEngine.ToText(value));
                    }
                }

                r++;
            }

            if (before.Columns.Count > 0)
            {
                sheet.Columns[0, before.Columns.Count - 1].AutoFitWidth();
            }

            var stream = new MemoryStream();
            new XlsxFormatProvider().Export(workbook, stream);
            var after = new GridAfterExcelExportEventArgs { Stream = stream };
            if (_export != null)
            {
                await _export.OnAfterExport.InvokeAsync(after);
            }

            // The file is not saved to the browser here; the stub only keeps a data link that the
            // toolbar shows for the user to click. Telerik starts the download itself when the
            // export command runs.
            _exportLink = "data:application/vnd.openxmlformats-officedocument.spreadsheetml.sheet;base64," + Convert.ToBase64String(after.Stream?.ToArray() ?? Array.Empty<byte>());
        }


        // ---------------------------------------------------------------- helpers

        private Type FieldType(string field)
        {
            Type type = typeof(TItem);
            foreach (string part in field.Split('.'))
            {
                PropertyInfo property = type?.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    return null;
                }

                type = property.PropertyType;
            }

            return type;
        }

        private static string SearchTextOf(IFilterDescriptor filter) => filter switch
        {
            FilterDescriptor single => single.Value?.ToString(),
            CompositeFilterDescriptor composite => composite.FilterDescriptors.Select(SearchTextOf).FirstOrDefault(t => t != null),
            _ => null
        };

        private static string Format(object value, string format)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string pattern = format;
            return string.IsNullOrEmpty(pattern)
                ? DataSourceEngine.ToText(value)
                : string.Format(CultureInfo.CurrentCulture, pattern, value);
        }

        private IEnumerable<GridColumnBase> VisibleColumns =>
            _columns.Where(c => c.Visible && !(c is GridColumn gc && gc.Columns != null));

        private decimal? Sum(IEnumerable<object> rows, string field)
        {
            decimal total = 0;
            bool any = false;
            foreach (object row in rows)
            {
                object value = DataSourceEngine.GetValue(row, field);
                if (value is IConvertible && value is not string && value is not bool && value is not DateTime)
                {
                    total += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    any = true;
                }
            }

            return any ? total : null;
        }

        private static IEnumerable<object> Leaves(AggregateFunctionsGroup group) =>
            group.HasSubgroups ? group.Items.OfType<AggregateFunctionsGroup>().SelectMany(Leaves) : group.Items;

        // ---------------------------------------------------------------- sorting, filtering, paging

        private async Task SortAsync(GridColumn column)
        {
            SortDescriptor current = _state.SortDescriptors.FirstOrDefault(s => s.Member == column.Field);
            if (SortMode != SortMode.Multiple)
            {
                _state.SortDescriptors.Clear();
            }
            else if (current != null)
            {
                _state.SortDescriptors.Remove(current);
            }

            if (current == null)
            {
                _state.SortDescriptors.Add(new SortDescriptor(column.Field, ListSortDirection.Ascending));
            }
            else if (current.SortDirection == ListSortDirection.Ascending)
            {
                _state.SortDescriptors.Add(new SortDescriptor(column.Field, ListSortDirection.Descending));
            }

            await StateChangedAsync("SortDescriptors");
        }

        private CompositeFilterDescriptor ColumnFilter(string field) =>
            _state.FilterDescriptors.OfType<CompositeFilterDescriptor>()
                .FirstOrDefault(c => c.FilterDescriptors.OfType<FilterDescriptor>().Any(f => f.Member == field));

        private async Task ApplyTextFilterAsync(GridColumn column, string text)
        {
            CompositeFilterDescriptor existing = ColumnFilter(column.Field);
            if (existing != null)
            {
                _state.FilterDescriptors.Remove(existing);
            }

            if (!string.IsNullOrWhiteSpace(text))
            {
                Type type = FieldType(column.Field);
                object value = ConvertText(text, type);
                var composite = new CompositeFilterDescriptor();
                composite.FilterDescriptors.Add(new FilterDescriptor(column.Field, type == typeof(string) ? FilterOperator.Contains : FilterOperator.IsEqualTo, value) { MemberType = type });
                _state.FilterDescriptors.Add(composite);
            }

            _state.Page = 1;
            _openFilterField = null;
            _openFilterContext = null;
            await StateChangedAsync("FilterDescriptors");
        }

        private static object ConvertText(string text, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type ?? typeof(string)) ?? type ?? typeof(string);
            try
            {
                if (target == typeof(string))
                {
                    return text;
                }

                if (target.IsEnum)
                {
                    return Enum.Parse(target, text, true);
                }

                if (target == typeof(DateOnly))
                {
                    return DateOnly.Parse(text, CultureInfo.CurrentCulture);
                }

                if (target == typeof(DateTimeOffset))
                {
                    return DateTimeOffset.Parse(text, CultureInfo.CurrentCulture);
                }

                return Convert.ChangeType(text, target, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return text;
            }
        }

        private FilterMenuTemplateContext FilterContext(GridColumn column)
        {
            CompositeFilterDescriptor descriptor = ColumnFilter(column.Field);
            descriptor ??= new CompositeFilterDescriptor();
            FilterDescriptor first = descriptor.FilterDescriptors.OfType<FilterDescriptor>().FirstOrDefault();
            string seedValue = first?.Value?.ToString();
            StringFilterOperator seedOperator = first != null && first.Operator != FilterOperator.Contains ? StringFilterOperator.Equal : StringFilterOperator.Contains;
            var model = new StringFilter { Value = seedValue, Operator = seedOperator };
            return new FilterMenuTemplateContext
            {
                FilterDescriptor = descriptor,
                FilterModel = model,
                Column = column,
                Apply = async () =>
                {
                    _state.FilterDescriptors.Remove(descriptor);
                    if (model.Value != seedValue || model.Operator != seedOperator)
                    {
                        // The template edited the filter model: it becomes the column's filter.
                        descriptor.FilterDescriptors.Clear();
                        if (!string.IsNullOrWhiteSpace(model.Value))
                        {
                            Type type = FieldType(column.Field);
                            descriptor.FilterDescriptors.Add(new FilterDescriptor(column.Field,
                                model.Operator == StringFilterOperator.Equal ? FilterOperator.IsEqualTo : FilterOperator.Contains,
                                ConvertText(model.Value, type)) { MemberType = type });
                        }
                    }

                    foreach (FilterDescriptor f in descriptor.FilterDescriptors.OfType<FilterDescriptor>())
                    {
                        f.Member ??= column.Field;
                    }

                    if (descriptor.FilterDescriptors.Count > 0)
                    {
                        _state.FilterDescriptors.Add(descriptor);
                    }

                    _state.Page = 1;
                    _openFilterField = null;
            _openFilterContext = null;
                    await StateChangedAsync("FilterDescriptors");
                },
                Clear = async () =>
                {
                    _state.FilterDescriptors.Remove(descriptor);
                    _filterInputs.Remove(column.Field);
                    _openFilterField = null;
            _openFilterContext = null;
                    await StateChangedAsync("FilterDescriptors");
                }
            };
        }

        private async Task GoToPageAsync(int page)
        {
            _state.Page = page;
            await StateChangedAsync("Page");
        }

        private async Task ChangePageSizeAsync(ChangeEventArgs e)
        {
            if (int.TryParse(e.Value?.ToString(), out int size))
            {
                _state.PageSize = size;
                _state.Page = 1;
                await PageSizeChanged.InvokeAsync(size);
                await StateChangedAsync("PageSize");
            }
        }

        private async Task RowClickAsync(object item, MouseEventArgs e)
        {
            await OnRowClick.InvokeAsync(new GridRowClickEventArgs { Item = item, EventArgs = e });
            bool checkboxOnly = _columns.OfType<GridCheckboxColumn>().Any(c => c.CheckBoxOnlySelection);
            if (SelectionMode != GridSelectionMode.None && !checkboxOnly && EditMode != GridEditMode.Incell)
            {
                await ((IGridOwner)this).ToggleSelectionAsync(item, !((IGridOwner)this).IsSelected(item));
            }

            // A click puts the whole row in edit mode, so every editable cell in it shows an
            // editor, unlike Telerik's in-cell mode, which opens an editor only in the clicked
            // cell.
            if (EditMode == GridEditMode.Incell && !ReferenceEquals(item, EditItem) && !(_editIsNew == false && EditItem != null && Equals(Key(item), Key(EditItem))))
            {
                await SaveEditAsync();
                var args = new GridCommandEventArgs { Item = item };
                await OnEdit.InvokeAsync(args);
                if (!args.IsCancelled)
                {
                    EditItem = Clone(item);
                    _editIsNew = false;
                }
            }
        }

        private static object Key(object item) => DataSourceEngine.GetValue(item, "Id") ?? item;

        private void ToggleDetail(TItem item)
        {
            if (!_state.ExpandedItems.Remove(item))
            {
                _state.ExpandedItems.Add(item);
            }
        }

        // ---------------------------------------------------------------- rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IGridOwner>>(0);
            builder.AddAttribute(1, "Value", (IGridOwner)this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderGrid);
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(2, "class", $"k-grid {Class}".Trim());
            b.AddAttribute(3, "style", $"{(Width != null ? $"width:{Width};" : null)}{(Height != null ? $"height:{Height};overflow:auto;" : null)}");

            // Children that only register themselves: columns, settings, export, aggregates.
            b.OpenElement(10, "div");
            b.AddAttribute(11, "style", "display:none");
            b.AddContent(12, GridColumns);
            b.AddContent(13, GridSettings);
            b.AddContent(14, GridExport);
            b.AddContent(16, GridExportSettings);
            b.AddContent(15, GridAggregates);
            b.CloseElement();

            if (GridToolBarTemplate != null || GridToolBar != null || _exportLink != null)
            {
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", "k-toolbar k-grid-toolbar");
                b.AddAttribute(22, "style", "display:flex;gap:.5rem;align-items:center;flex-wrap:wrap;padding:.25rem 0");
                b.AddContent(23, GridToolBarTemplate);
                b.AddContent(24, GridToolBar);
                if (_exportLink != null)
                {
                    b.OpenElement(25, "a");
                    b.AddAttribute(26, "href", _exportLink);
                    b.AddAttribute(27, "download", ((IGridOwner)this).ExportFileName);
                    b.AddContent(28, "⤓ " + ((IGridOwner)this).ExportFileName);
                    b.CloseElement();
                }

                b.CloseElement();
            }

            if (_loading && EnableLoaderContainer)
            {
                b.OpenElement(30, "div");
                b.AddAttribute(31, "class", "k-loader-container");
                b.AddContent(32, "Loading...");
                b.CloseElement();
            }

            b.OpenElement(40, "table");
            b.AddAttribute(41, "class", "k-grid-table table table-sm");
            b.AddAttribute(42, "style", "width:100%");
            RenderHeader(b);
            b.OpenElement(50, "tbody");
            if (EditItem != null && _editIsNew && EditMode != GridEditMode.Popup)
            {
                RenderRow(b, EditItem, true);
            }

            foreach (object row in _rows)
            {
                if (row is AggregateFunctionsGroup group)
                {
                    RenderGroup(b, group, 0);
                }
                else
                {
                    bool added = ReferenceEquals(row, _addedRow);
                    bool editing = added || EditMode != GridEditMode.Popup && EditItem != null && !_editIsNew && Equals(Key(row), Key(EditItem));
                    RenderRow(b, editing && !added ? EditItem : row, editing);
                }
            }

            if (_rows.Count == 0)
            {
                b.OpenElement(60, "tr");
                b.OpenElement(61, "td");
                b.AddAttribute(62, "colspan", VisibleColumns.Count() + (DetailTemplate != null ? 1 : 0));
                if (NoDataTemplate != null)
                {
                    b.AddContent(63, NoDataTemplate);
                }
                else
                {
                    b.AddContent(64, "No records available.");
                }

                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
            RenderFooter(b);
            b.CloseElement();

            if (Pageable)
            {
                RenderPager(b);
            }

            if (EditItem != null && EditMode == GridEditMode.Popup)
            {
                RenderPopup(b);
            }

            b.CloseElement();
        }

        /// <summary>
        /// A row above the column titles for columns that stand under another (its Columns): the
        /// parent's HeaderTemplate or Title spans its children.
        /// </summary>
        private void RenderParentHeaders(RenderTreeBuilder b)
        {
            List<GridColumnBase> columns = VisibleColumns.ToList();
            if (!columns.Any(c => c.ParentColumn != null))
            {
                return;
            }

            b.OpenElement(0, "tr");
            b.AddAttribute(1, "class", "k-grid-parent-headers");
            if (DetailTemplate != null)
            {
                b.OpenElement(2, "th");
                b.CloseElement();
            }

            for (int i = 0; i < columns.Count; i++)
            {
                GridColumn parent = columns[i].ParentColumn;
                int span = 1;
                while (parent != null && i + span < columns.Count && columns[i + span].ParentColumn == parent)
                {
                    span++;
                }

                b.OpenElement(3, "th");
                b.AddAttribute(4, "colspan", span);
                if (parent?.HeaderTemplate != null)
                {
                    b.AddContent(5, parent.HeaderTemplate);
                }
                else
                {
                    b.AddContent(6, parent?.Title);
                }

                b.CloseElement();
                i += span - 1;
            }

            b.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder b)
        {
            b.OpenElement(0, "thead");
            RenderParentHeaders(b);
            b.OpenElement(1, "tr");
            if (DetailTemplate != null)
            {
                b.OpenElement(2, "th");
                b.AddAttribute(3, "style", "width:2rem");
                b.CloseElement();
            }

            foreach (GridColumnBase column in VisibleColumns)
            {
                b.OpenElement(10, "th");
                b.AddAttribute(11, "style", column.Width != null ? $"width:{column.Width}" : null);
                b.AddAttribute(12, "class", (column as GridColumn)?.HeaderClass);
                switch (column)
                {
                    case GridCheckboxColumn checkbox:
                        if (checkbox.SelectAll && SelectionMode == GridSelectionMode.Multiple)
                        {
                            b.OpenElement(20, "input");
                            b.AddAttribute(21, "type", "checkbox");
                            b.AddAttribute(22, "checked", ((IGridOwner)this).AllSelected);
                            b.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ((IGridOwner)this).SelectAllAsync(e.Value is bool v && v)));
                            b.CloseElement();
                        }

                        break;
                    case GridColumn data:
                        RenderDataHeader(b, data);
                        break;
                    default:
                        b.AddContent(30, column.Title);
                        break;
                }

                b.CloseElement();
            }

            b.CloseElement();
            // Each filter-row cell is a plain text box that filters with Contains for text fields
            // and equality for others. Telerik's filter row also offers a choice of operator and a
            // clear button.
            if (FilterMode == GridFilterMode.FilterRow)
            {
                b.OpenElement(40, "tr");
                if (DetailTemplate != null)
                {
                    b.OpenElement(41, "th");
                    b.CloseElement();
                }

                foreach (GridColumnBase column in VisibleColumns)
                {
                    b.OpenElement(42, "th");
                    if (column is GridColumn data && data.Filterable && !string.IsNullOrEmpty(data.Field))
                    {
                        RenderFilterInput(b, data);
                    }

                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.CloseElement();
        }

        private void RenderDataHeader(RenderTreeBuilder b, GridColumn column)
        {
            bool sortable = Sortable && column.Sortable && !string.IsNullOrEmpty(column.Field);
            SortDescriptor sort = _state.SortDescriptors.FirstOrDefault(s => s.Member == column.Field);
            b.OpenElement(0, "span");
            if (sortable)
            {
                b.AddAttribute(1, "style", "cursor:pointer");
                b.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, () => SortAsync(column)));
            }

            if (column.HeaderTemplate != null)
            {
                b.AddContent(3, column.HeaderTemplate);
            }
            else
            {
                b.AddContent(4, column.Title ?? column.Field);
            }

            if (sort != null)
            {
                b.AddContent(5, sort.SortDirection == ListSortDirection.Ascending ? " ▲" : " ▼");
            }

            b.CloseElement();

            if (FilterMode == GridFilterMode.FilterMenu && column.Filterable && !string.IsNullOrEmpty(column.Field))
            {
                bool active = ColumnFilter(column.Field) != null;
                b.OpenElement(10, "button");
                b.AddAttribute(11, "type", "button");
                b.AddAttribute(12, "class", "k-grid-filter-menu btn btn-sm btn-link");
                b.AddAttribute(13, "title", "Filter");
                b.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () =>
                {
                    _openFilterField = _openFilterField == column.Field ? null : column.Field;
                    _openFilterContext = null;
                }));
                b.AddContent(15, active ? "⧩" : "⏷");
                b.CloseElement();
                if (_openFilterField == column.Field)
                {
                    b.OpenElement(20, "div");
                    b.AddAttribute(21, "class", "k-filter-menu");
                    b.AddAttribute(22, "style", "position:absolute;z-index:10;background:#fff;border:1px solid #ccc;padding:.5rem;font-weight:normal");
                    if (column.FilterMenuTemplate != null)
                    {
                        _openFilterContext ??= FilterContext(column);
                        FilterMenuTemplateContext context = _openFilterContext;
                        b.AddContent(23, column.FilterMenuTemplate(context));
                        if (column.FilterMenuButtonsTemplate != null)
                        {
                            b.AddContent(33, column.FilterMenuButtonsTemplate(context));
                        }
                        else
                        {
                        b.OpenElement(24, "div");
                        b.OpenElement(25, "button");
                        b.AddAttribute(26, "type", "button");
                        b.AddAttribute(27, "onclick", EventCallback.Factory.Create(this, context.FilterAsync));
                        b.AddContent(28, "Filter");
                        b.CloseElement();
                        b.OpenElement(29, "button");
                        b.AddAttribute(30, "type", "button");
                        b.AddAttribute(31, "onclick", EventCallback.Factory.Create(this, context.ClearFilterAsync));
                        b.AddContent(32, "Clear");
                        b.CloseElement();
                        b.CloseElement();
                        }
                    }
                    else
                    {
                        // Without a FilterMenuTemplate the menu holds one text box, unlike
                        // Telerik, whose default filter menu has two conditions, each with its own
                        // operator, joined by And or Or, plus Filter and Clear buttons.
                        RenderFilterInput(b, column);
                    }

                    b.CloseElement();
                }
            }
        }

        private void RenderFilterInput(RenderTreeBuilder b, GridColumn column)
        {
            _filterInputs.TryGetValue(column.Field, out string current);
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "text");
            b.AddAttribute(2, "class", "k-textbox");
            b.AddAttribute(3, "placeholder", "Filter");
            b.AddAttribute(4, "value", current);
            b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                string text = e.Value?.ToString();
                _filterInputs[column.Field] = text;
                return ApplyTextFilterAsync(column, text);
            }));
            b.CloseElement();
        }

        private void RenderGroup(RenderTreeBuilder b, AggregateFunctionsGroup group, int level)
        {
            int span = VisibleColumns.Count() + (DetailTemplate != null ? 1 : 0);
            b.OpenElement(0, "tr");
            b.AddAttribute(1, "class", "k-grouping-row");
            b.OpenElement(2, "td");
            b.AddAttribute(3, "colspan", span);
            b.AddAttribute(4, "style", $"padding-left:{level + 1}rem;font-weight:bold");
            b.AddContent(5, $"{group.Member}: {DataSourceEngine.ToText(group.Key)}");
            b.CloseElement();
            b.CloseElement();
            foreach (object child in group.Items)
            {
                if (child is AggregateFunctionsGroup sub)
                {
                    RenderGroup(b, sub, level + 1);
                }
                else
                {
                    RenderRow(b, child, false);
                }
            }

            List<GridColumn> footers = VisibleColumns.OfType<GridColumn>().Where(c => c.GroupFooterTemplate != null).ToList();
            if (footers.Count > 0)
            {
                List<object> leaves = Leaves(group).ToList();
                b.OpenElement(10, "tr");
                b.AddAttribute(11, "class", "k-group-footer");
                if (DetailTemplate != null)
                {
                    b.OpenElement(12, "td");
                    b.CloseElement();
                }

                foreach (GridColumnBase column in VisibleColumns)
                {
                    b.OpenElement(13, "td");
                    if (column is GridColumn data && data.GroupFooterTemplate != null)
                    {
                        b.AddContent(14, data.GroupFooterTemplate(new GridGroupTemplateContext { Field = data.Field, Value = group.Key, Sum = Sum(leaves, data.Field) }));
                    }

                    b.CloseElement();
                }

                b.CloseElement();
            }
        }

        private void RenderRow(RenderTreeBuilder b, object item, bool editing)
        {
            var render = new GridRowRenderEventArgs { Item = item };
            OnRowRender?.Invoke(render);
            bool selected = ((IGridOwner)this).IsSelected(item);
            int span = VisibleColumns.Count() + (DetailTemplate != null ? 1 : 0);

            b.OpenElement(0, "tr");
            b.SetKey(item);
            b.AddAttribute(1, "class", $"{render.Class}{(selected ? " k-selected table-active" : null)}");
            b.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => RowClickAsync(item, e)));
            if (DetailTemplate != null)
            {
                b.OpenElement(3, "td");
                if (item is TItem typed)
                {
                    b.OpenElement(4, "button");
                    b.AddAttribute(5, "type", "button");
                    b.AddAttribute(6, "class", "btn btn-sm btn-link");
                    b.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => ToggleDetail(typed)));
                    b.AddEventStopPropagationAttribute(8, "onclick", true);
                    b.AddContent(9, _state.ExpandedItems.Contains(typed) ? "−" : "+");
                    b.CloseElement();
                }

                b.CloseElement();
            }

            var rowContext = new GridRowContext { Item = item, IsEditing = editing };
            foreach (GridColumnBase column in VisibleColumns)
            {
                b.OpenElement(10, "td");
                if (column is GridColumn dc && dc.TextAlign.HasValue)
                {
                    b.AddAttribute(11, "style", $"text-align:{dc.TextAlign.Value.ToString().ToLowerInvariant()}");
                }

                switch (column)
                {
                    case GridCheckboxColumn:
                        b.OpenElement(20, "input");
                        b.AddAttribute(21, "type", "checkbox");
                        b.AddAttribute(22, "checked", selected);
                        b.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ((IGridOwner)this).ToggleSelectionAsync(item, e.Value is bool v && v)));
                        b.AddEventStopPropagationAttribute(24, "onclick", true);
                        b.CloseElement();
                        break;
                    case GridCommandColumn command:
                        b.AddEventStopPropagationAttribute(30, "onclick", true);
                        b.OpenComponent<CascadingValue<GridRowContext>>(31);
                        b.AddAttribute(32, "Value", rowContext);
                        b.AddAttribute(33, "ChildContent", command.ChildContent?.Invoke(item));
                        b.CloseComponent();
                        break;
                    case GridColumn data:
                        RenderCell(b, data, item, editing);
                        break;
                }

                b.CloseElement();
            }

            b.CloseElement();

            if (DetailTemplate != null && item is TItem detailItem && _state.ExpandedItems.Contains(detailItem))
            {
                b.OpenElement(40, "tr");
                b.AddAttribute(41, "class", "k-detail-row");
                b.OpenElement(42, "td");
                b.AddAttribute(43, "colspan", span);
                b.AddContent(44, DetailTemplate(detailItem));
                b.CloseElement();
                b.CloseElement();
            }
        }

        private void RenderCell(RenderTreeBuilder b, GridColumn column, object item, bool editing)
        {
            if (editing && column.Editable && (column.EditorTemplate != null || !string.IsNullOrEmpty(column.Field)))
            {
                b.AddEventStopPropagationAttribute(0, "onclick", true);
                if (column.EditorTemplate != null)
                {
                    // The template's editors write to the row being edited; in in-cell editing, as a field
                    // editor's change does, the cell losing focus (focusout bubbles from them) or a click in
                    // it (a pick from an editor's popup list, which takes no focus) hands the row to OnUpdate.
                    if (EditMode == GridEditMode.Incell)
                    {
                        b.AddAttribute(1, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () => CellChangedAsync(column, item)));
                        b.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CellChangedAsync(column, item)));
                    }

                    b.AddContent(3, column.EditorTemplate(item));
                }
                else
                {
                    PropertyEditor.Render(b, 4, item, column.Field, true, () => CellChangedAsync(column, item), null);
                }

                return;
            }

            if (column.Template != null)
            {
                b.AddContent(5, column.Template(item));
            }
            else if (!string.IsNullOrEmpty(column.Field))
            {
                b.AddContent(6, Format(DataSourceEngine.GetValue(item, column.Field), column.DisplayFormat));
            }
        }

        private async Task CellChangedAsync(GridColumn column, object item)
        {
            if (EditMode == GridEditMode.Incell && !_editIsNew)
            {
                await OnUpdate.InvokeAsync(new GridCommandEventArgs { Item = item, Field = column.Field, Value = DataSourceEngine.GetValue(item, column.Field) });
            }
        }

        private void RenderFooter(RenderTreeBuilder b)
        {
            List<GridColumn> footers = VisibleColumns.OfType<GridColumn>().Where(c => c.FooterTemplate != null).ToList();
            if (footers.Count == 0)
            {
                return;
            }

            b.OpenElement(0, "tfoot");
            b.OpenElement(1, "tr");
            if (DetailTemplate != null)
            {
                b.OpenElement(2, "td");
                b.CloseElement();
            }

            foreach (GridColumnBase column in VisibleColumns)
            {
                b.OpenElement(3, "td");
                if (column is GridColumn data && data.FooterTemplate != null)
                {
                    b.AddContent(4, data.FooterTemplate(new FooterTemplateContext { Sum = Sum(_allFiltered.Cast<object>(), data.Field) }));
                }

                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }

        private void RenderPager(RenderTreeBuilder b)
        {
            int size = Math.Max(EffectivePageSize, 1);
            int pages = Math.Max(1, (int)Math.Ceiling(_total / (double)size));
            int page = Math.Min(CurrentPage, pages);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-pager");
            b.AddAttribute(2, "style", "display:flex;gap:.5rem;align-items:center;padding:.25rem 0");
            // Only first, previous, next and last buttons are drawn, unlike Telerik, whose pager
            // also shows a run of numbered page buttons.
            RenderPagerButton(b, 3, "«", 1, page > 1);
            RenderPagerButton(b, 4, "‹", page - 1, page > 1);
            b.OpenElement(5, "span");
            b.AddContent(6, $"Page {page} of {pages}");
            b.CloseElement();
            RenderPagerButton(b, 7, "›", page + 1, page < pages);
            RenderPagerButton(b, 8, "»", pages, page < pages);
            List<int?> sizes = _pager?.PageSizes ?? PageSizes;
            if (sizes?.Count > 0)
            {
                b.OpenElement(9, "select");
                b.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangePageSizeAsync));
                foreach (int? option in sizes)
                {
                    int value = option ?? _total;
                    b.OpenElement(11, "option");
                    b.AddAttribute(12, "value", value.ToString(CultureInfo.InvariantCulture));
                    b.AddAttribute(13, "selected", value == EffectivePageSize);
                    b.AddContent(14, option.HasValue ? option.Value.ToString(CultureInfo.CurrentCulture) : "All");
                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.OpenElement(15, "span");
            b.AddContent(16, $"{_total} items");
            b.CloseElement();
            b.CloseElement();
        }

        private void RenderPagerButton(RenderTreeBuilder b, int sequence, string text, int page, bool enabled)
        {
            b.OpenRegion(sequence);
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button");
            b.AddAttribute(3, "disabled", !enabled);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => GoToPageAsync(page)));
            b.AddContent(5, text);
            b.CloseElement();
            b.CloseRegion();
        }

        private void RenderPopup(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-overlay");
            b.AddAttribute(2, "style", "position:fixed;inset:0;background:rgba(0,0,0,.4);z-index:1000;display:flex;align-items:center;justify-content:center");
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", $"k-window k-popup-edit {_popupSettings?.Class}".Trim());
            b.AddAttribute(5, "style", $"background:#fff;padding:1rem;overflow:auto;width:{_popupSettings?.Width ?? "auto"};max-width:{_popupSettings?.MaxWidth ?? "90vw"};max-height:{_popupSettings?.MaxHeight ?? "90vh"}");
            b.OpenElement(6, "h5");
            b.AddContent(7, _popupSettings?.Title ?? (_editIsNew ? "Add" : "Edit"));
            b.CloseElement();
            if (_popupFormSettings?.FormTemplate != null)
            {
                b.AddContent(8, _popupFormSettings.FormTemplate(new GridPopupEditFormTemplateContext { Item = EditItem }));
            }
            else
            {
                foreach (GridColumn column in VisibleColumns.OfType<GridColumn>().Where(c => c.Editable && (!string.IsNullOrEmpty(c.Field) || c.EditorTemplate != null)))
                {
                    b.OpenElement(10, "div");
                    b.AddAttribute(11, "class", "k-form-field");
                    b.OpenElement(12, "label");
                    b.AddContent(13, column.Title ?? column.Field);
                    b.CloseElement();
                    if (column.EditorTemplate != null)
                    {
                        b.AddContent(14, column.EditorTemplate(EditItem));
                    }
                    else
                    {
                        PropertyEditor.Render(b, 15, EditItem, column.Field, true, null, null);
                    }

                    b.CloseElement();
                }
            }

            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "k-actions");
            if (_popupFormSettings?.ButtonsTemplate != null)
            {
                b.OpenComponent<CascadingValue<GridRowContext>>(32);
                b.AddAttribute(33, "Value", new GridRowContext { Item = EditItem, IsEditing = true });
                b.AddAttribute(34, "ChildContent", _popupFormSettings.ButtonsTemplate(new GridPopupEditFormTemplateContext { Item = EditItem }));
                b.CloseComponent();
                b.CloseElement();
                b.CloseElement();
                b.CloseElement();
                return;
            }

            b.OpenElement(22, "button");
            b.AddAttribute(23, "type", "button");
            b.AddAttribute(24, "class", "k-button k-button-primary");
            // Save runs without any validation here, unlike Telerik, whose edit forms check
            // DataAnnotations attributes and keep the popup open while a field is invalid.
            b.AddAttribute(25, "onclick", EventCallback.Factory.Create(this, async () => { await SaveEditAsync(); StateHasChanged(); }));
            b.AddContent(26, "Save");
            b.CloseElement();
            b.OpenElement(27, "button");
            b.AddAttribute(28, "type", "button");
            b.AddAttribute(29, "class", "k-button");
            b.AddAttribute(30, "onclick", EventCallback.Factory.Create(this, async () =>
            {
                await OnCancel.InvokeAsync(new GridCommandEventArgs { Item = EditItem, IsNew = _editIsNew });
                EditItem = null;
                _editIsNew = false;
            }));
            b.AddContent(31, "Cancel");
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }
}
