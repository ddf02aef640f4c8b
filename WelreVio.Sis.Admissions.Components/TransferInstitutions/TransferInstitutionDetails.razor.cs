/*
 * Renders a two-tab view for the transfer institution chosen by the id parameter. The first tab
 * hosts the TransferInstitution form and the second a Telerik grid of that institution's transfer
 * courses. Courses are fetched through the transfer institutions service on initialization, on
 * Refresh and after a course save. Clicking a course name or Add New sets selectedCourseId and
 * ShowCourseDetail, which swaps the grid for a card holding TransferCourseDetails; closing or
 * saving the card clears the flag so the grid returns. Saving or closing the institution form
 * navigates up one level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Admissions.Components.TransferInstitutions
{
    public class TransferInstitutionDetails : ComponentBase
    {
        [Inject]
        private IHttpClientFactory? _httpClientFactory { get; set; }
        [Inject]
        private ITransferInstitutionsService? _transferInstitutionService { get; set; }
        [Inject]
        private IApplicantsService? _applicantService { get; set; }
        /// <summary>
        /// NotNull tells the nullable analysis that the injected manager is non-null, so the
        /// navigation handlers below dereference it without checks.
        /// </summary>
        [Inject, NotNull]
        private NavigationManager? _navigationManager { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        private ReferenceItemModel[] _campuses { get; set; } = Array.Empty<ReferenceItemModel>();
        [Parameter]
        public int id { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Cascaded from an ancestor. When true, the toolbar omits Add New, but Refresh, batch
        /// upload, Excel export and search still render.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Starts empty so the grid has data to bind before the first fetch finishes, and whenever
        /// id is not positive.
        /// </summary>
        private List<TransferCourseListModel> courses { get; set; } = new List<TransferCourseListModel>();
        /// <summary>
        /// Switches the Courses tab between its two views: true shows the course card and false
        /// shows the grid. It is set by the name and Add New handlers, and cleared by the card's
        /// close icon, by a course save and by TransferCourseDetails through
        /// ShowCourseDetailsChanged.
        /// </summary>
        private bool ShowCourseDetail { get; set; }
        /// <summary>
        /// Course id handed to TransferCourseDetails as courseId: the clicked row's Id, or 0 from
        /// Add New.
        /// </summary>
        private int selectedCourseId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals in every builder method so Blazor's diffing can
            // match each frame between renders; keep them constant when editing.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikTabStrip>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TabStripTab>(4);
                tabs.AddComponentParameter(5, "Title", (string)_loc["INSTITUTION"]);
                // Tab bodies are passed as method groups converted to RenderFragment, so each tab
                // is built by its own method below.
                tabs.AddAttribute(6, "Content", (RenderFragment)BuildInstitutionTab);
                tabs.CloseComponent();
                tabs.AddMarkupContent(11, "\n        ");
                tabs.OpenComponent<TabStripTab>(12);
                tabs.AddComponentParameter(13, "Title", (string)_loc["COURSES"]);
                tabs.AddAttribute(14, "Content", (RenderFragment)BuildCoursesTab);
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildInstitutionTab(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TransferInstitution>(7);
            builder.AddComponentParameter(8, "id", id);
            builder.AddComponentParameter(9, "OnSaved", EventCallback.Factory.Create<int>(this, HandleTransferInstitutionSave));
            builder.AddComponentParameter(10, "OnFormClosing", EventCallback.Factory.Create(this, HandleTransferInstitutionClose));
            builder.CloseComponent();
        }

        private void BuildCoursesTab(RenderTreeBuilder builder)
        {
            // While the card shows, the grid is not rendered at all, so Blazor disposes it and
            // creates it afresh when the flag clears.
            if (ShowCourseDetail)
            {
                builder.OpenComponent<TelerikCard>(15);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)BuildCourseCard);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<TelerikGrid<TransferCourseListModel>>(36);
            builder.AddComponentParameter(37, "Data", courses);
            builder.AddComponentParameter(38, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(39, "Pageable", true);
            builder.AddComponentParameter(40, "Sortable", true);
            builder.AddComponentParameter(41, "Resizable", true);
            builder.AddComponentParameter(42, "Reorderable", true);
            builder.AddComponentParameter(43, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(44, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
            builder.AddComponentParameter(68, "GridColumns", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();
        }

        private void BuildCourseCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(17);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(19, "span");
                header.AddAttribute(20, "style", "float: right; cursor: pointer;");
                header.AddAttribute(21, "title", "Close");
                // Clicking the close icon only clears ShowCourseDetail; nothing is saved or
                // reloaded.
                header.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
                header.AddMarkupContent(23, "<i class=\"fal fa-2x fa-window-close\"></i>");
                header.CloseElement();
                header.AddMarkupContent(24, "\n                            ");
                header.OpenElement(25, "span");
                header.AddContent(26, (string)_loc["TRANSFER_COURSE"]);
                header.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\n                        ");
            builder.OpenComponent<CardBody>(28);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TransferCourseDetails>(30);
                body.AddComponentParameter(31, "TransferInstitutionId", id);
                body.AddComponentParameter(32, "OnSaved", EventCallback.Factory.Create<int>(this, HandleCourseSave));
                // From this component's side, the courseId value (0 from Add New, or a row Id from
                // the name link) is the only difference between adding a course and opening an
                // existing one.
                body.AddComponentParameter(33, "courseId", selectedCourseId);
                body.AddComponentParameter(34, "ShowCourseDetails", ShowCourseDetail);
                // Lets the child hide the card itself. Because the EventCallback is bound to this
                // component, invoking it also re-renders this component, restoring the grid
                // without reloading courses.
                body.AddComponentParameter(35, "ShowCourseDetailsChanged", EventCallback.Factory.Create<bool>(this, value => ShowCourseDetail = value));
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(45);
                builder.AddComponentParameter(46, "Icon", FontIcon.Plus);
                builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(content => content.AddContent(49, (string)_loc["ADD_NEW"])));
                builder.CloseComponent();
            }
            builder.OpenComponent<GridCommandButton>(50);
            builder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddContent(53, (string)_loc["REFRESH"])));
            builder.CloseComponent();
            builder.AddMarkupContent(54, "\n                            <span class=\"k-toolbar-spacer\"></span>\n                                ");
            builder.OpenComponent<GridCommandButton>(55);
            builder.AddComponentParameter(56, "Title", (string)_loc["UPLOAD_BATCH"]);
            builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleUploadBatchClick));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(59, "<i style=\"cursor: pointer;\" class=\"fas fa-upload\"></i>&nbsp; ")));
            builder.CloseComponent();
            builder.AddMarkupContent(60, "\n                                ");
            builder.OpenComponent<GridCommandButton>(61);
            // Uses the grid's built-in ExcelExport command, so the export is handled by the
            // Telerik grid rather than by a method in this class.
            builder.AddComponentParameter(62, "Command", "ExcelExport");
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(64, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.AddMarkupContent(65, "\n                                ");
            builder.OpenComponent<GridSearchBox>(66);
            // Search waits 200 ms after the last keystroke before filtering the grid.
            builder.AddComponentParameter(67, "DebounceDelay", 200);
            builder.CloseComponent();
        }

        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            // The grid passes each row as object, so the template pattern-matches to
            // TransferCourseListModel and renders nothing for anything else. The row's Id is
            // captured in the click lambda so each name button opens its own course.
            RenderFragment<object> nameTemplate = context => cell =>
            {
                if (context is TransferCourseListModel item)
                {
                    cell.OpenElement(73, "button");
                    cell.AddAttribute(74, "class", "btn-link");
                    cell.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemNameClick(item.Id)));
                    cell.AddContent(76, item.Name);
                    cell.CloseElement();
                }
            };

            builder.OpenComponent<GridColumn>(69);
            builder.AddComponentParameter(70, "Field", "Name");
            builder.AddComponentParameter(71, "Title", (string)_loc["NAME"]);
            builder.AddAttribute(72, "Template", nameTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(77, "\n                            ");
            builder.OpenComponent<GridColumn>(78);
            builder.AddComponentParameter(79, "Field", "Code");
            builder.AddComponentParameter(80, "Title", (string)_loc["COURSE_CODE"]);
            builder.CloseComponent();
            builder.AddMarkupContent(81, "\n                            ");
            builder.OpenComponent<GridColumn>(82);
            builder.AddComponentParameter(83, "Field", "CreditHours");
            builder.AddComponentParameter(84, "Title", (string)_loc["CREDITHOURS"]);
            builder.CloseComponent();
            builder.AddMarkupContent(85, "\n                            ");
            builder.OpenComponent<GridColumn>(86);
            builder.AddComponentParameter(87, "Field", "ClockHours");
            builder.AddComponentParameter(88, "Title", (string)_loc["CLOCKHOURS"]);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once per component instance, so courses load for the id present at first
        /// initialization; later loads happen only through Refresh and course saves.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshCourses();
        }

        private async Task RefreshCourses()
        {
            // An id of 0 or less skips the service call and leaves courses unchanged. For example,
            // with id 0 the grid stays empty because courses keeps its initial empty list.
            if (id > 0)
            {
                // ToList builds a new list that replaces the reference the grid binds to, so the
                // next render shows the fresh rows.
                courses = (await _transferInstitutionService.GetCoursesAsync(id)).ToList();
            }
        }

        /// <summary>
        /// The parameter is the course Id from the clicked row, and it hides the institution id
        /// property inside this method.
        /// </summary>
        private void HandleItemNameClick(int id)
        {
            selectedCourseId = id;
            ShowCourseDetail = true;
        }

        private void HandleAddNewClick()
        {
            selectedCourseId = 0;
            ShowCourseDetail = true;
        }

        private void HandleUploadBatchClick()
        {
            // Client-side navigation (forceLoad false) that adds a history entry (replace false)
            // rather than reloading the app.
            _navigationManager.NavigateTo("/datamanagement", false, false);
        }

        /// <summary>
        /// Hides the card before reloading, so after the awaited fetch the re-render shows the grid
        /// with the saved course included.
        /// </summary>
        private async Task HandleCourseSave()
        {
            ShowCourseDetail = false;
            await RefreshCourses();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshCourses();
        }

        private void HandleCloseClick()
        {
            ShowCourseDetail = false;
        }
        /// <summary>
        /// The saved id delivered through the form's OnSaved is not used; saving and closing the
        /// institution form both leave the page the same way.
        /// </summary>
        private void HandleTransferInstitutionSave()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private void HandleTransferInstitutionClose()
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
