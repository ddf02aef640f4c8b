// Stands in for the Telerik UI for Blazor product: PDF viewer, panel bar, list view, list box, tree list, menus, drawer and scheduler in plain markup.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    /// <summary>Offers the document as a download link and an inline frame.</summary>
    public class TelerikPdfViewer : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public byte[] Data { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// This stub offers only a download link and the browser's own viewer in a frame, while
        /// Telerik renders the pages itself with its own paging, zoom and tool bar.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-pdf-viewer");
            b.AddAttribute(2, "style", $"width:{Width ?? "100%"}");
            if (Data?.Length > 0)
            {
                string url = "data:application/pdf;base64," + Convert.ToBase64String(Data);
                b.OpenElement(3, "a");
                b.AddAttribute(4, "href", url);
                b.AddAttribute(5, "download", "document.pdf");
                b.AddAttribute(6, "class", "k-button");
                b.AddContent(7, "⤓ document.pdf");
                b.CloseElement();
                b.OpenElement(8, "iframe");
                b.AddAttribute(9, "src", url);
                b.AddAttribute(10, "title", "PDF");
                b.AddAttribute(11, "style", $"display:block;width:100%;height:{Height ?? "600px"};border:0");
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    /// <summary>Tool bar children of the PDF viewer; the viewer's own link covers download and print.</summary>
    public class PdfViewerToolBar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    /// <summary>
    /// These tools render nothing in this stub, since the tool bar's ChildContent is never drawn;
    /// in Telerik each is a working tool bar button.
    /// </summary>
    public class PdfViewerToolBarDownloadTool : ComponentBase { }
    public class PdfViewerToolBarPrintTool : ComponentBase { }
    public class PdfViewerToolBarSpacer : ComponentBase { }
    public class PdfViewerToolBarPagerTool : ComponentBase { }
    public class PdfViewerToolBarZoomTool : ComponentBase { }

    public class PanelBarExpandEventArgs
    {
        public object Item { get; set; }

        /// <summary>Set by the handler to keep the item closed.</summary>
        public bool IsCancelled { get; set; }
    }

    public class PanelBarCollapseEventArgs
    {
        public object Item { get; set; }

        /// <summary>Set by the handler to keep the item open.</summary>
        public bool IsCancelled { get; set; }
    }

    public class TelerikPanelBar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal PanelBarBinding Binding { get; set; }

        [Parameter] public IEnumerable<object> Data { get; set; }
        [Parameter] public IEnumerable<object> ExpandedItems { get; set; }
        [Parameter] public EventCallback<IEnumerable<object>> ExpandedItemsChanged { get; set; }
        [Parameter] public EventCallback<PanelBarExpandEventArgs> OnExpand { get; set; }
        [Parameter] public EventCallback<PanelBarCollapseEventArgs> OnCollapse { get; set; }
        [Parameter] public RenderFragment PanelBarBindings { get; set; }

        internal void Changed() => InvokeAsync(StateHasChanged);

        private async Task ToggleAsync(object item)
        {
            var expanded = ExpandedItems?.ToList() ?? new List<object>();
            if (expanded.Contains(item))
            {
                var args = new PanelBarCollapseEventArgs { Item = item };
                await OnCollapse.InvokeAsync(args);
                if (args.IsCancelled)
                {
                    return;
                }

                expanded.Remove(item);
            }
            else
            {
                var args = new PanelBarExpandEventArgs { Item = item };
                await OnExpand.InvokeAsync(args);
                if (args.IsCancelled)
                {
                    return;
                }

                expanded.Add(item);
            }

            ExpandedItems = expanded;
            await ExpandedItemsChanged.InvokeAsync(expanded);
        }

        private void RenderItems(RenderTreeBuilder b, IEnumerable items)
        {
            b.OpenElement(0, "ul");
            b.AddAttribute(1, "class", "k-panelbar-group");
            foreach (object item in items?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                bool open = ExpandedItems?.Contains(item) == true;
                IEnumerable children = DataSourceEngine.GetValue(item, Binding?.ItemsField ?? "Items") as IEnumerable;
                b.OpenElement(2, "li");
                b.AddAttribute(3, "class", "k-panelbar-item");
                b.OpenElement(4, "div");
                b.AddAttribute(5, "class", "k-link");
                b.AddAttribute(6, "style", "cursor:pointer");
                b.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => ToggleAsync(item)));
                b.AddContent(8, open ? "▾ " : "▸ ");
                if (Binding?.HeaderTemplate != null)
                {
                    b.AddContent(9, Binding.HeaderTemplate(item));
                }
                else
                {
                    // The header text always comes from the Text field, since this binding has no
                    // TextField as Telerik's binding does.
                    b.AddContent(10, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, "Text")));
                }

                b.CloseElement();
                if (open && Binding?.ContentTemplate != null)
                {
                    b.OpenElement(12, "div");
                    b.AddAttribute(13, "class", "k-panelbar-content");
                    b.AddContent(14, Binding.ContentTemplate(item));
                    b.CloseElement();
                }

                if (open && children != null)
                {
                    b.OpenRegion(11);
                    RenderItems(b, children);
                    b.CloseRegion();
                }

                b.CloseElement();
            }

            b.CloseElement();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<TelerikPanelBar>>(0);
            b.AddAttribute(1, "Value", this);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", PanelBarBindings);
            b.CloseComponent();
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "k-panelbar");
            b.OpenRegion(6);
            RenderItems(b, Data);
            b.CloseRegion();
            b.CloseElement();
        }
    }

    public class PanelBarBinding : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikPanelBar PanelBar { get; set; }

        [Parameter] public string ItemsField { get; set; }
        [Parameter] public RenderFragment<object> HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<object> ContentTemplate { get; set; }

        protected override void OnParametersSet()
        {
            // One binding serves every depth here, the last one whose parameters were set, whereas
            // Telerik picks a binding for each item by its Level.
            if (PanelBar != null && PanelBar.Binding != this)
            {
                PanelBar.Binding = this;
                PanelBar.Changed();
            }
        }
    }

    public class ListViewCommandEventArgs
    {
        public object Item { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class TelerikListView<TItem> : ComponentBase
    {
        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public RenderFragment<TItem> Template { get; set; }
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }
        [Parameter] public RenderFragment<TItem> EditTemplate { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment FooterTemplate { get; set; }
        [Parameter] public RenderFragment ListViewToolBarTemplate { get; set; }
        [Parameter] public bool ShowHeader { get; set; } = true;

        /// <summary>Raised for every command button click, before the command's own event.</summary>
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnCommand { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> CommandClick { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnCreate { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnUpdate { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnDelete { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Id { get; set; }
        /// <summary>
        /// Pageable is ignored and no pager is drawn, unlike Telerik's list view.
        /// </summary>
        [Parameter] public bool Pageable { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal async Task CommandAsync(string command, object item)
        {
            var args = new ListViewCommandEventArgs { Item = item };
            await OnCommand.InvokeAsync(args);
            await CommandClick.InvokeAsync(args);
            if (args.IsCancelled)
            {
                return;
            }

            // Edit and Cancel do nothing and EditTemplate is never drawn in this stub; Add raises
            // OnCreate at once, whereas Telerik's Add opens an insert item and raises OnCreate
            // only on Save.
            switch (command)
            {
                case "Delete":
                    await OnDelete.InvokeAsync(args);
                    break;
                case "Save":
                    await OnUpdate.InvokeAsync(args);
                    break;
                case "Add":
                    await OnCreate.InvokeAsync(args);
                    break;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", $"k-listview {Class}".Trim());
            b.AddAttribute(4, "style", $"width:{Width ?? "auto"};max-height:{Height ?? "none"};overflow:auto");
            b.AddContent(12, ListViewToolBarTemplate);
            if (ShowHeader)
            {
                b.AddContent(5, HeaderTemplate);
            }

            foreach (TItem item in Data ?? Enumerable.Empty<TItem>())
            {
                b.OpenElement(6, "div");
                b.AddAttribute(7, "class", "k-listview-item");
                b.OpenComponent<CascadingValue<ListViewRow>>(8);
                b.AddAttribute(9, "Value", new ListViewRow { Item = item, Command = CommandAsync });
                b.AddAttribute(10, "ChildContent", (Template ?? ItemTemplate)?.Invoke(item));
                b.CloseComponent();
                b.CloseElement();
            }

            b.AddContent(11, FooterTemplate);
            b.CloseElement();
        }
    }

    internal class ListViewRow
    {
        public object Item { get; set; }
        public Func<string, object, Task> Command { get; set; }
    }

    public class ListViewCommandButton : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal ListViewRow Row { get; set; }

        [Parameter] public string Command { get; set; }
        [Parameter] public object Icon { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-button-flat");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, async () =>
            {
                var args = new ListViewCommandEventArgs { Item = Row?.Item };
                await OnClick.InvokeAsync(args);
                if (!args.IsCancelled && Row != null)
                {
                    await Row.Command(Command, Row.Item);
                }
            }));
            IconRenderer.Render(b, 4, Icon);
            b.AddContent(8, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikListViewCommandButton : ListViewCommandButton
    {
    }

    public class ListBoxTransferEventArgs<TItem>
    {
        public IEnumerable<TItem> Items { get; set; }
        public string DestinationListBoxId { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class TelerikListBox<TItem> : ComponentBase
    {
        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string Id { get; set; }
        [Parameter] public string ConnectedListId { get; set; }
        /// <summary>
        /// SelectionMode is ignored: each item gets a checkbox, so several can always be chosen,
        /// whereas Telerik's default single mode allows one.
        /// </summary>
        [Parameter] public ListBoxSelectionMode SelectionMode { get; set; }
        [Parameter] public IEnumerable<TItem> SelectedItems { get; set; }
        [Parameter] public EventCallback<IEnumerable<TItem>> SelectedItemsChanged { get; set; }
        [Parameter] public EventCallback<ListBoxTransferEventArgs<TItem>> OnTransfer { get; set; }
        [Parameter] public RenderFragment ListBoxToolBarTemplate { get; set; }

        private static readonly Dictionary<string, WeakReference<TelerikListBox<TItem>>> Registry = new Dictionary<string, WeakReference<TelerikListBox<TItem>>>();

        private TelerikListBox<TItem> Connected =>
            ConnectedListId != null && Registry.TryGetValue(ConnectedListId, out WeakReference<TelerikListBox<TItem>> reference) && reference.TryGetTarget(out TelerikListBox<TItem> other) ? other : null;

        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Id))
            {
                Registry[Id] = new WeakReference<TelerikListBox<TItem>>(this);
            }
        }

        /// <summary>Runs a tool: "To" moves the selection to the connected list, "From" brings the connected list's selection here, "AllFrom" brings all of the connected list here.</summary>
        internal async Task RunToolAsync(string tool)
        {
            TelerikListBox<TItem> other = Connected;
            // Only these three transfer tools exist in this stub; Telerik's list box also has
            // reorder, remove and transfer-all-to tools.
            switch (tool)
            {
                case "To":
                    await TransferAsync(SelectedItems?.ToList(), ConnectedListId);
                    await ClearSelectionAsync(this);
                    break;
                case "From" when other != null:
                    await TransferAsync(other.SelectedItems?.ToList(), Id);
                    await ClearSelectionAsync(other);
                    break;
                case "AllFrom" when other != null:
                    await TransferAsync(other.Data?.ToList(), Id);
                    await ClearSelectionAsync(other);
                    break;
            }
        }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private async Task TransferAsync(List<TItem> items, string destination)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            await OnTransfer.InvokeAsync(new ListBoxTransferEventArgs<TItem> { Items = items, DestinationListBoxId = destination });
        }

        private static async Task ClearSelectionAsync(TelerikListBox<TItem> list)
        {
            list.SelectedItems = new List<TItem>();
            await list.SelectedItemsChanged.InvokeAsync(list.SelectedItems);
            list.Changed();
        }

        internal void Changed() => InvokeAsync(StateHasChanged);

        private async Task ToggleAsync(TItem item, bool chosen)
        {
            var list = SelectedItems?.ToList() ?? new List<TItem>();
            list.Remove(item);
            if (chosen)
            {
                list.Add(item);
            }

            SelectedItems = list;
            await SelectedItemsChanged.InvokeAsync(list);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", "k-listbox");
            b.AddAttribute(4, "style", "border:1px solid #ccc;padding:.25rem;min-height:6rem");
            foreach (TItem item in Data ?? Enumerable.Empty<TItem>())
            {
                b.OpenElement(5, "label");
                b.AddAttribute(6, "style", "display:block");
                b.OpenElement(7, "input");
                b.AddAttribute(8, "type", "checkbox");
                b.AddAttribute(9, "checked", SelectedItems?.Contains(item) == true);
                b.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleAsync(item, e.Value is bool v && v)));
                b.CloseElement();
                b.AddContent(11, " " + DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField)));
                b.CloseElement();
            }

            b.OpenComponent<CascadingValue<IListBoxTools>>(12);
            b.AddAttribute(13, "Value", (IListBoxTools)new ListBoxTools(RunToolAsync));
            b.AddAttribute(14, "ChildContent", ListBoxToolBarTemplate);
            b.CloseComponent();

            b.CloseElement();
        }
    }

    internal interface IListBoxTools
    {
        Task RunAsync(string tool);
    }

    internal sealed class ListBoxTools : IListBoxTools
    {
        private readonly Func<string, Task> _run;

        public ListBoxTools(Func<string, Task> run)
        {
            _run = run;
        }

        public Task RunAsync(string tool) => _run(tool);
    }

    public class ListBoxToolBar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-listbox-actions");
            b.AddAttribute(2, "style", "display:flex;gap:.25rem;margin-top:.25rem");
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>A tool button of the list box tool bar.</summary>
    public abstract class ListBoxToolBarToolBase : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal IListBoxTools Tools { get; set; }

        protected abstract string Tool { get; }
        protected abstract string Glyph { get; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, () => Tools?.RunAsync(Tool) ?? Task.CompletedTask));
            b.AddContent(4, Glyph);
            b.CloseElement();
        }
    }

    public class ListBoxToolBarTransferToTool : ListBoxToolBarToolBase
    {
        protected override string Tool => "To";
        protected override string Glyph => "›";
    }

    public class ListBoxToolBarTransferFromTool : ListBoxToolBarToolBase
    {
        protected override string Tool => "From";
        protected override string Glyph => "‹";
    }

    public class ListBoxToolBarTransferAllFromTool : ListBoxToolBarToolBase
    {
        protected override string Tool => "AllFrom";
        protected override string Glyph => "«";
    }

    /// <summary>Named by the app through a type alias only.</summary>
    public enum ListBoxReorderMode
    {
    }

    public class TelerikContextMenu<TItem> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private bool _shown;
        private double _x;
        private double _y;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public EventCallback<TItem> OnClick { get; set; }
        /// <summary>Draws the whole menu from its items instead of one button per item.</summary>
        [Parameter] public RenderFragment<IEnumerable<TItem>> Template { get; set; }

        /// <summary>Shows the menu at the page point (x, y); a second call at the same place hides it.</summary>
        public Task ShowAsync(double x, double y)
        {
            // Calling again at the same point hides the menu and a click outside never does,
            // whereas Telerik's ShowAsync shows the menu each time and an outside click closes it.
            _shown = !(_shown && _x == x && _y == y);
            _x = x;
            _y = y;
            StateHasChanged();
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!_shown)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-context-menu k-menu-group");
            b.AddAttribute(2, "style", FormattableString.Invariant($"position:fixed;left:{Math.Max(0, _x)}px;top:{Math.Max(0, _y)}px;z-index:1000;background:#fff;border:1px solid #ccc;display:flex;flex-direction:column"));
            if (Template != null)
            {
                b.AddContent(8, Template(Data ?? Enumerable.Empty<TItem>()));
                b.CloseElement();
                return;
            }

            // Only top-level items are drawn here; child items are not shown as submenus, as
            // Telerik's context menu shows them.
            foreach (TItem item in Data ?? Enumerable.Empty<TItem>())
            {
                b.OpenElement(3, "button");
                b.AddAttribute(4, "type", "button");
                b.AddAttribute(5, "class", "k-menu-item k-button k-button-flat");
                b.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, async () =>
                {
                    _shown = false;
                    await OnClick.InvokeAsync(item);
                }));
                b.AddContent(7, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField)));
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    /// <summary>
    /// A menu bar over Data: an item with children (ItemsField) opens a list of them; choosing an
    /// item without children raises OnItemClick with it. ItemTemplate draws an item's text.
    /// </summary>
    public class TelerikMenu<TItem> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ItemsField { get; set; } = "Items";
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback<TItem> OnItemClick { get; set; }
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }

        private object _open;

        private List<TItem> ChildrenOf(TItem item) =>
            DataSourceEngine.GetValue(item, ItemsField) is IEnumerable children and not string
                ? children.OfType<TItem>().ToList()
                : new List<TItem>();

        private void RenderText(RenderTreeBuilder b, TItem item)
        {
            if (ItemTemplate != null)
            {
                b.AddContent(0, ItemTemplate(item));
            }
            else
            {
                b.AddContent(1, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField)));
            }
        }

        private async Task ChooseAsync(TItem item)
        {
            _open = null;
            await OnItemClick.InvokeAsync(item);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "nav");
            b.AddAttribute(1, "class", $"k-menu {Class}".Trim());
            b.AddAttribute(2, "style", "display:inline-flex;position:relative");
            foreach (TItem item in Data ?? Enumerable.Empty<TItem>())
            {
                List<TItem> children = ChildrenOf(item);
                b.OpenElement(3, "span");
                b.AddAttribute(4, "class", "k-item");
                b.AddAttribute(5, "style", "position:relative");
                b.OpenElement(6, "button");
                b.AddAttribute(7, "type", "button");
                b.AddAttribute(8, "class", "k-menu-link k-button");
                b.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, () =>
                {
                    if (children.Count == 0)
                    {
                        return ChooseAsync(item);
                    }

                    _open = Equals(_open, item) ? null : item;
                    return Task.CompletedTask;
                }));
                b.AddContent(10, t => RenderText(t, item));
                if (children.Count > 0)
                {
                    b.AddContent(11, " ▾");
                }

                b.CloseElement();
                if (children.Count > 0 && Equals(_open, item))
                {
                    b.OpenElement(12, "ul");
                    b.AddAttribute(13, "class", "k-menu-group");
                    b.AddAttribute(14, "style", "position:absolute;z-index:20;background:#fff;border:1px solid #ccc;list-style:none;margin:0;padding:.25rem;min-width:10rem");
                    // Only one level of children is shown and it opens on click; Telerik's menu
                    // nests items to any depth.
                    foreach (TItem child in children)
                    {
                        b.OpenElement(15, "li");
                        b.OpenElement(16, "button");
                        b.AddAttribute(17, "type", "button");
                        b.AddAttribute(18, "class", "k-menu-link btn btn-link");
                        b.AddAttribute(19, "onclick", EventCallback.Factory.Create(this, () => ChooseAsync(child)));
                        b.AddContent(20, t => RenderText(t, child));
                        b.CloseElement();
                        b.CloseElement();
                    }

                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    public class TelerikDrawer<TItem> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public bool MiniMode { get; set; }
        [Parameter] public DrawerMode Mode { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string UrlField { get; set; } = "Url";
        [Parameter] public RenderFragment DrawerContent { get; set; }
        /// <summary>Draws the whole drawer from its items instead of one link per item.</summary>
        [Parameter] public RenderFragment<IEnumerable<TItem>> Template { get; set; }

        /// <summary>
        /// MiniMode and Mode are ignored, so the list always stays expanded beside the content,
        /// whereas Telerik's drawer collapses and expands.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-drawer-container");
            b.AddAttribute(2, "style", "display:flex");
            b.OpenElement(3, "nav");
            b.AddAttribute(4, "class", "k-drawer");
            if (Template != null)
            {
                b.AddContent(13, Template(Data ?? Enumerable.Empty<TItem>()));
            }
            else
            {
                b.OpenElement(5, "ul");
                foreach (TItem item in Data ?? Enumerable.Empty<TItem>())
                {
                    b.OpenElement(6, "li");
                    b.OpenElement(7, "a");
                    b.AddAttribute(8, "href", DataSourceEngine.ToText(DataSourceEngine.GetValue(item, UrlField)));
                    b.AddContent(9, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, TextField)));
                    b.CloseElement();
                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.CloseElement();
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-drawer-content");
            b.AddContent(12, DrawerContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>Lists the appointments (Title, Start, End) from the chosen date on.</summary>
    public class TelerikScheduler<TItem> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public DateTime Date { get; set; }
        [Parameter] public EventCallback<DateTime> DateChanged { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment SchedulerViews { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-scheduler");
            b.AddAttribute(2, "style", $"max-height:{Height ?? "none"};overflow:auto");
            b.OpenElement(3, "table");
            b.AddAttribute(4, "class", "table table-sm");
            // Every appointment is listed in Start order in a plain table with no day filter;
            // Date, DateChanged and the views in SchedulerViews are never used, whereas Telerik
            // draws the chosen view's grid around Date.
            foreach (TItem item in (Data ?? Enumerable.Empty<TItem>()).OrderBy(i => DataSourceEngine.GetValue(i, "Start") as DateTime?))
            {
                b.OpenElement(5, "tr");
                b.OpenElement(6, "td");
                b.AddContent(7, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, "Start")));
                b.CloseElement();
                b.OpenElement(8, "td");
                b.AddContent(9, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, "End")));
                b.CloseElement();
                b.OpenElement(10, "td");
                b.AddContent(11, DataSourceEngine.ToText(DataSourceEngine.GetValue(item, "Title")));
                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }
    }

    public class SchedulerDayView : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>
        /// StartTime is ignored and this view draws nothing in this stub, unlike Telerik's day
        /// view.
        /// </summary>
        [Parameter] public DateTime StartTime { get; set; }
    }

    public class SchedulerMonthView : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

    }
}

namespace Telerik.Blazor.Components.PanelBar.Models
{
    /// <summary>A panel bar entry: its header text and child entries.</summary>
    public class PanelBarItem
    {
        public string Text { get; set; }
        public List<PanelBarItem> Items { get; set; }
    }
}
