/*
 * Backs a Blazor page at the student accounts balances route that loads balances from the
 * StudentAccountsAPI client into a Telerik grid and lets the user act on the selected rows.
 * Initialization fills the localized option lists, loads users and roles, then fetches balances.
 * Each bulk action needs at least one selected row, collects the distinct student ids and hides
 * the search card with the card-hidden class, then raises the flag for the holds, advisors, email
 * or save-group panel. The matching completion or cancel handler clears the flag and restores the
 * card. Saving a group creates or updates the group record first, then posts its members using the
 * returned or matched group id.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Text.Json;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.StudentAccounts.Components;

[Route("/studentaccounts/balances")]
public partial class AccountBalances
{
    [CascadingParameter] bool isReadonly { get; set; }

    /// <summary>
    /// Supplied by an ancestor component; every selection guard and every save outcome reports
    /// through it, so it must be cascaded before any action handler runs.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

    private List<AccountBalanceModel> data { get; set; } = default!;
    /// <summary>
    /// Starts empty and is reset to empty when the grid's filters change, so rows selected before a
    /// new filter are not acted on afterwards.
    /// </summary>
    private IEnumerable<AccountBalanceModel> gridSelectedItems { get; set; } = new List<AccountBalanceModel>();
    private TelerikGrid<AccountBalanceModel> accountBalanceGridRef { get; set; } = default!;
    private GridSettingsComponent<AccountBalanceModel> accountBalanceGridSettings { get; set; } = default!;

    /// <summary>
    /// False until the first balance load completes; RefreshTransactionList sets it to true.
    /// </summary>
    private bool pageable { get; set; }

    private GridSettingsComponent<AccountBalanceModel> transactionGridSettings { get; set; } = default!;

    private int pageSize { get; set; } = 15;
    /// <summary>
    /// Builds a new list on each access; the first size matches the default pageSize of 15.
    /// </summary>
    private List<int?> _gridPageSizes => new() { 15, 30, 50, 100 };
    private string Area { get; set; } = "StudentAccounts";
    private string EmailOrigin { get; set; } = "TransactionsList";
    private List<int> studentIds { get; set; } = new();
    /// <summary>
    /// Set to 0px while a side panel is open and to null when the panel closes.
    /// </summary>
    private string _resultsGridHeight { get; set; } = "0px";
    private StudentGroupEditModel _studentGroupModel { get; set; } = new();
    private List<StudentGroupListModel> _groupsList { get; set; } = new();
    private bool _showHoldsPage { get; set; }
    private string searchCardClass { get; set; } = default!;
    private bool _viewMailPage;
    /// <summary>
    /// Closing the email panel through this setter also resets the grid height and search card.
    /// Opening it changes only the flag, so callers set those values first, as SendEmailHandler
    /// does.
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
    private bool _showAdvisorsPage { get; set; }
    private List<SelectOptionModel> ReplaceOrAppendOptions { get; set; } = new();
    private List<SelectOptionModel> StudentGroupTypeOptions { get; set; } = new();
    private List<UserListModel> _users = new();
    private List<RoleListModel> _roles = new();
    /// <summary>
    /// Serialized as JSON into the group's StudentQuery on both the new-group and existing-group
    /// save paths.
    /// </summary>
    private DataSourceRequest _lastSearchRequest { get; set; } = default!;
    /// <summary>
    /// When true, the saved group is flagged as a snapshot stamped with the current local time.
    /// </summary>
    private bool _groupMustBeStatic { get; set; } = false;
    private bool _showSaveGroupSection { get; set; }
    private bool _showSharedOptions { get; set; }
    private bool _showAccessLevelOptions { get; set; }

    [Inject]
    IRolesService _rolesService { get; set; } = default!;

    [Inject]
    IUsersService _userService { get; set; } = default!;

    [Inject]
    IStudentGroupsService _studentGroupService { get; set; } = default!;

    [Inject] NavigationManager _navigationManager { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;
    private async Task HandleRefreshClick()
    {
        await RefreshTransactionList();
    }
    private async Task RefreshTransactionList()
    {
        // Uses the named client registration, so its base address and handlers come from that
        // registration.
        var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

        var result = await httpClient.GetFromJsonAsync<List<AccountBalanceModel>>("Transactions/Balances");
        // The result is asserted non-null; a JSON null body would leave data null.
        data = result!;
        pageable = true;
    }
    private void HandleDetailItemEditClick(AccountBalanceModel item)
    {
        _navigationManager.NavigateTo($"/students/{item.StudentId}/account");
    }

    /// <summary>
    /// Hands initial grid state to the settings component so the grid opens with its default view.
    /// </summary>
    private async Task HandleGridStateInit(GridStateEventArgs<AccountBalanceModel> args) => await accountBalanceGridSettings.OpenDefaultView(args);
    /// <summary>
    /// The option lists are filled synchronously, then users, roles and balances are awaited one
    /// after another, so the grid data arrives last.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // N, A and R are the codes the save logic compares against: N takes the create path, and
        // any other code takes the existing-group path.
        ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["NEW_GROUP"], Code = "N" });
        ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["APPEND_TO_GROUP"], Code = "A" });
        ReplaceOrAppendOptions.Add(new SelectOptionModel() { Name = _loc["REPLACE_GROUP"], Code = "R" });
        // Group type options carry the StudentGroupType enum value as an int Id rather than a
        // code.
        StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["PRIVATE"], Id = (int)StudentGroupType.Private });
        StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["PUBLIC"], Id = (int)StudentGroupType.Public });
        StudentGroupTypeOptions.Add(new SelectOptionModel() { Name = _loc["SHARED"], Id = (int)StudentGroupType.Shared });
        _users = await _userService.GetListAsync(true);
        _roles = await _rolesService.GetListAsync(true);
        await RefreshTransactionList();
    }
    private async void RefreshGrid()
    {
        await RefreshTransactionList();
    }
    private void HandleGridStateChanged(GridStateEventArgs<AccountBalanceModel> args)
    {
        // Only filter changes clear the selection; paging, sorting and other state changes keep
        // it.
        if (args.PropertyName == "FilterDescriptors")
        {
            gridSelectedItems = new List<AccountBalanceModel>();
        }
    }
    private void ApplyHoldHandler()
    {
        if (!gridSelectedItems.Any())
        {
            notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
            return;
        }
        _showHoldsPage = true;
        searchCardClass = "card-hidden";
        studentIds = new();
        // Distinct collapses repeated ids, e.g. selected rows with student ids 7, 7 and 9 give [7,
        // 9].
        studentIds = gridSelectedItems.Select(s => s.StudentId).Distinct().ToList();
    }
    private void HandleAssignAdvisorClick()
    {
        if (!gridSelectedItems.Any())
        {
            notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
            return;
        }
        _showAdvisorsPage = true;
        searchCardClass = "card-hidden";
        studentIds = new();
        studentIds = gridSelectedItems.Select(s => s.StudentId).Distinct().ToList();
    }
    private void SendEmailHandler()
    {
        if (!gridSelectedItems.Any())
        {
            notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
            return;
        }
        studentIds = new();
        studentIds = gridSelectedItems.Select(s => s.StudentId).Distinct().ToList();
        // The height and card class are set before the flag because the ViewEmailPage setter only
        // restores them when closing.
        _resultsGridHeight = "0px";
        searchCardClass = "card-hidden";
        ViewEmailPage = true;
    }
    private async Task HandleSaveAsGroupClick()
    {
        if (!gridSelectedItems.Any())
        {
            notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
            return;
        }
        var state = accountBalanceGridRef.GetState();
        // The method has already returned on an empty selection, so this is true whenever it is
        // reached, and the group is saved as a snapshot.
        _groupMustBeStatic = gridSelectedItems.Any();
        _resultsGridHeight = "0px";
        searchCardClass = "card-hidden";
        _showSaveGroupSection = true;
        // Each opening starts a fresh model defaulting to N, the new-group option.
        _studentGroupModel = new() { ReplaceOrAppendExistingGroup = "N" };
        var apiResult = await _studentGroupService.GetListAsync(true);
        // Snapshot groups are left out, so the name lookup in HandleSaveGroupClick can only match
        // a non-snapshot group.
        _groupsList = apiResult.Where(w => !w.IsSnapshot).ToList();
    }
    public void HandleAdvisorsAssigned()
    {
        searchCardClass = "";
        _showAdvisorsPage = false;
    }
    public void HandleHoldsApplied()
    {
        searchCardClass = "";
        _showHoldsPage = false;
    }
    private void HandleCancelGroupSaveClick()
    {
        _showSaveGroupSection = false;
        _resultsGridHeight = null;
        searchCardClass = "";
    }
    private async Task HandleSaveGroupClick()
    {
        // A groupId of 0 at the end means no group was created or matched, and no members are
        // sent.
        var groupId = 0;
        if (_studentGroupModel.ReplaceOrAppendExistingGroup == "N")
        {
            _studentGroupModel.StudentQuery = JsonSerializer.Serialize(_lastSearchRequest);
            if (_groupMustBeStatic)
            {
                _studentGroupModel.IsSnapshot = true;
                _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
            }
            var result = await _studentGroupService.AddNewGroupAsync(_studentGroupModel);
            // Only an exact 200 OK counts as created. Any other status leaves groupId at 0, so
            // sharing and membership are skipped.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var response = await result.Content.ReadFromJsonAsync<EntityServiceResponseModel>();
                if (response != null)
                {
                    groupId = response.Id;
                    // HandleStudentGroupTypeValuesChanged sets these lists to empty lists for
                    // non-shared types, which still pass this null check and send an empty sharing
                    // list.
                    if (_studentGroupModel.SelectedUsers != null)
                    {
                        var sharedUsersModel = new StudentGroupSharedUserEditModel()
                        {
                            Id = groupId,
                            UsersId = new()
                        };
                        foreach (var user in _studentGroupModel.SelectedUsers)
                        {
                            sharedUsersModel.UsersId.Add(user);
                        }
                        await _studentGroupService!.UpdateSharedUsersToGroupAsync(groupId, sharedUsersModel);
                    }
                    if (_studentGroupModel.SelectedRoles != null)
                    {
                        var sharedRolesModel = new StudentGroupSharedRoleEditModel()
                        {
                            Id = groupId,
                            RolesId = new()
                        };
                        foreach (var role in _studentGroupModel.SelectedRoles)
                        {
                            sharedRolesModel.RolesId.Add(role);
                        }
                        await _studentGroupService!.UpdateSharedRolesToGroupAsync(groupId, sharedRolesModel);
                    }
                }
            }
        }
        else
        {
            // The existing group is matched by exact name. With no match the method returns and
            // leaves the panel open.
            var existingGroup = _groupsList.FirstOrDefault(w => w.Name == _studentGroupModel.Name);
            if (existingGroup == null)
            {
                return;
            }
            groupId = existingGroup.Id;
            _studentGroupModel.Id = groupId;
            _studentGroupModel.StudentQuery = JsonSerializer.Serialize(_lastSearchRequest);
            if (_groupMustBeStatic)
            {
                _studentGroupModel.IsSnapshot = true;
                _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
            }
            // The full model, including the serialized query and snapshot flags, is sent as the
            // update for the matched group id.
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
        // Membership is sent after the group is created or updated so the group id is known; if
        // creation fails or returns no body, groupId stays 0 and nothing further is sent.
        var studentGroup = new StudentGroupMembersModel()
        {
            Id = groupId,
            ReplaceOrAppendExistingGroup = _studentGroupModel.ReplaceOrAppendExistingGroup
        };
        // Members come from the current grid selection, with duplicate student ids removed, and
        // not from studentIds.
        foreach (var studentId in gridSelectedItems.Select(s => s.StudentId).Distinct())
        {
            studentGroup.AddStudents.Add(new()
            {
                StudentId = studentId
            });
        }
        // The replace-or-append code carried in studentGroup travels with this request, so the
        // choice made in the panel reaches the membership call.
        var membersResponse = await _studentGroupService.AddStudentToGroupAsync(groupId, studentGroup);
        if (!membersResponse.IsSuccessStatusCode)
        {
            notifier.ShowError($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name}: {membersResponse.ReasonPhrase}");
            return;
        }
        // The panel closes and the grid is restored only after membership succeeds; on failure it
        // stays open for another attempt.
        _showSaveGroupSection = false;
        _resultsGridHeight = null;
        searchCardClass = "";
        notifier.ShowSuccess($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name} {_loc["SAVED"]}.");
    }
    public void HandleStudentGroupTypeValuesChanged()
    {
        // Choosing any type other than Shared clears the selected users and roles so no sharing is
        // sent for private or public groups.
        _showSharedOptions = _studentGroupModel.StudentGroupType == StudentGroupType.Shared;
        if (!_showSharedOptions)
        {
            _studentGroupModel.SelectedUsers = new();
            _studentGroupModel.SelectedRoles = new();
        }
    }
    private void HandleReplaceOrAppendValuesChanged()
    {
        // Access level options are shown only for a new group (code N); append and replace reuse
        // an existing group's settings.
        _showAccessLevelOptions = _studentGroupModel.ReplaceOrAppendExistingGroup == "N";
    }
}
