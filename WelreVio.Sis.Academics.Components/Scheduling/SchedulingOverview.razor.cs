/*
 * Renders a scheduling dashboard as a hand-built Blazor render tree with four parts: a term combo
 * box, a bar chart of seat capacity, a funnel chart of per-faculty load and a heatmap of classroom
 * utilization. OnInitializedAsync fills the component's fields one after another. It reads the
 * term list and the faculty list over HTTP and builds the remaining series in code, and
 * BuildRenderTree reads those fields on every render. The two upper cards are emitted only once
 * their ChartDataModel has a non-null Level1Data, so they stay hidden until loading assigns them.
 * The heatmap card is always emitted and starts with an empty list. Its points carry week labels
 * worked out from the current date, stepping back one week each time the hard-coded week number
 * changes.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Scheduling;

/// <summary>
/// All UI comes from the BuildRenderTree override, so every Open call there must be paired with the
/// matching Close call at the same nesting level.
/// </summary>
public class SchedulingOverview : ComponentBase
{
    /// <summary>
    /// Injected before OnInitializedAsync runs; every HTTP call here creates a client from it under
    /// the name AcademicsAPI, so a named client must be registered under exactly that name.
    /// </summary>
    [Inject] private IHttpClientFactory? _httpClientFactory { get; set; }

    /// <summary>
    /// Filled by GetData during initialization; holds per-campus yearly counts in their own nested
    /// model rather than the two-level chart model.
    /// </summary>
    private EnrollmentByYearModel _enrollmentByYearData { get; set; } = new();
    /// <summary>
    /// Filled by GetEnrollData with one Level1 entry per college and one Level2 entry per student
    /// level.
    /// </summary>
    private ChartDataModel _currentEnrollmentsData { get; set; } = new();
    /// <summary>
    /// Starts as a ChartDataModel whose Level1Data is null, which is exactly what the capacity
    /// card's render check tests, so that card appears only after GetCapacityData's result has been
    /// assigned.
    /// </summary>
    private ChartDataModel _capacityData { get; set; } = new();
    /// <summary>
    /// Same null-Level1Data starting state as _capacityData; GetFacultyData replaces it with a
    /// single series named x.
    /// </summary>
    private ChartDataModel _facultyData { get; set; } = new();
    /// <summary>
    /// Bound directly as the heatmap series Data; initialization assigns it twice, first the
    /// 12-week list and then the 24-week list that replaces it.
    /// </summary>
    private List<HeatmapData> _heatMapData { get; set; } = new();
    /// <summary>
    /// Set inside GetFacultyData as a side effect of building _facultyData; each faculty's Name
    /// becomes one funnel category.
    /// </summary>
    private FacultyListModel[] _facultyList = new FacultyListModel[] { };

    /// <summary>
    /// Stays 0 until the term list loads with at least one item; the combo box writes it back
    /// through its ValueChanged callback.
    /// </summary>
    private int _selectedTermId { get; set; }
    /// <summary>
    /// Starts as an empty array so the combo box has Data to bind before the request completes.
    /// </summary>
    private ReferenceItemModel[] _termList = new ReferenceItemModel[] { };

    /// <summary>
    /// Sequence numbers in each builder call identify the source position for Blazor's diffing, so
    /// they are constants, never computed, and the same number is reused on every loop iteration;
    /// keep them in increasing source order when adding calls. Each nested RenderFragment lambda
    /// gets its own builder and runs when that child component renders, so it reads the fields at
    /// that moment rather than when this method ran.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Outer padded wrapper; it is closed by the second of the two final CloseElement calls,
        // after the row holding all three cards has been closed.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-12");
        // Value, ValueChanged and ValueExpression together do by hand what @bind-Value would
        // generate; TextField and ValueField name ReferenceItemModel properties that the combo box
        // reads by name, so renaming those properties breaks it without a compile error.
        builder.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(6);
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "Data", _termList);
        builder.AddAttribute(9, "TextField", "Name");
        builder.AddAttribute(10, "ValueField", "Id");
        // Read from the field at render time; after ValueChanged updates the field, the next
        // render passes the new id back in.
        builder.AddAttribute(11, "Value", _selectedTermId);
        // Created with this component as receiver, so once the lambda has stored the id the
        // component re-renders.
        builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _selectedTermId = value; }));
        // The cast turns the lambda into an expression tree naming the bound field, which is the
        // form the ValueExpression parameter takes.
        builder.AddAttribute(13, "ValueExpression", (Expression<Func<int>>)(() => _selectedTermId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "row");

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-xl-6");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "kd-border kd-rounded pt-4");
        // Fields start with Level1Data null, so on the first render, which Blazor performs while
        // OnInitializedAsync is still awaiting, this card is skipped; the surrounding bordered
        // divs are still emitted and stay empty.
        if (_capacityData?.Level1Data != null)
        {
            builder.OpenComponent<TelerikCard>(21);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(23);
                card.AddAttribute(24, "ChildContent", (RenderFragment)(header =>
                {
                    header.AddContent(25, "Scheduling Capacity - Taken/Waitlist");
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(27);
                card.AddAttribute(28, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikChart>(29);
                    body.AddAttribute(30, "Height", "230px");
                    body.AddAttribute(31, "ChildContent", (RenderFragment)(chart =>
                    {
                        chart.OpenComponent<ChartTooltip>(32);
                        chart.AddAttribute(33, "Visible", true);
                        chart.AddAttribute(34, "Shared", true);
                        chart.CloseComponent();

                        chart.OpenComponent<ChartSeriesItems>(36);
                        chart.AddAttribute(37, "ChildContent", (RenderFragment)(items =>
                        {
                            // One bar series per Level1 entry; with the capacity data that is
                            // three series (Seats, Taken, Wait List) drawn side by side in each of
                            // the four categories taken from the Level2 names.
                            foreach (var c in _capacityData.Level1Data)
                            {
                                items.OpenComponent<ChartSeries>(38);
                                items.AddAttribute(39, "Type", ChartSeriesType.Bar);
                                items.AddAttribute(40, "Name", c.Name);
                                // Field and CategoryField below are property names looked up on
                                // each Level2Model, so renaming Value or Name there breaks the
                                // chart without a compile error.
                                items.AddAttribute(41, "Data", c.Level2Data);
                                items.AddAttribute(42, "Field", "Value");
                                items.AddAttribute(43, "CategoryField", "Name");
                                items.CloseComponent();
                            }
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartValueAxes>(45);
                        chart.AddAttribute(46, "ChildContent", (RenderFragment)(axes =>
                        {
                            axes.OpenComponent<ChartValueAxis>(47);
                            axes.AddAttribute(48, "ChildContent", (RenderFragment)(axis =>
                            {
                                axis.OpenComponent<ChartValueAxisMajorGridLines>(49);
                                axis.AddAttribute(50, "Visible", false);
                                axis.CloseComponent();
                            }));
                            axes.CloseComponent();
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartCategoryAxes>(52);
                        chart.AddAttribute(53, "ChildContent", (RenderFragment)(axes =>
                        {
                            axes.OpenComponent<ChartCategoryAxis>(54);
                            axes.AddAttribute(55, "AxisCrossingValue", new object[] { 20, 0 });
                            axes.CloseComponent();
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartLegend>(57);
                        chart.AddAttribute(58, "Position", ChartLegendPosition.Bottom);
                        chart.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "col-xl-6");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "kd-border kd-rounded pt-4");
        // Same hidden-until-loaded rule as the capacity card, keyed on _facultyData.
        if (_facultyData?.Level1Data != null)
        {
            builder.OpenComponent<TelerikCard>(64);
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(66);
                card.AddAttribute(67, "ChildContent", (RenderFragment)(header =>
                {
                    header.AddContent(68, "Faculty Load");
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(70);
                card.AddAttribute(71, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikChart>(72);
                    body.AddAttribute(73, "Height", "230px");
                    body.AddAttribute(74, "ChildContent", (RenderFragment)(chart =>
                    {
                        chart.OpenComponent<ChartTooltip>(75);
                        chart.AddAttribute(76, "Visible", true);
                        chart.AddAttribute(77, "Shared", true);
                        chart.CloseComponent();

                        chart.OpenComponent<ChartSeriesItems>(79);
                        chart.AddAttribute(80, "ChildContent", (RenderFragment)(items =>
                        {
                            // GetFacultyData always yields exactly one Level1 entry, so this loop
                            // emits a single funnel series whose segments are the faculties.
                            foreach (var c in _facultyData.Level1Data)
                            {
                                items.OpenComponent<ChartSeries>(81);
                                // Funnel segments follow the order of c.Level2Data, which
                                // GetFacultyData has already sorted from largest to smallest
                                // value.
                                items.AddAttribute(82, "Type", ChartSeriesType.Funnel);
                                items.AddAttribute(83, "Name", c.Name);
                                items.AddAttribute(84, "Data", c.Level2Data);
                                items.AddAttribute(85, "Field", "Value");
                                items.AddAttribute(86, "CategoryField", "Name");
                                items.AddAttribute(87, "ChildContent", (RenderFragment)(series =>
                                {
                                    series.OpenComponent<ChartSeriesTooltip>(88);
                                    series.AddAttribute(89, "Visible", true);
                                    // Gives this series its own tooltip template with one line per
                                    // point; for a faculty with value 37 it shows the faculty
                                    // name, a spaced colon and 37.
                                    series.AddAttribute(90, "Template", (RenderFragment<ChartSeriesTooltipTemplateContext>)(context => tooltip =>
                                    {
                                        // The as-cast yields null for anything that is not a
                                        // Level2Model, so this template relies on the series being
                                        // bound to Level2Data.
                                        var d = context.DataItem as Level2Model;
                                        tooltip.OpenElement(91, "div");
                                        tooltip.AddContent(92, $"{d.Name} : {d.Value}");
                                        tooltip.CloseElement();
                                    }));
                                    series.CloseComponent();
                                }));
                                items.CloseComponent();
                            }
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartValueAxes>(94);
                        chart.AddAttribute(95, "ChildContent", (RenderFragment)(axes =>
                        {
                            axes.OpenComponent<ChartValueAxis>(96);
                            axes.AddAttribute(97, "ChildContent", (RenderFragment)(axis =>
                            {
                                axis.OpenComponent<ChartValueAxisMajorGridLines>(98);
                                axis.AddAttribute(99, "Visible", false);
                                axis.CloseComponent();
                                axis.OpenComponent<ChartValueAxisLabels>(101);
                                // Everything outside the {0} placeholder is literal text, so a
                                // value of 25 is labelled 25.0%; the decimal digit is fixed text,
                                // not a computed fraction.
                                axis.AddAttribute(102, "Format", "{0}.0%");
                                axis.CloseComponent();
                            }));
                            axes.CloseComponent();
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartCategoryAxes>(104);
                        chart.AddAttribute(105, "ChildContent", (RenderFragment)(axes =>
                        {
                            axes.OpenComponent<ChartCategoryAxis>(106);
                            axes.AddAttribute(107, "AxisCrossingValue", new object[] { 20, 0 });
                            axes.CloseComponent();
                        }));
                        chart.CloseComponent();

                        chart.OpenComponent<ChartLegend>(109);
                        chart.AddAttribute(110, "Position", ChartLegendPosition.Right);
                        chart.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        // The heatmap card spans the full row and, unlike the two cards above, has no data check,
        // so it is emitted with the initially empty _heatMapData on the first render.
        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "class", "col-12 py-4");
        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "class", "kd-border kd-rounded");
        builder.OpenComponent<TelerikCard>(116);
        builder.AddAttribute(117, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(118);
            card.AddAttribute(119, "ChildContent", (RenderFragment)(header =>
            {
                header.AddContent(120, "Classroom Utilization last 24 weeks");
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(122);
            card.AddAttribute(123, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikChart>(124);
                body.AddAttribute(125, "Width", "100%");
                body.AddAttribute(126, "Height", "300px");
                body.AddAttribute(127, "ChildContent", (RenderFragment)(chart =>
                {
                    chart.OpenComponent<ChartLegend>(128);
                    chart.AddAttribute(129, "Position", ChartLegendPosition.Top);
                    chart.CloseComponent();

                    chart.OpenComponent<ChartSeriesItems>(131);
                    chart.AddAttribute(132, "ChildContent", (RenderFragment)(items =>
                    {
                        // A single heatmap series with no loop; all weeks and days live in one
                        // flat list of points.
                        items.OpenComponent<ChartSeries>(133);
                        items.AddAttribute(134, "Type", ChartSeriesType.Heatmap);
                        items.AddAttribute(135, "Name", "Percent Utilized");
                        // Each HeatmapData item supplies Week for the column, Day for the row and
                        // Value for the cell colour; the XField, YField and Field strings must
                        // match the HeatmapData property names exactly.
                        items.AddAttribute(136, "Data", _heatMapData);
                        items.AddAttribute(137, "Color", "#333333");
                        items.AddAttribute(138, "XField", "Week");
                        items.AddAttribute(139, "YField", "Day");
                        items.AddAttribute(140, "Field", "Value");
                        items.AddAttribute(141, "ChildContent", (RenderFragment)(series =>
                        {
                            series.OpenComponent<ChartSeriesTooltip>(142);
                            series.AddAttribute(143, "Visible", true);
                            series.AddAttribute(144, "Template", (RenderFragment<ChartSeriesTooltipTemplateContext>)(context => tooltip =>
                            {
                                // As with the faculty tooltip, the cast relies on every item in
                                // _heatMapData being a HeatmapData; Value is already scaled by the
                                // loaders, so a raw 14 from the first pass shows as 98%.
                                var a = context.DataItem as HeatmapData;
                                tooltip.OpenElement(145, "div");
                                tooltip.AddContent(146, $"{a.Value}% used on {a.Day}, week {a.Week}");
                                tooltip.CloseElement();
                            }));
                            series.CloseComponent();

                            // Rounded-rectangle markers with radius 5 give each heatmap cell its
                            // shape.
                            series.OpenComponent<ChartSeriesMarkers>(148);
                            series.AddAttribute(149, "Type", ChartSeriesMarkersType.RoundedRect);
                            series.AddAttribute(150, "BorderRadius", 5d);
                            series.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    chart.CloseComponent();

                    chart.OpenComponent<ChartXAxes>(152);
                    chart.AddAttribute(153, "ChildContent", (RenderFragment)(axes =>
                    {
                        axes.OpenComponent<ChartXAxis>(154);
                        axes.AddAttribute(155, "ChildContent", (RenderFragment)(axis =>
                        {
                            axis.OpenComponent<ChartXAxisLabels>(156);
                            // The template prints the raw category value, which is the MM/dd label
                            // built in the loading methods.
                            axis.AddAttribute(157, "Template", "#= value #");
                            axis.CloseComponent();
                        }));
                        axes.CloseComponent();
                    }));
                    chart.CloseComponent();

                    chart.OpenComponent<ChartYAxes>(159);
                    chart.AddAttribute(160, "ChildContent", (RenderFragment)(axes =>
                    {
                        axes.OpenComponent<ChartYAxis>(161);
                        // Fixes the seven rows; every Day string in the heatmap data must equal
                        // one of these entries exactly, as the loaders do, though they do not
                        // always list the days in this order.
                        axes.AddAttribute(162, "Categories", YAxisCategories);
                        axes.CloseComponent();
                    }));
                    chart.CloseComponent();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Raw markup added after the outer div closes, at the top level of this component's
        // output; it defines the chart-item class with a 50% width and a 500px minimum.
        builder.AddMarkupContent(164, "<style>\n    .chart-item {\n        width: 50%;\n        min-width: 500px;\n    }\n\n</style>");
    }

    /// <summary>
    /// Runs once per component instance. Because the first await normally does not complete
    /// synchronously, Blazor renders once with the initial field values and again after this whole
    /// method finishes, so the intermediate assignments below are not guaranteed to be seen; the
    /// final state is what shows.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // The client is disposed when the method returns; the factory owns the underlying handler,
        // so disposing the client does not tear down pooled connections.
        using var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

        // The relative path resolves against the named client's base address; GetFromJsonAsync
        // throws on a non-success status, which aborts the rest of initialization, and returns
        // null for a JSON null body, which the next line guards against.
        _termList = await httpClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Terms");
        // Picks the first returned term as the default; with a null or empty list the id stays 0.
        if (_termList != null && _termList.Any()) { _selectedTermId = _termList.First().Id; }

        // The loads run one after another, not in parallel; apart from GetFacultyData, each helper
        // awaits only a 1 ms delay before returning fixed data.
        _enrollmentByYearData = await GetData();
        _currentEnrollmentsData = await GetEnrollData();
        _heatMapData = await GetHeatMapData();
        _capacityData = await GetCapacityData();
        // GetFacultyData makes the second HTTP request and also sets _facultyList.
        _facultyData = await GetFacultyData();

        // Overwrites the 12-week list assigned above with the 24-week list, which has the same
        // first 12 weeks and appends 12 earlier ones, matching the card title.
        _heatMapData = await GetHeatMapDataFull();

        // ComponentBase's own implementation is called last, after all fields have been set.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Reads all faculties and gives each a random load from 10 to 49 inclusive, since Random.Next
    /// excludes its upper bound. It returns them as one series sorted by descending value, so
    /// repeated page loads show different numbers and a different order.
    /// </summary>
    private async Task<ChartDataModel> GetFacultyData()
    {
        using var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

        // The endpoint must return a JSON array; an empty array yields a series with no points.
        _facultyList = await httpClient.GetFromJsonAsync<FacultyListModel[]>($"Faculties");

        var data = new List<Level2Model>();
        // A new unseeded Random per call, so values are not reproducible between loads.
        var r = new Random();
        foreach (var i in _facultyList)
        {
            data.Add(new Level2Model { Name = i.Name, Value = r.Next(10, 50) });
        }

        // Sorting happens here rather than in the loop; equal random values keep their
        // faculty-list order because OrderByDescending is a stable sort.
        return (new ChartDataModel
        {
            Level1Data = new List<Level1Model>() {
                new Level1Model {
                    Name = "x",
                    Level2Data = data.OrderByDescending(o => o.Value).ToList()
                }
            } });
    }

    /// <summary>
    /// Returns fixed data: three series that each list the same four term names in the same order.
    /// In the third category that gives 3209 seats, 2900 taken and 250 on the wait list.
    /// </summary>
    private async Task<ChartDataModel> GetCapacityData()
    {
        // The 1 ms delay makes the method complete asynchronously, giving it the same awaitable
        // shape as the HTTP-backed loader.
        await Task.Delay(1);

        return new ChartDataModel()
        {
            Level1Data = new()
            {
                new() {
                    Name = "Seats",
                    Level2Data = new()
                    {
                        new() { Name = "Fall 2020", Value = 2800 },
                        new() { Name = "Spring 2021", Value = 2900 },
                        new() { Name = "Fall 2021", Value = 3209 },
                        new() { Name = "Spring 2022", Value = 3100 }
                    }
                },
                new() {
                    Name = "Taken",
                    Level2Data = new()
                    {
                        new() { Name = "Fall 2020", Value = 2700 },
                        new() { Name = "Spring 2021", Value = 2468 },
                        new() { Name = "Fall 2021", Value = 2900 },
                        new() { Name = "Spring 2022", Value = 2500 }
                    }
                },
                new() {
                    Name = "Wait List",
                    Level2Data = new()
                    {
                        new() { Name = "Fall 2020", Value = 55 },
                        new() { Name = "Spring 2021", Value = 22 },
                        new() { Name = "Fall 2021", Value = 250 },
                        new() { Name = "Spring 2022", Value = 18}
                    }
                }
            }
        };
    }

    /// <summary>
    /// Fixed enrollment counts for three colleges across the same six student levels, each list in
    /// the same level order; the first college has 413 in the first level and 59 in the last.
    /// </summary>
    private async Task<ChartDataModel> GetEnrollData()
    {
        await Task.Delay(1);

        return new ChartDataModel()
        {
            Level1Data = new()
            {
                new() {
                    Name = "College of Arts and Sciences",
                    Level2Data = new()
                    {
                        new() { Name = "Freshman", Value = 413 },
                        new() { Name = "Sophomore", Value = 368 },
                        new() { Name = "Junior", Value = 280 },
                        new() { Name = "Senior", Value = 250 },
                        new() { Name = "Graduate", Value = 103 },
                        new() { Name = "Non-Degree", Value = 59 }
                    }
                },
                new() {
                    Name = "College of Engineering",
                    Level2Data = new()
                    {
                        new() { Name = "Freshman", Value = 248 },
                        new() { Name = "Sophomore", Value = 221 },
                        new() { Name = "Junior", Value = 168 },
                        new() { Name = "Senior", Value = 150 },
                        new() { Name = "Graduate", Value = 62 },
                        new() { Name = "Non-Degree", Value = 35 }
                    }
                },
                new() {
                    Name = "College of Law",
                    Level2Data = new()
                    {
                        new() { Name = "Freshman", Value = 165 },
                        new() { Name = "Sophomore", Value = 147 },
                        new() { Name = "Junior", Value = 112 },
                        new() { Name = "Senior", Value = 100 },
                        new() { Name = "Graduate", Value = 41 },
                        new() { Name = "Non-Degree", Value = 24 }
                    }
                },
            }
        };
    }

    /// <summary>
    /// Fixed yearly enrollment per campus. The Total campus is written out, not summed, so its
    /// values must be kept equal to the other two by hand: first year 1950 + 318 = 2268, last year
    /// 2589 + 358 = 2947.
    /// </summary>
    private async Task<EnrollmentByYearModel> GetData()
    {
        await Task.Delay(1);

        return new EnrollmentByYearModel()
        {
            Campuses = new()
            {
                new()
                {
                    Name = "Main campus",
                    Years = new()
                    {
                        new() { Name = "2015", Value = 1950 },
                        new() { Name = "2016", Value = 2200 },
                        new() { Name = "2017", Value = 2408 },
                        new() { Name = "2018", Value = 2552 },
                        new() { Name = "2019", Value = 2589 },
                        new() { Name = "2020", Value = 2105 },
                        new() { Name = "2021", Value = 2589 }
                    }
                },
                new()
                {
                    Name = "South campus",
                    Years = new()
                    {
                        new() { Name = "2015", Value = 318 },
                        new() { Name = "2016", Value = 350 },
                        new() { Name = "2017", Value = 380 },
                        new() { Name = "2018", Value = 379 },
                        new() { Name = "2019", Value = 395 },
                        new() { Name = "2020", Value = 315 },
                        new() { Name = "2021", Value = 358 }
                    }
                },
                new()
                {
                    Name = "Total",
                    Years = new()
                    {
                        new() { Name = "2015", Value = 2268 },
                        new() { Name = "2016", Value = 2550 },
                        new() { Name = "2017", Value = 2788 },
                        new() { Name = "2018", Value = 2931 },
                        new() { Name = "2019", Value = 2984 },
                        new() { Name = "2020", Value = 2420 },
                        new() { Name = "2021", Value = 2947 }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Shape of GetData's result: a list of campuses, each with named yearly values.
    /// </summary>
    private class EnrollmentByYearModel
    {
        public List<CampusEnrollment> Campuses { get; set; } = new();
    }
    private class CampusEnrollment
    {
        public string Name { get; set; }
        public List<YearEnrollment> Years { get; set; } = new();
    }
    /// <summary>
    /// Name holds the year as text and Value the count.
    /// </summary>
    private class YearEnrollment
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// Two-level chart shape: each Level1Model becomes one chart series and its Level2Data the
    /// points of that series.
    /// </summary>
    private class ChartDataModel
    {
        /// <summary>
        /// No initializer, so a new ChartDataModel has null Level1Data; the render checks treat
        /// that null as not loaded yet.
        /// </summary>
        public List<Level1Model> Level1Data { get; set; }
    }

    private class Level1Model
    {
        public string Name { get; set; }
        public List<Level2Model> Level2Data { get; set; }
    }
    /// <summary>
    /// Chart point with Name as the category and Value as the plotted number; decimal, so both the
    /// random int loads and the fixed counts convert implicitly.
    /// </summary>
    private class Level2Model
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
    }
    /// <summary>
    /// Public nested class holding one heatmap cell; both loaders produce these and the tooltip
    /// casts back to it. Week holds the MM/dd label after loading, though the hard-coded tables
    /// first fill it with week numbers.
    /// </summary>
    public class HeatmapData
    {
        public string Week { get; set; }
        public string Day { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// Builds 12 weeks of utilization, 84 points, from a fixed table of raw values, then relabels
    /// each week with a date and multiplies every value by 7.
    /// </summary>
    private async Task<List<HeatmapData>> GetHeatMapData()
    {
        await Task.Delay(1);
        // After relabelling, week 1 is the most recent week and week 12 the oldest; within week 1
        // the days run Sun to Mon, which changes only the list order, not the labels.
        var result = new List<HeatmapData>()
        {
            new() { Week = "1", Day = "Sun", Value = 0 },
            new() { Week = "1", Day = "Sat", Value = 0 },
            new() { Week = "1", Day = "Fri", Value = 10 },
            new() { Week = "1", Day = "Thu", Value = 14 },
            new() { Week = "1", Day = "Wed", Value = 7 },
            new() { Week = "1", Day = "Tue", Value = 4 },
            new() { Week = "1", Day = "Mon", Value = 8 },

            new() { Week = "2", Day = "Mon", Value = 6 },
            new() { Week = "2", Day = "Tue", Value = 6 },
            new() { Week = "2", Day = "Wed", Value = 9 },
            new() { Week = "2", Day = "Thu", Value = 12 },
            new() { Week = "2", Day = "Fri", Value = 12 },
            new() { Week = "2", Day = "Sat", Value = 3 },
            new() { Week = "2", Day = "Sun", Value = 0 },

            new() { Week = "3", Day = "Mon", Value = 5 },
            new() { Week = "3", Day = "Tue", Value = 5 },
            new() { Week = "3", Day = "Wed", Value = 8 },
            new() { Week = "3", Day = "Thu", Value = 11 },
            new() { Week = "3", Day = "Fri", Value = 0 },
            new() { Week = "3", Day = "Sat", Value = 1 },
            new() { Week = "3", Day = "Sun", Value = 0 },

            new() { Week = "4", Day = "Mon", Value = 11 },
            new() { Week = "4", Day = "Tue", Value = 6 },
            new() { Week = "4", Day = "Wed", Value = 5 },
            new() { Week = "4", Day = "Thu", Value = 10 },
            new() { Week = "4", Day = "Fri", Value = 12 },
            new() { Week = "4", Day = "Sat", Value = 3 },
            new() { Week = "4", Day = "Sun", Value = 0 },

            new() { Week = "5", Day = "Mon", Value = 9 },
            new() { Week = "5", Day = "Tue", Value = 7 },
            new() { Week = "5", Day = "Wed", Value = 6 },
            new() { Week = "5", Day = "Thu", Value = 5 },
            new() { Week = "5", Day = "Fri", Value = 8 },
            new() { Week = "5", Day = "Sat", Value = 2 },
            new() { Week = "5", Day = "Sun", Value = 0 },

            new() { Week = "6", Day = "Mon", Value = 6 },
            new() { Week = "6", Day = "Tue", Value = 4 },
            new() { Week = "6", Day = "Wed", Value = 7 },
            new() { Week = "6", Day = "Thu", Value = 14 },
            new() { Week = "6", Day = "Fri", Value = 10 },
            new() { Week = "6", Day = "Sat", Value = 2 },
            new() { Week = "6", Day = "Sun", Value = 0 },

            new() { Week = "7", Day = "Mon", Value = 4 },
            new() { Week = "7", Day = "Tue", Value = 6 },
            new() { Week = "7", Day = "Wed", Value = 9 },
            new() { Week = "7", Day = "Thu", Value = 2 },
            new() { Week = "7", Day = "Fri", Value = 4 },
            new() { Week = "7", Day = "Sat", Value = 0 },
            new() { Week = "7", Day = "Sun", Value = 0 },

            new() { Week = "8", Day = "Mon", Value = 11 },
            new() { Week = "8", Day = "Tue", Value = 4 },
            new() { Week = "8", Day = "Wed", Value = 7 },
            new() { Week = "8", Day = "Thu", Value = 14 },
            new() { Week = "8", Day = "Fri", Value = 10 },
            new() { Week = "8", Day = "Sat", Value = 0 },
            new() { Week = "8", Day = "Sun", Value = 0 },

            new() { Week = "9", Day = "Mon", Value = 5 },
            new() { Week = "9", Day = "Tue", Value = 4 },
            new() { Week = "9", Day = "Wed", Value = 7 },
            new() { Week = "9", Day = "Thu", Value = 4},
            new() { Week = "9", Day = "Fri", Value = 1 },
            new() { Week = "9", Day = "Sat", Value = 0 },
            new() { Week = "9", Day = "Sun", Value = 0 },

            new() { Week = "10", Day = "Mon", Value = 3 },
            new() { Week = "10", Day = "Tue", Value = 6 },
            new() { Week = "10", Day = "Wed", Value = 9 },
            new() { Week = "10", Day = "Thu", Value = 12 },
            new() { Week = "10", Day = "Fri", Value = 12 },
            new() { Week = "10", Day = "Sat", Value = 4 },
            new() { Week = "10", Day = "Sun", Value = 0 },

            new() { Week = "11", Day = "Mon", Value = 1 },
            new() { Week = "11", Day = "Tue", Value = 4 },
            new() { Week = "11", Day = "Wed", Value = 7 },
            new() { Week = "11", Day = "Thu", Value = 10 },
            new() { Week = "11", Day = "Fri", Value = 10 },
            new() { Week = "11", Day = "Sat", Value = 0 },
            new() { Week = "11", Day = "Sun", Value = 0 },


            new() { Week = "12", Day = "Mon", Value = 0 },
            new() { Week = "12", Day = "Tue", Value = 4 },
            new() { Week = "12", Day = "Wed", Value = 7 },
            new() { Week = "12", Day = "Thu", Value = 8 },
            new() { Week = "12", Day = "Fri", Value = 10 },
            new() { Week = "12", Day = "Sat", Value = 0 },
            new() { Week = "12", Day = "Sun", Value = 0 }
        };

        // i remembers the previous item's week number; starting empty guarantees the first item
        // counts as a new week.
        var i = string.Empty;
        // DayOfWeek counts Sunday as 0, so this lands on a Monday. On a Wednesday (3) it adds -2
        // days, on a Monday (1) it adds 0, and on a Sunday (0) it adds +1, giving the Monday
        // after. The time of day is kept but never shown.
        var dt = DateTime.Now.AddDays(((int)DateTime.Now.DayOfWeek * -1) + 1);
        var result1 = new List<HeatmapData>();
        foreach (var item in result)
        {
            // Steps back one week whenever the week number changes, so items of one week must be
            // contiguous. The first item moves straight to the Monday one week before the current
            // one, and week 12 ends 12 weeks back. A week number that reappears later would step
            // back again and get a new label.
            if (i != item.Week) { dt = dt.AddDays(-7); }
            i = item.Week;
            // The MM/dd label replaces the week number, with the / replaced by the current
            // culture's date separator; the raw value is scaled by 7, so 14 becomes 98 and 0 stays
            // 0.
            result1.Add(new HeatmapData
            {
                Day = item.Day,
                Week = dt.ToString("MM/dd"),
                Value = item.Value * 7
            });
        }
        // Returns only the relabelled copies; the source table is not returned.
        return (result1);
    }

    /// <summary>
    /// Bound to the heatmap Y axis as its categories, listing the rows Mon through Sun; public and
    /// settable.
    /// </summary>
    public object[] YAxisCategories { get; set; }
        = new object[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

    /// <summary>
    /// Produces 24 weeks, 168 points. It walks the same 12-week table twice with one running date,
    /// so the second pass labels 12 further weeks going back, and that pass uses a different
    /// scaling from the first.
    /// </summary>
    private async Task<List<HeatmapData>> GetHeatMapDataFull()
    {
        await Task.Delay(1);
        var result = new List<HeatmapData>()
        {
            new() { Week = "1", Day = "Sun", Value = 0 },
            new() { Week = "1", Day = "Sat", Value = 0 },
            new() { Week = "1", Day = "Fri", Value = 10 },
            new() { Week = "1", Day = "Thu", Value = 14 },
            new() { Week = "1", Day = "Wed", Value = 7 },
            new() { Week = "1", Day = "Tue", Value = 4 },
            new() { Week = "1", Day = "Mon", Value = 8 },

            new() { Week = "2", Day = "Mon", Value = 6 },
            new() { Week = "2", Day = "Tue", Value = 6 },
            new() { Week = "2", Day = "Wed", Value = 9 },
            new() { Week = "2", Day = "Thu", Value = 12 },
            new() { Week = "2", Day = "Fri", Value = 12 },
            new() { Week = "2", Day = "Sat", Value = 3 },
            new() { Week = "2", Day = "Sun", Value = 0 },

            new() { Week = "3", Day = "Mon", Value = 5 },
            new() { Week = "3", Day = "Tue", Value = 5 },
            new() { Week = "3", Day = "Wed", Value = 8 },
            new() { Week = "3", Day = "Thu", Value = 11 },
            new() { Week = "3", Day = "Fri", Value = 0 },
            new() { Week = "3", Day = "Sat", Value = 1 },
            new() { Week = "3", Day = "Sun", Value = 0 },

            new() { Week = "4", Day = "Mon", Value = 11 },
            new() { Week = "4", Day = "Tue", Value = 6 },
            new() { Week = "4", Day = "Wed", Value = 5 },
            new() { Week = "4", Day = "Thu", Value = 10 },
            new() { Week = "4", Day = "Fri", Value = 12 },
            new() { Week = "4", Day = "Sat", Value = 3 },
            new() { Week = "4", Day = "Sun", Value = 0 },

            new() { Week = "5", Day = "Mon", Value = 9 },
            new() { Week = "5", Day = "Tue", Value = 7 },
            new() { Week = "5", Day = "Wed", Value = 6 },
            new() { Week = "5", Day = "Thu", Value = 5 },
            new() { Week = "5", Day = "Fri", Value = 8 },
            new() { Week = "5", Day = "Sat", Value = 2 },
            new() { Week = "5", Day = "Sun", Value = 0 },

            new() { Week = "6", Day = "Mon", Value = 6 },
            new() { Week = "6", Day = "Tue", Value = 4 },
            new() { Week = "6", Day = "Wed", Value = 7 },
            new() { Week = "6", Day = "Thu", Value = 14 },
            new() { Week = "6", Day = "Fri", Value = 10 },
            new() { Week = "6", Day = "Sat", Value = 2 },
            new() { Week = "6", Day = "Sun", Value = 0 },

            new() { Week = "7", Day = "Mon", Value = 4 },
            new() { Week = "7", Day = "Tue", Value = 6 },
            new() { Week = "7", Day = "Wed", Value = 9 },
            new() { Week = "7", Day = "Thu", Value = 2 },
            new() { Week = "7", Day = "Fri", Value = 4 },
            new() { Week = "7", Day = "Sat", Value = 0 },
            new() { Week = "7", Day = "Sun", Value = 0 },

            new() { Week = "8", Day = "Mon", Value = 11 },
            new() { Week = "8", Day = "Tue", Value = 4 },
            new() { Week = "8", Day = "Wed", Value = 7 },
            new() { Week = "8", Day = "Thu", Value = 14 },
            new() { Week = "8", Day = "Fri", Value = 10 },
            new() { Week = "8", Day = "Sat", Value = 0 },
            new() { Week = "8", Day = "Sun", Value = 0 },

            new() { Week = "9", Day = "Mon", Value = 5 },
            new() { Week = "9", Day = "Tue", Value = 4 },
            new() { Week = "9", Day = "Wed", Value = 7 },
            new() { Week = "9", Day = "Thu", Value = 4},
            new() { Week = "9", Day = "Fri", Value = 1 },
            new() { Week = "9", Day = "Sat", Value = 0 },
            new() { Week = "9", Day = "Sun", Value = 0 },

            new() { Week = "10", Day = "Mon", Value = 3 },
            new() { Week = "10", Day = "Tue", Value = 6 },
            new() { Week = "10", Day = "Wed", Value = 9 },
            new() { Week = "10", Day = "Thu", Value = 12 },
            new() { Week = "10", Day = "Fri", Value = 12 },
            new() { Week = "10", Day = "Sat", Value = 4 },
            new() { Week = "10", Day = "Sun", Value = 0 },

            new() { Week = "11", Day = "Mon", Value = 1 },
            new() { Week = "11", Day = "Tue", Value = 4 },
            new() { Week = "11", Day = "Wed", Value = 7 },
            new() { Week = "11", Day = "Thu", Value = 10 },
            new() { Week = "11", Day = "Fri", Value = 10 },
            new() { Week = "11", Day = "Sat", Value = 0 },
            new() { Week = "11", Day = "Sun", Value = 0 },


            new() { Week = "12", Day = "Mon", Value = 0 },
            new() { Week = "12", Day = "Tue", Value = 4 },
            new() { Week = "12", Day = "Wed", Value = 7 },
            new() { Week = "12", Day = "Thu", Value = 8 },
            new() { Week = "12", Day = "Fri", Value = 10 },
            new() { Week = "12", Day = "Sat", Value = 0 },
            new() { Week = "12", Day = "Sun", Value = 0 }
        };

        // Same starting state as GetHeatMapData; i and dt are not reset between the two passes
        // below.
        var i = string.Empty;
        var dt = DateTime.Now.AddDays(((int)DateTime.Now.DayOfWeek * -1) + 1);
        var result1 = new List<HeatmapData>();
        foreach (var item in result)
        {
            if (i != item.Week) { dt = dt.AddDays(-7); }
            i = item.Week;
            result1.Add(new HeatmapData
            {
                Day = item.Day,
                Week = dt.ToString("MM/dd"),
                Value = item.Value * 7
            });
        }

        // Second pass over the same table: i is still 12 from the first pass, so the first item
        // (week 1) differs and steps dt back to 13 weeks before the current Monday; the pass ends
        // 24 weeks back.
        foreach (var item in result)
        {
            if (i != item.Week) { dt = dt.AddDays(-7); }
            i = item.Week;
            // Zero stays zero; any other raw value becomes (value + 2) * 6, so 14 gives 96 and 1
            // gives 18, unlike the first pass's plain multiplication by 7.
            result1.Add(new HeatmapData
            {
                Day = item.Day,
                Week = dt.ToString("MM/dd"),
                Value = item.Value == 0 ? 0 : (item.Value + 2) * 6
            });
        }

        // Recent weeks come first in the list and the oldest last, 84 points from each pass.
        return (result1);
    }
}
