// Stands in for the Telerik UI for Blazor product: grid columns, command buttons and the settings children of a grid.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    /// <summary>What a grid offers to its child components (columns, toolbar tools, settings).</summary>
    internal interface IGridOwner
    {
        void AddColumn(GridColumnBase column);
        void RemoveColumn(GridColumnBase column);
        void SetSettings(ComponentBase settings);
        Task ExecuteCommandAsync(GridCommandButton button, GridRowContext row);
        Task SearchAsync(string text, IList<string> fields);
        string SearchText { get; }
        bool IsSelected(object item);
        Task ToggleSelectionAsync(object item, bool selected);
        Task SelectAllAsync(bool selected);
        bool AllSelected { get; }
        string ExportLink { get; }
        string ExportFileName { get; }
    }

    public abstract class GridColumnBase : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IGridOwner Owner { get; set; }

        /// <summary>The column this one stands under, when it is one of a column's Columns.</summary>
        [CascadingParameter] internal GridColumn ParentColumn { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>This column's plain parameters (not its templates) as it last reported them to the grid.</summary>
        private string _reported;

        /// <summary>
        /// The grid draws its rows before its columns take their parameters, so a column reports
        /// itself when it comes and again when a plain parameter changes (Visible, Title, ...),
        /// and the grid draws once more.
        /// </summary>
        protected override void OnParametersSet()
        {
            string now = string.Join("|", GetType().GetProperties()
                .Where(p => p.IsDefined(typeof(ParameterAttribute), true) && !typeof(Delegate).IsAssignableFrom(p.PropertyType))
                .Select(p => p.GetValue(this)));
            if (now != _reported)
            {
                _reported = now;
                Owner?.AddColumn(this);
            }
        }

        public void Dispose() => Owner?.RemoveColumn(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }

    public class GridColumn : GridColumnBase
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public bool Editable { get; set; } = true;
        [Parameter] public bool Filterable { get; set; } = true;
        [Parameter] public bool Sortable { get; set; } = true;
        [Parameter] public bool Groupable { get; set; } = true;
        [Parameter] public ColumnTextAlign? TextAlign { get; set; }
        [Parameter] public string HeaderClass { get; set; }
        [Parameter] public FilterMenuType? FilterMenuType { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> EditorTemplate { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<FilterMenuTemplateContext> FilterMenuTemplate { get; set; }
        [Parameter] public RenderFragment<FilterMenuTemplateContext> FilterMenuButtonsTemplate { get; set; }
        [Parameter] public RenderFragment<FooterTemplateContext> FooterTemplate { get; set; }
        [Parameter] public RenderFragment<GridGroupTemplateContext> GroupFooterTemplate { get; set; }

        /// <summary>Child columns shown under this column's header.</summary>
        [Parameter] public RenderFragment Columns { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Columns != null)
            {
                builder.OpenComponent<CascadingValue<GridColumn>>(0);
                builder.AddAttribute(1, "Value", this);
                builder.AddAttribute(2, "IsFixed", true);
                builder.AddAttribute(3, "ChildContent", Columns);
                builder.CloseComponent();
            }
        }
    }

    public class GridCommandColumn : GridColumnBase
    {
        [Parameter] public RenderFragment<object> ChildContent { get; set; }
    }

    public class GridCheckboxColumn : GridColumnBase
    {
        [Parameter] public bool SelectAll { get; set; }
        [Parameter] public GridSelectAllMode SelectAllMode { get; set; }
        [Parameter] public bool CheckBoxOnlySelection { get; set; }
    }

    public class GridCommandButton : ComponentBase
    {
        [CascadingParameter] internal IGridOwner Owner { get; set; }
        [CascadingParameter] internal GridRowContext Row { get; set; }

        [Parameter] public string Command { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnClick { get; set; }
        [Parameter] public object Icon { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string Class { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string FillMode { get; set; }
        [Parameter] public bool ShowInEdit { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            bool editing = Row?.IsEditing == true;
            bool editCommand = Command == "Save" || Command == "Cancel";
            if (Row != null && (editing ? !(editCommand || ShowInEdit) : editCommand))
            {
                return;
            }

            builder.OpenElement(0, "button");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "class", $"k-button k-button-{ThemeColor ?? "base"} {Class}".Trim());
            builder.AddAttribute(4, "title", Title);
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, () => Owner?.ExecuteCommandAsync(this, Row) ?? OnClick.InvokeAsync(new GridCommandEventArgs { Item = Row?.Item })));
            IconRenderer.Render(builder, 7, Icon);
            builder.AddContent(11, ChildContent);
            if (ChildContent == null && Icon == null)
            {
                builder.AddContent(12, Command);
            }

            builder.CloseElement();
        }
    }

    public class GridSearchBox : ComponentBase, IDisposable
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private CancellationTokenSource _debounce;

        [CascadingParameter] internal IGridOwner Owner { get; set; }

        [Parameter] public IList<string> Fields { get; set; }
        [Parameter] public int DebounceDelay { get; set; } = 300;
        [Parameter] public string Placeholder { get; set; } = "Search...";
        [Parameter] public string Width { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "search");
            builder.AddAttribute(2, "class", "k-textbox k-grid-search");
            builder.AddAttribute(3, "placeholder", Placeholder);
            builder.AddAttribute(4, "style", Width != null ? $"width:{Width}" : null);
            builder.AddAttribute(5, "value", Owner?.SearchText);
            builder.AddAttribute(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.CloseElement();
        }

        private async Task OnInput(ChangeEventArgs e)
        {
            _debounce?.Cancel();
            _debounce = new CancellationTokenSource();
            CancellationToken token = _debounce.Token;
            try
            {
                await Task.Delay(Math.Max(DebounceDelay, 0), token);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            if (Owner != null)
            {
                await Owner.SearchAsync(e.Value?.ToString(), Fields);
            }
        }

        public void Dispose() => _debounce?.Cancel();
    }

    /// <summary>Base of the settings children (pager, export, popup edit) that hand themselves to the grid.</summary>
    public abstract class GridSettingsBase : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal IGridOwner Owner { get; set; }

        protected override void OnParametersSet() => Owner?.SetSettings(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }

    public class GridPagerSettings : GridSettingsBase
    {
        /// <summary>
        /// InputType is never read here: the pager always shows first, previous, next and last
        /// buttons, unlike Telerik, where Input puts a page-number text box in place of the
        /// numbered page buttons.
        /// </summary>
        [Parameter] public PagerInputType InputType { get; set; }
        [Parameter] public List<int?> PageSizes { get; set; }
    }

    public class GridExcelExport : GridSettingsBase
    {
        [Parameter] public string FileName { get; set; }
        [Parameter] public bool AllPages { get; set; }
        [Parameter] public EventCallback<GridBeforeExcelExportEventArgs> OnBeforeExport { get; set; }
        [Parameter] public EventCallback<GridAfterExcelExportEventArgs> OnAfterExport { get; set; }
    }

    public class GridPopupEditSettings : GridSettingsBase
    {
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string MaxWidth { get; set; }
        [Parameter] public string MaxHeight { get; set; }
        [Parameter] public string Class { get; set; }
    }

    public class GridPopupEditFormSettings : GridSettingsBase
    {
        /// <summary>
        /// Columns, ColumnSpacing and Orientation are never read in this stub, so the popup lists
        /// its editors one under another, unlike Telerik, which lays out the edit form in the given
        /// number of columns.
        /// </summary>
        [Parameter] public int Columns { get; set; } = 1;
        [Parameter] public string ColumnSpacing { get; set; }
        [Parameter] public FormOrientation Orientation { get; set; }
        [Parameter] public RenderFragment<GridPopupEditFormTemplateContext> FormTemplate { get; set; }

        /// <summary>The popup's buttons in place of Save and Cancel (GridCommandButtons with those commands).</summary>
        [Parameter] public RenderFragment<GridPopupEditFormTemplateContext> ButtonsTemplate { get; set; }
    }

    public class GridAggregate : GridSettingsBase
    {
        [Parameter] public string Field { get; set; }
        /// <summary>
        /// Aggregate is never read here: footer and group-footer contexts get only a Sum, computed
        /// for every field, unlike Telerik, which fills just the aggregate functions declared
        /// through GridAggregate.
        /// </summary>
        [Parameter] public GridAggregateType Aggregate { get; set; }
    }
}
