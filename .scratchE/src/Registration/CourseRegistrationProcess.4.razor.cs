using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Administration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;

namespace WelreVio.Sis.Academics.Components.Registration
{
    public partial class CourseRegistrationProcess : ComponentBase
    {
        /// <summary>
        /// Renders the student group picker above a paged grid of that group's students. The
        /// sequence numbers are fixed literals so the renderer can match elements between renders;
        /// keep each one unique and unchanged when editing.
        /// </summary>
        private void BuildStudentSelection(RenderTreeBuilder builder)
        {
            builder.OpenElement(234, "div");
            builder.AddAttribute(235, "class", "pb-2");
            builder.OpenElement(236, "span");
            builder.AddContent(237, _loc["SELECT_A_STUDENT_GROUP"].Value);
            builder.AddContent(238, ": ");
            builder.CloseElement();
            builder.AddMarkupContent(239, "\n                                                                ");
            builder.OpenComponent<TelerikComboBox<StudentGroupListModel, int>>(240);
            builder.AddComponentParameter(241, "Data", _studentGroupList);
            builder.AddComponentParameter(242, "Width", "300px");
            builder.AddComponentParameter(243, "TextField", "DisplayName");
            builder.AddComponentParameter(244, "ValueField", "Id");
            // OnChange is wired alongside ValueChanged, so choosing a group both stores the id and
            // runs the group change handler.
            builder.AddComponentParameter(245, "OnChange", EventCallback.Factory.Create<object>(this, new Func<object, Task>(HandleStudentGroupDropDownChange)));
            builder.AddComponentParameter(246, "Value", _selectedStudentGroupId);
            builder.AddComponentParameter(247, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(SetSelectedStudentGroupId)));
            // Two-way binding in the combo box needs Value, ValueChanged and ValueExpression
            // together, all pointing at _selectedStudentGroupId.
            builder.AddComponentParameter(248, "ValueExpression", (Expression<Func<int>>)(() => _selectedStudentGroupId));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(249, "\n                                                            ");
            builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(250);
            builder.AddComponentParameter(251, "Data", _studentGroupStudentList);
            builder.AddComponentParameter(252, "Pageable", true);
            builder.AddComponentParameter(253, "Sortable", true);
            builder.AddComponentParameter(254, "Resizable", true);
            builder.AddComponentParameter(255, "Reorderable", true);
            builder.AddComponentParameter(256, "PageSize", 15);
            builder.AddComponentParameter(257, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(258, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(259, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(260);
                exportBuilder.AddComponentParameter(261, "FileName", "studentfirst-coursesection-roster-export");
                // Exports every filtered row, not only the 15 rows on the current page.
                exportBuilder.AddComponentParameter(262, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(263, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // The spacer pushes the export button and search box to the far end of the
                // toolbar.
                toolbarBuilder.AddMarkupContent(264, "<span class=\"k-toolbar-spacer\"></span>\n                                                                    ");
                toolbarBuilder.OpenComponent<GridCommandButton>(265);
                toolbarBuilder.AddComponentParameter(266, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(267, "ChildContent", (RenderFragment)(iconBuilder =>
                {
                    iconBuilder.AddMarkupContent(268, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                }));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.AddMarkupContent(269, "\n                                                                    ");
                toolbarBuilder.OpenComponent<GridSearchBox>(270);
                // Searching waits for a 200 ms pause in typing before it filters, so the grid is
                // not refiltered on every keystroke.
                toolbarBuilder.AddComponentParameter(271, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(272, "GridColumns", (RenderFragment)BuildStudentGridColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Callback for the combo box's ValueChanged, keeping _selectedStudentGroupId in step with
        /// the selection.
        /// </summary>
        private void SetSelectedStudentGroupId(int value)
        {
            _selectedStudentGroupId = value;
        }

        /// <summary>
        /// Defines the grid columns. The last one holds no field and only shows the eligibility
        /// icon or the add and remove action.
        /// </summary>
        private void BuildStudentGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(273);
            builder.AddComponentParameter(274, "Field", "FullName");
            builder.AddComponentParameter(275, "Title", _loc["STUDENT_NAME"].Value);
            builder.AddAttribute(276, "Template", (RenderFragment<object>)(context => templateBuilder =>
            {
                var item = context as RegistrationStudentSelectionModel;
                templateBuilder.OpenElement(277, "span");
                templateBuilder.AddAttribute(278, "style", "white-space: nowrap;");
                templateBuilder.OpenElement(279, "button");
                templateBuilder.AddAttribute(280, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
                // The row's StudentId is captured here, so the click opens the student shown in
                // that row.
                templateBuilder.AddAttribute(281, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
                templateBuilder.AddAttribute(282, "class", "btn btn-link");
                templateBuilder.AddMarkupContent(283, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                templateBuilder.AddContent(284, item.FullName);
                templateBuilder.CloseElement();
                templateBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(285, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(286);
            builder.AddComponentParameter(287, "Field", "StudentIdentifier");
            builder.AddComponentParameter(288, "Title", _loc["STUDENT_NUMBER"].Value);
            // The student number uses the plain operator menu, because a checkbox list of
            // near-unique values would be as long as the roster.
            builder.AddComponentParameter(289, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
            builder.CloseComponent();
            builder.AddMarkupContent(290, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(291);
            builder.AddComponentParameter(292, "Field", "ProgramName");
            builder.AddComponentParameter(293, "Title", _loc["PROGRAM_NAME"].Value);
            // Checkbox lists are built from the distinct values in the data, which suits fields
            // with few repeated values like program, status, catalog and term.
            builder.AddComponentParameter(294, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(295, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(296);
            builder.AddComponentParameter(297, "Field", "StatusName");
            builder.AddComponentParameter(298, "Title", _loc["STATUS"].Value);
            builder.AddComponentParameter(299, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(300, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(301);
            builder.AddComponentParameter(302, "Field", "CatalogName");
            builder.AddComponentParameter(303, "Title", _loc["CATALOG"].Value);
            builder.AddComponentParameter(304, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(305, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(306);
            builder.AddComponentParameter(307, "Field", "StartTermName");
            builder.AddComponentParameter(308, "Title", _loc["START_TERM"].Value);
            builder.AddComponentParameter(309, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
            builder.AddMarkupContent(310, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(311);
            // No FilterMenuType is set, so this numeric column uses the grid's default filter
            // menu.
            builder.AddComponentParameter(312, "Field", "TermCredits");
            builder.AddComponentParameter(313, "Title", _loc["CREDITS_THIS_TERM"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(314, "\n                                                                    ");
            builder.OpenComponent<GridColumn>(315);
            // Fixed narrow width, since this column only ever holds a single icon.
            builder.AddComponentParameter(316, "Width", "60px");
            builder.AddAttribute(317, "Template", (RenderFragment<object>)(context => templateBuilder =>
            {
                var item = context as RegistrationStudentSelectionModel;
                // A student counts as enrolled only when StudentStatusTypeId is at least 35 and
                // below 60, so 35 and 59 pass while 34 and 60 do not.
                bool isEnrolled = 35 <= item.StudentStatusTypeId && item.StudentStatusTypeId < 60;
                // The hold is checked first, so a student who is both on hold and not enrolled
                // shows the hold reason. Such rows get a non-clickable icon and no move action.
                if (item.IsOnRegistrationHold || !isEnrolled)
                {
                    LocalizedString reason = item.IsOnRegistrationHold ? _loc["REGISTRATION_HOLD"] : _loc["STUDENT_NOT_ENROLLED"];
                    templateBuilder.OpenElement(318, "i");
                    templateBuilder.AddAttribute(319, "title", reason.Value);
                    templateBuilder.AddAttribute(320, "style", "color: darkred;");
                    templateBuilder.AddAttribute(321, "class", "fas fa-2x fa-times-circle");
                    templateBuilder.CloseElement();
                    return;
                }
                // This is an exact, case-sensitive match on the display text. A student whose
                // status reads "Registered" gets an empty cell, so they can never be added to the
                // selection.
                if (item.StatusName != "Registered")
                {
                    // Whether the student is already in _selectedStudentList decides which icon
                    // appears. Both icons call the same HandleMoveStudentClick, so the icon is the
                    // only thing telling the user if a click will add or remove the student.
                    if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
                    {
                        templateBuilder.OpenElement(322, "i");
                        // The lambda captures this row's item, so each icon acts on its own
                        // student rather than the last one rendered.
                        templateBuilder.AddAttribute(323, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleMoveStudentClick(item))));
                        templateBuilder.AddAttribute(324, "title", _loc["REMOVE_STUDENT"].Value);
                        templateBuilder.AddAttribute(325, "style", "cursor: pointer; color: darkorange;");
                        templateBuilder.AddAttribute(326, "class", "fas fa-2x fa-arrow-circle-left");
                        templateBuilder.CloseElement();
                        return;
                    }
                    templateBuilder.OpenElement(327, "i");
                    templateBuilder.AddAttribute(328, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleMoveStudentClick(item))));
                    templateBuilder.AddAttribute(329, "title", _loc["SELECT_STUDENT"].Value);
                    templateBuilder.AddAttribute(330, "style", "cursor: pointer; color: darkgreen;");
                    templateBuilder.AddAttribute(331, "class", "fas fa-2x fa-arrow-circle-right");
                    templateBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
