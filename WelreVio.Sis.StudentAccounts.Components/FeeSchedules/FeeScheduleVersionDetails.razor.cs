using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules;

public partial class FeeScheduleVersionDetails
{
    #region Injections

    [Inject] private IRoomsService _roomService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    #endregion

    #region Parameters

    [Parameter] public int FeeScheduleId { get; set; }
    [Parameter] public int VersionId { get; set; }
    [Parameter] public int FeeScheduleTransactionTypeId { get; set; }
    [Parameter] public FeeScheduleVersionModel Model { get; set; } = new FeeScheduleVersionModel();

    #endregion

    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] NavigationManager _navigationManager { get; set; } = default!;

    #region Cascade Parameters

    [CascadingParameter] private bool isReadonly { get; set; } = default!;

    #endregion

    private int _id { get; set; }

    /// <summary>
    /// Refreshes only when VersionId changes, so edits in progress survive parent re-renders.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (VersionId != _id)
        {
            _id = VersionId;

            // Force this to refresh, containing any changes made in the details while on another tab. (Such as the Type object)
            // A new list instance with the same items makes child components see the collection as
            // changed; without it, changes made on another tab may not show.
            Model.FeeScheduleTransactionTypes = Model.FeeScheduleTransactionTypes.ToArray().ToList();
        }

    }
}
