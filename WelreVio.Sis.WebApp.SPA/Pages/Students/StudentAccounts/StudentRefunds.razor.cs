/*
 * Shows a student's refund calculations in a grid and lets the user create, inspect, post and
 * delete them. Every load goes through RefreshList, which replaces the list and clears the row and
 * method selections. Picking a row or creating a calculation sets selectedItem, and
 * SelectMethodItem then picks that calculation's method flagged IsSelected unless a method is
 * already chosen. Posting opens a form backed by PostModel, sends the chosen calculation and
 * method Ids with the form values, and reloads the list when the response is OK.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    public partial class StudentRefunds : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }

        [Inject]
        private IBankAccountsService bankAccountService { get; set; }
        [Inject]
        private IStudentsService _studentService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        List<StudentRefundCalculationModel> _data = new();
        StudentRefundCalculationMethodModel selectedMethodItem;
        IEnumerable<StudentRefundCalculationMethodModel> selectedMethodItems { get; set; } = Array.Empty<StudentRefundCalculationMethodModel>();
        List<BankAccountListModel> bankAccountsList { get; set; } = new();
        List<SelectOptionModel> calculationPeriodOptions { get; set; } = new();

        private TelerikGrid<StudentRefundChargeModel> gridRef { get; set; } = new();
        int _pageSize { get; set; } = 15;
        PostModel postModel { get; set; } = new();

        [CascadingParameter]
        bool isReadonly { get; set; } = new();

        bool _pageable { get; set; }

        bool showPostForm { get; set; } = false;
        bool postingRefund { get; set; } = false;
        StudentRefundCalculationModel selectedItem { get; set; }

        private int _studentId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _studentId = StudentId;
            await RefreshList();
            calculationPeriodOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel() { Name = _loc["ENROLLMENT"], Code = "P" },
                new SelectOptionModel() { Name = _loc["TERM"], Code = "T" }
            };
        }

        /// <summary>
        /// On first render this runs after OnInitializedAsync has already set _studentId, so the
        /// guard skips a second load and reloads only when the parent passes a different student.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshList();
            }
        }

        private async Task RefreshList()
        {
            // Clearing both selections here means any open detail or method choice resets on every
            // reload.
            _data = (await _studentService
                .GetStudentRefundCalculationAsync(StudentId))
                .ToList();
            selectedItem = null;
            selectedMethodItem = null;
            // With a page size of 15, a list of 15 rows shows no pager and a list of 16 rows shows
            // one.
            _pageable = _data.Count() > _pageSize;
            gridRef.Rebind();
        }



        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        private void HandleAddCalculationButtonClick()
        {
            // Builds an unsaved calculation dated now, named with the localized prefix plus the
            // current date and time.
            selectedItem = new StudentRefundCalculationModel()
            {
                CalculationDate = DateTime.Now,
                Name = $"{_loc["REFUND_CALCULATION_AS_OF"]} {DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}"
            };
            SelectMethodItem();
        }

        private void HandleCalculationRowClick(GridRowClickEventArgs args)
        {
            var p = args.Item as StudentRefundCalculationModel;
            // Clicking a different row clears the method, so SelectMethodItem picks that row's
            // IsSelected default. Clicking the same row keeps the user's method choice.
            if (p != selectedItem)
            {
                selectedMethodItem = null;
            }
            selectedItem = p;
            SelectMethodItem();

        }
        private void HandleMethodItemClick(StudentRefundCalculationMethodModel item)
        {
            // Looks the method up by Id in the selected calculation's own list, so the result is
            // null if that list has no method with this Id.
            selectedMethodItem = selectedItem.Calculations.FirstOrDefault(w => w.Id == item.Id);

        }


        private async Task HandleSubmitNewCalculation()
        {
            var response = await _studentService
                   .PostStudentRefundCalculationRequest(StudentId, selectedItem.CalculationDate, selectedItem.Name, selectedItem.RefundPeriod, selectedItem.TermId);

            // On failure the response body text is shown as the error detail.
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["CALCULATION_COMPLETE"]);
                await RefreshList();
                // Selects the entry with the highest Id and fills in its default method. For
                // example, from Ids 3, 7 and 5 it picks 7.
                selectedItem = _data.OrderByDescending(o => o.Id).FirstOrDefault();
                SelectMethodItem();
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["CALCULATION_FAILED"], content);
            }
        }

        private void SelectMethodItem()
        {
            // This runs only when no method is chosen, so an explicit choice made through
            // HandleMethodItemClick is not overwritten.
            if (selectedItem != null && selectedMethodItem == null)
            {
                selectedMethodItem = selectedItem?.Calculations.FirstOrDefault(w => w.IsSelected);
                selectedMethodItems = new List<StudentRefundCalculationMethodModel>() { selectedMethodItem };
            }
        }

        private void HandleCancelNewCalculation()
        {
            // Clears the selection, which drops a calculation built by the add handler without
            // sending it.
            selectedItem = null;
        }

        private async Task HandlePostCalcMethodButtonClick()
        {
            // Bank accounts are fetched again each time the post form opens.
            bankAccountsList = await bankAccountService.GetListAsync(true);
            showPostForm = true;
        }
        private void CancelRefundPost()
        {
            showPostForm = false;
        }
        private async Task PostThisRefund()
        {
            // The flag is set before the request and reset after it whatever the outcome. On a
            // failed response the form stays open with its entered values.
            postingRefund = true;
            var response = await _studentService
                .PostStudentRefundCalculationMethod(StudentId, selectedItem.Id, selectedMethodItem.Id,
                    postModel.ReferenceNumber, postModel.TransactionDate, postModel.Description, postModel.TermId,
                    postModel.BankAccountId);

            if (await notifier.IsOkResponse(response, _loc["REFUND_CALC_POSTED"]))
            {
                await RefreshList();
                showPostForm = false;
            }
            postingRefund = false;
        }

        private async void RemoveRange(StudentRefundCalculationModel item)
        {
            var response = await _studentService.DeleteStudentRefundCalculation(StudentId, item.Id);
            if (await notifier.IsOkResponse(response, _loc["REFUND_CALCULATION_DELETED"]))
            {
                // Removes the row locally instead of reloading from the service, then sorts newest
                // CalculationDate first. StateHasChanged is called explicitly to render the
                // change.
                _data.Remove(item);
                _data = _data.ToArray().OrderByDescending(o => o.CalculationDate).ToList();
                selectedItem = null;
                StateHasChanged();
            }
        }

        /// <summary>
        /// One instance lives as long as the component, so values entered for one post stay in
        /// place for the next.
        /// </summary>
        class PostModel
        {
            public DateOnly TransactionDate { get; set; } = DateOnly.FromDateTime(DateTime.Now);

            /// <summary>
            /// The range starts at 1, so the default value of 0 fails validation until a term is
            /// chosen. BankAccountId follows the same rule.
            /// </summary>
            [Range(1, int.MaxValue, ErrorMessage = "Term is Required")]
            public int TermId { get; set; }


            [Range(1, int.MaxValue, ErrorMessage = "Bank Account is Required")]
            public int BankAccountId { get; set; }

            /// <summary>
            /// With AllowEmptyStrings false, null, empty and whitespace-only values all fail
            /// validation.
            /// </summary>
            [Required(AllowEmptyStrings = false)]
            public string ReferenceNumber { get; set; }

            [Required(AllowEmptyStrings = false)]
            public string Description { get; set; }
        }
    }
}
