// Stands in for the Telerik UI for Blazor product: progress bars (native progress element) and the plain icon component.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class ProgressBarLabelTemplateContext
    {
        public double Value { get; set; }
    }

    public class TelerikProgressBar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public double Value { get; set; }
        [Parameter] public double Max { get; set; } = 100;
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal ProgressBarLabel Label { get; set; }

        internal void Changed() => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<TelerikProgressBar>>(0);
            b.AddAttribute(1, "Value", this);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", ChildContent);
            b.CloseComponent();
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "k-progressbar");
            b.AddAttribute(6, "style", "display:flex;gap:.5rem;align-items:center");
            if (Label?.Visible != false)
            {
                b.OpenElement(7, "span");
                b.AddAttribute(8, "class", "k-progress-status");
                if (Label?.Template != null)
                {
                    b.AddContent(9, Label.Template(new ProgressBarLabelTemplateContext { Value = Value }));
                }
                else
                {
                    b.AddContent(10, Max > 0 ? (Value / Max).ToString("P0", CultureInfo.CurrentCulture) : null);
                }

                b.CloseElement();
            }

            b.OpenElement(11, "progress");
            b.AddAttribute(12, "value", Value.ToString(CultureInfo.InvariantCulture));
            b.AddAttribute(13, "max", Max.ToString(CultureInfo.InvariantCulture));
            b.AddAttribute(14, "style", "flex:1");
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class ProgressBarLabel : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private TelerikProgressBar Bar { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        /// <summary>
        /// Position is never read, so the label span always comes before the bar, unlike Telerik,
        /// where it sets whether the label sits at the start, center or end of the bar.
        /// </summary>
        [Parameter] public ProgressBarLabelPosition Position { get; set; }
        [Parameter] public RenderFragment<ProgressBarLabelTemplateContext> Template { get; set; }

        protected override void OnParametersSet()
        {
            if (Bar != null && Bar.Label != this)
            {
                Bar.Label = this;
                Bar.Changed();
            }
        }
    }

    public class TelerikChunkProgressBar : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public double Value { get; set; }
        [Parameter] public double Max { get; set; } = 100;
        /// <summary>
        /// ChunkCount is never read, so the native progress element draws one continuous bar,
        /// unlike Telerik, which splits the bar into that many separate chunks.
        /// </summary>
        [Parameter] public int ChunkCount { get; set; } = 5;
        [Parameter] public bool Indeterminate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "progress");
            b.AddAttribute(1, "class", "k-chunk-progressbar");
            if (!Indeterminate)
            {
                b.AddAttribute(2, "value", Value.ToString(CultureInfo.InvariantCulture));
                b.AddAttribute(3, "max", Max.ToString(CultureInfo.InvariantCulture));
            }

            b.CloseElement();
        }
    }
}

namespace Telerik.Blazor.Components.Common.Icon
{
    public class TelerikIcon : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public object Icon { get; set; }
        [Parameter] public string Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b) =>
            IconRenderer.Render(b, 0, Icon, Size != null ? "k-icon-" + Size : null);
    }
}
