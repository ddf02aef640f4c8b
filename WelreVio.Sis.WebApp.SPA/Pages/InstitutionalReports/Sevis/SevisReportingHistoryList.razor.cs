/*
 * Blazor page for SEVIS batch history: it draws a card with a three-tab strip that keeps the third
 * tab selected, and picking a tab navigates to that tab's route. On first load it fetches school
 * codes through the "CommunicationsAPI" client and then the user list. RefreshList posts the
 * selection model to the batches endpoint and, on a 200 response, stores the returned summary and
 * the request that produced it. A single shared cancellation source means a newer request, or the
 * cancel-process handler, aborts the one in flight, while the preview handlers switch showPreview.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis
{
    [Route("/instreports/sevis/history")]
    public class SevisReportingHistoryList : ComponentBase
    {
        #region Variables
        /// <summary>
        /// Cancellation source for the pending batch request, or null when none is tracked;
        /// RefreshList cancels and replaces it on each call, and HandleCancelProcessClick cancels
        /// and clears it.
        /// </summary>
        private CancellationTokenSource? cts;
        #endregion

        #region Injections
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private IUsersService _userService { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        [Inject]
        private IUserProfileService userProfileService { get; set; }
        [Inject]
        private IInstitutionsService institutionService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        #endregion

        #region Parameters
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        #endregion

        #region Properties
        private List<SelectOptionModel> schoolCodes { get; set; }
        private List<UserListModel> userList { get; set; }
        /// <summary>
        /// Body posted by RefreshList; its nested class supplies defaults of 60 and 30 for the two
        /// day counts.
        /// </summary>
        private SevisSelectionModel model { get; set; } = new();
        private SevisBatchModel batchSummary { get; set; } = new();
        private int pageSize { get; set; } = 15;
        private bool showPreview { get; set; } = false;
        /// <summary>
        /// Assigned the same instance as model after a successful post, not a copy, so later edits
        /// to model are visible through it too.
        /// </summary>
        private SevisSelectionModel _lastSearchRequest { get; set; }
        /// <summary>
        /// A new list is built on every read, so callers never share or mutate one instance.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 15, 30, 50, 100, null };
            }
        }
        #endregion

        #region Layout
        /// <summary>
        /// Sequence numbers are fixed literals so the renderer's diff matches the same nodes across
        /// renders; the style block is added after the outer div closes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["STUDENT_AND_EXCHANGE_VISITOR_INFORMATION_SYSTEM_SEVIS_REPORTING"].Value);
                    header.CloseElement();
                    header.OpenComponent<CardTitle>(9);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(title =>
                    {
                        title.OpenElement(11, "span");
                        title.AddContent(12, _loc["SEVIS_BATCH_HISTORY"].Value);
                        title.CloseElement();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(13);
                card.AddAttribute(14, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikTabStrip>(15);
                    // Tab clicks go to HandleTabIndexChange, which turns the selected index into a
                    // route change.
                    body.AddComponentParameter(16, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleTabIndexChange));
                    // Pinned to 2 on every render, so the history tab stays highlighted whatever
                    // the strip's own state.
                    body.AddComponentParameter(17, "ActiveTabIndex", 2);
                    body.AddAttribute(18, "ChildContent", (RenderFragment)(tabs =>
                    {
                        tabs.OpenComponent<TabStripTab>(19);
                        tabs.AddComponentParameter(20, "Title", _loc["CURRENT_BATCHES"].Value);
                        tabs.CloseComponent();
                        tabs.OpenComponent<TabStripTab>(21);
                        tabs.AddComponentParameter(22, "Title", _loc["NEW_BATCH"].Value);
                        tabs.CloseComponent();
                        tabs.OpenComponent<TabStripTab>(23);
                        tabs.AddComponentParameter(24, "Title", _loc["HISTORY"].Value);
                        tabs.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(25, "<style>\n    .fixed-font-report {\n        font-family: Courier;\n        font-size: 12pt;\n    }\n</style>");
        }
        #endregion

        #region Page Events
        /// <summary>
        /// The two loads run one after another: school codes first, then users, each awaited before
        /// the next starts.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var http = _httpClientFactory.CreateClient("CommunicationsAPI");
            schoolCodes = await http.GetFromJsonAsync<List<SelectOptionModel>>("Campuses/SevisSchoolCodes");
            userList = await _userService.GetListAsync();
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Index 2 navigates to this page's own route; any index other than 0, 1 or 2 does nothing.
        /// </summary>
        private void HandleTabIndexChange(int index)
        {
            switch (index)
            {
                case 0:
                    navigationManager.NavigateTo("/instreports/sevis/batches");
                    break;
                case 1:
                    navigationManager.NavigateTo("/instreports/sevis/new");
                    break;
                case 2:
                    navigationManager.NavigateTo("/instreports/sevis/history");
                    break;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example: a first call finds cts null and creates a source; a second call before the
        /// first answers cancels it, so the first await throws OperationCanceledException and
        /// returns without touching any state, while the second continues with its own token. A
        /// response other than exactly 200 leaves batchSummary and _lastSearchRequest unchanged but
        /// still clears cts.
        /// </summary>
        private async Task RefreshList()
        {
            if (cts != null)
            {
                // Cancels an earlier request that has not finished, so its late result cannot
                // overwrite a newer one.
                cts.Cancel();
            }
            cts = new CancellationTokenSource();
            var http = _httpClientFactory.CreateClient("CommunicationsAPI");
            HttpResponseMessage response;
            try
            {
                response = await http.PostAsJsonAsync("SevisReports/Batches", model, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled request leaves cts as the caller that cancelled it set it.
                return;
            }
            if(response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                _lastSearchRequest = model;
                // Read without the token, so a cancellation arriving now does not stop the summary
                // from being stored.
                batchSummary = await response.Content.ReadFromJsonAsync<SevisBatchModel>();
            }
            cts = null;
        }

        /// <summary>
        /// showPreview is set before the request, so the preview state applies while the post is
        /// still pending.
        /// </summary>
        private async Task HandlePreviewButtonClick()
        {
            showPreview = true;
            await RefreshList();
        }

        private void HandlePostBatchClick()
        {

        }

        private void HandleCancelBatchClick()
        {
            showPreview = false;
        }

        private void HandleGoBackClick()
        {
            showPreview = false;
        }

        /// <summary>
        /// Cancelling first makes the pending post throw and return early; nulling afterwards means
        /// a later RefreshList does not cancel this old source again.
        /// </summary>
        private void HandleCancelProcessClick()
        {
            cts?.Cancel();
            cts = null;
            showPreview = false;
        }

        /// <summary>
        /// Serialized as the request body; FCompleteDays and MCompleteDays are sent as 60 and 30
        /// unless changed.
        /// </summary>
        private class SevisSelectionModel
        {
            public string SelectedSchoolCode { get; set; }
            public int SelectedDsoEmployeeId { get; set; }
            public int TermId { get; set; }
            public int NextTermId { get; set; }
            public DateTime AsOfDate { get; set; }
            public int FCompleteDays { get; set; } = 60;
            public int MCompleteDays { get; set; } = 30;
        }

        /// <summary>
        /// Data starts as an empty list, so the initial batchSummary has no rows instead of a null
        /// list until a response replaces it.
        /// </summary>
        private class SevisBatchModel
        {
            public string? TransactionNumber { get; set; }
            public List<SevisBatchDetailModel> Data { get; set; } = new();
        }

        private class SevisBatchDetailModel
        {
            public int Id { get; set; }
            public int SevisStudentChangeId { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
            public string? StudentName { get; set; }
            public int StudentId { get; set; }
            public int InternationalStudentId { get; set; }
            public string? VisaCode { get; set; }
            public string? StudentIdentifier { get; set; }
            public string? SevisId { get; set; }
            public string? SchoolCode { get; set; }
        }
        #endregion
    }
}
