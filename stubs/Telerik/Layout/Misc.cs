// Stands in for the Telerik UI for Blazor product: tooltip, splitter, stack and tile layouts, media query, animation container, popup, wizard, tool bar, avatar and calendar in plain markup.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Telerik.Blazor.Components
{
    public class TooltipTemplateContext
    {
        public Dictionary<string, string> DataAttributes { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>Shows its template beside the page as a help note (no pointer tracking in this stand-in).</summary>
    public class TelerikTooltip : ComponentBase
    {
        [Parameter] public string TargetSelector { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public TooltipPosition Position { get; set; }
        [Parameter] public TooltipShowEvent ShowOn { get; set; }
        [Parameter] public RenderFragment<TooltipTemplateContext> Template { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Template == null)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", "k-tooltip-content small text-muted");
            b.AddAttribute(4, "role", "tooltip");
            // The template is rendered at once, in place, with a new context, so DataAttributes is
            // always empty and TargetSelector, Position and ShowOn are never read. Telerik's
            // tooltip instead appears beside each element matching TargetSelector on the ShowOn
            // event, and its context carries that element's data- attributes.
            b.AddContent(5, Template(new TooltipTemplateContext()));
            b.CloseElement();
        }
    }

    public class TelerikSplitter : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public SplitterOrientation Orientation { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment SplitterPanes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-splitter");
            // Orientation is never read, so panes always sit side by side. Telerik's splitter
            // stacks them vertically when Orientation is vertical.
            b.AddAttribute(2, "style", $"display:flex;flex-direction:row;width:{Width ?? "100%"};height:{Height ?? "auto"}");
            b.AddContent(3, SplitterPanes);
            b.CloseElement();
        }
    }

    public class SplitterPane : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private bool _collapsed;

        [Parameter] public string Size { get; set; }
        [Parameter] public string Max { get; set; }
        [Parameter] public bool Collapsible { get; set; }
        [Parameter] public bool Resizable { get; set; } = true;
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-pane {Class}".Trim());
            // Resizable is never read, and no drag bar is rendered, so a pane keeps its Size.
            // Telerik lets the user drag the border between resizable panes.
            b.AddAttribute(2, "style", _collapsed ? "flex:0 0 1.5rem;overflow:hidden" : Size != null ? $"flex:0 0 {Size};max-width:{Max ?? "none"};overflow:auto" : "flex:1 1 auto;overflow:auto");
            if (Collapsible)
            {
                b.OpenElement(3, "button");
                b.AddAttribute(4, "type", "button");
                b.AddAttribute(5, "class", "btn btn-sm btn-link");
                b.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, () => _collapsed = !_collapsed));
                b.AddContent(7, _collapsed ? "›" : "‹");
                b.CloseElement();
            }

            if (!_collapsed)
            {
                b.AddContent(8, ChildContent);
            }

            b.CloseElement();
        }
    }

    public class TelerikStackLayout : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public StackLayoutOrientation Orientation { get; set; }
        [Parameter] public StackLayoutHorizontalAlign HorizontalAlign { get; set; }
        [Parameter] public string Spacing { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-stack-layout");
            // Orientation and HorizontalAlign are never read, so items always stack in a column
            // aligned to the start. Telerik's stack layout honours both parameters.
            b.AddAttribute(2, "style", $"display:flex;flex-direction:column;align-items:flex-start;gap:{Spacing ?? "0"};width:{Width ?? "auto"};height:{Height ?? "auto"}");
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class TileLayoutResizeEventArgs
    {
        public string Id { get; set; }
        public int ColSpan { get; set; }
        public int RowSpan { get; set; }
    }

    public class TileLayoutReorderEventArgs
    {
        public string Id { get; set; }
        public int OldIndex { get; set; }
        public int NewIndex { get; set; }
    }

    public class TileLayoutItemState
    {
        public string Id { get; set; }
        public int Order { get; set; }
        public int ColSpan { get; set; }
        public int RowSpan { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class TileLayoutState
    {
        public TileLayoutItemState[] ItemStates { get; set; } = Array.Empty<TileLayoutItemState>();
    }

    public class TelerikTileLayout : ComponentBase
    {
        private readonly List<TileLayoutItem> _items = new List<TileLayoutItem>();

        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public int Columns { get; set; } = 1;
        [Parameter] public string ColumnWidth { get; set; }
        [Parameter] public string RowHeight { get; set; }
        [Parameter] public string ColumnSpacing { get; set; }
        [Parameter] public string RowSpacing { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Resizable { get; set; }
        [Parameter] public bool Reorderable { get; set; }
        [Parameter] public EventCallback<TileLayoutResizeEventArgs> OnResize { get; set; }
        [Parameter] public EventCallback<TileLayoutReorderEventArgs> OnReorder { get; set; }
        [Parameter] public RenderFragment TileLayoutItems { get; set; }

        internal void Add(TileLayoutItem item)
        {
            if (!_items.Contains(item))
            {
                item.Order = _items.Count == 0 ? 0 : _items.Max(i => i.Order) + 1;
                _items.Add(item);
            }
        }

        internal void Remove(TileLayoutItem item) => _items.Remove(item);

        private List<TileLayoutItem> Ordered => _items.OrderBy(i => i.Order).ToList();

        /// <summary>Order, spans and visibility of each tile, in the order the tiles were declared.</summary>
        public TileLayoutState GetState() => new TileLayoutState
        {
            ItemStates = _items.Select(i => new TileLayoutItemState
            {
                Id = i.Id,
                Order = Ordered.IndexOf(i),
                ColSpan = i.CurrentColSpan,
                RowSpan = i.CurrentRowSpan,
                Visible = i.Visible
            }).ToArray()
        };

        /// <summary>Applies a saved state to the tiles, matched by position.</summary>
        public void SetState(TileLayoutState state)
        {
            TileLayoutItemState[] states = state?.ItemStates ?? Array.Empty<TileLayoutItemState>();
            for (int i = 0; i < _items.Count && i < states.Length; i++)
            {
                _items[i].Order = states[i].Order;
                _items[i].CurrentColSpan = Math.Max(1, states[i].ColSpan);
                _items[i].CurrentRowSpan = Math.Max(1, states[i].RowSpan);
            }

            StateHasChanged();
            foreach (TileLayoutItem item in _items)
            {
                item.Changed();
            }
        }

        /// <summary>
        /// Tiles move one place per click of the arrow buttons that TileLayoutItem renders, rather
        /// than by dragging as in Telerik. The move is clamped to the ends, so the first tile moved
        /// by -1 stays put and raises no OnReorder.
        /// </summary>
        internal async Task MoveAsync(TileLayoutItem item, int step)
        {
            List<TileLayoutItem> ordered = Ordered;
            int oldIndex = ordered.IndexOf(item);
            int newIndex = Math.Clamp(oldIndex + step, 0, ordered.Count - 1);
            if (newIndex == oldIndex)
            {
                return;
            }

            ordered.RemoveAt(oldIndex);
            ordered.Insert(newIndex, item);
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].Order = i;
            }

            StateHasChanged();
            foreach (TileLayoutItem tile in _items)
            {
                tile.Changed();
            }

            await OnReorder.InvokeAsync(new TileLayoutReorderEventArgs { Id = item.Id, OldIndex = oldIndex, NewIndex = newIndex });
        }

        internal async Task ResizeAsync(TileLayoutItem item)
        {
            // Each click widens the tile by one column and wraps back to 1 after reaching Columns;
            // with Columns 3, spans go 1, 2, 3, 1. RowSpan never changes here. Telerik resizes
            // tiles by dragging their edge, which can change both spans.
            item.CurrentColSpan = item.CurrentColSpan >= Math.Max(Columns, 1) ? 1 : item.CurrentColSpan + 1;
            item.Changed();
            await OnResize.InvokeAsync(new TileLayoutResizeEventArgs { Id = item.Id, ColSpan = item.CurrentColSpan, RowSpan = item.CurrentRowSpan });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-tilelayout");
            b.AddAttribute(2, "style", $"display:grid;grid-template-columns:repeat({Math.Max(Columns, 1)},minmax(0,1fr));grid-auto-rows:minmax({RowHeight ?? "auto"},auto);column-gap:{ColumnSpacing ?? "1rem"};row-gap:{RowSpacing ?? "1rem"};width:{Width ?? "100%"}");
            b.OpenComponent<CascadingValue<TelerikTileLayout>>(3);
            b.AddAttribute(4, "Value", this);
            b.AddAttribute(5, "IsFixed", true);
            b.AddAttribute(6, "ChildContent", TileLayoutItems);
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class TileLayoutItem : ComponentBase, IDisposable
    {
        private bool _spansSet;

        [CascadingParameter] private TelerikTileLayout Layout { get; set; }

        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public string Id { get; set; }
        [Parameter] public int ColSpan { get; set; } = 1;
        [Parameter] public int RowSpan { get; set; } = 1;
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        internal int Order { get; set; }
        internal int CurrentColSpan { get; set; } = 1;
        internal int CurrentRowSpan { get; set; } = 1;

        internal void Changed() => InvokeAsync(StateHasChanged);

        protected override void OnInitialized() => Layout?.Add(this);

        protected override void OnParametersSet()
        {
            if (!_spansSet)
            {
                _spansSet = true;
                CurrentColSpan = Math.Max(ColSpan, 1);
                CurrentRowSpan = Math.Max(RowSpan, 1);
            }
        }

        public void Dispose() => Layout?.Remove(this);

        private void RenderToolButton(RenderTreeBuilder b, int sequence, string text, Func<Task> action)
        {
            b.OpenRegion(sequence);
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "btn btn-sm btn-link");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, action));
            b.AddContent(4, text);
            b.CloseElement();
            b.CloseRegion();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "id", Id);
            b.AddAttribute(2, "class", "k-tilelayout-item k-card card");
            b.AddAttribute(3, "style", $"order:{Order};grid-column:span {CurrentColSpan};grid-row:span {CurrentRowSpan};overflow:auto");
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "k-tilelayout-item-header k-card-header card-header");
            b.AddAttribute(6, "style", "display:flex;align-items:center;gap:.25rem");
            b.OpenElement(7, "div");
            b.AddAttribute(8, "style", "flex:1");
            b.AddContent(9, HeaderTemplate);
            b.CloseElement();
            if (Layout?.Reorderable == true)
            {
                RenderToolButton(b, 10, "◀", () => Layout.MoveAsync(this, -1));
                RenderToolButton(b, 11, "▶", () => Layout.MoveAsync(this, 1));
            }

            if (Layout?.Resizable == true)
            {
                RenderToolButton(b, 12, "⇔", () => Layout.ResizeAsync(this));
            }

            b.CloseElement();
            b.OpenElement(13, "div");
            b.AddAttribute(14, "class", "k-tilelayout-item-body k-card-body card-body");
            b.AddContent(15, Content);
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>Tells whether a CSS media query matches the browser window.</summary>
    public class TelerikMediaQuery : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private string _asked;

        [Inject] private IJSRuntime JS { get; set; }

        [Parameter] public string Media { get; set; }
        [Parameter] public EventCallback<bool> OnChange { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The query runs only once per distinct Media value, after a render, and nothing
            // listens for later window changes. Telerik's media query raises OnChange whenever the
            // match result changes, for example when the window is resized.
            if (Media == null || Media == _asked)
            {
                return;
            }

            _asked = Media;
            try
            {
                bool matches = await JS.InvokeAsync<bool>("eval", $"window.matchMedia({System.Text.Json.JsonSerializer.Serialize(Media)}).matches");
                await OnChange.InvokeAsync(matches);
            }
            catch (JSException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    public class TelerikAnimationContainer : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private bool _shown;

        [Parameter] public AnimationType AnimationType { get; set; }
        [Parameter] public int AnimationDuration { get; set; }
        [Parameter] public string ParentInlineStyle { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// AnimationType and AnimationDuration are never read, so the content appears and
        /// disappears at once. Telerik's animation container plays the chosen animation.
        /// </summary>
        public Task ShowAsync()
        {
            _shown = true;
            StateHasChanged();
            return Task.CompletedTask;
        }

        public Task HideAsync()
        {
            _shown = false;
            StateHasChanged();
            return Task.CompletedTask;
        }

        public Task ToggleAsync() => _shown ? HideAsync() : ShowAsync();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!_shown)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-animation-container {Class}".Trim());
            b.AddAttribute(2, "style", ParentInlineStyle);
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikPopup : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private bool _shown;

        [Parameter] public string AnchorSelector { get; set; }
        [Parameter] public PopupAnchorHorizontalAlign AnchorHorizontalAlign { get; set; }
        [Parameter] public PopupAnchorVerticalAlign AnchorVerticalAlign { get; set; }
        [Parameter] public PopupHorizontalAlign HorizontalAlign { get; set; }
        [Parameter] public PopupVerticalAlign VerticalAlign { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public void Show()
        {
            _shown = true;
            StateHasChanged();
        }

        public void Hide()
        {
            _shown = false;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!_shown)
            {
                return;
            }

            // AnchorSelector and the four alignment parameters are never read, so the popup is not
            // positioned next to an anchor element as Telerik's popup is.
            Modal.Open(b, 100, null, $"width:{Width ?? "auto"};min-height:{Height ?? "auto"}", false, "k-popup");
            b.AddContent(1, ChildContent);
            Modal.Close(b);
        }
    }

    public class WizardStepChangeEventArgs
    {
        public int TargetIndex { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class TelerikWizard : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private readonly List<WizardStep> _steps = new List<WizardStep>();

        [Parameter] public int Value { get; set; }
        [Parameter] public EventCallback<int> ValueChanged { get; set; }
        [Parameter] public EventCallback OnFinish { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment WizardSteps { get; set; }
        [Parameter] public RenderFragment WizardSettings { get; set; }
        [Parameter] public RenderFragment<int> WizardButtons { get; set; }

        internal void Add(WizardStep step)
        {
            if (!_steps.Contains(step))
            {
                _steps.Add(step);
                StateHasChanged();
            }
        }

        internal bool IsCurrent(WizardStep step) => _steps.IndexOf(step) == Value;

        private async Task GoAsync(int index)
        {
            if (index < 0 || index >= _steps.Count || _steps[index].Disabled)
            {
                return;
            }

            WizardStep current = _steps.ElementAtOrDefault(Value);
            if (current != null)
            {
                var args = new WizardStepChangeEventArgs { TargetIndex = index };
                await current.OnChange.InvokeAsync(args);
                // Only the current step's Valid value of false blocks a move, and only a forward
                // one. Moving back, or any move from a step whose Valid is null, is allowed.
                if (args.IsCancelled || (index > Value && current.Valid == false))
                {
                    return;
                }
            }

            Value = index;
            await ValueChanged.InvokeAsync(index);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-wizard {Class}".Trim());
            b.OpenElement(2, "ol");
            b.AddAttribute(3, "class", "k-stepper");
            b.AddAttribute(4, "style", "display:flex;gap:1rem;list-style:none;padding:0");
            for (int i = 0; i < _steps.Count; i++)
            {
                int index = i;
                b.OpenElement(5, "li");
                b.OpenElement(6, "button");
                b.AddAttribute(7, "type", "button");
                b.AddAttribute(8, "class", $"btn btn-sm {(index == Value ? "btn-primary" : "btn-outline-secondary")}");
                b.AddAttribute(9, "disabled", _steps[index].Disabled);
                // Any step button jumps straight to its step unless that step is Disabled. Linear
                // in WizardStepperSettings is never read, and WizardSettings is never rendered, so
                // the linear flow Telerik enforces is absent here.
                b.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, () => GoAsync(index)));
                b.AddContent(11, $"{(_steps[index].Text ?? (index + 1).ToString(System.Globalization.CultureInfo.CurrentCulture))}. {_steps[index].Label}");
                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
            b.OpenComponent<CascadingValue<TelerikWizard>>(12);
            b.AddAttribute(13, "Value", this);
            b.AddAttribute(14, "IsFixed", true);
            b.AddAttribute(15, "ChildContent", WizardSteps);
            b.CloseComponent();
            b.OpenElement(16, "div");
            b.AddAttribute(17, "class", "k-wizard-buttons");
            b.AddAttribute(18, "style", "display:flex;gap:.5rem;margin-top:1rem");
            if (WizardButtons != null)
            {
                b.AddContent(19, WizardButtons(Value));
            }
            else
            {
                if (Value > 0)
                {
                    b.OpenElement(20, "button");
                    b.AddAttribute(21, "type", "button");
                    b.AddAttribute(22, "class", "k-button btn btn-secondary");
                    b.AddAttribute(23, "onclick", EventCallback.Factory.Create(this, () => GoAsync(Value - 1)));
                    b.AddContent(24, "Previous");
                    b.CloseElement();
                }

                b.OpenElement(25, "button");
                b.AddAttribute(26, "type", "button");
                b.AddAttribute(27, "class", "k-button btn btn-primary");
                b.AddAttribute(28, "onclick", EventCallback.Factory.Create(this, () => Value < _steps.Count - 1 ? GoAsync(Value + 1) : OnFinish.InvokeAsync()));
                b.AddContent(29, Value < _steps.Count - 1 ? "Next" : "Done");
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }
    }

    public class WizardStep : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikWizard Wizard { get; set; }

        [Parameter] public string Label { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool? Valid { get; set; }
        [Parameter] public EventCallback<WizardStepChangeEventArgs> OnChange { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        protected override void OnInitialized() => Wizard?.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Wizard != null && !Wizard.IsCurrent(this))
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-wizard-step");
            b.AddContent(2, Content);
            b.CloseElement();
        }
    }

    public class WizardStepperSettings : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Linear { get; set; }
    }

    public class TelerikToolBar : TelerikContainerBase
    {
        protected override string Tag => "div";
        protected override string CssClass => "k-toolbar";
        protected override string Style => "display:flex;gap:.5rem;align-items:center;";
    }

    public class ToolBarButton : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public string Title { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", $"k-button k-button-{ThemeColor ?? "base"}");
            b.AddAttribute(3, "title", Title);
            b.AddAttribute(4, "disabled", !Enabled);
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnClick.InvokeAsync(e)));
            b.AddContent(6, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>Pushes the tool bar items after it to the far end (the tool bar is a flex row).</summary>
    public class ToolBarSpacer : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-spacer");
            b.AddAttribute(2, "style", "flex:1 1 auto;");
            b.CloseElement();
        }
    }

    /// <summary>A thin vertical line between two groups of tool bar items.</summary>
    public class ToolBarSeparator : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-separator");
            b.AddAttribute(2, "style", "align-self:stretch;border-left:1px solid #dee2e6;margin:0 .25rem;");
            b.CloseElement();
        }
    }

    public class ToolBarTemplateItem : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Visible)
            {
                b.AddContent(0, ChildContent);
            }
        }
    }

    public class TelerikAvatar : TelerikContainerBase
    {
        /// <summary>
        /// Type is never read, so the avatar renders the same span for text, image or icon content.
        /// </summary>
        [Parameter] public AvatarType Type { get; set; }
        protected override string Tag => "span";
        protected override string CssClass => "k-avatar";
    }

    /// <summary>
    /// A month view: Date is the day whose month is shown (the arrows move it and raise
    /// DateChanged); choosing a day between Min and Max raises ValueChanged. MonthCellTemplate
    /// draws a day's cell.
    /// </summary>
    public class TelerikCalendar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public DateTime Date { get; set; }
        [Parameter] public EventCallback<DateTime> DateChanged { get; set; }
        [Parameter] public DateTime Value { get; set; }
        [Parameter] public EventCallback<DateTime> ValueChanged { get; set; }
        [Parameter] public DateTime Min { get; set; }
        [Parameter] public DateTime Max { get; set; }
        [Parameter] public RenderFragment<DateTime> MonthCellTemplate { get; set; }

        private DateTime _picked;

        private bool InRange(DateTime day) =>
            (Min == default || day >= Min.Date) && (Max == default || day <= Max.Date);

        private async Task MoveAsync(int months)
        {
            DateTime shown = Date != default ? Date : DateTime.Today;
            Date = new DateTime(shown.Year, shown.Month, 1).AddMonths(months);
            await DateChanged.InvokeAsync(Date);
        }

        private async Task PickAsync(DateTime day)
        {
            _picked = day;
            await ValueChanged.InvokeAsync(day);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            DateTime shown = Date != default ? Date : Value != default ? Value : DateTime.Today;
            DateTime selected = Value != default ? Value.Date : _picked != default ? _picked : Date.Date;
            var first = new DateTime(shown.Year, shown.Month, 1);
            int lead = ((int)first.DayOfWeek - (int)culture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            DateTime start = first.AddDays(-lead);

            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", "k-calendar");
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "k-calendar-header");
            b.AddAttribute(5, "style", "display:flex;justify-content:space-between;align-items:center");
            b.OpenElement(6, "button");
            b.AddAttribute(7, "type", "button");
            b.AddAttribute(8, "class", "k-button k-calendar-nav-prev");
            b.AddAttribute(9, "disabled", Min != default && first <= Min.Date);
            b.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, () => MoveAsync(-1)));
            b.AddContent(11, "‹");
            b.CloseElement();
            b.OpenElement(12, "span");
            b.AddAttribute(13, "class", "k-calendar-title");
            b.AddContent(14, first.ToString("MMMM yyyy", culture));
            b.CloseElement();
            b.OpenElement(15, "button");
            b.AddAttribute(16, "type", "button");
            b.AddAttribute(17, "class", "k-button k-calendar-nav-next");
            b.AddAttribute(18, "disabled", Max != default && first.AddMonths(1) > Max.Date);
            b.AddAttribute(19, "onclick", EventCallback.Factory.Create(this, () => MoveAsync(1)));
            b.AddContent(20, "›");
            b.CloseElement();
            b.CloseElement();

            b.OpenElement(21, "table");
            b.AddAttribute(22, "class", "k-calendar-table");
            b.OpenElement(23, "thead");
            b.OpenElement(24, "tr");
            for (int d = 0; d < 7; d++)
            {
                b.OpenElement(25, "th");
                b.AddContent(26, culture.DateTimeFormat.GetShortestDayName((DayOfWeek)(((int)culture.DateTimeFormat.FirstDayOfWeek + d) % 7)));
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
            b.OpenElement(27, "tbody");
            for (int week = 0; week < 6; week++)
            {
                b.OpenElement(28, "tr");
                for (int d = 0; d < 7; d++)
                {
                    DateTime day = start.AddDays(week * 7 + d);
                    bool enabled = InRange(day);
                    b.OpenElement(29, "td");
                    b.SetKey(day);
                    b.AddAttribute(30, "class", $"k-calendar-td{(day.Month != first.Month ? " k-other-month" : "")}{(day == selected ? " k-selected" : "")}{(enabled ? "" : " k-disabled")}");
                    b.AddAttribute(31, "style", $"padding:2px;text-align:center;{(day == selected ? "outline:2px solid #0d6efd;" : "")}{(day.Month != first.Month ? "opacity:.5;" : "")}");
                    b.OpenElement(32, "button");
                    b.AddAttribute(33, "type", "button");
                    b.AddAttribute(34, "class", "k-link btn btn-sm");
                    b.AddAttribute(35, "style", "width:2.5rem;height:2.5rem;padding:0");
                    b.AddAttribute(36, "title", day.ToString("D", culture));
                    b.AddAttribute(37, "disabled", !enabled);
                    b.AddAttribute(38, "onclick", EventCallback.Factory.Create(this, () => PickAsync(day)));
                    if (MonthCellTemplate != null)
                    {
                        b.AddContent(39, MonthCellTemplate(day));
                    }
                    else
                    {
                        b.AddContent(40, day.Day);
                    }

                    b.CloseElement();
                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }
}
