// Stands in for the Telerik UI for Blazor product: buttons, button groups, drop-down button and font icons.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    public class TelerikButton : ComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public ButtonType ButtonType { get; set; } = ButtonType.Submit;
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public object Icon { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string FillMode { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            b.OpenElement(0, "button");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "type", ButtonType == ButtonType.Submit ? "submit" : "button");
            b.AddAttribute(3, "id", Id);
            // Size is accepted but never rendered here. Telerik's button adds a size class from
            // it.
            b.AddAttribute(4, "class", $"k-button k-button-{ThemeColor ?? "base"} k-button-{FillMode ?? "solid"} {Class}".Trim());
            b.AddAttribute(5, "title", Title);
            b.AddAttribute(6, "disabled", !Enabled);
            if (OnClick.HasDelegate)
            {
                b.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnClick.InvokeAsync(e)));
            }

            IconRenderer.Render(b, 8, Icon);
            if (ChildContent != null && Icon != null)
            {
                b.AddContent(12, " ");
            }

            b.AddContent(13, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikButtonGroup : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public ButtonGroupSelectionMode SelectionMode { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<ButtonGroupToggleButton> Buttons { get; } = new List<ButtonGroupToggleButton>();

        internal async Task SelectAsync(ButtonGroupToggleButton button, bool selected)
        {
            if (SelectionMode == ButtonGroupSelectionMode.Single && selected)
            {
                foreach (ButtonGroupToggleButton other in Buttons.Where(x => x != button && x.IsSelected))
                {
                    await other.SetSelectedAsync(false);
                }
            }

            await button.SetSelectedAsync(selected);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-button-group {Class}".Trim());
            b.AddAttribute(2, "role", "group");
            b.OpenComponent<CascadingValue<TelerikButtonGroup>>(3);
            b.AddAttribute(4, "Value", this);
            b.AddAttribute(5, "IsFixed", true);
            b.AddAttribute(6, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class ButtonGroupToggleButton : ComponentBase
    {
        [CascadingParameter] private TelerikButtonGroup Group { get; set; }

        [Parameter] public bool Selected { get; set; }
        [Parameter] public EventCallback<bool> SelectedChanged { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal bool IsSelected => Selected;

        protected override void OnInitialized() => Group?.Buttons.Add(this);

        internal async Task SetSelectedAsync(bool selected)
        {
            Selected = selected;
            await SelectedChanged.InvokeAsync(selected);
            StateHasChanged();
        }

        private async Task ClickAsync(MouseEventArgs e)
        {
            if (Group != null)
            {
                await Group.SelectAsync(this, Group.SelectionMode == ButtonGroupSelectionMode.Single || !Selected);
            }
            else
            {
                await SetSelectedAsync(!Selected);
            }

            await OnClick.InvokeAsync(e);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "type", "button");
            b.AddAttribute(3, "class", $"k-button {(Selected ? "k-selected active" : null)} {AdditionalAttributes?.GetValueOrDefault("class")}".Trim());
            b.AddAttribute(4, "aria-pressed", Selected ? "true" : "false");
            b.AddAttribute(5, "disabled", Group != null && !Group.Enabled);
            b.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            b.AddContent(7, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikDropDownButton : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private bool _open;

        [Parameter] public object Icon { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string Title { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public RenderFragment DropDownButtonContent { get; set; }
        [Parameter] public RenderFragment DropDownButtonItems { get; set; }

        internal void Close()
        {
            _open = false;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-dropdown-button");
            b.AddAttribute(2, "style", "position:relative;display:inline-block");
            b.OpenElement(3, "button");
            b.AddAttribute(4, "type", "button");
            b.AddAttribute(5, "class", $"k-button k-button-{ThemeColor ?? "base"}");
            b.AddAttribute(6, "title", Title);
            b.AddAttribute(7, "disabled", !Enabled);
            // The popup opens and closes only through this button or an item's click. Telerik's
            // drop-down button also closes its popup when the user clicks outside it.
            b.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, () => _open = !_open));
            IconRenderer.Render(b, 9, Icon);
            b.AddContent(13, DropDownButtonContent);
            b.AddContent(14, " ▾");
            b.CloseElement();
            if (_open)
            {
                b.OpenElement(15, "div");
                b.AddAttribute(16, "class", "k-popup k-menu-group");
                b.AddAttribute(17, "style", "position:absolute;z-index:20;background:#fff;border:1px solid #ccc;display:flex;flex-direction:column;min-width:10rem");
                b.OpenComponent<CascadingValue<TelerikDropDownButton>>(18);
                b.AddAttribute(19, "Value", this);
                b.AddAttribute(20, "IsFixed", true);
                b.AddAttribute(21, "ChildContent", DropDownButtonItems);
                b.CloseComponent();
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    public class DropDownButtonItem : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikDropDownButton Owner { get; set; }

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public object Icon { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", $"k-menu-item k-button k-button-flat {Class}".Trim());
            b.AddAttribute(3, "style", "text-align:left");
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async e =>
            {
                Owner?.Close();
                await OnClick.InvokeAsync(e);
            }));
            IconRenderer.Render(b, 5, Icon);
            b.AddContent(9, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikFontIcon : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public object Icon { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string ThemeColor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            IconRenderer.Render(b, 0, Icon, $"{Class} {(ThemeColor != null ? "k-color-" + ThemeColor : null)} {(Size != null ? "k-icon-" + Size : null)}");
        }
    }
}
