/*
 * Renders the tax slip processing page for one tax type and switches between three views. With no
 * active process it shows a prompt to start one. With an active process it shows the process form,
 * plus the progress and steps panels once the process has an Id. The third view is a grid of past
 * processes. BuildRenderTree picks the view from IsDataLoaded, ViewPastProcesses, IsReadOnly and
 * _taxProcessEntity, and the handlers below change those fields through service calls. The two
 * routed wrappers at the end render this component with TaxType fixed to "T2202" or "T4A".
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using Telerik.FontIcons;
using System;
using Telerik.Blazor.Components;
using System.Linq;
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentProcessForm;
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent;
using System.Collections.Generic;
using WelreVio.Sis.WebApp.Shared.Services.StudentManagement.StudentList;
using Telerik.Blazor;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.Courses;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Processing
{                           
    public partial class TaxStudentProcessing : ComponentBase
    {

        /// <summary>
        /// TaxType is sent to both service queries and to every child component, and it is also
        /// built into several localizer keys.
        /// </summary>
        [Parameter]
        public string TaxType { get; set; }

        [Inject]
        ITaxStudentService _service { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Nothing renders inside the outer div until RefreshData sets this, so the page is an
        /// empty padded div while the first load is pending.
        /// </summary>
        public bool IsDataLoaded { get; set; }
        public int WizardValue { get; set; }
        /// <summary>
        /// True only after a past process is opened from the history grid. It is passed to the form
        /// and steps, and it swaps the top link to the "go back" variant.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Null means the service found no current process and selects the start prompt. A fresh
        /// model with Id 0 comes from the start button and shows the form without progress or
        /// steps.
        /// </summary>
        public TaxStudentProcessModel _taxProcessEntity { get; set; } = new TaxStudentProcessModel();

        private TaxStudentModel _selectedItem { get; set; } = new TaxStudentModel();

        /// <summary>
        /// Filled by the component reference capture in BuildActiveProcess. Blazor sets references
        /// only after a render, so the form and steps get null on the render that first shows the
        /// progress panel, and they get the captured instance on a later render.
        /// </summary>
        public TaxStudentProcessProgress progressRef { get; set; }


        /// <summary>
        /// Replaced by HandleRefreshGrid, and the history grid binds straight to this list.
        /// </summary>
        public List<TaxStudentProcessModel> _processes { get; set; } = new List<TaxStudentProcessModel>();
        public bool ViewPastProcesses { get; set; }

        /// <summary>
        /// Set by the reference capture on the history grid.
        /// </summary>
        TelerikGrid<TaxStudentProcessModel>? _processGridRef { get; set; }

        /// <summary>
        /// Sequence numbers are fixed constants, which lets Blazor diff each branch. With
        /// ViewPastProcesses true, only the close link and the history grid render. Otherwise a
        /// history link is followed by either the start prompt (entity null) or the active process.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            if (IsDataLoaded)
            {
                if (!ViewPastProcesses)
                {
                    if (!IsReadOnly)
                    {
                        // The region gives AddLinkButton's own sequence numbers 0 to 6 a separate
                        // scope, so one helper can be used in three places without clashing with
                        // this method's numbers.
                        builder.OpenRegion(2);
                        AddLinkButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, InitProcessHistory), FontIcon.Clock, _loc["VIEW_PAST_PROCESSES"].Value);
                        builder.CloseRegion();
                    }
                    else
                    {
                        // In read-only mode the "go back" link uses InitProcessHistory too, so it
                        // reloads the list and returns to the grid rather than to the current
                        // process.
                        builder.OpenRegion(9);
                        AddLinkButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, InitProcessHistory), FontIcon.ArrowLeft, _loc["GO_BACK_TO_PAST_PROCESSES"].Value);
                        builder.CloseRegion();
                    }
                    builder.AddMarkupContent(16, "<br>");

                    if (_taxProcessEntity == null)
                    {
                        BuildNoActiveProcess(builder);
                    }
                    else
                    {
                        BuildActiveProcess(builder);
                    }
                }
                else
                {
                    // HandleCloseHistory reloads the current process before leaving history, so a
                    // past process picked earlier does not stay on screen.
                    builder.OpenRegion(72);
                    AddLinkButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseHistory), FontIcon.ArrowLeft, _loc["CLOSE"].Value);
                    builder.CloseRegion();
                    builder.AddMarkupContent(79, "<br>");
                    BuildProcessHistory(builder);
                }
            }
            builder.CloseElement();
            // The style block sits outside the outer div and is emitted on every render, even
            // before data has loaded.
            builder.AddMarkupContent(128, "<style>\n\n    .icon:hover {\n        transform: scale(1.1);\n        transition: transform 0.3s ease;\n    }\n</style>");
        }

        /// <summary>
        /// Builds a link-style Telerik button. The label is passed as a ChildContent render
        /// fragment.
        /// </summary>
        private static void AddLinkButton(RenderTreeBuilder builder, EventCallback<MouseEventArgs> onClick, FontIcon icon, string text)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "OnClick", onClick);
            builder.AddComponentParameter(2, "FillMode", "link");
            builder.AddComponentParameter(3, "Icon", icon);
            builder.AddComponentParameter(4, "class", "btn btn-link");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a centred card with the start button, then a green help panel whose texts are
        /// localizer lookups.
        /// </summary>
        private void BuildNoActiveProcess(RenderTreeBuilder builder)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "h-100 d-flex flex-column align-items-center justify-content-center");

            builder.OpenElement(19, "div");
            builder.OpenComponent<TelerikCard>(20);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(22);
                card.AddComponentParameter(23, "Class", "card-header");
                card.AddAttribute(24, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(25, "h3");
                    header.AddContent(26, _loc["THERE_ARE_CURRENTLY_NO_NEW_PROCESSES_ACTIVE"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(28);
                card.AddAttribute(29, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(30, "div");
                    body.AddAttribute(31, "class", "h-100 d-flex align-items-center justify-content-center");
                    body.OpenComponent<TelerikButton>(32);
                    // StartNewProcessHandle replaces the null entity with a new model, and that
                    // switches the next render to BuildActiveProcess.
                    body.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, StartNewProcessHandle));
                    body.AddAttribute(34, "ChildContent", (RenderFragment)(button => button.AddContent(35, _loc["START_A_NEW_PROCESS"].Value)));
                    body.CloseComponent();
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px;margin:30px;");

            builder.OpenElement(40, "h5");
            // The key is composed from TaxType, so each tax type needs its own resource entry for
            // this heading.
            builder.AddContent(41, _loc["Welcome to " + TaxType + " Processing! "].Value);
            builder.CloseElement();

            builder.OpenElement(43, "p");
            builder.AddContent(44, _loc["On this page, you will be able to generate the " + TaxType + " Tax Slip data for all of your qualifying students, generate the actual T2202 report, and send it to students."].Value);
            builder.CloseElement();

            builder.OpenElement(46, "p");
            builder.AddContent(47, _loc["Currently, you have no processes active. You can only have ONE process active at a time."].Value);
            builder.CloseElement();

            builder.OpenElement(49, "p");
            builder.AddContent(50, _loc["The first step is to select the button"].Value);
            builder.AddContent(51, " ");
            builder.OpenElement(52, "strong");
            builder.AddContent(53, _loc["START_A_NEW_PROCESS"].Value);
            builder.AddContent(54, " ");
            builder.AddContent(55, _loc["THIS_WILL_ALLOW_YOU_TO_COMPLETE_THE_NECESSARY_TAX_INFORMATION_TO_START_THE_PROCESS"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // These three closes end, in order, the green panel div, its wrapper div and the
            // centring div opened at the start of this method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The form always renders. Progress and steps render only when the entity has a nonzero
        /// Id. For example, after "start a new process" the Id is 0 and only the form shows. When
        /// the form calls HandleRefreshProcess and the service then returns a saved process, the
        /// panels appear.
        /// </summary>
        private void BuildActiveProcess(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TaxStudentProcessForm>(56);
            builder.AddComponentParameter(57, "ProgressRef", progressRef);
            builder.AddComponentParameter(58, "IsReadOnly", IsReadOnly);
            // The form triggers RefreshData through this callback, which reloads the current
            // process from the service.
            builder.AddComponentParameter(59, "HandleRefreshProcess", EventCallback.Factory.Create(this, RefreshData));
            builder.AddComponentParameter(60, "TaxType", TaxType);
            builder.AddComponentParameter(61, "TaxProcessEntity", _taxProcessEntity);
            // Lets the form ask this parent to re-render after changing the shared entity or
            // progress state.
            builder.AddComponentParameter(62, "ChangeState", EventCallback.Factory.Create(this, StateHasChanged));
            builder.CloseComponent();

            if (_taxProcessEntity != null && _taxProcessEntity.Id != 0)
            {
                builder.OpenComponent<TaxStudentProcessProgress>(63);
                builder.AddComponentParameter(64, "TaxStudentProcessId", _taxProcessEntity.Id);
                builder.AddComponentParameter(65, "TaxType", TaxType);
                // Stores the rendered progress component so the form and steps can be handed the
                // same instance on later renders.
                builder.AddComponentReferenceCapture(66, component => progressRef = (TaxStudentProcessProgress)component);
                builder.CloseComponent();

                builder.OpenComponent<TaxStudentProcessingSteps>(67);
                builder.AddComponentParameter(68, "ProgressRef", progressRef);
                builder.AddComponentParameter(69, "IsReadOnly", IsReadOnly);
                builder.AddComponentParameter(70, "TaxStudentProcessId", _taxProcessEntity.Id);
                builder.AddComponentParameter(71, "TaxType", TaxType);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// A card holding a pageable, single-select grid over _processes, with a refresh button in
        /// the toolbar and a clickable name column.
        /// </summary>
        private void BuildProcessHistory(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(80);
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(82);
                card.AddAttribute(83, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(84, "span");
                    header.AddAttribute(85, "class", "h5");
                    header.AddContent(86, _loc[TaxType + " Processes History"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(88);
                card.AddAttribute(89, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikGrid<TaxStudentProcessModel>>(90);
                    body.AddComponentParameter(91, "Data", _processes);
                    body.AddComponentParameter(92, "Pageable", true);
                    body.AddComponentParameter(93, "SelectionMode", GridSelectionMode.Single);
                    body.AddComponentParameter(94, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<GridCommandButton>(95);
                        toolbar.AddComponentParameter(96, "Title", _loc["REFRESH"].Value);
                        // The refresh button queries the service again and replaces _processes,
                        // rather than re-reading the grid's existing data.
                        toolbar.AddComponentParameter(97, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshGrid));
                        toolbar.AddAttribute(98, "ChildContent", (RenderFragment)(button =>
                            button.AddMarkupContent(99, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                        toolbar.CloseComponent();
                    }));
                    body.AddComponentParameter(100, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(101);
                        columns.AddComponentParameter(102, "Field", "TaxProcessType");
                        columns.AddComponentParameter(103, "Title", _loc["NAME"].Value);
                        // The column template receives each row as object and casts it back to the
                        // model to read its Id and name.
                        columns.AddAttribute(104, "Template", (RenderFragment<object>)(taxContext => cell =>
                        {
                            var item = taxContext as TaxStudentProcessModel;
                            cell.OpenElement(105, "button");
                            cell.AddAttribute(106, "style", "white-space: nowrap;");
                            cell.AddAttribute(107, "class", "btn-link");
                            // The lambda captures this row's item, so each button opens its own
                            // process by Id.
                            cell.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameGridClick(item.Id)));
                            cell.AddContent(109, item.TaxProcessType);
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(111);
                        columns.AddComponentParameter(112, "Field", "TaxationYear");
                        columns.AddComponentParameter(113, "Title", _loc["TAXATION_YEAR"].Value);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(115);
                        columns.AddComponentParameter(116, "Field", "TotalTaxStudentCount");
                        columns.AddComponentParameter(117, "Title", _loc["TOTAL_TAX_SLIPS_SENT"].Value);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(119);
                        columns.AddComponentParameter(120, "Field", "DateAdded");
                        columns.AddComponentParameter(121, "Title", _loc["DATE_CREATED"].Value);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(123);
                        columns.AddComponentParameter(124, "Field", "DateLastModified");
                        columns.AddComponentParameter(125, "Title", _loc["DATE_CLOSED"].Value);
                        columns.CloseComponent();
                    }));
                    body.AddComponentReferenceCapture(126, grid => _processGridRef = (TelerikGrid<TaxStudentProcessModel>)grid);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The first load happens here. Until it finishes, IsDataLoaded stays false and no view
        /// renders.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            await RefreshData();
        }

        /// <summary>
        /// Overwrites the entity with the service's current process for TaxType. A null result
        /// selects the start prompt on the next render. It also marks data as loaded and requests a
        /// render, because it is also called from the form's callback.
        /// </summary>
        public async Task RefreshData()
        {
            _taxProcessEntity = await _service.GetCurrentProcessByTypeAsync(TaxType);
            IsDataLoaded = true;
            StateHasChanged();

        }

        /// <summary>
        /// Leaves read-only mode and installs an empty model, so the form opens for entering a new
        /// process.
        /// </summary>
        public void StartNewProcessHandle()
        {
            IsReadOnly = false;
            _taxProcessEntity = new TaxStudentProcessModel();
            StateHasChanged();
        }
        /// <summary>
        /// Loads the list before setting ViewPastProcesses, so the grid's first render already has
        /// rows. Read-only is cleared because no process has been picked yet.
        /// </summary>
        public async Task InitProcessHistory()
        {

            await HandleRefreshGrid();
            ViewPastProcesses = true;
            IsReadOnly = false;
            StateHasChanged();
        }
        public async Task HandleRefreshGrid()
        {
            _processes = await _service.GetProcessByTypeAsync(TaxType);
            StateHasChanged();
        }
        /// <summary>
        /// Shows the chosen past process read-only in the normal view. If no row in _processes has
        /// this Id, FirstOrDefault gives null and the start prompt renders instead.
        /// </summary>
        public void HandleNameGridClick(int id)
        {
            _taxProcessEntity = _processes.FirstOrDefault(x => x.Id == id);
            IsReadOnly = true;
            ViewPastProcesses = false;
            StateHasChanged();


        }
        /// <summary>
        /// Restores the current process from the service and leaves history in editable mode.
        /// </summary>
        public async Task HandleCloseHistory()
        {
            await RefreshData();
            ViewPastProcesses = false;
            IsReadOnly = false;
            StateHasChanged();
        }

    }

    /// <summary>
    /// Routed page that renders the processing component with TaxType "T2202".
    /// </summary>
    [Route("/studentaccounts/t2202")]
    public class T2202Processing : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TaxStudentProcessing>(0);
            builder.AddComponentParameter(1, "TaxType", "T2202");
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Routed page that renders the processing component with TaxType "T4A".
    /// </summary>
    [Route("/studentaccounts/t4a")]
    public class T4AProcessing : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TaxStudentProcessing>(0);
            builder.AddComponentParameter(1, "TaxType", "T4A");
            builder.CloseComponent();
        }
    }
}
