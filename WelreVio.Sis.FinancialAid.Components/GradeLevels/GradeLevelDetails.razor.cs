/*
 * Edit page for one grade level, chosen by the id parameter. On initialization it reads the user's
 * profile to record whether they are a system administrator, then loads the grade level for
 * editing. Saving sends the entity to the service and navigates up one level when the cascaded
 * notifier accepts the HTTP response. OnClear navigates up without saving.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using UserProfileModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.UserProfileModel;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.GradeLevels;
public partial class GradeLevelDetails
{
    [Parameter]
    public int id { get; set; }
    /// <summary>
    /// This is cascaded from an ancestor. SaveItem uses it without a null check, so the page must
    /// be rendered inside a component that supplies it.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;

    [Inject] private IUserProfileService _userProfileService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private IGradeLevelsService _gradelevelService { get; set; } = null!;

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;

    [CascadingParameter]
    bool isReadonly { get; set; }

    private GradeLevelEditModel _entity { get; set; } = new GradeLevelEditModel();
    int _detailId { get; set; } = 0;
    bool _userIsAdmin { get; set; } = false;
    bool _showItemDetail { get; set; } = false;

    int _selectedDetailId { get; set; } = 0;

    void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }
    private TelerikForm _form { get; set; } = new TelerikForm();
    protected override async Task OnInitializedAsync()
    {
        UserProfileModel p = await _userProfileService.GetProfileAsync();
        _userIsAdmin = p.IsSystemAdministrator;
        // The entity is loaded after the profile and replaces the empty default model, which the
        // form shows until this finishes.
        _entity = await _gradelevelService.GetAsync(id);

    }

    private async Task SaveItem()
    {
        HttpResponseMessage httpResponse = await _gradelevelService.SaveAsync(_entity);
        // When the response is not accepted, the page stays where it is and keeps the user's
        // edits.
        if (await notifier.IsOkResponse(httpResponse))
        {
            _navigationManager.NavigateUpOneLevel();
        }

    }

}
