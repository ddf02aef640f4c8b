/*
 * Supplies the countries service by injection and takes the notifier and read-only flag from a
 * cascading ancestor; the grid uses the service to load and save rows, the notifier to report
 * results and the flag to turn off editing.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Web.Shared.Dtos.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components;

public partial class CountriesList : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;

    [CascadingParameter]
    private bool isReadonly { get; set; } = default!;

    [Inject]
    private ICountriesService _countriesService { get; set; } = default!;
}
