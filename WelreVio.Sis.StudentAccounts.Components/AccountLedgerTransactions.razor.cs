/*
 * Shows account ledger transactions in a server-paged grid and lets the user act on the students
 * behind the selected rows. The grid's read handler posts each Telerik DataSourceRequest to the
 * "StudentAccountsAPI" client. It keeps the last successful request and its total, which the Excel
 * export and group saving later reuse so they match what the grid showed. The hold, advisor, email
 * and save-as-group handlers first require a selection, then collect distinct student ids and set
 * flags and a CSS class that hide the search card and show a section. Completion and cancel
 * handlers undo those flags. Saving a group either creates a new group, with optional shared users
 * and roles, or updates an existing group found by name, and then posts the selected students to
 * it as members.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Common;
using Microsoft.JSInterop;

namespace WelreVio.Sis.StudentAccounts.Components
{
    [Route("/studentaccounts/transactions")]
    public partial class AccountLedgerTransactions : ComponentBase
    {
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        [Inject]
        private IRolesService _rolesService { get; set; }
        [Inject]
        private IUsersService _userService { get; set; }
        [Inject]
        private IStudentGroupsService _studentGroupService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        private TelerikGrid<AccountLedgerTransactionGridResultModel> transactionGridRef { get; set; }
        private GridSettingsComponent<AccountLedgerTransactionGridResultModel> transactionGridSettings { get; set; }
        /// <summary>
        /// Page sizes offered by the grid pager. The getter builds a new list on each read, and
        /// pageSize starts at 15 to match the first option.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100 };

        /// <summary>
        /// Starts as an empty list so the Any() checks in the action handlers never meet null. It
        /// is cleared whenever the grid filters change.
        /// </summary>
        private IEnumerable<AccountLedgerTransactionGridResultModel> gridSelectedItems { get; set; } = new List<AccountLedgerTransactionGridResultModel>();
        private int pageSize { get; set; } = 15;
        bool _showHoldsPage { get; set; }
        private string Area { get; set; } = "StudentAccounts";
        private string EmailOrigin { get; set; } = "TransactionsList";
        /// <summary>
        /// Distinct ids of selected rows that have a StudentId. The hold, advisor and email
        /// handlers refill it before opening their sections.
        /// </summary>
        private List<int> studentIds { get; set; } = new List<int>();
        /// <summary>
        /// "0px" collapses the results grid while a side section is open. Handlers set it back to
        /// null when the section closes.
        /// </summary>
        private string _resultsGridHeight { get; set; } = "0px";
        string searchCardClass { get; set; }
        bool loaderVisible { get; set; }
        string loaderText { get; set; }

        private bool _viewMailPage;
        /// <summary>
        /// Setting this to false also clears the grid height and the search card class, so closing
        /// the email view by any path restores the search card. Setting it to true changes nothing
        /// else.
        /// </summary>
        private bool ViewEmailPage
        {
            get => _viewMailPage;
            set
            {
                _viewMailPage = value;
                if (!_viewMailPage)
                {
                    _resultsGridHeight = null;
                    searchCardClass = "";
                }
            }
        }
        bool _showAdvisorsPage { get; set; }
        private StudentGroupEditModel _studentGroupModel { get; set; } = new StudentGroupEditModel();
        private List<StudentGroupListModel> _groupsList { get; set; } = new List<StudentGroupListModel>();
        /// <summary>
        /// When true, HandleSaveGroupClick marks the saved group as a snapshot and stamps it with
        /// the current time.
        /// </summary>
        bool _groupMustBeStatic { get; set; }
        private List<SelectOptionModel> ReplaceOrAppendOptions { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> StudentGroupTypeOptions { get; set; } = new List<SelectOptionModel>();
        bool _showSaveGroupSection { get; set; }
        /// <summary>
        /// The last request the server answered with 200 OK. Export and group saving reuse it, so
        /// they reflect the grid's current filters, sorts and groups.
        /// </summary>
        private DataSourceRequest _lastSearchRequest { get; set; }
        private int _lastSearchCount { get; set; }

        private List<UserListModel> _users = new List<UserListModel>();
        bool _showSharedOptions { get; set; }

        private List<RoleListModel> _roles = new List<RoleListModel>();
        bool _showAccessLevelOptions { get; set; }
        private bool _showDetails { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // HandleSaveGroupClick and HandleReplaceOrAppendValuesChanged compare against these
            // codes. Only "N" creates a group; any other code goes down the existing-group path.
            ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["NEW_GROUP"], Code = "N" });
            ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["APPEND_TO_GROUP"], Code = "A" });
            ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["REPLACE_GROUP"], Code = "R" });

            // Each group type's Id is the integer value of its StudentGroupType member.
            StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["PRIVATE"], Id = (int)StudentGroupType.Private });
            StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["PUBLIC"], Id = (int)StudentGroupType.Public });
            StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["SHARED"], Id = (int)StudentGroupType.Shared });

            // Users and roles are loaded once, at initialization, for the shared-group pickers.
            _users = await _userService.GetListAsync(true);

            _roles = await _rolesService.GetListAsync(true);
        }

        private void HandleDetailItemEditClick(AccountLedgerTransactionGridResultModel item)
        {
            // A row with a StudentId opens that student's account page.
            if (item.StudentId != null)
            {
                _navigationManager.NavigateTo($"/students/{item.StudentId}/account");
            }
            else
            {
                _navigationManager.NavigateTo($"/admissions/applicants/{item.StudentId}/payments");
            }

        }

        private async Task ExportToExcel(GridCommandEventArgs args)
        {
            // The row count in the loader text comes from the last successful read, not from a
            // fresh query.
            loaderText = $"{_loc["EXPORTING"]} {_lastSearchCount} {_loc["ROWS_TO_EXCEL"]}...";
            loaderVisible = true;

            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            // Posts the stored request, so the spreadsheet follows the same filters and sort as
            // the grid rather than only the current page.
            var httpReq = await client.PostAsJsonAsync($"Transactions/ExcelExport", _lastSearchRequest);

            if (httpReq.IsSuccessStatusCode)
            {
                var stream = httpReq.Content.ReadAsStream();

                // Wraps the response stream for JS interop so "downloadFileFromStream" can pull it
                // as "accounttransactions.xlsx". The using disposes the reference once the call
                // returns.
                using var streamRef = new DotNetStreamReference(stream: stream);
                await _jsRuntime.InvokeVoidAsync("downloadFileFromStream", "accounttransactions.xlsx", streamRef);
                notifier.ShowSuccess(_loc["EXPORT_COMPLETE"]);
            }
            else
            {
                notifier.ShowError(_loc["EXPORT_TO_EXCEL_FAILED"]);
            }

            loaderVisible = false;
        }
        /// <summary>
        /// The grid calls this on every read. The request carries paging, sorting, filtering and
        /// grouping.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            var httpReq = await client.PostAsJsonAsync($"Transactions/Query", args.Request);

            // Only a 200 OK response updates the stored request, the count and the grid data.
            if (httpReq.StatusCode is HttpStatusCode.OK)
            {
                _lastSearchRequest = args.Request;

                var response = await httpReq.Content.ReadFromJsonAsync<DataEnvelope<AccountLedgerTransactionGridResultModel>>();

                _lastSearchCount = response.TotalItemCount;

                // For grouped requests the server returns GroupedData, which DeserializeGroups
                // turns back into group objects. Otherwise the flat CurrentPageData is used.
                if (args.Request.Groups.Count > 0)
                {
                    var groupedResponse = response.GroupedData.DeserializeGroups<AccountLedgerTransactionGridResultModel>();
                    args.Data = groupedResponse.Cast<object>().ToList();
                }
                else
                {
                    args.Data = response.CurrentPageData.Cast<object>().ToList();
                }

                // The total drives the pager. For example, 95 items at page size 15 gives 7 pages.
                args.Total = response.TotalItemCount;
            }
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }
        private void RefreshGrid()
        {
            // Rebind makes the grid call ReadDataItems again with its current state.
            transactionGridRef.Rebind();
        }
        private async Task HandleGridStateInit(GridStateEventArgs<AccountLedgerTransactionGridResultModel> args)
        {
            // The settings component applies the default saved view when the grid state is first
            // set up.
            await transactionGridSettings.OpenDefaultView(args);
        }
        private void HandleGridStateChanged(GridStateEventArgs<AccountLedgerTransactionGridResultModel> args)
        {
            // Clearing the selection on a filter change means rows that the new filter hides
            // cannot stay selected.
            if (args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<AccountLedgerTransactionGridResultModel>();
            }
        }
        void ApplyHoldHandler()
        {
            if (!gridSelectedItems.Any())
            {
                notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
                return;
            }
            _showHoldsPage = true;
            searchCardClass = "card-hidden";
            studentIds = new List<int>();
            // Rows without a StudentId are dropped and repeated ids are merged. For example, three
            // rows for student 7 and one row with no id give [7].
            studentIds = gridSelectedItems.Where(w => w.StudentId.HasValue).Select(s => s.StudentId.Value).Distinct().ToList();
        }
        void HandleAssignAdvisorClick()
        {
            if (!gridSelectedItems.Any())
            {
                notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
                return;
            }
            _showAdvisorsPage = true;
            searchCardClass = "card-hidden";
            studentIds = new List<int>();
            studentIds = gridSelectedItems.Where(w => w.StudentId.HasValue).Select(s => s.StudentId.Value).Distinct().ToList();
        }
        void SendEmailHandler()
        {
            if (!gridSelectedItems.Any())
            {
                notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
                return;
            }
            studentIds = new List<int>();
            studentIds = gridSelectedItems.Where(w => w.StudentId.HasValue).Select(s => s.StudentId.Value).Distinct().ToList();
            _resultsGridHeight = "0px";
            searchCardClass = "card-hidden";
            // Set last, because the ViewEmailPage setter only resets layout when given false.
            ViewEmailPage = true;
        }
        /// <summary>
        /// Opens the save section with "N" (new group) preselected. It then loads the existing
        /// groups for the append and replace choices.
        /// </summary>
        private async Task HandleSaveAsGroupClick()
        {
            if (!gridSelectedItems.Any())
            {
                notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
                return;
            }
            transactionGridRef.GetState();
            _groupMustBeStatic = gridSelectedItems.Any();
            _resultsGridHeight = "0px";
            searchCardClass = "card-hidden";
            _showSaveGroupSection = true;
            _studentGroupModel = new StudentGroupEditModel()
            {
                ReplaceOrAppendExistingGroup = "N"
            };

            var groups = await _studentGroupService.GetListAsync(true);
            // Snapshot groups are left out, so only non-snapshot groups can be appended to or
            // replaced.
            _groupsList = groups.Where(w => !w.IsSnapshot).ToList();
        }

        /// <summary>
        /// Callback for when advisors have been assigned; it restores the search card and hides the
        /// advisor section.
        /// </summary>
        public void HandleAdvisorsAssigned()
        {
            searchCardClass = "";
            _showAdvisorsPage = false;
        }
        /// <summary>
        /// Callback for when holds have been applied; it restores the search card and hides the
        /// hold section.
        /// </summary>
        public void HandleHoldsApplied()
        {
            searchCardClass = "";
            _showHoldsPage = false;
        }
        /// <summary>
        /// Closes the save section without saving and restores the grid layout.
        /// </summary>
        private void HandleCancelGroupSaveClick()
        {
            _showSaveGroupSection = false;
            _resultsGridHeight = null;
            searchCardClass = "";
        }
        /// <summary>
        /// groupId stays 0 if a create returns OK with an empty body. In that case the method stops
        /// at the groupId check and shows no message.
        /// </summary>
        private async Task HandleSaveGroupClick()
        {
            var groupId = 0;
            if (_studentGroupModel.ReplaceOrAppendExistingGroup == "N")
            {
                // The group stores the last grid request as JSON in StudentQuery.
                _studentGroupModel.StudentQuery = System.Text.Json.JsonSerializer.Serialize(_lastSearchRequest);
                if (_groupMustBeStatic)
                {
                    _studentGroupModel.IsSnapshot = true;
                    _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
                }
                var response = await _studentGroupService.AddNewGroupAsync(_studentGroupModel);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var group = await response.Content.ReadFromJsonAsync<EntityServiceResponseModel>();
                    if (group != null)
                    {
                        groupId = group.Id;
                        // Shared users and roles are sent only for new groups, using the id the
                        // create call returned. The responses of these two calls are not checked.
                        if (_studentGroupModel.SelectedUsers != null)
                        {
                            var studentgroupSharedUsers = new StudentGroupSharedUserEditModel()
                            {
                                Id = groupId,
                                UsersId = new List<int>()
                            };
                            foreach (var item in _studentGroupModel.SelectedUsers)
                            {
                                studentgroupSharedUsers.UsersId.Add(item);
                            }
                            await _studentGroupService.UpdateSharedUsersToGroupAsync(groupId, studentgroupSharedUsers);
                        }
                        if (_studentGroupModel.SelectedRoles != null)
                        {
                            var studentgroupSharedRoles = new StudentGroupSharedRoleEditModel()
                            {
                                Id = groupId,
                                RolesId = new List<int>()
                            };
                            foreach (var item in _studentGroupModel.SelectedRoles)
                            {
                                studentgroupSharedRoles.RolesId.Add(item);
                            }
                            await _studentGroupService.UpdateSharedRolesToGroupAsync(groupId, studentgroupSharedRoles);
                        }
                    }
                }
                else
                {
                    notifier.ShowError($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name}: {response.ReasonPhrase}");
                    return;
                }
            }
            else
            {
                // The existing group is found by exact name match within the non-snapshot list. If
                // no group matches, a warning shows the typed name followed by "?".
                var existingGroup = _groupsList.FirstOrDefault(w => w.Name == _studentGroupModel.Name);
                if (existingGroup == null)
                {
                    notifier.ShowWarning($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name}?");
                    return;
                }
                groupId = existingGroup.Id;
                _studentGroupModel.Id = groupId;
                _studentGroupModel.StudentQuery = System.Text.Json.JsonSerializer.Serialize(_lastSearchRequest);
                if (_groupMustBeStatic)
                {
                    _studentGroupModel.IsSnapshot = true;
                    _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
                }
                var updateResponse = await _studentGroupService.UpdateStudentGroup(groupId, _studentGroupModel);
                if (!updateResponse.IsSuccessStatusCode)
                {
                    notifier.ShowError($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name}: {updateResponse.ReasonPhrase}");
                    return;
                }
            }
            if (groupId == 0)
            {
                return;
            }

            // The members message carries the replace-or-append code along with the ids.
            var studentsGroup = new StudentGroupMembersModel()
            {
                Id = groupId,
                ReplaceOrAppendExistingGroup = _studentGroupModel.ReplaceOrAppendExistingGroup
            };
            // This uses the same filter as the other handlers: rows without a StudentId are
            // skipped and each student is added once.
            foreach (var id in gridSelectedItems.Where(w => w.StudentId.HasValue).Select(s => s.StudentId.Value).Distinct())
            {
                studentsGroup.AddStudents.Add(new StudentGroupMembersStudentMessage() { StudentId = id });
            }
            var membersResponse = await _studentGroupService.AddStudentToGroupAsync(groupId, studentsGroup);
            if (!membersResponse.IsSuccessStatusCode)
            {
                notifier.ShowError($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name}: {membersResponse.ReasonPhrase}");
                return;
            }
            // On success the section closes, the grid layout is restored and a saved message names
            // the group.
            _showSaveGroupSection = false;
            _resultsGridHeight = null;
            searchCardClass = "";
            notifier.ShowSuccess($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name} {_loc["SAVED"]}.");
        }
        public void HandleStudentGroupTypeValuesChanged()
        {
            // Any type other than Shared empties the selected users and roles, so the save sends
            // empty lists instead of earlier picks.
            _showSharedOptions = _studentGroupModel.StudentGroupType == StudentGroupType.Shared;
            if (!_showSharedOptions)
            {
                _studentGroupModel.SelectedUsers = new List<int>();
                _studentGroupModel.SelectedRoles = new List<int>();
            }
        }
        void HandleReplaceOrAppendValuesChanged()
        {
            // Access-level options appear only for new groups, which matches the save sending
            // shared users and roles only on create.
            _showAccessLevelOptions = _studentGroupModel.ReplaceOrAppendExistingGroup == "N";
        }
        void HandleEditTransaction(int id)
        {
            // Appends the id to the current URI, for example
            // ".../studentaccounts/transactions/42". Passing false means no full page reload is
            // forced.
            _navigationManager.NavigateTo($"{_navigationManager.Uri}/{id}", false);
        }
    }
}
