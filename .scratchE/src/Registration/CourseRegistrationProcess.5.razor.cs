using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using System.Linq;

namespace WelreVio.Sis.Academics.Components.Registration;

[Route("/academics/registration")]
public partial class CourseRegistrationProcess : ComponentBase
{
    /// <summary>
    /// Whitespace text written between sibling frames, matching the spacing the markup would have
    /// produced; it has no effect on layout inside the grid.
    /// </summary>
    private const string Indent = "\n                                                                    ";

    /// <summary>
    /// Builds the planned-student grid by hand with RenderTreeBuilder. Sequence numbers must stay
    /// constant per call site so the diff can match frames between renders; renumbering or reusing
    /// one shifts how the grid is patched.
    /// </summary>
    private void RenderPlannedStudentGrid(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(336, "<span>Students planning or recommended to take the course in this term</span>\n                                                            ");
        builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(337);
        builder.AddAttribute(338, "Data", _plannedStudentList);
        builder.AddAttribute(339, "Pageable", true);
        builder.AddAttribute(340, "Sortable", true);
        builder.AddAttribute(341, "Resizable", true);
        builder.AddAttribute(342, "Reorderable", true);
        builder.AddAttribute(343, "PageSize", 15);
        builder.AddAttribute(344, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(345, "FilterMode", GridFilterMode.FilterMenu);
        // AllPages exports every filtered row, not just the visible page of 15.
        builder.AddAttribute(346, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(347);
            exportBuilder.AddAttribute(348, "FileName", "studentfirst-coursesection-roster-export");
            exportBuilder.AddAttribute(349, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddAttribute(350, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
        {
            toolBarBuilder.AddMarkupContent(351, "<span class=\"k-toolbar-spacer\"></span>" + Indent);
            toolBarBuilder.OpenComponent<GridCommandButton>(352);
            toolBarBuilder.AddAttribute(353, "Command", "ExcelExport");
            toolBarBuilder.AddAttribute(354, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(355, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            toolBarBuilder.CloseComponent();
            toolBarBuilder.AddMarkupContent(356, Indent);
            toolBarBuilder.OpenComponent<GridSearchBox>(357);
            // The search box waits 200 ms after the last keystroke before filtering, so typing
            // does not refilter on every key.
            toolBarBuilder.AddAttribute(358, "DebounceDelay", 200);
            toolBarBuilder.CloseComponent();
        }));
        // Columns are passed as a method group cast to RenderFragment, so they are rebuilt on each
        // grid render and read the current selection then.
        builder.AddAttribute(359, "GridColumns", (RenderFragment)RenderPlannedStudentColumns);
        builder.CloseComponent();
    }

    private void RenderPlannedStudentColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(360);
        builder.AddAttribute(361, "Field", "FullName");
        builder.AddAttribute(362, "Title", (string)_loc["STUDENT_NAME"]);
        // The grid hands the row as object; the cast assumes Data holds only
        // RegistrationStudentSelectionModel items.
        builder.AddAttribute(363, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            templateBuilder.OpenElement(364, "button");
            templateBuilder.AddAttribute(365, "title", (string)_loc["SHOW_STUDENT_IN_NEW_TAB"]);
            // The lambda captures this row's item, so each button opens its own student regardless
            // of later sorting or paging.
            templateBuilder.AddAttribute(366, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            templateBuilder.AddAttribute(367, "class", "btn btn-link");
            templateBuilder.AddMarkupContent(368, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            templateBuilder.AddContent(369, item.FullName);
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(370, Indent);

        builder.OpenComponent<GridColumn>(371);
        builder.AddAttribute(372, "Field", "StudentIdentifier");
        builder.AddAttribute(373, "Title", (string)_loc["STUDENT_NUMBER"]);
        // Student number uses the operator menu rather than a checkbox list, since values are
        // unique per student and a checkbox list would hold one entry per row.
        builder.AddAttribute(374, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.CloseComponent();
        builder.AddMarkupContent(375, Indent);

        builder.OpenComponent<GridColumn>(376);
        builder.AddAttribute(377, "Field", "ProgramName");
        builder.AddAttribute(378, "Title", (string)_loc["PROGRAM_NAME"]);
        builder.AddAttribute(379, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(380, Indent);

        builder.OpenComponent<GridColumn>(381);
        builder.AddAttribute(382, "Field", "StatusName");
        builder.AddAttribute(383, "Title", (string)_loc["STATUS"]);
        builder.AddAttribute(384, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(385, Indent);

        builder.OpenComponent<GridColumn>(386);
        builder.AddAttribute(387, "Field", "CatalogName");
        builder.AddAttribute(388, "Title", (string)_loc["CATALOG"]);
        builder.AddAttribute(389, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(390, Indent);

        builder.OpenComponent<GridColumn>(391);
        builder.AddAttribute(392, "Field", "StartTermName");
        builder.AddAttribute(393, "Title", (string)_loc["START_TERM"]);
        builder.CloseComponent();
        builder.AddMarkupContent(394, Indent);

        builder.OpenComponent<GridColumn>(395);
        builder.AddAttribute(396, "Field", "TermCredits");
        builder.AddAttribute(397, "Title", (string)_loc["CREDITS_THIS_TERM"]);
        builder.CloseComponent();
        builder.AddMarkupContent(398, Indent);

        builder.OpenComponent<GridColumn>(399);
        builder.AddAttribute(400, "Width", "60px");
        builder.AddAttribute(401, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            // A hold wins over every other state: a held student shows only the hold icon and
            // cannot be selected or removed here, even if already in the selection.
            if (item.IsOnRegistrationHold)
            {
                templateBuilder.OpenElement(402, "i");
                templateBuilder.AddAttribute(403, "title", (string)_loc["REGISTRATION_HOLD"]);
                templateBuilder.AddAttribute(404, "style", "color: darkred;");
                templateBuilder.AddAttribute(405, "class", "fas fa-2x fa-times-circle");
                templateBuilder.CloseElement();
                return;
            }
            // Rows already marked "Registered" get no action icon at all, so the last column is
            // empty for them. The comparison is an exact, case-sensitive string match on the
            // status name.
            if (item.StatusName != "Registered")
            {
                // Membership is decided by StudentId rather than object identity, so a different
                // model instance for the same student still counts as selected. This scans the
                // selection once per row render.
                if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
                {
                    templateBuilder.OpenElement(406, "i");
                    // Both the remove and select icons call the same handler; the direction of the
                    // move is decided there, and this branch only picks the icon and colour.
                    templateBuilder.AddAttribute(407, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                    templateBuilder.AddAttribute(408, "title", (string)_loc["REMOVE_STUDENT"]);
                    templateBuilder.AddAttribute(409, "style", "cursor: pointer; color: darkorange;");
                    templateBuilder.AddAttribute(410, "class", "fas fa-2x fa-arrow-circle-left");
                    templateBuilder.CloseElement();
                    return;
                }
                templateBuilder.OpenElement(411, "i");
                templateBuilder.AddAttribute(412, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                templateBuilder.AddAttribute(413, "title", (string)_loc["SELECT_STUDENT"]);
                templateBuilder.AddAttribute(414, "style", "cursor: pointer; color: darkgreen;");
                templateBuilder.AddAttribute(415, "class", "fas fa-2x fa-arrow-circle-right");
                templateBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}
