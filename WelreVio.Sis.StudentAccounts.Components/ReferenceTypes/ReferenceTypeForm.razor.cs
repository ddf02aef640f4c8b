/*
 * Edits a single entity through the ICrudService passed in. On initialization an Id of 0 produces
 * a blank TEditModel; any other Id fetches the entity from the service. SaveItem chooses update or
 * add, then raises OnSave on an OK or Created response. On any other status it reads the response
 * body and shows it through the cascaded notifier under a localized failure title. CloseForm only
 * raises OnClose, leaving the parent to decide what closing means.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;

using Telerik.Blazor.Components;

using System.Net;

namespace WelreVio.Sis.StudentAccounts.Components.ReferenceTypes;

public partial class ReferenceTypeForm<TListModel, TEditModel> : ComponentBase
    where TListModel : class, ICrudModel
    where TEditModel : BaseCrudModel, ICrudModel, new()
{
    [Parameter] public int Id { get; set; }

    [Parameter] public string Title { get; set; }

    [Parameter] public ICrudService<TListModel, TEditModel> Service { get; set; }

    [Parameter] public EventCallback OnSave { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }

    private TEditModel _entity { get; set; }
    private TelerikForm _form { get; set; }

    private async Task CloseForm()
    {
        await OnClose.InvokeAsync();
    }

    protected override async Task OnInitializedAsync()
    {
        if (Id == 0)
        {
            _entity = new();
        }
        else
        {
            _entity = await Service.GetAsync(Id);
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;

        // The choice rests on the loaded entity's own Id, not the Id parameter. For example, a new
        // entity created with Id 0 keeps 0 and goes to AddAsync.
        if (_entity.Id > 0)
        {
            response = await Service.UpdateAsync(_entity);
        }
        else
        {
            response = await Service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success, so a 204 No Content reply takes the error branch.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            await OnSave.InvokeAsync();
        }
        else
        {
            var reason = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["SAVE_FAILED"], reason);
        }
    }
}
