// Stands in for the Telerik UI for Blazor product: the tree list (rows nested by ParentIdField) and the Gantt chart as tables.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor
{
    /// <summary>
    /// Only FilterMenu is defined and this stub filters nothing; the Telerik tree list also offers
    /// FilterRow and adds filter menus to its column headers.
    /// </summary>
    public enum TreeListFilterMode { FilterMenu }
    /// <summary>
    /// Only Popup is defined; Telerik also has Inline and Incell editing.
    /// </summary>
    public enum TreeListEditMode { Popup }
}

namespace Telerik.Blazor.Components
{
    public class TreeListCommandEventArgs
    {
        public object Item { get; set; }
        public object ParentItem { get; set; }
        public bool IsNew { get; set; }
        public bool IsCancelled { get; set; }
    }

    internal interface ITreeListOwner
    {
        void AddColumn(ComponentBase column);
        Task CommandAsync(string command, object item);
    }

    public class TreeListColumn : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal ITreeListOwner Owner { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Expandable { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> EditorTemplate { get; set; }

        protected override void OnInitialized() => Owner?.AddColumn(this);
    }

    public class TreeListCommandColumn : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal ITreeListOwner Owner { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => Owner?.AddColumn(this);
    }

    internal class TreeListRow
    {
        public object Item { get; set; }
    }

    public class TreeListCommandButton : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal ITreeListOwner Owner { get; set; }
        [CascadingParameter] internal TreeListRow Row { get; set; }

        [Parameter] public string Command { get; set; }
        [Parameter] public object Icon { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-button-flat");
            b.AddAttribute(3, "title", Command);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => Owner?.CommandAsync(Command, Row?.Item) ?? Task.CompletedTask));
            IconRenderer.Render(b, 5, Icon);
            b.AddContent(9, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikTreeList<TItem> : ComponentBase, ITreeListOwner
    {
        private readonly List<ComponentBase> _columns = new List<ComponentBase>();
        private readonly HashSet<object> _collapsed = new HashSet<object>();
        private bool _columnsChanged;
        private object _editItem;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string IdField { get; set; } = "Id";
        [Parameter] public string ParentIdField { get; set; } = "ParentId";
        [Parameter] public TreeListFilterMode FilterMode { get; set; }
        [Parameter] public TreeListEditMode EditMode { get; set; }
        [Parameter] public EventCallback<TreeListCommandEventArgs> OnAdd { get; set; }
        [Parameter] public EventCallback<TreeListCommandEventArgs> OnUpdate { get; set; }
        [Parameter] public RenderFragment TreeListToolBarTemplate { get; set; }
        [Parameter] public RenderFragment TreeListColumns { get; set; }

        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        void ITreeListOwner.AddColumn(ComponentBase column)
        {
            if (!_columns.Contains(column))
            {
                _columns.Add(column);
                _columnsChanged = true;
            }
        }

        async Task ITreeListOwner.CommandAsync(string command, object item)
        {
            // Only Add and Edit change anything here, and other commands such as Delete, Save or
            // Cancel are ignored. Edit also sets the item directly, without the OnEdit event that
            // the Telerik tree list raises.
            switch (command)
            {
                case "Add":
                    object child;
                    try
                    {
                        child = Activator.CreateInstance<TItem>();
                    }
                    catch (MissingMethodException)
                    {
                        return;
                    }

                    var args = new TreeListCommandEventArgs { Item = child, ParentItem = item, IsNew = true };
                    await OnAdd.InvokeAsync(args);
                    if (!args.IsCancelled)
                    {
                        _editItem = child;
                    }

                    break;
                case "Edit":
                    _editItem = item;
                    break;
            }

            StateHasChanged();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (_columnsChanged)
            {
                _columnsChanged = false;
                StateHasChanged();
            }
        }

        private object Id(object item) => DataSourceEngine.GetValue(item, IdField);

        private object ParentId(object item) => DataSourceEngine.GetValue(item, ParentIdField);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> items = Data?.ToList() ?? new List<TItem>();
            var ids = new HashSet<object>(items.Select(i => Id(i)).Where(i => i != null));
            b.OpenComponent<CascadingValue<ITreeListOwner>>(0);
            b.AddAttribute(1, "Value", (ITreeListOwner)this);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenElement(0, "div");
                inner.AddAttribute(1, "style", "display:none");
                inner.AddContent(2, TreeListColumns);
                inner.CloseElement();
                inner.OpenElement(3, "div");
                inner.AddAttribute(4, "class", "k-treelist k-grid");
                inner.OpenElement(5, "div");
                inner.AddAttribute(6, "class", "k-toolbar");
                inner.AddContent(7, TreeListToolBarTemplate);
                inner.CloseElement();
                inner.OpenElement(8, "table");
                inner.AddAttribute(9, "class", "table table-sm");
                inner.OpenElement(10, "thead");
                inner.OpenElement(11, "tr");
                foreach (ComponentBase column in _columns)
                {
                    inner.OpenElement(12, "th");
                    string width = (column as TreeListColumn)?.Width ?? (column as TreeListCommandColumn)?.Width;
                    inner.AddAttribute(13, "style", width != null ? $"width:{width}" : null);
                    inner.AddContent(14, (column as TreeListColumn)?.Title ?? (column as TreeListColumn)?.Field ?? (column as TreeListCommandColumn)?.Title);
                    inner.CloseElement();
                }

                inner.CloseElement();
                inner.CloseElement();
                inner.OpenElement(15, "tbody");
                foreach (TItem root in items.Where(i => ParentId(i) == null || !ids.Contains(ParentId(i))))
                {
                    inner.OpenRegion(16);
                    RenderRow(inner, root, items, 0);
                    inner.CloseRegion();
                }

                inner.CloseElement();
                inner.CloseElement();
                inner.CloseElement();
                if (_editItem != null)
                {
                    RenderPopup(inner);
                }
            }));
            b.CloseComponent();
        }

        private void RenderRow(RenderTreeBuilder b, TItem item, List<TItem> all, int level)
        {
            object id = Id(item);
            List<TItem> children = id == null ? new List<TItem>() : all.Where(i => Equals(ParentId(i), id)).ToList();
            bool collapsed = id != null && _collapsed.Contains(id);
            b.OpenElement(0, "tr");
            bool first = true;
            foreach (ComponentBase column in _columns)
            {
                b.OpenElement(1, "td");
                if (column is TreeListColumn data)
                {
                    if (first && data.Expandable)
                    {
                        b.OpenElement(2, "span");
                        b.AddAttribute(3, "style", $"display:inline-block;width:{level * 1.25 + 1.25}rem;cursor:pointer");
                        if (children.Count > 0)
                        {
                            b.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () =>
                            {
                                if (!_collapsed.Remove(id))
                                {
                                    _collapsed.Add(id);
                                }
                            }));
                            b.AddContent(5, collapsed ? "▸" : "▾");
                        }

                        b.CloseElement();
                        first = false;
                    }

                    if (data.Template != null)
                    {
                        b.AddContent(6, data.Template(item));
                    }
                    else
                    {
                        b.AddContent(7, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, data.Field)));
                    }
                }
                else if (column is TreeListCommandColumn command)
                {
                    b.OpenComponent<CascadingValue<TreeListRow>>(8);
                    b.AddAttribute(9, "Value", new TreeListRow { Item = item });
                    b.AddAttribute(10, "ChildContent", command.ChildContent);
                    b.CloseComponent();
                }

                b.CloseElement();
            }

            b.CloseElement();
            if (!collapsed)
            {
                foreach (TItem child in children)
                {
                    b.OpenRegion(11);
                    RenderRow(b, child, all, level + 1);
                    b.CloseRegion();
                }
            }
        }

        private void RenderPopup(RenderTreeBuilder b)
        {
            Modal.Open(b, 100, null, "min-width:24rem");
            foreach (TreeListColumn column in _columns.OfType<TreeListColumn>().Where(c => c.EditorTemplate != null || !string.IsNullOrEmpty(c.Field)))
            {
                b.OpenElement(1, "div");
                b.AddAttribute(2, "class", "k-form-field");
                b.OpenElement(3, "label");
                b.AddContent(4, column.Title ?? column.Field);
                b.CloseElement();
                if (column.EditorTemplate != null)
                {
                    b.AddContent(5, column.EditorTemplate(_editItem));
                }
                else
                {
                    PropertyEditor.Render(b, 6, _editItem, column.Field, true, null, null);
                }

                b.CloseElement();
            }

            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-actions");
            b.OpenElement(12, "button");
            b.AddAttribute(13, "type", "button");
            b.AddAttribute(14, "class", "k-button k-button-primary btn btn-primary");
            // Save always raises OnUpdate and then closes the popup, even for an item created by
            // Add; Telerik raises OnCreate for a new item and OnUpdate only for an existing one.
            b.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, async () =>
            {
                await OnUpdate.InvokeAsync(new TreeListCommandEventArgs { Item = _editItem });
                _editItem = null;
            }));
            b.AddContent(16, "Save");
            b.CloseElement();
            b.OpenElement(17, "button");
            b.AddAttribute(18, "type", "button");
            b.AddAttribute(19, "class", "k-button btn btn-secondary");
            // Cancel only closes the popup; the Telerik tree list raises OnCancel first.
            b.AddAttribute(20, "onclick", EventCallback.Factory.Create(this, () => _editItem = null));
            b.AddContent(21, "Cancel");
            b.CloseElement();
            b.CloseElement();
            Modal.Close(b);
        }
    }

    /// <summary>A column of the Gantt task list.</summary>
    public class GanttColumn : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal List<GanttColumn> Owner { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Editable { get; set; } = true;
        [Parameter] public bool Expandable { get; set; }

        protected override void OnInitialized()
        {
            if (Owner != null && !Owner.Contains(this))
            {
                Owner.Add(this);
            }
        }
    }

    /// <summary>The year view of the Gantt: the range it spans.</summary>
    public class GanttYearView : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>
        /// These range values reach nothing in this stub, since the views fragment is never
        /// rendered.
        /// </summary>
        [Parameter] public double SlotWidth { get; set; }
        [Parameter] public DateTime RangeStart { get; set; }
        [Parameter] public DateTime RangeEnd { get; set; }
    }

    /// <summary>Lists the tasks with their columns, start and end, nested by ParentIdField.</summary>
    public class TelerikGantt<TItem> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private readonly List<GanttColumn> _columns = new List<GanttColumn>();
        private bool _rendered;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string IdField { get; set; } = "Id";
        [Parameter] public string ParentIdField { get; set; } = "ParentId";
        [Parameter] public string StartField { get; set; } = "Start";
        [Parameter] public string EndField { get; set; } = "End";
        [Parameter] public string DescriptionField { get; set; }
        [Parameter] public string ProgressField { get; set; }
        [Parameter] public GanttView View { get; set; }
        /// <summary>
        /// View and GanttViews are never used, so no timeline is drawn. The Telerik Gantt shows a
        /// timeline with task bars beside the task list, while this stub renders only the list as a
        /// table.
        /// </summary>
        [Parameter] public RenderFragment GanttViews { get; set; }
        [Parameter] public RenderFragment GanttColumns { get; set; }

        protected override void OnAfterRender(bool firstRender)
        {
            if (!_rendered)
            {
                _rendered = true;
                StateHasChanged();
            }
        }

        private void RenderRows(RenderTreeBuilder b, List<TItem> all, object parentId, int level, HashSet<object> ids)
        {
            foreach (TItem item in all.Where(i =>
            {
                object p = DataSourceEngine.GetValue(i, ParentIdField);
                return parentId == null ? p == null || !ids.Contains(p) : Equals(p, parentId);
            }))
            {
                b.OpenElement(0, "tr");
                bool first = true;
                foreach (GanttColumn column in _columns)
                {
                    b.OpenElement(1, "td");
                    b.AddAttribute(2, "style", first ? $"padding-left:{level + 0.25}rem" : null);
                    b.AddContent(3, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, column.Field)));
                    b.CloseElement();
                    first = false;
                }

                foreach (string field in new[] { DescriptionField, StartField, EndField, ProgressField }.Where(f => f != null))
                {
                    b.OpenElement(4, "td");
                    b.AddContent(5, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, field)));
                    b.CloseElement();
                }

                b.CloseElement();
                object id = DataSourceEngine.GetValue(item, IdField);
                if (id != null && !Equals(id, parentId))
                {
                    b.OpenRegion(6);
                    RenderRows(b, all, id, level + 1, ids);
                    b.CloseRegion();
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TItem> items = Data?.ToList() ?? new List<TItem>();
            var ids = new HashSet<object>(items.Select(i => DataSourceEngine.GetValue(i, IdField)).Where(i => i != null));
            b.OpenComponent<CascadingValue<List<GanttColumn>>>(0);
            b.AddAttribute(1, "Value", _columns);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", GanttColumns);
            b.CloseComponent();
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "k-gantt");
            b.AddAttribute(6, "style", $"width:{Width ?? "100%"};max-height:{Height ?? "none"};overflow:auto");
            b.OpenElement(7, "table");
            b.AddAttribute(8, "class", "table table-sm");
            b.OpenElement(9, "thead");
            b.OpenElement(10, "tr");
            foreach (string title in _columns.Select(c => c.Title ?? c.Field).Concat(new[] { DescriptionField, StartField, EndField, ProgressField }.Where(f => f != null)))
            {
                b.OpenElement(11, "th");
                b.AddContent(12, title);
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
            b.OpenElement(13, "tbody");
            b.OpenRegion(14);
            RenderRows(b, items, null, 0, ids);
            b.CloseRegion();
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }
}
