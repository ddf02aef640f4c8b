/*
 * Lists a course section's assignments in a grid and swaps the grid for a detail form when the
 * user adds an assignment. _showDetail decides which of the two is rendered. HandleAddClick sets
 * that flag. HandleCloseDetail, which is passed to the form as OnCloseDetail, clears the flag and
 * reloads the list. The rows come from ITermCourseSectionsService for CourseSectionId, loaded once
 * on initialization and again each time the form closes.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;



namespace WelreVio.Sis.Academics.Components.Scheduling
{
    public class SchedulingAssignments : ComponentBase
    {
        
        /// <summary>
        /// Source of the grid rows. Only RefreshList calls it.
        /// </summary>
        [Inject]
        private ITermCourseSectionsService _termCourseSectionService { get; set; }

        
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        
        /// <summary>
        /// The section whose assignments are listed. It is read only inside RefreshList, so a new
        /// value takes effect on the next refresh, not when the parameter alone changes.
        /// </summary>
        [Parameter]
        public int CourseSectionId { get; set; }

        /// <summary>
        /// Assignment id passed to the detail form. HandleAddClick sets it to 0 before opening the
        /// form for a new entry.
        /// </summary>
        private int id { get; set; }

        /// <summary>
        /// Starts empty so the grid can render before the first load finishes. RefreshList replaces
        /// the whole list rather than changing its items.
        /// </summary>
        private List<TermCourseSectionAssignmentModel> _data { get; set; } = new List<TermCourseSectionAssignmentModel>();
        /// <summary>
        /// When false, the grid is shown; when true, the detail form takes its place. The two are
        /// never rendered at the same time.
        /// </summary>
        private bool _showDetail { get; set; }

        /// <summary>
        /// Blazor may render once with the empty _data while this first load is still awaiting the
        /// service.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        /// <summary>
        /// Because the click callback targets this component, it re-renders afterwards. That render
        /// takes the detail branch and shows the form with id 0.
        /// </summary>
        private void HandleAddClick()
        {
            id = 0;
            _showDetail = true;
        }

        /// <summary>
        /// Replaces _data with the service result for the current CourseSectionId. If the service
        /// call fails, the exception propagates out to whichever method awaited this one.
        /// </summary>
        private async Task RefreshList()
        {
            _data = await _termCourseSectionService.GetAssignmentsBySectionIdAsync(CourseSectionId);
        }

        /// <summary>
        /// The form is hidden first and the list reloaded second. The grid that returns therefore
        /// shows any change made while the form was open, and it re-renders once this callback
        /// completes.
        /// </summary>
        private async Task HandleCloseDetail()
        {
            _showDetail = false;
            await RefreshList();
        }



        /// <summary>
        /// Renders exactly one branch, chosen by _showDetail: either the detail form with the
        /// current id, or the grid bound to _data.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (_showDetail)
            {
                __builder.OpenComponent<WelreVio.Sis.Academics.Components.Scheduling.SchedulingAssignmentDetail>(0);
                __builder.AddComponentParameter(1, "AssignmentId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                __builder.AddComponentParameter(2, "OnCloseDetail", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(HandleCloseDetail))));
                __builder.CloseComponent();
            }
            else
            {
                // The grid is bound to _data and uses filter menus. The three fragments passed
                // after it hold, in order, the Excel export settings, the toolbar content and the
                // columns.
                __Blazor.WelreVio.Sis.Academics.Components.Scheduling.SchedulingAssignments.TypeInference.CreateTelerikGrid_0(__builder, 3, 4, _data, 5, true, 6, true, 7, true, 8, true, 9, Telerik.Blazor.GridFilterMode.FilterMenu, 10, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(11);
                    __builder2.AddComponentParameter(12, "FileName", (object)"scheduling-assignments-export");
                    // Exports every row of the data, not only the page currently on screen, into a
                    // file with the name given above.
                    __builder2.AddComponentParameter(13, "AllPages", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.CloseComponent();
                }
                ), 14, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(15);
                    // HandleAddClick ignores the mouse arguments. The factory wraps the Action so
                    // that this component re-renders after the click and the grid is swapped for
                    // the form.
                    __builder2.AddComponentParameter(16, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Action(HandleAddClick))));
                    __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(18, "Add");
                    }
                    ));
                    __builder2.CloseComponent();
                    // The spacer pushes the export button and the search box to the far end of the
                    // toolbar, away from the Add button.
                    __builder2.AddMarkupContent(19, "\n            <span class=\"k-toolbar-spacer\"></span>\n            ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(20);
                    // Runs the grid's built-in Excel export command, which uses the
                    // GridExcelExport settings above. The icon's tooltip text is localized.
                    __builder2.AddComponentParameter(21, "Command", (object)"ExcelExport");
                    __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenElement(23, "i");
                        __builder3.AddAttribute(24, "title", (string)(_loc["EXPORT_TO_EXCEL"]));
                        __builder3.AddAttribute(25, "style", "color: green;");
                        __builder3.AddAttribute(26, "class", "far fa-file-excel");
                        __builder3.CloseElement();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(27, "\n            ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(28);
                    __builder2.CloseComponent();
                }
                ), 29, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(30);
                    __builder2.AddComponentParameter(31, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Name"));
                    __builder2.AddComponentParameter(32, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["NAME"]));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(33, "\n            ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(34);
                    __builder2.AddComponentParameter(35, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("SubmissionTypeName"));
                    __builder2.AddComponentParameter(36, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["SUBMISSION_TYPE"]));
                    // This column filters by a checkbox list of its distinct values, rather than
                    // by a typed condition.
                    __builder2.AddComponentParameter(37, "FilterMenuType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.Blazor.FilterMenuType?>(Telerik.Blazor.FilterMenuType.CheckBoxList));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(38, "\n            ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(39);
                    __builder2.AddComponentParameter(40, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("SubmissionStartDate"));
                    __builder2.AddComponentParameter(41, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["SUBMISSION_START"]));
                    // Each row reaches the template as an object and is cast to the row model to
                    // read its start date. A row with no start date renders an empty cell. A value
                    // that is set is converted to the local time zone of the process running the
                    // component before it is shown.
                    __builder2.AddAttribute(42, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder3) => {
                        var item = context as TermCourseSectionAssignmentModel;
                        if (item.SubmissionStartDate.HasValue)
                        {
                            __builder3.OpenElement(43, "span");
                            __builder3.AddContent(44, item.SubmissionStartDate.Value.ToLocalTime());
                            __builder3.CloseElement();
                        }
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(45, "\n            ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(46);
                    // Grading method uses the same checkbox-list filter as the submission type
                    // column.
                    __builder2.AddComponentParameter(47, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("GradingMethodName"));
                    __builder2.AddComponentParameter(48, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["GRADING_METHOD"]));
                    __builder2.AddComponentParameter(49, "FilterMenuType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.Blazor.FilterMenuType?>(Telerik.Blazor.FilterMenuType.CheckBoxList));
                    __builder2.CloseComponent();
                }
                ));
            }
        }
    }
}
