/*
 * Shows employer interactions in a Telerik grid on a routed Blazor page, building the whole UI in
 * C# render-tree code. The grid holds no data of its own: every page, sort, group or search change
 * calls ReadDataItems, which posts the grid request to the CommunicationsAPI client's
 * InteractionEmployers/Query endpoint and hands back one page or grouped results. The cts field is
 * shared state: it is non-null while a query runs, and the toolbar reads it to show a loader with
 * a cancel button instead of the export, search and refresh tools. Clicking a subject navigates to
 * that interaction's detail route, and clicking an employer opens the employer page in a new tab.
 * Start Sequence shows a sequence-details component above the card, and its close callback hides
 * it and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Extensions.Telerik;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.CareerServices.Components.InteractionEmployer
{
    [Route("/careerservices/interactionemployers")]
    public class InteractionEmployerList : ComponentBase
    {
        [Inject] private ICommunicationsConstantLists _lists { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IUsersService _userService { get; set; }
        [Inject] private IInteractionResultsService _interactionResultService { get; set; }
        [Inject] private IInteractionDefinitionsService _interactionDefinitionService { get; set; }
        [Inject] private IInteractionStudentsService _interactionService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter] public int PersonId { get; set; }
        /// <summary>
        /// Cascaded from the parent; when true, the toolbar leaves out the Add New and Start
        /// Sequence buttons.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        /// <summary>
        /// Set by each ReadDataItems call after cancelling the previous one, and set back to null
        /// when a read finishes or the user cancels; BuildGridToolBar switches between its loading
        /// and idle layouts on whether this is null.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Starts at 15 and is updated through PageSizeChanged, so a re-render passes the user's
        /// chosen size back to the grid instead of resetting it.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// The getter builds a new list on every access; these are the choices offered in the
        /// pager's page-size dropdown.
        /// </summary>
        private List<int?> _gridPageSizes { get => new() { 15, 30, 50, 100 }; }
        /// <summary>
        /// Passed to the grid as SelectedItems and replaced by OnSelect whenever the grid's
        /// selection changes, which keeps the binding two-way.
        /// </summary>
        IEnumerable<InteractionEmployerGridQueryResultModel> gridSelectedItems { get; set; } = new List<InteractionEmployerGridQueryResultModel>();
        /// <summary>
        /// Captured by reference when the header renders; HandleGridStateInit uses it to apply the
        /// saved default view.
        /// </summary>
        GridSettingsComponent<InteractionEmployerGridQueryResultModel>? interactionsGridSettings { get; set; }
        /// <summary>
        /// Captured when the body renders, so it is null until the grid has rendered once; the
        /// header passes whatever this holds at render time to the settings component.
        /// </summary>
        TelerikGrid<InteractionEmployerGridQueryResultModel>? interactionsGrid { get; set; }
        InteractionEmployerEditModel _entity { get; set; } = new();
        List<SelectOptionModel> _personOrAdvisor { get; set; } = new();
        List<AdvisorListModel> _advisors { get; set; } = new();
        List<AdvisorListModel> _filteredAdvisors { get; set; } = new();
        List<SelectOptionModel> _advisementAreas { get; set; } = new();
        string _ownerType { get; set; } = "Person";
        string _advisementArea { get; set; } = "";
        /// <summary>
        /// When true, BuildRenderTree inserts the sequence-details component above the card;
        /// HandleStartSequenceClick sets it and RefreshList clears it.
        /// </summary>
        private bool _viewStartSequence { get; set; }
        private bool _viewReassignForm { get; set; }
        private string _cardStyle { get; set; }

        /// <summary>
        /// The sequence numbers are fixed literals, so the optional sequence component always uses
        /// 3–4 and the card always uses 5, letting the diff match elements whether or not the
        /// component is shown.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            if (_viewStartSequence)
            {
                builder.OpenComponent<InteractionEmployerSequenceDetails>(3);
                // Binding the close callback to RefreshList means closing the form both hides it
                // and reloads the grid rows.
                builder.AddAttribute(4, "OnCloseForm", EventCallback.Factory.Create(this, RefreshList));
                builder.CloseComponent();
            }
            builder.OpenComponent<TelerikCard>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildCardContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The header, with its grid settings, comes before the body, which holds the grid itself.
        /// </summary>
        private void BuildCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildCardHeader);
            builder.CloseComponent();
            builder.OpenComponent<CardBody>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardBody);
            builder.CloseComponent();
        }

        private void BuildCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSettingsComponent<InteractionEmployerGridQueryResultModel>>(0);
            // This name identifies the stored grid settings that the settings component loads and
            // saves.
            builder.AddAttribute(1, "SettingsName", "AdmissionsInteractionsListSettings");
            builder.AddAttribute(2, "Title", _loc["INTERACTIONS"].Value);
            builder.AddAttribute(3, "Grid", interactionsGrid);
            builder.AddComponentReferenceCapture(4, component => interactionsGridSettings = (GridSettingsComponent<InteractionEmployerGridQueryResultModel>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// The fixed-size wrapper gives the grid's 100% height a concrete box to fill, so the grid
        /// scrolls inside it instead of growing the page.
        /// </summary>
        private void BuildCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");

            builder.OpenComponent<TelerikGrid<InteractionEmployerGridQueryResultModel>>(2);
            builder.AddAttribute(3, "Resizable", true);
            builder.AddAttribute(4, "Height", "100%");
            // With OnRead, every page, sort, filter, group or search change calls ReadDataItems,
            // which must fill args.Data and args.Total.
            builder.AddAttribute(5, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(6, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<InteractionEmployerGridQueryResultModel>>(this, HandleGridStateInit));
            builder.AddAttribute(7, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<InteractionEmployerGridQueryResultModel>>(this, OnSelect));
            builder.AddAttribute(8, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(9, "Reorderable", true);
            builder.AddAttribute(10, "ShowColumnMenu", true);
            builder.AddAttribute(11, "Sortable", true);
            builder.AddAttribute(12, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(13, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(14, "Groupable", true);
            builder.AddAttribute(15, "Pageable", true);
            builder.AddAttribute(16, "Width", "100%");
            builder.AddAttribute(17, "PageSize", _pageSize);
            // Storing the value keeps _pageSize in step with the pager, because the PageSize
            // attribute above is sent again on every render.
            builder.AddAttribute(18, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
            // Each named RenderFragment below is a child slot of the grid, built by the matching
            // Build method.
            builder.AddAttribute(19, "GridSettings", (RenderFragment)BuildGridSettings);
            builder.AddAttribute(20, "GridExport", (RenderFragment)BuildGridExport);
            builder.AddAttribute(21, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
            builder.AddAttribute(22, "GridColumns", (RenderFragment)BuildGridColumns);
            builder.AddComponentReferenceCapture(23, component => interactionsGrid = (TelerikGrid<InteractionEmployerGridQueryResultModel>)component);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses no instance state; AllPages is set so the export is not limited
        /// to the current page.
        /// </summary>
        private static void BuildGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", "studentfirst-interactions-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the action buttons only when the page is editable, then either the loading strip
        /// or the idle tools, depending on whether a query is in flight.
        /// </summary>
        private void BuildGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewInteractionClick));
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<GridCommandButton>(3);
                builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleStartSequenceClick));
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["START_SEQUENCE"].Value)));
                builder.CloseComponent();
            }

            // cts is non-null only while ReadDataItems is running or waiting, so this branch shows
            // progress and a way to stop the query.
            if (cts != null)
            {
                builder.OpenElement(6, "span");
                builder.AddContent(7, _loc["LOADING"].Value);
                builder.AddContent(8, " \u00A0");
                builder.CloseElement();

                builder.OpenComponent<TelerikLoader>(9);
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(10);
                // Cancelling goes through HandleCancelSearchClick, which cancels the token that
                // the running ReadDataItems passed to its HTTP call.
                builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    content.AddContent(1, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
            }
            else
            {
                // The spacer pushes the export, search and refresh tools to the far end of the
                // toolbar.
                builder.AddMarkupContent(13, "<span class=\"k-toolbar-spacer\"></span>");

                builder.OpenComponent<GridCommandButton>(14);
                // The built-in ExcelExport command runs the export configured in BuildGridExport.
                builder.AddAttribute(15, "Command", "ExcelExport");
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                builder.CloseComponent();

                builder.OpenComponent<GridSearchBox>(17);
                // Waits 200 ms after typing stops before the search triggers another OnRead.
                builder.AddAttribute(18, "DebounceDelay", 200);
                builder.CloseComponent();

                builder.OpenComponent<GridCommandButton>(19);
                builder.AddAttribute(20, "Title", _loc["REFRESH"].Value);
                builder.AddAttribute(21, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// A checkbox column for multi-select comes first, then each data column through AddColumn
        /// with outer sequences 10–22, one region per column.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddAttribute(1, "ShowColumnMenu", false);
            builder.AddAttribute(2, "ShowColumnChooser", false);
            builder.AddAttribute(3, "VisibleInColumnChooser", false);
            builder.AddAttribute(4, "SelectAll", true);
            builder.AddAttribute(5, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            // The template gets the row as object and casts it back to the model; the subject
            // appears as a link-style button that opens the interaction's detail route.
            AddColumn(builder, 10, "220px", "Subject", "SUBJECT", null, context => content =>
            {
                var item = context as InteractionEmployerGridQueryResultModel;
                content.OpenElement(0, "button");
                content.AddAttribute(1, "style", "white-space: nowrap;");
                content.AddAttribute(2, "class", "btn-link");
                // The lambda captures this row's item, so each button navigates to its own
                // interaction.
                content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSubjectClick(item)));
                content.AddContent(4, item.Subject);
                content.CloseElement();
            });

            // The employer name appears as a link-style button that opens the employer page in a
            // new browser tab through HandleNameClick.
            AddColumn(builder, 11, "130px", "EmployerName", "EMPLOYER", null, context => content =>
            {
                var item = context as InteractionEmployerGridQueryResultModel;
                content.OpenElement(0, "button");
                content.AddAttribute(1, "style", "white-space: nowrap;");
                content.AddAttribute(2, "class", "btn-link");
                content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
                content.AddContent(4, item.EmployerName);
                content.CloseElement();
            });

            AddColumn(builder, 12, "180px", "PersonStaffName", "OWNER_NAME", null, NoWrapText(item => item.PersonStaffName));
            // Columns with no template show the bound field's value as plain text.
            AddColumn(builder, 13, "140px", "EmployerStaffName", "EMPLOYER_STAFF_NAME");
            AddColumn(builder, 14, "130px", "EmployerStaffPhoneNumber", "EMPLOYER_STAFF_PHONE_NUMBER");
            AddColumn(builder, 15, "130px", "EmployerStaffEmail", "EMPLOYER_STAFF_EMAIL_ADDRESS");
            AddColumn(builder, 16, "130px", "JobTitle", "JOB_TITLE");
            // Field sets what the column sorts, filters and groups on; the template only decides
            // what the cell shows, here the status name.
            AddColumn(builder, 17, "120px", "Name", "STATUS", null, NoWrapText(item => item.Status.Name));
            // A scheduled value whose date equals DateTimeOffset.MinValue's date shows as blank;
            // otherwise it shows as a local date-time string.
            AddColumn(builder, 18, "180px", "DateTimeScheduled", "SCHEDULED", false, NoWrapText(item =>
                item.DateScheduled.Date == DateTimeOffset.MinValue.Date ? "" : item.DateScheduled.ToLocalDateTimeString()));

            // The text delegate runs only when DueDateTime is set; when it runs, a DueDate on
            // DateTimeOffset.MinValue's date also shows as blank.
            AddColumn(builder, 19, "180px", "DueDateTime", "DUE", false, context => content =>
            {
                var item = context as InteractionEmployerGridQueryResultModel;
                AddTextOrBlank(content, item.DueDateTime is not null, () =>
                    item.DueDate.Value.Date == DateTimeOffset.MinValue.Date ? "" : item.DueDate.Value.ToLocalDateTimeString());
            });

            // Same rule as the due column, gated on DateTimeCompleted and formatting
            // DateCompleted.
            AddColumn(builder, 20, "180px", "DateTimeCompleted", "COMPLETED", false, context => content =>
            {
                var item = context as InteractionEmployerGridQueryResultModel;
                AddTextOrBlank(content, item.DateTimeCompleted is not null, () =>
                    item.DateCompleted.Value.Date == DateTimeOffset.MinValue.Date ? "" : item.DateCompleted.Value.ToLocalDateTimeString());
            });

            // Dotted fields bind to a property of a nested object, here the result's name.
            AddColumn(builder, 21, "120px", "InteractionResult.Name", "RESULT", null, NoWrapText(item => item.InteractionResult.Name));
            AddColumn(builder, 22, "120px", "Sequence.Name", "SEQUENCE", null, NoWrapText(item => item.Sequence.Name));
        }

        /// <summary>
        /// The region makes the inner sequence numbers 0–5 local, so every column can reuse them.
        /// Groupable and Template are added only when given, so otherwise the grid's defaults
        /// apply. For example, AddColumn(builder, 13, "140px", "EmployerStaffName",
        /// "EMPLOYER_STAFF_NAME") emits a 140px column with a localized title and neither
        /// attribute.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string width, string field, string titleKey, bool? groupable = null, RenderFragment<object>? template = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (groupable.HasValue)
            {
                builder.AddAttribute(1, "Groupable", groupable.Value);
            }
            builder.AddAttribute(2, "Width", width);
            builder.AddAttribute(3, "Field", field);
            builder.AddAttribute(4, "Title", _loc[titleKey].Value);
            if (template != null)
            {
                builder.AddAttribute(5, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Turns a string selector into a column template that casts the row context to the model
        /// and renders the text in a non-wrapping span.
        /// </summary>
        private static RenderFragment<object> NoWrapText(Func<InteractionEmployerGridQueryResultModel, string> text)
        {
            return context => content =>
            {
                var item = context as InteractionEmployerGridQueryResultModel;
                AddNoWrapSpan(content, text(item));
            };
        }

        private static void AddNoWrapSpan(RenderTreeBuilder builder, string text)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            builder.AddContent(2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Takes the text as a delegate so it is built only when hasValue is true. Otherwise it
        /// writes a non-breaking space, so the cell is never empty. The blank branch uses sequence
        /// 3, apart from the 0–2 inside AddNoWrapSpan.
        /// </summary>
        private static void AddTextOrBlank(RenderTreeBuilder builder, bool hasValue, Func<string> text)
        {
            if (hasValue)
            {
                AddNoWrapSpan(builder, text());
            }
            else
            {
                builder.AddMarkupContent(3, "<span style=\"white-space: nowrap;\"> &nbsp;</span>");
            }
        }

        /// <summary>
        /// Makes sure the sequence panel starts hidden each time the component is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            _viewStartSequence = false;
        }
        /// <summary>
        /// Each grid read cancels any earlier query, posts the grid's request converted by
        /// GetDataSourceRequestWithDateTimeOffset, and fills either grouped or flat page data plus
        /// the total count. Only a cancellation of this call's own token is swallowed; other
        /// failures propagate. A non-OK status leaves args.Data unset.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            // Cancelling the older query stops it from returning data after this newer one starts.
            if (cts is not null)
            {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();
            var token = cts.Token;

            var httpClient = _httpClientFactory.CreateClient("CommunicationsAPI");

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await httpClient.PostAsJsonAsync("InteractionEmployers/Query", args.Request.GetDataSourceRequestWithDateTimeOffset(typeof(InteractionEmployerGridQueryResultModel)), token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // Returning here leaves cts untouched, since a newer read or
                // HandleCancelSearchClick has already replaced it.
                return;
            }

            if (httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var queryResult = await httpResponse.Content.ReadFromJsonAsync<DataEnvelope<InteractionEmployerGridQueryResultModel>>();
                // The body read gets no token, so cancellation is checked again here before stale
                // results are applied.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                // When the request is grouped, the server's GroupedData has to be turned into
                // group objects; otherwise the flat current page is used as is.
                if (args.Request.Groups.Count > 0)
                {
                    var data = queryResult.GroupedData.DeserializeGroups<InteractionEmployerGridQueryResultModel>();
                    args.Data = data.Cast<object>().ToList();
                }
                else
                {
                    args.Data = queryResult.CurrentPageData.Cast<object>().ToList();
                }
                // Total drives the pager, so it is the full item count, not the size of this page.
                args.Total = queryResult.TotalItemCount;
            }

            // Clearing cts returns the toolbar to its idle layout.
            cts = null;
        }
        /// <summary>
        /// Lets the settings component apply the saved default view, such as columns, sort and
        /// page, as the grid's starting state.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<InteractionEmployerGridQueryResultModel> args)
        {
            await interactionsGridSettings.OpenDefaultView(args);
        }

        /// <summary>
        /// Hides the sequence panel, and Rebind makes the grid call ReadDataItems again with its
        /// current state.
        /// </summary>
        private void RefreshList()
        {
            _viewStartSequence = false;
            interactionsGrid.Rebind();
        }

        private void HandleRefreshClick()
        {
            RefreshList();
        }
        /// <summary>
        /// Appends /0 to the current base-relative path; on careerservices/interactionemployers
        /// this navigates to /careerservices/interactionemployers/0.
        /// </summary>
        private async Task HandleAddNewInteractionClick()
        {
            _navigationManager.NavigateTo($"/{_navigationManager.ToBaseRelativePath(_navigationManager.Uri)}/0");
        }
        private async Task HandleNameClick(InteractionEmployerGridQueryResultModel item)
        {
            var url = $"/careerservices/employers/{item.EmployerId}";
            // Calls the browser's window.open with _blank, so the employer page opens in a new tab
            // and this list stays in place.
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private void HandleSubjectClick(InteractionEmployerGridQueryResultModel item)
        {
            // Uses the same path pattern as Add New but with the row's Id, for example
            // /careerservices/interactionemployers/42 for Id 42.
            _navigationManager.NavigateTo($"/{_navigationManager.ToBaseRelativePath(_navigationManager.Uri)}/{item.Id}");
        }
        /// <summary>
        /// Raising the flag alone would not re-render the page after this handler, so
        /// StateHasChanged is called to show the sequence panel.
        /// </summary>
        private async void HandleStartSequenceClick()
        {
            // open interaction sequence block
            _viewStartSequence = true;
            StateHasChanged();
        }

        public void OnSelect(IEnumerable<InteractionEmployerGridQueryResultModel> list)
        {
            gridSelectedItems = list;
        }
        private async Task HandleOwnerReassignSubmit()
        {
            List<int> interactionIds = gridSelectedItems.ToList().Select(x => x.Id).ToList();

        }


        // Used to cancel queries triggered by search box
        private void HandleCancelSearchClick()
        {
            // The running ReadDataItems then leaves through its cancellation branch, and clearing
            // cts switches the toolbar back to its idle tools on the next render.
            cts.Cancel();
            cts = null;
        }
    }
}
