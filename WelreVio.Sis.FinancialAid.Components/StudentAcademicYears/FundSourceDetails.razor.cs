/*
 * Lets a user view, add, edit and delete a student's financial-aid awards (fund sources), each
 * with scheduled disbursements and refunds. Initialization reads an integration preference and a
 * user setting, builds localized status option lists and a term list, then calls RefreshData,
 * which loads the student, aid years, funds, awards and payment periods; a later StudentId change
 * triggers the same reload. Editing works in memory on _awardEntity, whose row lists are replaced
 * by fresh copies after each add or remove. SaveAward and HandleDeleteAward send one award to the
 * students service and then reload from the server.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IInstitutionsService;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IStudentsService;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears
{
    public partial class FundSourceDetails : ComponentBase
    {
        /// <summary>
        /// Compared with _studentId in OnParametersSetAsync to decide whether the data must be
        /// reloaded.
        /// </summary>
        [Parameter]
        public int StudentId { get; set; }

        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject] IUsersService _userService { get; set; }
        [Inject] ITermsService _termService { get; set; }
        [Inject] IIntegrationSectionsService _integrationService { get; set; }
        [Inject] IInstitutionsService _institutionService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IAidYearsService _aidYearService { get; set; }
        [Inject] IFundsService _fundService { get; set; }
        [Inject] IStudentsService _studentService { get; set; }
        [Inject] IStudentAcademicYearsService _studentacademicyearService { get; set; }
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;

        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// The award open in the editor; null until HandleAddAwardButtonClick or
        /// HandleAwardDetailItemClick sets it, and the row, validation and save methods dereference
        /// it without a check.
        /// </summary>
        private FundSourceEditModel _awardEntity { get; set; }
        private List<FundSourceEditModel> _fundSources { get; set; } = new List<FundSourceEditModel>();
        private StudentEditModel _entity { get; set; } = new StudentEditModel();
        private List<FundListModel> _fundList { get; set; }
        private List<AidYearListModel> _aidYearList { get; set; }
        private List<SelectOptionModel> _fundSourceStatusList { get; set; }
        private List<SelectOptionModel> _disbursementStatusList { get; set; }
        private List<SelectOptionModel> _disbursementDropDownStatusList { get; set; }
        private List<SelectOptionModel> _refundStatusList { get; set; }
        /// <summary>
        /// Temporary ids for rows added in the editor, handed out by post-increment: the first new
        /// disbursement gets -100, the next -99. The update and remove methods find rows by Id, so
        /// each new row needs a distinct value, and the counters are never reset between awards.
        /// </summary>
        private int _nextDisbursementId = -100;
        private int _nextRefundId = -100;
        /// <summary>
        /// Id of the award HandleDeleteAward removes; set back to 0 after a delete, a student
        /// change or a clear.
        /// </summary>
        private int _deleteAwardId { get; set; }
        private bool _showAwardDetails { get; set; }
        /// <summary>
        /// True when the "studentfirstfa" integration preference is enabled; it selects which award
        /// status list is built, and is forced to false after loading when the override setting is
        /// on.
        /// </summary>
        private bool _useDja {  get; set; }
        /// <summary>
        /// Set by IsValidSubmit on every save attempt; both start true so nothing reads as invalid
        /// before the first attempt.
        /// </summary>
        private bool _isValidScheduledDisbursements { get; set; } = true;
        private bool _isValidScheduledRefunds { get; set; } = true;

        private List<SelectOptionModel> _termList = new List<SelectOptionModel>();
        private List<StudentAcademicYearPaymentPeriodModel> _paymentPeriodList = new List<StudentAcademicYearPaymentPeriodModel>();
        private StringFilterOperator FilterOperator { get; set; }
        /// <summary>
        /// Id of the student whose data was last loaded, kept apart from the StudentId parameter so
        /// a change can be detected.
        /// </summary>
        private int _studentId { get; set; }
        private bool _allowFaServicerOverRide { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _studentId = StudentId;

            var integrations = await _integrationService.GetIntegrationPreferencesAsync(3);
            _useDja = integrations.IntegrationPreferences.Any(w => w.Code == "studentfirstfa" && w.IsEnabled);

            var settings = await _userService.GetSettingsAsync();
            var allowOverride = settings.FirstOrDefault(w => w.Name == "FASERVICER_AWARD_DATA_OVERRIDE");
            // The setting counts as on only when its value equals true.ToString(), "True",
            // compared case-sensitively; a missing setting or "true" leaves it off.
            _allowFaServicerOverRide = allowOverride != null ? allowOverride.Value == true.ToString() : false;

            // The two branches use separate id ranges, 6 to 19 when the integration is on and 1 to
            // 5 otherwise.
            if (_useDja)
            {
                 _fundSourceStatusList = new List<SelectOptionModel>()
                {
                    new SelectOptionModel { Name = _loc["SCHOOL_REVIEW"], Id = 6 },
                    new SelectOptionModel { Name = _loc["STUDENT_REVIEW"], Id = 7 },
                    new SelectOptionModel { Name = _loc["STUDENT_REVIEW_COMPLETED"], Id = 8 },
                    new SelectOptionModel { Name = _loc["APPROVED_READY_TO_BE_ORIGINATED"], Id = 9 },
                    new SelectOptionModel { Name = _loc["APPROVED_PRIOR_TO_DAYS"], Id = 10 },
                    new SelectOptionModel { Name = _loc["APPROVED_PRIOR_TO_AWARD_YEAR_UPDATES"], Id = 11 },
                    new SelectOptionModel { Name = _loc["SEND_TO_COD"], Id = 12 },
                    new SelectOptionModel { Name = _loc["BATCHED"], Id = 13 },
                    new SelectOptionModel { Name = _loc["ORIGINATED_ACCEPTED"], Id = 14 },
                    new SelectOptionModel { Name = _loc["ORIGINATED_REJECTED"], Id = 15 },
                    new SelectOptionModel { Name = _loc["READY_TO_CROSSCHECK"], Id = 16 },
                    new SelectOptionModel { Name = _loc["APPROVED_PENDING_NEW_START"], Id = 17 },
                    new SelectOptionModel { Name = _loc["PENDING_EXCESS_CASH"], Id = 18 },
                    new SelectOptionModel { Name = _loc["PENDING_ACCOUNT_REFUND"], Id = 19 }
                };                
            }
            else
            {
                _fundSourceStatusList = new List<SelectOptionModel>()
                {
                    new SelectOptionModel { Name = _loc["PENDING_REVIEW"], Id = 1 },
                    new SelectOptionModel { Name = _loc["ACCEPTED"], Id = 2 },
                    new SelectOptionModel { Name = _loc["REJECTED"], Id = 3 },
                    new SelectOptionModel { Name = _loc["CANCELED"], Id = 4 },
                    new SelectOptionModel { Name = _loc["APPROVED"], Id = 5 }
                };
            }

            // Includes Paid (id 3) for display, while the dropdown list below leaves Paid out and
            // is sorted by the localized name rather than by id.
            _disbursementStatusList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Name = _loc["SCHEDULED"], Id = 1 },
                new SelectOptionModel { Name = _loc["READY_TO_PAY"], Id = 2 },
                new SelectOptionModel { Name = _loc["PAID"], Id = 3 },
                new SelectOptionModel { Name = _loc["CANCELED"], Id = 4 },
            };

            _disbursementDropDownStatusList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Name = _loc["SCHEDULED"], Id = 1 },
                new SelectOptionModel { Name = _loc["READY_TO_PAY"], Id = 2 },
                new SelectOptionModel { Name = _loc["CANCELED"], Id = 4 }
            }.OrderBy(x => x.Name).ToList();

            // Paid is id 2 here, not 3 as in the disbursement lists.
            _refundStatusList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Name = _loc["SCHEDULED"], Id = 1 },
                new SelectOptionModel { Name = _loc["PAID"], Id = 2 }
            };

            // Terms with TermType "A" are excluded, the rest are ordered by start date and reduced
            // to id, code and name options.
            var terms = (await _termService.GetListAsync(true)).Where(w => w.TermType != "A").OrderBy(o => o.StartDate).Select(x => new SelectOptionModel
            {
                Id = x.Id,
                Code = x.Code,
                Name = x.Name
            }).ToList();

            terms.ForEach(x =>
            {
                _termList.Add(x);
            });

            // The status list was already chosen from _useDja before the override below runs, so
            // with the integration on and the override on, the list still holds ids 6 to 19 while
            // _useDja ends false.
            await RefreshData();

            if (_allowFaServicerOverRide) 
            {
                _useDja = false;
            }
        }

        /// <summary>
        /// This also runs after the first initialization, but StudentId then equals the _studentId
        /// copied in OnInitializedAsync, so the data is not loaded twice.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (StudentId != _studentId)
            {
                // Clearing the pending delete and closing the editor stops an award of the
                // previous student from staying open.
                _deleteAwardId = 0;
                _showAwardDetails = false;
                _studentId = StudentId;
                await RefreshData();            
            }
        }

        /// <summary>
        /// The calls run one after another and replace every list wholesale; _awardEntity is left
        /// as is, so an open editor keeps its own object, not one from the new _fundSources.
        /// </summary>
        private async Task RefreshData()
        {            
            _entity = await _studentService.GetAsync(id: StudentId);
            _aidYearList = await _aidYearService.GetListAsync();
            var funds = await _fundService.GetListAsync(true);
            // Funds with FundTypeId 8 are left out of the selectable list.
            _fundList = funds.Where(x => x.FundTypeId != 8).ToList();
            _fundSources = await _studentService.GetFundSourceListAsync(StudentId);

            _paymentPeriodList = (await _studentacademicyearService.GetStudentAcademicYearsWithPaymentPeriodsAsync(StudentId)).ToList();               
        }

        private void HandleAddAwardButtonClick()
        {
            _showAwardDetails = true;
            _awardEntity = new FundSourceEditModel();

            // Aid year and academic year are filled in only when exactly one choice exists;
            // otherwise they stay at the model's defaults.
            if (_aidYearList.Count == 1)
            {
                _awardEntity.AidYearId = _aidYearList.First().Id;
            }
            if (_entity.StudentAcademicYears.Count == 1)
            {
                _awardEntity.StudentAcademicYearId = _entity.StudentAcademicYears.First().Id;
            }

            _awardEntity.StudentId = StudentId;
        }

        private void HandleAwardDetailItemClick(int id)
        {
            _showAwardDetails = true;
            // The entity is the same object held in _fundSources, so grid edits change that list
            // entry before any save; an unknown id yields null.
            _awardEntity = _fundSources.FirstOrDefault(x => x.Id == id);
        }

        private void HandleAddRefundButtonClick()
        {
            var newRefundId = _nextRefundId++;
            var newRefund = new ScheduledRefundEditModel
            {
                Id = newRefundId,
                ScheduledDate = DateTime.Now,
            };

            _awardEntity.ScheduledRefunds.Add(newRefund);
            // Copying gives the property a new list instance after the add.
            _awardEntity.ScheduledRefunds = _awardEntity.ScheduledRefunds.ToArray().ToList();
        }

        private void HandleAddDisbursementButtonClick()
        {
            var newDisbursementId = _nextDisbursementId++;
            // A new row starts as Scheduled with TermId 0 and a placeholder term name until the
            // user picks a term.
            var newDisbursement = new ScheduledDisbursementEditModel
            {
                Id = newDisbursementId,
                ScheduledDate = DateTime.Now,
                ScheduledDisbursementStatusId = ScheduledDisbursementStatus.Scheduled,
                TermCode = "",
                TermId = 0,
                TermName = "Select a Term",
            };

            _awardEntity.ScheduledDisbursements.Add(newDisbursement);
            _awardEntity.ScheduledDisbursements = _awardEntity.ScheduledDisbursements.ToArray().ToList();
        }

        private void UpdateDisbursementItem(GridCommandEventArgs args)
        {
            var item = args.Item as ScheduledDisbursementEditModel;
            // Rows are matched by Id, temporary negative ids included; TermCode and TermName are
            // not copied back from the edited item.
            var found = _awardEntity.ScheduledDisbursements.FirstOrDefault(w => w.Id == item.Id);
            if (found != null)
            {
                found.ScheduledDate = item.ScheduledDate;
                found.ScheduledDisbursementStatusId = item.ScheduledDisbursementStatusId;
                found.ScheduledAmount = item.ScheduledAmount;
                found.TermId = item.TermId;
                found.PaymentPeriodId = item.PaymentPeriodId;
                found.StudentAcademicYearId = item.StudentAcademicYearId;
            }
        }

        private void UpdateRefundItem(GridCommandEventArgs args)
        {
            var item = args.Item as ScheduledRefundEditModel;
            var found = _awardEntity.ScheduledRefunds.FirstOrDefault(w => w.Id == item.Id);
            if (found != null)
            {
                found.ScheduledDate = item.ScheduledDate;
                found.ScheduledRefundStatusId = item.ScheduledRefundStatusId;
                found.ScheduledAmount = item.ScheduledAmount;
            }
        }

        private async Task HandleDeleteAward()
        {
            var item = _fundSources.FirstOrDefault(w => w.Id == _deleteAwardId);
            // Example: actual disbursements of 500 with status id 2 and 200 with status id 1 give
            // 500, so the delete is refused; refunds are summed regardless of status.
            if(item.ActualDisbursements.Where(w=> w.ActualDisbursementStatusId == 2).Sum(s=> s.ActualAmount) > 0
                || item.ActualRefunds.Sum(s => s.ActualAmount) > 0)
            {
                notifier.ShowError("Delete failed.", "The Disbursed Amount and the Refund Amount must be 0");
                return;
            }
            // The award leaves the local list before the server call, so after a null or failed
            // response it stays hidden until the next reload.
            _fundSources.Remove(item);
            _fundSources = _fundSources.ToArray().ToList();
            
            _deleteAwardId = 0;
            var response = await _studentService.DeleteFundSourceAsync(item);
            if (response == null)
            {
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["AWARD_DELETED"]);
                _showAwardDetails = false;
                // Reloading replaces the locally edited list with the server's version.
                await RefreshData();
            }
            else
            {
                var problemDetailsJson = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Delete failed.", problemDetailsJson);
            }
        }

        private void RemoveDisbursementRange(ScheduledDisbursementEditModel item)
        {
            var found = _awardEntity.ScheduledDisbursements.FirstOrDefault(w => w.Id == item.Id);
            // If no row matches, Remove gets null and nothing is removed.
            _awardEntity.ScheduledDisbursements.Remove(found);
            _awardEntity.ScheduledDisbursements = _awardEntity.ScheduledDisbursements.ToArray().ToList();
        }
        private void RemoveRefundRange(ScheduledRefundEditModel item)
        {
            var found = _awardEntity.ScheduledRefunds.FirstOrDefault(w => w.Id == item.Id);
            _awardEntity.ScheduledRefunds.Remove(found);
            _awardEntity.ScheduledRefunds = _awardEntity.ScheduledRefunds.ToArray().ToList();
        }

        bool IsValidSubmit()
        {
            // A row fails when its amount is 0 or less or its status id is not a value of the
            // enum; for example, a disbursement of 0 makes this flag false and cancels the save.
            _isValidScheduledDisbursements = !_awardEntity.ScheduledDisbursements.Any(x => x.ScheduledAmount <= 0 || (Enum.IsDefined(typeof(ScheduledDisbursementStatus), x.ScheduledDisbursementStatusId)) == false);
            _isValidScheduledRefunds = !_awardEntity.ScheduledRefunds.Any(x => x.ScheduledAmount <= 0 || (Enum.IsDefined(typeof(ScheduledRefundStatus), x.ScheduledRefundStatusId)) == false);

            // Both flags are computed on every call before being combined, so both reflect the
            // current rows.
            return _isValidScheduledDisbursements && _isValidScheduledRefunds;
        }

        private async Task SaveAward()
        {
            if (!IsValidSubmit())
            {
                return;
            }

            // Awards with a positive id already exist, so their old list entry is replaced; when
            // the editor holds the same object, Remove and Add just move it to the end.
            if (_awardEntity.Id > 0)
            {
                var awardEdit = _fundSources.FirstOrDefault(x => x.Id == _awardEntity.Id);
                _fundSources.Remove(awardEdit);
                _fundSources.Add(_awardEntity);
            }
            else
            {
                _fundSources.Add(_awardEntity);
            }

            var response = await _studentService.SaveFundSourceAsync(_awardEntity);
            if (await notifier.IsOkResponse(response))
            {
                _showAwardDetails = false;
            }
            // Runs whether or not the response was OK, so the list is reloaded from the server and
            // the editor stays open only on failure.
            await RefreshData();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshData();
        }

        /// <summary>
        /// Declared async void, so whatever invokes it does not wait for the reload to finish.
        /// </summary>
        private async void OnClear()
        {
            _deleteAwardId = 0;
            _showAwardDetails = false;
            await RefreshData();
        }
    }
}
