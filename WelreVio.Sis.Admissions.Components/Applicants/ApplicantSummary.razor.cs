/*
 * Holds the applicant summary component's route parameter and its injected navigation, HTTP client
 * factory and localizer, and keeps a private copy of the id in step with the parameter.
 */
using System.Net.Http;
using System.Net.Http.Json;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public partial class ApplicantSummary
    {
        [Parameter]
        public int id { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }
		
		[Inject]
			IHttpClientFactory _httpClientFactory { get; set; }

		[Inject]
			IStringLocalizer<SharedResourceStrings> _loc { get; set; }
			
        int _id { get; set; }
        
        protected override void OnParametersSet()
        {
            // The id is copied into _id only when it differs, so a re-render with the same id
            // leaves _id alone, while a change from 5 to 7 sets _id to 7.
            if(_id != id)
            {
                _id = id;
            }
        }

    }
}
