/*
 * Loads one awarding method by the id parameter, edits it with its list of funds, and saves it
 * back through the awarding methods service. Initialization reads the user's profile to set an
 * admin flag and then fetches the entity. Clicking a fund name or adding a new fund opens a detail
 * panel bound to the selected fund, which belongs to the entity's own fund list. Closing the panel
 * only hides it, so fund edits reach the server only when the whole entity is saved.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.FinancialAid.Components.AwardingMethods;

public partial class AwardingMethodDetails
{
    [Inject]
    IUserProfileService _userProfileService { get; set; } = null!;
    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject]
    IAwardingMethodsService _awardingmethodService { get; set; } = null!;
    [Inject]
    NavigationManager _navigationManager { get; set; } = null!;
    [Parameter]
    public int id { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;
    [CascadingParameter]
    private bool isReadonly { get; set; }
    /// <summary>
    /// Starts as an empty model so the page can render before OnInitializedAsync finishes loading
    /// the real entity.
    /// </summary>
    AwardingMethodEditModel _entity { get; set; } = new AwardingMethodEditModel();
    TelerikForm _form { get; set; } = new TelerikForm();
    int _detailId { get; set; }

    bool _userIsAdmin { get; set; }

    bool _showItemDetail { get; set; }
    int _selectedDetailId { get; set; }
    /// <summary>
    /// Stays unset until a fund is clicked or added, and is always assigned together with
    /// _showItemDetail becoming true.
    /// </summary>
    AwardingMethodFundEditModel _selectedDetailItem { get; set; } = null!;


    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        var userProfile = await _userProfileService.GetProfileAsync();
        _userIsAdmin = userProfile.IsSystemAdministrator;
        _entity = await _awardingmethodService.GetAsync(id);
    }

    private async Task SaveItem()
    {
        var response = await _awardingmethodService.SaveAsync(_entity);
        // Navigates away only on an accepted response; otherwise the page and unsaved edits
        // remain.
        if (await notifier.IsOkResponse(response))
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }

    private void HandleGridItemNameClick(AwardingMethodFundEditModel item)
    {
        _showItemDetail = true;
        _selectedDetailId = item.Id;
        _selectedDetailItem = item;
    }

    private void HandleAddNewClick(AwardingMethodEditModel parent)
    {
        _showItemDetail = true;
        // Zero stands for a fund that does not exist on the server yet.
        _selectedDetailId = 0;
        _selectedDetailItem = new AwardingMethodFundEditModel();

        // The new fund joins the parent's list at once, so it stays there even if the panel is
        // closed, and it is sent with the next save.
        parent.AwardingMethodFunds.Add(_selectedDetailItem);
    }

    private void HandleCloseDetailClick()
    {
        // The selected fund and any added fund stay in the list.
        _showItemDetail = false;
    }
}
