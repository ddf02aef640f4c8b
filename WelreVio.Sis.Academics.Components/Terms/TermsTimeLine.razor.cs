/*
 * Shows current and upcoming academic terms as a year-view Gantt chart. OnInitializedAsync sets a
 * two-year window from the current year through the next and then loads the term list, keeping
 * only terms that have not yet ended, ordered by start date. The chart nests terms under their
 * parent through parentTermId and shows each term's type as its description.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.Terms
{
    public class TermsTimeLine : ComponentBase
    {
        /// <summary>
        /// Calendar years bounding the chart's visible range, filled in OnInitializedAsync.
        /// </summary>
        private int _lowYear { get; set; }
        private int _highYear { get; set; }

        [Inject]
        private ITermsService _termService { get; set; } = null!;


        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikGantt<WelreVio.Sis.WebApp.Shared.Models.Academics.TermListModel>>(0);
            __builder.AddComponentParameter(1, "Data", _termsList);
            __builder.AddComponentParameter(2, "Width", "100%");
            __builder.AddComponentParameter(3, "Height", "calc(100vh - 12rem)");
            __builder.AddComponentParameter(4, "IdField", "Id");
            __builder.AddComponentParameter(5, "StartField", "StartDate");
            __builder.AddComponentParameter(6, "EndField", "EndDate");
            __builder.AddComponentParameter(7, "DescriptionField", "TermTypeName");
            // Terms link to their parent through this property, and together with the expandable
            // Name column this lets child terms collapse under their parent.
            __builder.AddComponentParameter(8, "ParentIdField", "parentTermId");
            __builder.AddComponentParameter(9, "ProgressField", "PercentComplete");
            __builder.AddComponentParameter(10, "View", Telerik.Blazor.GanttView.Year);
            __builder.AddComponentParameter(11, "GanttViews", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<Telerik.Blazor.Components.GanttYearView>(12);
                __builder2.AddComponentParameter(13, "SlotWidth", 40.0);
                // The range runs from the first day of _lowYear to the last day of _highYear; with
                // _highYear one more than _lowYear that is two full calendar years, drawn at slot
                // width 40.
                __builder2.AddComponentParameter(14, "RangeStart", new DateTime(_lowYear, 1, 1, 0, 0, 0));
                __builder2.AddComponentParameter(15, "RangeEnd", new DateTime(_highYear, 12, 31, 0, 0, 0));
                __builder2.CloseComponent();
                }
            ));
            __builder.AddComponentParameter(16, "GanttColumns", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<Telerik.Blazor.Components.GanttColumn>(17);
                __builder2.AddComponentParameter(18, "Field", "Name");
                __builder2.AddComponentParameter(19, "Editable", false);
                __builder2.AddComponentParameter(20, "Expandable", true);
                __builder2.AddComponentParameter(21, "Width", "220px");
                __builder2.AddComponentParameter(22, "Title", "Academic Period");
                __builder2.CloseComponent();
                }
            ));
            __builder.CloseComponent();
        }



        protected override async Task OnInitializedAsync()
        {
            // Both years are set before the await, so a render that happens while the term list is
            // still loading already has valid years; DateTime rejects year 0.
            _lowYear = DateTime.Now.Year;
            _highYear = DateTime.Now.Year + 1;

            var t = await _termService.GetListAsync();
            // Keeps any term whose EndDate is later than now, even one that began before the
            // visible range, and sorts by StartDate so earlier terms list first.
            _termsList = t.Where(w => w.EndDate > DateTime.Now).OrderBy(o => o.StartDate).ToList();
        }
        private List<TermListModel> _termsList = new();
    }
}
