/*
 * Loads or creates a student's academic year record, lets the user edit its payment periods in a
 * grid, and saves the whole record. On initialization it reads the user's admin flag, then asks
 * the service to create a record for StudentId when id is zero, or fetches the existing record
 * otherwise. Grid delete and update handlers change only the in-memory _entity, and nothing is
 * persisted until SaveItem sends it. The parent learns the outcome through OnClosing: false when
 * cleared, true after a successful save.
 */
using WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;
using WelreVio.Sis.FinancialAid.Components.AidYears;
using WelreVio.Sis.FinancialAid.Components.AwardingMethods;
using WelreVio.Sis.FinancialAid.Components.Budgets;
using WelreVio.Sis.FinancialAid.Components.GradeLevels;
using WelreVio.Sis.FinancialAid.Components.StudentLivesWithTypes;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears
{
    public partial class StudentAcademicYearDetails : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }

        [Parameter]
        public int id { get; set; }

        [Parameter]
        public EventCallback<bool> OnClosing { get; set; }

        [CascadingParameter]
        public NotificationComponent? notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private IUserProfileService _userProfileService { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject]
        private IStudentAcademicYearsService _studentacademicyearService { get; set; } = null!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        private int _detailId { get; set; }
        private bool _userIsAdmin { get; set; }

        private bool _showItemDetail { get; set; }
        private int _selectedDetailId { get; set; }
        private string? PopupTitle { get; set; }
        private bool XSmall { get; set; }
        private bool Small { get; set; }
        private bool Medium { get; set; }
        private bool Large { get; set; }

        private StudentAcademicYearEditModel _entity { get; set; } = new();
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// CSS class for the payment period section; it starts hidden and is switched only during
        /// initialization.
        /// </summary>
        public string showPaymentPeriods { get; set; } = "div-hidden";

        private async Task OnClear()
        {
            await OnClosing.InvokeAsync(false);
        }

        protected override async Task OnInitializedAsync()
        {
            var profileData = await _userProfileService.GetProfileAsync();
            _userIsAdmin = profileData.IsSystemAdministrator;

            // An id of zero means a new record. If the create call fails, _entity stays the empty
            // default model and an error notification is shown.
            if (id == 0)
            {
                var response = await _studentacademicyearService.CreateAsync(StudentId);
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadFromJsonAsync<ResponseContent>();
                    _entity = data!.Data;
                    // A newly created record always starts with an empty fund source collection,
                    // whatever the create call returned.
                    _entity.FundSources = new();
                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    notifier!.ShowError(_loc["ADD_FAILED"], errorContent);
                }
            }
            else
            {
                _entity = await _studentacademicyearService.GetAsync(id);
            }

            // The section becomes visible only when at least one period exists; null or empty
            // leaves it hidden.
            if (_entity.PaymentPeriods is not null && _entity.PaymentPeriods.Count > 0)
            {
                showPaymentPeriods = "div-visible";
            }
        }

        void OnGridEdit(GridCommandEventArgs args)
        {
            this.PopupTitle = "Editing Payment Period";
        }

        private void OnPaymentPeriodDelete(GridCommandEventArgs args)
        {
            StudentPaymentPeriodEditModel item = args.Item as StudentPaymentPeriodEditModel;

            // Removes the exact instance the grid passed, then rebuilds the list ordered by
            // SequenceNumber. For example, remaining sequences 3, 1, 2 become 1, 2, 3, and
            // StateHasChanged makes the grid re-render with that order.
            _entity.PaymentPeriods.Remove(item);
            _entity.PaymentPeriods = _entity.PaymentPeriods.ToArray()
                .OrderBy(o => o.SequenceNumber)
                .ToList();

            this.StateHasChanged();
        }

        private void OnPaymentPeriodUpdate(GridCommandEventArgs args)
        {
            var item = args.Item as StudentPaymentPeriodEditModel;

            var existing = new StudentPaymentPeriodEditModel();
            // Periods with an Id of zero or less are matched by SequenceNumber; saved ones are
            // matched by Id. If no period matches, the edit is dropped without notice. Only start
            // date, end date, hours and weeks are copied onto the stored period.
            if (item.Id <= 0)
            {
                existing = _entity.PaymentPeriods
                .FirstOrDefault(pp => pp.SequenceNumber == item.SequenceNumber);
            }
            else
            {
                existing = _entity.PaymentPeriods
                .FirstOrDefault(pp => pp.Id == item.Id);
            }

            if (existing is not null)
            {
                existing.StartDate = item.StartDate;
                existing.EndDate = item.EndDate;
                existing.Hours = item.Hours;
                existing.Weeks = item.Weeks;
            }
        }

        private async Task SaveItem()
        {
            var response = await _studentacademicyearService.SaveAsync(_entity);

            // The parent is told to close with true only when IsOkResponse accepts the response;
            // otherwise the component stays open with its edits.
            if (await notifier!.IsOkResponse(response))
            {
                await OnClosing.InvokeAsync(true);
            }
        }

        /// <summary>
        /// Shape of the create response body, whose Data property carries the new record.
        /// </summary>
        private class ResponseContent
        {
            public StudentAcademicYearEditModel Data { get; set; } = null!;
        }
    }
}
