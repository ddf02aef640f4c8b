/*
 * Holds state for a library integration view: an empty preference list, an injected localizer and
 * an Id fixed at 10, none of which is filled or read here.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    public partial class LibraryIntegration
    {
        List<IntegrationPreferenceModel> list { get; set; } = new();

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        int Id { get; set; } = 10;
    }
}
