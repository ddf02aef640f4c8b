// Stands in for the Telerik UI for Blazor product: root component, cards, windows, dialogs, tab strip, loaders and notification in plain markup.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    /// <summary>Renders an element with a class and the child content; base of the simple containers.</summary>
    public abstract class TelerikContainerBase : ComponentBase
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected abstract string Tag { get; }
        protected abstract string CssClass { get; }
        protected virtual string Style => null;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, Tag);
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", $"{CssClass} {Class} {AdditionalAttributes?.GetValueOrDefault("class")}".Trim());
            b.AddAttribute(3, "style", $"{Style}{AdditionalAttributes?.GetValueOrDefault("style")}");
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikCard : TelerikContainerBase
    {
        [Parameter] public string Width { get; set; }
        protected override string Tag => "div";
        protected override string CssClass => "k-card card";
        protected override string Style => Width != null ? $"width:{Width};" : null;
    }

    public class CardHeader : TelerikContainerBase
    {
        protected override string Tag => "div";
        protected override string CssClass => "k-card-header card-header";
    }

    public class CardBody : TelerikContainerBase
    {
        protected override string Tag => "div";
        protected override string CssClass => "k-card-body card-body";
    }

    public class CardTitle : TelerikContainerBase
    {
        protected override string Tag => "h5";
        protected override string CssClass => "k-card-title card-title";
    }

    public class CardSubTitle : TelerikContainerBase
    {
        protected override string Tag => "h6";
        protected override string CssClass => "k-card-subtitle card-subtitle";
    }

    public class CardSeparator : TelerikContainerBase
    {
        protected override string Tag => "hr";
        protected override string CssClass => "k-card-separator";
    }

    public class CardActions : TelerikContainerBase
    {
        /// <summary>
        /// Layout is ignored in this stub, so the actions keep the normal flow, while Telerik
        /// aligns them at the start, center, end or stretched across the card.
        /// </summary>
        [Parameter] public CardActionsLayout Layout { get; set; }
        protected override string Tag => "div";
        protected override string CssClass => "k-card-actions";
    }

    public class TelerikRootComponent : ComponentBase
    {
        private readonly DialogFactory _dialogs = new DialogFactory();

        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void OnInitialized() => _dialogs.Changed = () => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", $"k-animation-container-root {AdditionalAttributes?.GetValueOrDefault("class")}".Trim());
            b.OpenComponent<CascadingValue<DialogFactory>>(3);
            b.AddAttribute(4, "Value", _dialogs);
            b.AddAttribute(5, "IsFixed", true);
            b.AddAttribute(6, "ChildContent", ChildContent);
            b.CloseComponent();
            if (_dialogs.Pending != null)
            {
                Modal.Open(b, 10, _dialogs.Title, null);
                b.OpenElement(20, "p");
                b.AddContent(21, _dialogs.Text);
                b.CloseElement();
                b.OpenElement(22, "div");
                b.AddAttribute(23, "class", "k-actions");
                b.OpenElement(24, "button");
                b.AddAttribute(25, "type", "button");
                b.AddAttribute(26, "class", "k-button k-button-primary btn btn-primary");
                b.AddAttribute(27, "onclick", EventCallback.Factory.Create(this, () => _dialogs.Answer(true)));
                b.AddContent(28, "OK");
                b.CloseElement();
                b.OpenElement(29, "button");
                b.AddAttribute(30, "type", "button");
                b.AddAttribute(31, "class", "k-button btn btn-secondary");
                b.AddAttribute(32, "onclick", EventCallback.Factory.Create(this, () => _dialogs.Answer(false)));
                b.AddContent(33, "Cancel");
                b.CloseElement();
                b.CloseElement();
                Modal.Close(b);
            }

            b.CloseElement();
        }
    }

    /// <summary>Markup of a modal box over an overlay.</summary>
    internal static class Modal
    {
        public static void Open(RenderTreeBuilder b, int sequence, string title, string style, bool overlay = true, string cssClass = null)
        {
            b.OpenElement(sequence, "div");
            b.AddAttribute(sequence + 1, "class", overlay ? "k-overlay" : "k-window-wrapper");
            b.AddAttribute(sequence + 2, "style", overlay
                ? "position:fixed;inset:0;background:rgba(0,0,0,.4);z-index:1000;display:flex;align-items:center;justify-content:center"
                : "position:fixed;inset:0;z-index:1000;display:flex;align-items:center;justify-content:center;pointer-events:none");
            b.OpenElement(sequence + 3, "div");
            b.AddAttribute(sequence + 4, "class", $"k-window k-dialog {cssClass}".Trim());
            b.AddAttribute(sequence + 5, "role", "dialog");
            b.AddAttribute(sequence + 6, "style", $"background:#fff;padding:1rem;border-radius:4px;max-width:95vw;max-height:95vh;overflow:auto;pointer-events:auto;{style}");
            if (!string.IsNullOrEmpty(title))
            {
                b.OpenElement(sequence + 7, "div");
                b.AddAttribute(sequence + 8, "class", "k-window-titlebar");
                b.OpenElement(sequence + 9, "h5");
                b.AddContent(sequence + 10, title);
                b.CloseElement();
                b.CloseElement();
            }
        }

        public static void Close(RenderTreeBuilder b)
        {
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>
    /// This stub's window cannot be dragged, resized, minimized or maximized, and it always sits
    /// centered in the viewport, unlike Telerik's window.
    /// </summary>
    public class TelerikWindow : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public bool Modal { get; set; }
        [Parameter] public bool Centered { get; set; }
        /// <summary>
        /// CloseOnOverlayClick is ignored in this stub, so clicking the overlay never closes the
        /// window, while Telerik closes a modal window on that click when this is set.
        /// </summary>
        [Parameter] public bool CloseOnOverlayClick { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string MinWidth { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment WindowTitle { get; set; }
        [Parameter] public RenderFragment WindowContent { get; set; }
        [Parameter] public RenderFragment WindowActions { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal async Task CloseAsync()
        {
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            StateHasChanged();
        }

        public void Refresh() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            Components.Modal.Open(b, 100, null, $"width:{Width ?? "auto"};height:{Height ?? "auto"};min-width:{MinWidth ?? "0"}", Modal, Class);
            b.OpenElement(1, "div");
            b.AddAttribute(2, "class", "k-window-titlebar");
            b.AddAttribute(3, "style", "display:flex;justify-content:space-between;align-items:center;gap:1rem");
            b.OpenElement(4, "span");
            b.AddAttribute(5, "class", "k-window-title");
            b.AddContent(6, WindowTitle);
            b.CloseElement();
            b.OpenElement(7, "span");
            b.AddAttribute(8, "class", "k-window-actions");
            b.OpenComponent<CascadingValue<TelerikWindow>>(9);
            b.AddAttribute(10, "Value", this);
            b.AddAttribute(11, "IsFixed", true);
            b.AddAttribute(12, "ChildContent", WindowActions);
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(13, "div");
            b.AddAttribute(14, "class", "k-window-content");
            b.AddContent(15, WindowContent);
            b.CloseElement();
            Components.Modal.Close(b);
        }
    }

    public class WindowAction : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikWindow Window { get; set; }

        [Parameter] public string Name { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-button-flat");
            b.AddAttribute(3, "title", Name);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async e =>
            {
                if (OnClick.HasDelegate)
                {
                    await OnClick.InvokeAsync(e);
                }
                else if (Name == "Close" && Window != null)
                {
                    await Window.CloseAsync();
                }
            }));
            b.AddContent(5, Name == "Close" ? "✕" : Name);
            b.CloseElement();
        }
    }

    public class TelerikDialog : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public bool ShowCloseButton { get; set; } = true;
        [Parameter] public RenderFragment DialogTitle { get; set; }
        [Parameter] public RenderFragment DialogContent { get; set; }
        [Parameter] public RenderFragment DialogButtons { get; set; }
        [Parameter] public RenderFragment DialogActions { get; set; }
        [Parameter] public EventCallback OnClose { get; set; }
        [Parameter] public DialogResizableSettings Resizable { get; set; }

        internal async Task CloseAsync()
        {
            Visible = false;
            await OnClose.InvokeAsync();
            await VisibleChanged.InvokeAsync(false);
        }

        public void Refresh() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            // Of Resizable only the minimum sizes are used, so the dialog is never resizable in
            // this stub, unlike Telerik's dialog with resizing turned on.
            Modal.Open(b, 100, Title, $"width:{Width ?? "auto"};height:{Height ?? "auto"};min-width:{(Resizable?.MinWidth > 0 ? Resizable.MinWidth + "px" : "0")};min-height:{(Resizable?.MinHeight > 0 ? Resizable.MinHeight + "px" : "0")}");
            if (DialogTitle != null)
            {
                b.OpenElement(1, "div");
                b.AddAttribute(2, "class", "k-dialog-titlebar");
                b.AddContent(3, DialogTitle);
                b.CloseElement();
            }

            if (ShowCloseButton)
            {
                b.OpenElement(4, "button");
                b.AddAttribute(5, "type", "button");
                b.AddAttribute(6, "class", "k-button k-button-flat");
                b.AddAttribute(7, "style", "float:right");
                b.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, CloseAsync));
                b.AddContent(9, "✕");
                b.CloseElement();
            }

            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-dialog-content");
            b.AddContent(12, DialogContent);
            b.CloseElement();
            b.OpenElement(13, "div");
            b.AddAttribute(14, "class", "k-dialog-actions k-actions");
            b.AddAttribute(15, "style", "display:flex;gap:.5rem;justify-content:flex-end;margin-top:1rem");
            b.AddContent(16, DialogButtons);
            b.OpenComponent<CascadingValue<TelerikDialog>>(17);
            b.AddAttribute(18, "Value", this);
            b.AddAttribute(19, "IsFixed", true);
            b.AddAttribute(20, "ChildContent", DialogActions);
            b.CloseComponent();
            b.CloseElement();
            Modal.Close(b);
        }
    }

    /// <summary>Size limits of a dialog the user may resize.</summary>
    public class DialogResizableSettings
    {
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
    }

    /// <summary>A button of the dialog's action bar.</summary>
    public class DialogAction : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public string Text { get; set; }
        [Parameter] public EventCallback OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button btn btn-secondary");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, () => OnClick.InvokeAsync()));
            b.AddContent(4, Text);
            b.CloseElement();
        }
    }

    public class TelerikTabStrip : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private readonly List<TabStripTab> _tabs = new List<TabStripTab>();
        private int _active;

        [Parameter] public int ActiveTabIndex { get; set; }
        [Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }
        [Parameter] public EventCallback<int> OnTabChange { get; set; }
        [Parameter] public TabAlignment TabAlignment { get; set; }
        [Parameter] public TabPosition TabPosition { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal void Add(TabStripTab tab)
        {
            if (!_tabs.Contains(tab))
            {
                _tabs.Add(tab);
                StateHasChanged();
            }
        }

        internal void Remove(TabStripTab tab)
        {
            if (_tabs.Remove(tab))
            {
                StateHasChanged();
            }
        }

        internal bool IsActive(TabStripTab tab) => VisibleTabs.ElementAtOrDefault(_active) == tab;

        private List<TabStripTab> VisibleTabs => _tabs.Where(t => t.Visible).ToList();

        protected override void OnParametersSet() => _active = ActiveTabIndex;

        private async Task SelectAsync(int index)
        {
            _active = index;
            ActiveTabIndex = index;
            await OnTabChange.InvokeAsync(index);
            await ActiveTabIndexChanged.InvokeAsync(index);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<TabStripTab> tabs = VisibleTabs;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-tabstrip {Class}".Trim());
            b.AddAttribute(2, "style", TabPosition == TabPosition.Start ? "display:flex;gap:1rem" : null);
            b.OpenElement(3, "ul");
            b.AddAttribute(4, "class", "k-tabstrip-items nav nav-tabs");
            b.AddAttribute(5, "role", "tablist");
            b.AddAttribute(6, "style", TabPosition == TabPosition.Start ? "flex-direction:column" : TabAlignment == TabAlignment.Justified ? "display:flex" : null);
            for (int i = 0; i < tabs.Count; i++)
            {
                int index = i;
                TabStripTab tab = tabs[i];
                b.OpenElement(7, "li");
                b.AddAttribute(8, "class", "nav-item k-item");
                b.AddAttribute(9, "style", TabAlignment == TabAlignment.Justified ? "flex:1" : null);
                b.OpenElement(10, "button");
                b.AddAttribute(11, "type", "button");
                b.AddAttribute(12, "role", "tab");
                b.AddAttribute(13, "class", $"nav-link k-link {(index == _active ? "active k-active" : null)}");
                b.AddAttribute(14, "disabled", tab.Disabled);
                b.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => SelectAsync(index)));
                b.AddContent(16, tab.Title);
                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
            b.OpenElement(17, "div");
            b.AddAttribute(18, "class", "k-tabstrip-content k-content");
            b.OpenComponent<CascadingValue<TelerikTabStrip>>(19);
            b.AddAttribute(20, "Value", this);
            b.AddAttribute(21, "IsFixed", true);
            b.AddAttribute(22, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TabStripTab : ComponentBase, IDisposable
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikTabStrip Owner { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        protected override void OnInitialized() => Owner?.Add(this);

        public void Dispose() => Owner?.Remove(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Owner != null && !Owner.IsActive(this))
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "role", "tabpanel");
            b.AddContent(2, Content);
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikLoader : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        /// <summary>
        /// Type, Size and ThemeColor are ignored, so every loader is the same small spinner,
        /// whereas Telerik draws the chosen loader type in the given size and color.
        /// </summary>
        [Parameter] public LoaderType Type { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", $"k-loader spinner-border spinner-border-sm {Class}".Trim());
            b.AddAttribute(2, "role", "status");
            b.AddAttribute(3, "aria-label", "Loading");
            b.CloseElement();
        }
    }

    public class TelerikLoaderContainer : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public string Text { get; set; } = "Loading...";
        /// <summary>
        /// LoaderPosition, LoaderType, Size and both colors are ignored in this stub, which always
        /// shows one spinner beside the text over a fixed full-viewport overlay.
        /// </summary>
        [Parameter] public LoaderPosition LoaderPosition { get; set; }
        [Parameter] public LoaderType LoaderType { get; set; }
        [Parameter] public string OverlayThemeColor { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-loader-container {Class}".Trim());
            b.AddAttribute(2, "style", "position:fixed;inset:0;z-index:900;display:flex;align-items:center;justify-content:center;gap:.5rem;background:rgba(255,255,255,.6)");
            b.OpenElement(3, "span");
            b.AddAttribute(4, "class", "k-loader spinner-border");
            b.CloseElement();
            b.AddContent(5, Template);
            b.OpenElement(6, "span");
            b.AddContent(7, Text);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class NotificationModel
    {
        public string Text { get; set; }
        public string ThemeColor { get; set; }
        public int CloseAfter { get; set; } = 5000;
    }

    public class TelerikNotification : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private readonly List<NotificationModel> _messages = new List<NotificationModel>();

        /// <summary>
        /// AnimationType and VerticalPosition are ignored, so messages always stack at the top
        /// right with no animation, whereas Telerik animates them and places them by these
        /// settings.
        /// </summary>
        [Parameter] public AnimationType AnimationType { get; set; }
        [Parameter] public NotificationVerticalPosition VerticalPosition { get; set; }
        [Parameter] public string Class { get; set; }

        public void Show(NotificationModel model)
        {
            _messages.Add(model);
            StateHasChanged();
            if (model.CloseAfter > 0)
            {
                _ = HideLaterAsync(model);
            }
        }

        /// <summary>Shows a text in a theme color, closing after the default time.</summary>
        public void Show(string text, string themeColor)
        {
            Show(new NotificationModel { Text = text, ThemeColor = themeColor });
        }

        public void Hide(NotificationModel model)
        {
            _messages.Remove(model);
            StateHasChanged();
        }

        public void HideAll()
        {
            _messages.Clear();
            StateHasChanged();
        }

        private async Task HideLaterAsync(NotificationModel model)
        {
            await Task.Delay(model.CloseAfter);
            await InvokeAsync(() => Hide(model));
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-notification-group {Class}".Trim());
            b.AddAttribute(2, "style", "position:fixed;top:1rem;right:1rem;z-index:1100;display:flex;flex-direction:column;gap:.5rem");
            foreach (NotificationModel message in _messages.ToList())
            {
                b.OpenElement(3, "div");
                b.AddAttribute(4, "class", $"k-notification k-notification-{message.ThemeColor ?? "base"} alert alert-{(message.ThemeColor == "error" ? "danger" : message.ThemeColor ?? "secondary")}");
                b.AddAttribute(5, "role", "alert");
                b.AddContent(10, message.Text);
                b.OpenElement(11, "button");
                b.AddAttribute(12, "type", "button");
                b.AddAttribute(13, "class", "btn btn-sm btn-link");
                b.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => Hide(message)));
                b.AddContent(15, "✕");
                b.CloseElement();

                b.CloseElement();
            }

            b.CloseElement();
        }
    }
}

namespace Telerik.Blazor
{
    /// <summary>Asks the user to confirm; shown by the root component.</summary>
    public class DialogFactory
    {
        internal string Text { get; private set; }
        internal string Title { get; private set; }
        internal TaskCompletionSource<bool> Pending { get; private set; }
        internal Action Changed { get; set; }

        /// <summary>
        /// Only confirmation is offered by this stub; Telerik's DialogFactory also has AlertAsync
        /// and PromptAsync.
        /// </summary>
        public Task<bool> ConfirmAsync(string text, string title = null)
        {
            Pending?.TrySetResult(false);
            Text = text;
            Title = title;
            Pending = new TaskCompletionSource<bool>();
            Changed?.Invoke();
            return Pending.Task;
        }

        internal void Answer(bool result)
        {
            TaskCompletionSource<bool> pending = Pending;
            Pending = null;
            pending?.TrySetResult(result);
            Changed?.Invoke();
        }
    }

}
