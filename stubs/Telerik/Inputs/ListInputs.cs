// Stands in for the Telerik UI for Blazor product: combo box, drop-down list, multi-select, multi-column combo box and radio group over Data with TextField/ValueField.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    /// <summary>Reads text and value of a data item through TextField/ValueField (or the item itself).</summary>
    public abstract class TelerikListInputBase<TItem, TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ValueField { get; set; } = "Value";

        protected List<TItem> Items => Data?.ToList() ?? new List<TItem>();

        protected static bool IsSimple(object item) => item == null || item is string || item.GetType().IsPrimitive || item is decimal || item.GetType().IsEnum || item is Guid;

        protected string TextOf(TItem item) => IsSimple(item) ? DataSourceEngine.ToText(item) : DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField));

        protected object RawValueOf(TItem item) => IsSimple(item) ? item : DataSourceEngine.GetValue(item, ValueField);

        protected TValue ValueOf(TItem item)
        {
            object raw = RawValueOf(item);
            if (raw is TValue typed)
            {
                return typed;
            }

            return PropertyEditor.TryConvert(DataSourceEngine.ToText(raw), typeof(TValue), out object converted) ? (TValue)converted : default;
        }

        protected bool IsValue(TItem item, object value) => value != null && DataSourceEngine.AreEqual(RawValueOf(item), value);
    }

    public class TelerikComboBox<TItem, TValue> : TelerikListInputBase<TItem, TValue>
    {
        /// <summary>
        /// Filterable, FilterOperator, DebounceDelay and ItemTemplate are never read in this stub,
        /// so items render as plain text in a native select with no filtering, unlike Telerik's
        /// combo box, which filters the list as the user types and renders ItemTemplate for each
        /// item.
        /// </summary>
        [Parameter] public bool Filterable { get; set; }
        [Parameter] public StringFilterOperator FilterOperator { get; set; }
        [Parameter] public int DebounceDelay { get; set; }
        [Parameter] public string GroupField { get; set; }
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }

        /// <summary>Shown under the list while Data holds no items.</summary>
        [Parameter] public RenderFragment NoDataTemplate { get; set; }

        /// <summary>Shown under the list, whatever Data holds.</summary>
        [Parameter] public RenderFragment FooterTemplate { get; set; }

        /// <summary>
        /// Open only moves the focus to this select, unlike Telerik, where Open shows the drop-down
        /// popup.
        /// </summary>
        private ElementReference _select;

        /// <summary>Whether an empty choice heads the list.</summary>
        protected virtual bool AllowEmpty => true;

        /// <summary>Puts the focus on the list so the user can choose (a native list opens from there).</summary>
        public void Open() => _ = _select.FocusAsync().AsTask();

        /// <summary>Puts the focus on the list; nothing happens before the list has rendered.</summary>
        public async Task FocusAsync()
        {
            if (_select.Context != null)
            {
                await _select.FocusAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> items = Items;
            int selectedIndex = items.FindIndex(i => IsValue(i, Value));
            b.OpenElement(0, "select");
            AddCommonAttributes(b, 1, "k-combobox form-select");
            b.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                int index = int.TryParse(e.Value?.ToString(), out int i) ? i : -1;
                return SetValueAsync(index >= 0 && index < items.Count ? ValueOf(items[index]) : default);
            }));
            b.AddElementReferenceCapture(21, r => _select = r);
            if (AllowEmpty || selectedIndex < 0)
            {
                b.OpenElement(10, "option");
                b.AddAttribute(11, "value", "-1");
                b.AddAttribute(12, "selected", selectedIndex < 0);
                // The empty choice always shows Placeholder, so for a drop-down list DefaultText
                // only decides whether that choice appears and its text is never shown, unlike
                // Telerik, which shows DefaultText as the text of the empty choice.
                b.AddContent(13, Placeholder);
                b.CloseElement();
            }

            string group = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (!string.IsNullOrEmpty(GroupField))
                {
                    string g = DataSourceEngine.ToText(DataSourceEngine.GetValue(items[i], GroupField));
                    if (g != group)
                    {
                        group = g;
                        b.OpenElement(14, "option");
                        b.AddAttribute(15, "disabled", true);
                        b.AddContent(16, $"— {g} —");
                        b.CloseElement();
                    }
                }

                b.OpenElement(17, "option");
                b.AddAttribute(18, "value", i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                b.AddAttribute(19, "selected", i == selectedIndex);
                b.AddContent(20, TextOf(items[i]));
                b.CloseElement();
            }

            b.CloseElement();
            if (items.Count == 0 && NoDataTemplate != null)
            {
                b.OpenElement(22, "div");
                b.AddAttribute(23, "class", "k-no-data");
                b.AddContent(24, NoDataTemplate);
                b.CloseElement();
            }

            if (FooterTemplate != null)
            {
                b.OpenElement(25, "div");
                b.AddAttribute(26, "class", "k-list-footer");
                b.AddContent(27, FooterTemplate);
                b.CloseElement();
            }
        }
    }

    public class TelerikDropDownList<TItem, TValue> : TelerikComboBox<TItem, TValue>
    {
        [Parameter] public string DefaultText { get; set; }

        protected override bool AllowEmpty => DefaultText != null;
    }

    public class TelerikRadioGroup<TItem, TValue> : TelerikListInputBase<TItem, TValue>
    {
        [Parameter] public RadioGroupLayout Layout { get; set; }
        [Parameter] public string Name { get; set; }

        private readonly string _name = "rg" + Guid.NewGuid().ToString("N");

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> items = Items;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "id", Id);
            b.AddAttribute(2, "class", CssClass("k-radio-list"));
            b.AddAttribute(3, "style", Layout == RadioGroupLayout.Horizontal ? "display:flex;gap:1rem;flex-wrap:wrap" : "display:flex;flex-direction:column");
            for (int i = 0; i < items.Count; i++)
            {
                TItem item = items[i];
                b.OpenElement(4, "label");
                b.AddAttribute(5, "class", "k-radio-item");
                b.OpenElement(6, "input");
                b.AddAttribute(7, "type", "radio");
                b.AddAttribute(8, "class", "k-radio");
                b.AddAttribute(9, "name", Name ?? _name);
                b.AddAttribute(10, "checked", IsValue(item, Value));
                b.AddAttribute(11, "disabled", !Enabled);
                b.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetValueAsync(ValueOf(item))));
                b.CloseElement();
                b.AddContent(13, " " + TextOf(item));
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    public class TelerikMultiSelect<TItem, TValue> : TelerikInputBase<List<TValue>>
    {
        private string _filter;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public bool Filterable { get; set; }
        /// <summary>
        /// FilterOperator, AutoClose and TagMode are never read in this stub, so chosen items
        /// appear as ticked checkboxes rather than tags and filtering always matches a
        /// case-insensitive substring, unlike Telerik, which filters with the set FilterOperator.
        /// </summary>
        [Parameter] public StringFilterOperator FilterOperator { get; set; }
        [Parameter] public bool AutoClose { get; set; }
        [Parameter] public bool ClearButton { get; set; } = true;
        [Parameter] public MultiSelectTagMode TagMode { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment MultiSelectSettings { get; set; }

        private static bool IsSimple(object item) => item == null || item is string || item.GetType().IsPrimitive || item is decimal || item.GetType().IsEnum || item is Guid;

        private string TextOf(TItem item) => IsSimple(item) ? DataSourceEngine.ToText(item) : DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField));

        private TValue ValueOf(TItem item)
        {
            // Bound to the items themselves (TValue is TItem): the value is the item.
            if (typeof(TValue) == typeof(TItem) && item is TValue self)
            {
                return self;
            }

            object raw = IsSimple(item) ? item : DataSourceEngine.GetValue(item, ValueField);
            if (raw is TValue typed)
            {
                return typed;
            }

            return PropertyEditor.TryConvert(DataSourceEngine.ToText(raw), typeof(TValue), out object converted) ? (TValue)converted : default;
        }

        private bool IsChosen(TItem item) => Value != null && Value.Any(v => DataSourceEngine.AreEqual(v, ValueOf(item)));

        private Task ToggleAsync(TItem item, bool chosen)
        {
            var list = Value?.ToList() ?? new List<TValue>();
            TValue value = ValueOf(item);
            list.RemoveAll(v => DataSourceEngine.AreEqual(v, value));
            if (chosen)
            {
                list.Add(value);
            }

            return SetValueAsync(list);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> items = (Data ?? Enumerable.Empty<TItem>())
                .Where(i => string.IsNullOrEmpty(_filter) || TextOf(i).Contains(_filter, StringComparison.OrdinalIgnoreCase))
                .ToList();
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", CssClass("k-multiselect"));
            b.AddAttribute(4, "style", $"border:1px solid #ccc;padding:.25rem;{Style}");
            if (Filterable)
            {
                b.OpenElement(5, "input");
                b.AddAttribute(6, "type", "search");
                b.AddAttribute(7, "class", "k-textbox");
                b.AddAttribute(8, "placeholder", Placeholder);
                b.AddAttribute(9, "value", _filter);
                b.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _filter = e.Value?.ToString()));
                b.CloseElement();
            }

            if (ClearButton && Value?.Count > 0 && Enabled)
            {
                b.OpenElement(11, "button");
                b.AddAttribute(12, "type", "button");
                b.AddAttribute(13, "class", "k-button btn btn-sm btn-link");
                b.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => SetValueAsync(new List<TValue>())));
                b.AddContent(15, "✕");
                b.CloseElement();
            }

            b.OpenElement(16, "div");
            b.AddAttribute(17, "style", $"max-height:{Height ?? "12rem"};overflow:auto");
            foreach (TItem item in items)
            {
                b.OpenElement(18, "label");
                b.AddAttribute(19, "style", "display:block");
                b.OpenElement(20, "input");
                b.AddAttribute(21, "type", "checkbox");
                b.AddAttribute(22, "checked", IsChosen(item));
                b.AddAttribute(23, "disabled", !Enabled || ReadOnly);
                b.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleAsync(item, e.Value is bool v && v)));
                b.CloseElement();
                b.AddContent(25, " " + TextOf(item));
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>Turns the multi-select's "select all" choice on or off (this stand-in offers none).</summary>
    public class SelectAllMultiSelectSettings : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Enabled { get; set; }
    }

    public class MultiColumnComboBoxReadEventArgs
    {
        public DataSourceRequest Request { get; set; }
        public IEnumerable Data { get; set; }
        /// <summary>
        /// Total is never read in this stub, which shows whatever Data holds with no paging.
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>A column of the multi-column combo box list.</summary>
    public class MultiColumnComboBoxColumn : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal List<MultiColumnComboBoxColumn> Owner { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }

        protected override void OnInitialized()
        {
            if (Owner != null && !Owner.Contains(this))
            {
                Owner.Add(this);
            }
        }
    }

    public class TelerikMultiColumnComboBox<TItem, TValue> : TelerikListInputBase<TItem, TValue>
    {
        private readonly List<MultiColumnComboBoxColumn> _columns = new List<MultiColumnComboBoxColumn>();
        private bool _open;
        private string _filter;
        private List<TItem> _readItems;

        [Parameter] public RenderFragment MultiColumnComboBoxColumns { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public bool Filterable { get; set; }
        [Parameter] public StringFilterOperator FilterOperator { get; set; }
        [Parameter] public EventCallback<MultiColumnComboBoxReadEventArgs> OnRead { get; set; }
        [Parameter] public string ListWidth { get; set; }
        [Parameter] public string ListHeight { get; set; }
        [Parameter] public bool ShowClearButton { get; set; } = true;

        public void Open()
        {
            _open = true;
            StateHasChanged();
        }

        private List<TItem> Source => OnRead.HasDelegate ? _readItems ?? new List<TItem>() : Items;

        private async Task FilterAsync(string text)
        {
            _filter = text;
            _open = true;
            if (OnRead.HasDelegate)
            {
                var request = new DataSourceRequest();
                if (!string.IsNullOrEmpty(text))
                {
                    // This filter always uses Contains on TextField, and it runs even when
                    // Filterable is false, whatever FilterOperator says, unlike Telerik, which
                    // applies the set FilterOperator.
                    request.Filters.Add(new FilterDescriptor(TextField, DataSource.FilterOperator.Contains, text) { MemberType = typeof(string) });
                }

                var args = new MultiColumnComboBoxReadEventArgs { Request = request };
                await OnRead.InvokeAsync(args);
                _readItems = args.Data?.OfType<TItem>().ToList() ?? new List<TItem>();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            if (OnRead.HasDelegate)
            {
                await FilterAsync(null);
                _open = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> source = Source;
            TItem selected = source.FirstOrDefault(i => IsValue(i, Value));
            List<TItem> shown = OnRead.HasDelegate || string.IsNullOrEmpty(_filter)
                ? source
                : source.Where(i => TextOf(i).Contains(_filter, StringComparison.OrdinalIgnoreCase)
                    || _columns.Any(c => DataSourceEngine.ToText(DataSourceEngine.GetValue(i, c.Field)).Contains(_filter, StringComparison.OrdinalIgnoreCase))).ToList();

            b.OpenComponent<CascadingValue<List<MultiColumnComboBoxColumn>>>(0);
            b.AddAttribute(1, "Value", _columns);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", MultiColumnComboBoxColumns);
            b.CloseComponent();

            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", CssClass("k-multicolumncombobox"));
            b.AddAttribute(6, "style", $"position:relative;display:inline-block;{Style}");
            b.OpenElement(7, "input");
            AddCommonAttributes(b, 8, "k-input form-control");
            b.AddAttribute(16, "type", "text");
            b.AddAttribute(17, "placeholder", Placeholder);
            b.AddAttribute(18, "value", _open ? _filter : (selected != null ? TextOf(selected) : null));
            b.AddAttribute(19, "onfocus", EventCallback.Factory.Create(this, () => _open = Enabled && !ReadOnly));
            b.AddAttribute(20, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FilterAsync(e.Value?.ToString())));
            b.CloseElement();
            if (ShowClearButton && selected != null && Enabled)
            {
                b.OpenElement(21, "button");
                b.AddAttribute(22, "type", "button");
                b.AddAttribute(23, "class", "btn btn-sm btn-link");
                b.AddAttribute(24, "onclick", EventCallback.Factory.Create(this, () => SetValueAsync(default)));
                b.AddContent(25, "✕");
                b.CloseElement();
            }

            if (_open)
            {
                b.OpenElement(30, "div");
                b.AddAttribute(31, "class", "k-popup");
                b.AddAttribute(32, "style", $"position:absolute;z-index:20;background:#fff;border:1px solid #ccc;overflow:auto;width:{ListWidth ?? "100%"};max-height:{ListHeight ?? "300px"}");
                b.AddContent(33, HeaderTemplate);
                b.OpenElement(34, "table");
                b.AddAttribute(35, "class", "table table-sm table-hover");
                b.OpenElement(36, "thead");
                b.OpenElement(37, "tr");
                foreach (MultiColumnComboBoxColumn column in _columns)
                {
                    b.OpenElement(38, "th");
                    b.AddAttribute(39, "style", column.Width != null ? $"width:{column.Width}" : null);
                    b.AddContent(40, column.Title ?? column.Field);
                    b.CloseElement();
                }

                b.CloseElement();
                b.CloseElement();
                b.OpenElement(41, "tbody");
                foreach (TItem item in shown)
                {
                    b.OpenElement(42, "tr");
                    b.AddAttribute(43, "style", "cursor:pointer");
                    b.AddAttribute(44, "class", IsValue(item, Value) ? "table-active" : null);
                    b.AddAttribute(45, "onclick", EventCallback.Factory.Create(this, async () =>
                    {
                        _open = false;
                        _filter = null;
                        await SetValueAsync(ValueOf(item));
                    }));
                    foreach (MultiColumnComboBoxColumn column in _columns)
                    {
                        b.OpenElement(46, "td");
                        if (column.Template != null)
                        {
                            b.AddContent(47, column.Template(item));
                        }
                        else
                        {
                            b.AddContent(48, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, column.Field)));
                        }

                        b.CloseElement();
                    }

                    b.CloseElement();
                }

                b.CloseElement();
                b.CloseElement();
                b.OpenElement(49, "button");
                b.AddAttribute(50, "type", "button");
                b.AddAttribute(51, "class", "btn btn-sm btn-link");
                b.AddAttribute(52, "onclick", EventCallback.Factory.Create(this, () => { _open = false; _filter = null; }));
                b.AddContent(53, "Close");
                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
        }
    }
}
