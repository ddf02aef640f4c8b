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

        private object[] _categories;

        /// <summary>Categories from the category axis, for series that name no CategoryField.</summary>
        internal object[] Categories
        {
            get => _categories;
            set
            {
                if (!ReferenceEquals(_categories, value))
                {
                    _categories = value;
                    CategoriesChanged?.Invoke();
                }
            }
        }

        internal event Action CategoriesChanged;

        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public EventCallback<ChartSeriesClickEventArgs> OnSeriesClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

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

    /// <summary>
    /// The settings of one series held as data, for a page that prepares a series (such as a
    /// drill-down) before a chart shows it: a ChartSeries takes these same values as parameters.
    /// </summary>
    public class ChartSeriesDescriptor
    {
        public string Name { get; set; }
        public object Data { get; set; }
        public ChartSeriesType? Type { get; set; }
        public string Field { get; set; }
        public string CategoryField { get; set; }
        public string ExplodeField { get; set; }
    }

    public class ChartSeriesItems : ChartPart { }
    public class ChartCategoryAxes : ChartPart { }
    public class ChartValueAxes : ChartPart { }
    public class ChartXAxes : ChartPart { }
    public class ChartYAxes : ChartPart { }
    public class ChartValueAxis : ChartPart { }
    public class ChartXAxis : ChartPart { }

    /// <summary>One series, shown as a table of its categories and values; a row click raises the chart's OnSeriesClick.</summary>
    public class ChartSeries : ChartPart, IDisposable
    {
        private TelerikChart _subscribed;

        [Parameter] public ChartSeriesType? Type { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public IEnumerable Data { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string CategoryField { get; set; }
        /// <summary>
        /// Color and ExplodeField change nothing here, and Type shows only in the caption; the
        /// product paints the series in Color and pulls out the pie or donut slice whose
        /// ExplodeField is true.
        /// </summary>
        [Parameter] public string ExplodeField { get; set; }
        [Parameter] public string XField { get; set; }
        [Parameter] public string YField { get; set; }
        [Parameter] public string Color { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null && _subscribed == null)
            {
                _subscribed = Chart;
                _subscribed.CategoriesChanged += Redraw;
            }
        }

        private void Redraw() => InvokeAsync(StateHasChanged);

        public void Dispose()
        {
            if (_subscribed != null)
            {
                _subscribed.CategoriesChanged -= Redraw;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<object> items = Data?.Cast<object>().ToList() ?? new List<object>();
            b.OpenElement(0, "table");
            b.AddAttribute(1, "class", "table table-sm k-chart-series");
            b.OpenElement(2, "caption");
            b.AddContent(3, $"{Name} ({Type})");
            b.CloseElement();
            b.OpenElement(4, "tbody");
            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                int index = i;
                object category = CategoryField != null ? DataSourceEngine.GetValue(item, CategoryField)
                    : XField != null ? DataSourceEngine.GetValue(item, XField)
                    : Chart?.Categories?.ElementAtOrDefault(i);
                object value = Field != null ? DataSourceEngine.GetValue(item, Field)
                    : YField != null ? DataSourceEngine.GetValue(item, YField)
                    : item;
                b.OpenElement(5, "tr");
                if (Chart?.OnSeriesClick.HasDelegate == true)
                {
                    b.AddAttribute(6, "style", "cursor:pointer");
                    b.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => Chart.OnSeriesClick.InvokeAsync(new ChartSeriesClickEventArgs
                    {
                        DataItem = item,
                        SeriesName = Name,
                        Category = category,
                        CategoryIndex = index,
                        Value = value
                    })));
                }

                b.OpenElement(8, "th");
                b.AddContent(9, DataSourceEngine.ToText(category));
                b.CloseElement();
                b.OpenElement(10, "td");
                b.AddContent(11, DataSourceEngine.ToText(value));
                b.CloseElement();
                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }
    }

    public class ChartCategoryAxis : ChartPart
    {
        [Parameter] public object[] Categories { get; set; }
        /// <summary>
        /// AxisCrossingValue is ignored here; in the product it sets where the value axes cross
        /// this category axis.
        /// </summary>
        [Parameter] public object[] AxisCrossingValue { get; set; }

        protected override void OnParametersSet()
        {
            if (Chart != null)
            {
                Chart.Categories = Categories;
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

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                b.OpenElement(0, "h6");
                b.AddAttribute(1, "class", "k-chart-title");
                b.AddContent(2, Text);
                b.CloseElement();
            }
        }
    }

    public class ChartLegend : ChartPart
    {
        /// <summary>
        /// No legend is drawn here, whatever the Position; the product draws a legend of the series
        /// names on that side.
        /// </summary>
        [Parameter] public ChartLegendPosition? Position { get; set; }
    }

    public class ChartTooltip : ChartPart
    {
        [Parameter] public bool? Visible { get; set; }
        [Parameter] public bool? Shared { get; set; }
    }

    public class ChartSeriesLabels : ChartPart
    {
        /// <summary>
        /// Series labels are never drawn here, Visible or not; the product shows each point's value
        /// beside it when Visible is true.
        /// </summary>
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
        /// <summary>
        /// Template is never rendered and no tooltip appears in this stub; the product shows the
        /// template when the pointer rests on a point.
        /// </summary>
        [Parameter] public RenderFragment<ChartSeriesTooltipTemplateContext> Template { get; set; }
    }

    public class ChartCategoryAxisLabels : ChartPart { }

    public class ChartCategoryAxisLabelsRotation : ChartPart
    {
        [Parameter] public object Angle { get; set; }
    }

    public class ChartValueAxisLabels : ChartPart
    {
        /// <summary>
        /// No axis labels are drawn here, so Format is unused; the product formats the value axis
        /// labels with it.
        /// </summary>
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
