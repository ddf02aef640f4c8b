using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Models.Common;

namespace WelreVio.Sis.Academics.Components.Registration
{
    [Route("/academics/registration")]
    public partial class CourseRegistrationProcess : ComponentBase
    {
        private void BuildRequiredStudentsGrid(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(420, "<span>Students required to take the course</span>\n                                                            ");
            // Sequence numbers must stay hard-coded literals, unique within this builder. Blazor
            // matches them across renders to diff the tree, so numbers computed at runtime or
            // reused would make it patch the wrong nodes.
            builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(421);
            builder.AddComponentParameter(422, "Data", _requiredStudentList);
            builder.AddComponentParameter(423, "PageSize", 15);
            builder.AddComponentParameter(424, "Pageable", true);
            builder.AddComponentParameter(425, "Sortable", true);
            builder.AddComponentParameter(426, "Resizable", true);
            builder.AddComponentParameter(427, "Reorderable", true);
            builder.AddComponentParameter(428, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(429, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(430, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(431);
                exportBuilder.AddComponentParameter(432, "FileName", "studentfirst-coursesection-roster-export");
                // AllPages exports every row that passes the current filter, not just the 15 rows
                // on the visible page.
                exportBuilder.AddComponentParameter(433, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(434, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
            {
                // The spacer pushes the export button and the search box to the right end of the
                // toolbar.
                toolBarBuilder.AddMarkupContent(435, "<span class=\"k-toolbar-spacer\"></span>\n                                                                    ");
                toolBarBuilder.OpenComponent<GridCommandButton>(436);
                toolBarBuilder.AddComponentParameter(437, "Command", "ExcelExport");
                toolBarBuilder.AddAttribute(438, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(439, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                }));
                toolBarBuilder.CloseComponent();
                toolBarBuilder.AddMarkupContent(440, "\n                                                                    ");
                toolBarBuilder.OpenComponent<GridSearchBox>(441);
                // The search waits until typing has paused for 200 ms before filtering, so a
                // filter does not run on every keystroke.
                toolBarBuilder.AddComponentParameter(442, "DebounceDelay", 200);
                toolBarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(443, "GridColumns", (RenderFragment)BuildRequiredStudentColumns);
            builder.CloseComponent();
        }

        private void BuildRequiredStudentColumns(RenderTreeBuilder builder)
        {
            const string columnSeparator = "\n                                                                    ";

            builder.OpenComponent<GridColumn>(444);
            builder.AddComponentParameter(445, "Field", "FullName");
            // Titles are looked up in the localizer on each render, so they follow the current
            // culture.
            builder.AddComponentParameter(446, "Title", _loc["STUDENT_NAME"].Value);
            // This column replaces the plain FullName text with a link-style button; the Field
            // setting still drives sorting, filtering and export.
            builder.AddAttribute(447, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                // The grid passes each row as object. If the row is not a
                // RegistrationStudentSelectionModel, item is null and the next member access
                // throws.
                var item = context as RegistrationStudentSelectionModel;
                cellBuilder.OpenElement(448, "button");
                cellBuilder.AddAttribute(449, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
                // The lambda captures this row's item, so each button opens its own student.
                cellBuilder.AddAttribute(450, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
                cellBuilder.AddAttribute(451, "class", "btn btn-link");
                cellBuilder.AddMarkupContent(452, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                cellBuilder.AddContent(453, item.FullName);
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(454, columnSeparator);

            builder.OpenComponent<GridColumn>(455);
            builder.AddComponentParameter(456, "Field", "StudentIdentifier");
            builder.AddComponentParameter(457, "Title", _loc["STUDENT_NUMBER"].Value);
            // The cast to the nullable type matches the parameter's declared type; the parameter
            // is passed as an untyped object, so a mismatched type fails only at runtime.
            builder.AddComponentParameter(458, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
            builder.CloseComponent();
            builder.AddMarkupContent(459, columnSeparator);

            builder.OpenComponent<GridColumn>(460);
            builder.AddComponentParameter(461, "Field", "ProgramName");
            builder.AddComponentParameter(462, "Title", _loc["PROGRAM_NAME"].Value);
            builder.AddComponentParameter(463, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(464, columnSeparator);

            builder.OpenComponent<GridColumn>(465);
            builder.AddComponentParameter(466, "Field", "StatusName");
            builder.AddComponentParameter(467, "Title", _loc["STATUS"].Value);
            builder.AddComponentParameter(468, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(469, columnSeparator);

            builder.OpenComponent<GridColumn>(470);
            builder.AddComponentParameter(471, "Field", "CatalogName");
            builder.AddComponentParameter(472, "Title", _loc["CATALOG"].Value);
            builder.AddComponentParameter(473, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(474, columnSeparator);

            builder.OpenComponent<GridColumn>(475);
            builder.AddComponentParameter(476, "Field", "StartTermName");
            builder.AddComponentParameter(477, "Title", _loc["START_TERM"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(478, columnSeparator);

            builder.OpenComponent<GridColumn>(479);
            builder.AddComponentParameter(480, "Field", "TermCredits");
            builder.AddComponentParameter(481, "Title", _loc["CREDITS_THIS_TERM"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(482, columnSeparator);

            builder.OpenComponent<GridColumn>(483);
            // The column has no Field, so it cannot be sorted or filtered and holds only the
            // action icons.
            builder.AddComponentParameter(484, "Width", "60px");
            builder.AddAttribute(485, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var item = context as RegistrationStudentSelectionModel;
                // The hold check runs first, so a student on hold shows only the hold icon, even
                // if registered or already selected, and gets no move action.
                if (item.IsOnRegistrationHold)
                {
                    cellBuilder.OpenElement(486, "i");
                    cellBuilder.AddAttribute(487, "title", _loc["REGISTRATION_HOLD"].Value);
                    cellBuilder.AddAttribute(488, "style", "color: darkred;");
                    cellBuilder.AddAttribute(489, "class", "fas fa-2x fa-times-circle");
                    cellBuilder.CloseElement();
                    return;
                }

                // Registered students get an empty cell and cannot be moved. The match is an
                // exact, case-sensitive comparison against the literal "Registered".
                if (item.StatusName == "Registered")
                {
                    return;
                }

                // Selection is matched by StudentId rather than by object reference, so a row
                // still counts as selected when the grid holds a different instance of the same
                // student. The lookup scans the whole selected list for every row rendered.
                if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
                {
                    // Each branch uses its own sequence numbers, so the diff can tell the hold,
                    // remove and select icons apart when a row switches between them.
                    cellBuilder.OpenElement(490, "i");
                    // Adding and removing both call HandleMoveStudentClick; only the icon and
                    // title differ, so the handler itself decides which way the student moves.
                    cellBuilder.AddAttribute(491, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                    cellBuilder.AddAttribute(492, "title", _loc["REMOVE_STUDENT"].Value);
                    cellBuilder.AddAttribute(493, "style", "cursor: pointer; color: darkorange;");
                    cellBuilder.AddAttribute(494, "class", "fas fa-2x fa-arrow-circle-left");
                    cellBuilder.CloseElement();
                    return;
                }

                cellBuilder.OpenElement(495, "i");
                cellBuilder.AddAttribute(496, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                cellBuilder.AddAttribute(497, "title", _loc["SELECT_STUDENT"].Value);
                cellBuilder.AddAttribute(498, "style", "cursor: pointer; color: darkgreen;");
                cellBuilder.AddAttribute(499, "class", "fas fa-2x fa-arrow-circle-right");
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
