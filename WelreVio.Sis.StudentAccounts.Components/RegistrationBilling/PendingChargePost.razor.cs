/*
 * Lets the user post a single pending charge whose id comes from the route. On initialization it
 * builds two localized date-source options and copies the route id into the model. Posting wraps
 * that model in a one-element list, because the service call takes a list, and sends it. The
 * cascaded notifier then shows success or the server's error text. Cancel moves up one level.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling;

[Route("/studentaccounts/pendingcharges/{id:int}")]
public partial class PendingChargePost
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Parameter]
    public int Id { get; set; }

    private PostPendingChargeModel pendingCharge { get; set; } = new PostPendingChargeModel();

    private List<SelectOptionModel> dateOptions { get; set; } = new List<SelectOptionModel>();

    protected override async Task OnInitializedAsync()
    {
        // The codes T and D are fixed; only the display names come from the localizer.
        dateOptions = new List<SelectOptionModel>()
        {
            new SelectOptionModel { Code = "T", Name = _loc["TRANSACTION_PERIOD_START_DATE"] },
            new SelectOptionModel { Code = "D", Name = _loc["DATE_ENTERED_HERE"] }
        };

        // The model gets the id here, before any post, so the posted charge carries the route id.
        pendingCharge.Id = Id;
    }

    private async Task HandlePostPendingCharge()
    {
        if (pendingCharge == null)
        {
            return;
        }

        List<PostPendingChargeModel> pendingCharges = new()
        {
            pendingCharge
        };

        var response = await _pendingChargesService.PostPendingCharges(pendingCharges);

        // Only the status code decides success or failure; a successful response body is not read.
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["PENDING_CHARGES_POSTED"]);
        }
        else
        {
            // On failure the raw response body is passed as the error's detail text.
            var responseMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["PENDING_CHARGES_FAILED_TO_POST"], responseMessage);
        }
    }

    private async Task HandleCancelActionClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }
}
