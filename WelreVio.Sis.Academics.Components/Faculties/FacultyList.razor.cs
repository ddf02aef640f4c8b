/*
 * Shows faculty members in a Telerik grid, backed by a list loaded from _facultiesService and
 * sorted by name. That list is loaded on initialization and again on each refresh click. A click
 * on a row's edit or name link opens a detail page at the current URI plus the row's id. Sending
 * email takes the PersonId values of the selected rows and hides the faculty card behind an email
 * view. The AdjunctOrFullTime checkbox filter menu builds an OR composite of filter descriptors,
 * and IsCheckboxInCurrentFilter reads those same descriptors back to show which boxes are checked.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.Academics.Components.Faculties;

public partial class FacultyList
{
    #region Private properties
    [Parameter] public List<FacultyListModel> Data { get; set; } = new();

    private bool _sendEnabled { get; set; } = true;
    private string facultyCardClass { get; set; } = "";
    private List<int> facultyIds { get; set; } = new();
    private string Area { get; set; } = "Academics";
    private string EmailOrigin { get; set; } = "FacultyList";
    private bool _viewEmailPage;
    private List<FacultyListModel> _data = new List<FacultyListModel>();
    /// <summary>
    /// The option codes match the Adjunct and FullTime constants, which are the values the checkbox
    /// filter compares against.
    /// </summary>
    private SelectOptionModel[] _scopeOptions = new List<SelectOptionModel>() { new SelectOptionModel() { Name = "Adjunct", Code = "A" }, new SelectOptionModel() { Name = "Full Time", Code = "F" } }.ToArray();
    private int _pageSize { get; set; } = 15;
    private IEnumerable<FacultyListModel> gridSelectedItems { get; set; } = new List<FacultyListModel>();

    const string Adjunct = "A";
    const string FullTime = "F";
    #endregion

    protected override async Task OnInitializedAsync()
    {
        await RefreshTheList();
        // The column title is set only after the list has finished loading.
        nameColumnTitle = _loc["NAME"];
    }

    [Parameter]
    public EventCallback<int> OnEditItem { get; set; }
    [Parameter]
    public EventCallback OnRefresh { get; set; }

    [Parameter]
    public string DefaultGroupField { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }


    public async Task RefreshTheList()
    {
        var allData = await _facultiesService.GetListAsync();
        _data = allData.OrderBy(o => o.Name).ToList();
    }

    private void HandleGridEditItem(int id)
    {
        NavigateToDetailPage(id);
    }

    private void NavigateToDetailPage(int id)
    {
        // The id is appended to the full current URI, so ".../faculties" with id 12 becomes
        // ".../faculties/12".
        _navigationManager.NavigateTo($"{_navigationManager.Uri}/{id}");
    }

    private TelerikGrid<FacultyListModel> facultyGrid { get; set; }
    private GridSettingsComponent<FacultyListModel> facultyGridSettings { get; set; }

    private bool ViewEmailPage
    {
        get { return _viewEmailPage; }
        set
        {
            _viewEmailPage = value;
            // Setting this property toggles the "card-hidden" class and calls StateHasChanged, so
            // the swap between list and email view renders at once.
            facultyCardClass = _viewEmailPage ? "card-hidden" : "";
            StateHasChanged();
        }
    }

    // Grid paging

    private bool _pageable { get; set; }

    private List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?> {
                15,
                30,
                50,
                100
            };
        }
    }

    protected override void OnParametersSet()
    {
        // Blazor runs this only after OnInitializedAsync has completed, so the first load is
        // counted: 16 rows against a page size of 15 turns paging on.
        _pageable = _data.Count > _pageSize;

        base.OnParametersSet();
    }

    private string nameColumnTitle { get; set; }

    private void HandleItemNameClick(int id)
    {
        NavigateToDetailPage(id);
    }

    private async Task HandleRefreshClick()
    {
        await RefreshTheList();
    }

    private async Task SetGridGroup(GridStateEventArgs<FacultyListModel> args)
    {
        // When no default group field is given, the grid state is left untouched.
        if (string.IsNullOrEmpty(DefaultGroupField))
        {
            return;
        }

        try
        {
            var newState = args.GridState;
            newState.GroupDescriptors = new List<GroupDescriptor>
            {
                new GroupDescriptor
                {
                    Member = DefaultGroupField,
                    MemberType = typeof(string),
                }
            };
            args.GridState = newState;
            // Any exception from building the state or opening the default view is caught and
            // ignored.
            await facultyGridSettings.OpenDefaultView(args);
        }
        catch
        {
        }
    }

    private async Task HandleUrlClick(string url)
    {
        // This calls the browser's window.open with "_blank", so the link opens in a new tab or
        // window.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private void SendEmailHandler()
    {
        if (!gridSelectedItems.Any())
        {
            // With nothing selected, only a warning is shown and the email view stays closed.
            notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_APPLICANTS_FROM_THE_LIST"]);
            return;
        }
        else
        {
            // The email view receives PersonId values rather than the rows themselves.
            facultyIds = gridSelectedItems.Select(s => s.PersonId).ToList();
        }
        ViewEmailPage = true;
    }

    bool IsCheckboxInCurrentFilter(CompositeFilterDescriptor filterDescriptor, string? size)
    {
        // A null value stands for the blank option, which matches a descriptor using the IsNull
        // operator and not an equality check.
        if (size == null)
        {
            foreach (FilterDescriptor filter in filterDescriptor.FilterDescriptors)
            {
                if (filter.Operator == FilterOperator.IsNull)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            // Descriptor values are compared as strings, so a box for "A" is checked when any
            // descriptor's value is "A".
            return filterDescriptor.FilterDescriptors
                        .Select(f => (f as FilterDescriptor).Value?.ToString()).ToList().Contains(size);
        }
    }

    void UpdateCheckedLoadType(bool isChecked, string? itemValue, FilterMenuTemplateContext context)
    {
        var descriptor = context.FilterDescriptor;

        // The Or operator lets checking both "A" and "F" show rows that match either value.
        descriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;

        if (!isChecked)
        {
            // Unchecking removes the descriptor that checking added, matched by IsNull for null or
            // by the equal string value.
            descriptor.FilterDescriptors.Remove(descriptor.FilterDescriptors.First(x =>
            {
                var filter = x as FilterDescriptor;

                if ((filter.Operator == FilterOperator.IsNull && itemValue == null) ||
                    (filter.Operator == FilterOperator.IsEqualTo && filter.Value?.ToString() == itemValue))
                {
                    return true;
                }
                return false;
            }));
        }
        else
        {
            descriptor.FilterDescriptors.Add(new FilterDescriptor()
            {
                Member = nameof(FacultyListModel.AdjunctOrFullTime),
                MemberType = typeof(string),
                Operator = itemValue == null ? FilterOperator.IsNull : FilterOperator.IsEqualTo,
                Value = itemValue
            });
        }
    }
}
