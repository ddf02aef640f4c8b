/*
 * Shows a student's revenue ledger by fetching its transactions from the "StudentAccountsAPI" HTTP
 * client and splitting them into deferred and earned lists. The fetch runs on first
 * initialization, again whenever the StudentId parameter changes, and on a refresh click, with
 * _studentId remembering which student was last loaded.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    public partial class StudentRevenueAccount : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }
        private bool _pageable { get; set; }
        private int _studentId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Recording the id here keeps the OnParametersSetAsync call that follows
            // initialization from fetching the same ledger twice.
            _studentId = StudentId;
            await RefreshList();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Parameter updates that keep the same student id leave the loaded lists untouched.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshList();
            }
        }

        private async Task RefreshList()
        {

            var studentAccountsClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

            _data = await
                 studentAccountsClient
                .GetFromJsonAsync<List<RevenueTransactionModel>>($"Students/{StudentId}/RevenueLedger/Transactions");


            // Exact, case-sensitive matching means any other RecordType value ends up only in
            // _data.
            _deferredData = _data.Where(w => w.RecordType == "Deferred").ToList();
            _earnedData = _data.Where(w => w.RecordType == "Earned").ToList();

            // Nothing in this class sets it back to false.
            _pageable = true;

        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        [Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject]
        private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }

        private int _pageSize { get; set; } = 15;

        private List<RevenueTransactionModel> _data = new();
        private List<RevenueTransactionModel> _deferredData = new();
        private List<RevenueTransactionModel> _earnedData = new();
    }
}
#pragma warning restore 1591
