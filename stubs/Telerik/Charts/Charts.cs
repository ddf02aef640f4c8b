// Stands in for the Telerik UI for Blazor product: charts, drawn as a table of each series' categories and values.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    public class ChartSeriesClickEventArgs
    {
        public object DataItem { get; set; }
        public string SeriesName { get; set; }
        public int SeriesIndex { get; set; }
        public object Category { get; set; }
        public int CategoryIndex { get; set; }
        public object Value { get; set; }
    }

    public class ChartSeriesTooltipTemplateContext
    {
        public object DataItem { get; set; }
        public object Category { get; set; }
        public object Value { get; set; }
    }

    public class TelerikChart : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal List<ChartSeries> Series { get; } = new List<ChartSeries>();
        internal object[] Categories { get; set; }
        internal string Title { get; set; }

        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public EventCallback<ChartSeriesClickEventArgs> OnSeriesClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal void Changed() => InvokeAsync(StateHasChanged);

        public void Refresh() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-chart");
            b.AddAttribute(2, "style", $"width:{Width ?? "100%"};max-height:{Height ?? "none"};overflow:auto");
            b.OpenComponent<CascadingValue<TelerikChart>>(3);
            b.AddAttribute(4, "Value", this);
            b.AddAttribute(5, "IsFixed", true);
            b.AddAttribute(6, "ChildContent", ChildContent);
            b.CloseComponent();
            if (!string.IsNullOrEmpty(Title))
            {
                b.OpenElement(7, "h6");
                b.AddContent(8, Title);
                b.CloseElement();
            }

            for (int s = 0; s < Series.Count; s++)
            {
                ChartSeries series = Series[s];
                int seriesIndex = s;
                List<object> items = series.Data?.Cast<object>().ToList() ?? new List<object>();
                b.OpenElement(10, "table");
                b.AddAttribute(11, "class", "table table-sm k-chart-series");
                b.OpenElement(12, "caption");
                b.AddContent(13, $"{series.Name} ({series.Type})");
                b.CloseElement();
                b.OpenElement(14, "tbody");
                for (int i = 0; i < items.Count; i++)
                {
                    object item = items[i];
                    int index = i;
                    object category = series.CategoryField != null ? DataSourceEngine.GetValue(item, series.CategoryField)
                        : series.XField != null ? DataSourceEngine.GetValue(item, series.XField)
                        : Categories?.ElementAtOrDefault(i);
                    object value = series.Field != null ? DataSourceEngine.GetValue(item, series.Field)
                        : series.YField != null ? DataSourceEngine.GetValue(item, series.YField)
                        : item;
                    b.OpenElement(15, "tr");
                    b.AddAttribute(16, "style", OnSeriesClick.HasDelegate ? "cursor:pointer" : null);
                    b.AddAttribute(17, "onclick", EventCallback.Factory.Create(this, () => OnSeriesClick.InvokeAsync(new ChartSeriesClickEventArgs
                    {
                        DataItem = item,
                        SeriesName = series.Name,
                        SeriesIndex = seriesIndex,
                        Category = category,
                        CategoryIndex = index,
                        Value = value
                    })));
                    b.OpenElement(18, "th");
                    b.AddContent(19, DataSourceEngine.ToText(category));
                    b.CloseElement();
                    b.OpenElement(20, "td");
                    b.AddContent(21, DataSourceEngine.ToText(value));
                    b.CloseElement();
                    b.CloseElement();
                }

                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    /// <summary>A chart part that only holds settings and passes its children on.</summary>
    public abstract class ChartPart : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] internal TelerikChart Chart { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class ChartSeriesItems : ChartPart { }
    public class ChartCategoryAxes : ChartPart { }
    public class ChartValueAxes : ChartPart { }
    public class ChartXAxes : ChartPart { }
    public class ChartYAxes : ChartPart { }
    public class ChartValueAxis : ChartPart { }
    public class ChartXAxis : ChartPart { }

    public class ChartSeries : ChartPart, IDisposable
    {
        [Parameter] public ChartSeriesType? Type { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public IEnumerable Data { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string CategoryField { get; set; }
        [Parameter] public string ExplodeField { get; set; }
        [Parameter] public string XField { get; set; }
        [Parameter] public string YField { get; set; }
        [Parameter] public string Color { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null && !Chart.Series.Contains(this))
            {
                Chart.Series.Add(this);
            }

            Chart?.Changed();
        }

        public void Dispose() => Chart?.Series.Remove(this);
    }

    public class ChartCategoryAxis : ChartPart
    {
        [Parameter] public object[] Categories { get; set; }
        [Parameter] public object[] AxisCrossingValue { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.Categories = Categories;
                Chart.Changed();
            }
        }
    }

    public class ChartYAxis : ChartPart
    {
        [Parameter] public object[] Categories { get; set; }
    }

    public class ChartTitle : ChartPart
    {
        [Parameter] public string Text { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null && Chart.Title != Text)
            {
                Chart.Title = Text;
                Chart.Changed();
            }
        }
    }

    public class ChartLegend : ChartPart
    {
        [Parameter] public ChartLegendPosition? Position { get; set; }
    }

    public class ChartTooltip : ChartPart
    {
        [Parameter] public bool? Visible { get; set; }
        [Parameter] public bool? Shared { get; set; }
    }

    public class ChartSeriesLabels : ChartPart
    {
        [Parameter] public bool? Visible { get; set; }
    }

    public class ChartSeriesMarkers : ChartPart
    {
        [Parameter] public ChartSeriesMarkersType? Type { get; set; }
        [Parameter] public double? BorderRadius { get; set; }
    }

    public class ChartSeriesStack : ChartPart
    {
        [Parameter] public bool? Enabled { get; set; }
    }

    public class ChartSeriesTooltip : ChartPart
    {
        [Parameter] public bool? Visible { get; set; }
        [Parameter] public RenderFragment<ChartSeriesTooltipTemplateContext> Template { get; set; }
    }

    public class ChartCategoryAxisLabels : ChartPart { }

    public class ChartCategoryAxisLabelsRotation : ChartPart
    {
        [Parameter] public object Angle { get; set; }
    }

    public class ChartValueAxisLabels : ChartPart
    {
        [Parameter] public string Format { get; set; }
    }

    public class ChartValueAxisMajorGridLines : ChartPart
    {
        [Parameter] public bool? Visible { get; set; }
    }

    public class ChartValueAxisTitle : ChartPart
    {
        [Parameter] public string Text { get; set; }
    }

    public class ChartXAxisLabels : ChartPart
    {
        [Parameter] public string Template { get; set; }
    }
}
