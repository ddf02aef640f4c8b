using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Web.Shared.Framework
{
    /// <summary>
    /// The tenant the user works in: the default institution (from the "Institution" preference)
    /// with its name, organization and logo, the menu colours, and the text of the global search.
    /// The layout renders one instance around the page, reads it for the menu and the heading,
    /// and cascades it to the pages.
    /// </summary>
    public partial class MultiTenantComponent : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>Raised with the new id after ChangeInstitution.</summary>
        [Parameter] public EventCallback<int> InstitutionChanged { get; set; }

        [Inject] private IUserProfileService _userProfileService { get; set; } = null!;
        [Inject] private IInstitutionsService _institutionsService { get; set; } = null!;

        public int? DefaultInstitutionId { get; private set; }

        /// <summary>The heading of the pages: the default institution's name.</summary>
        public string? PageHeading { get; private set; }

        public string? OrganizationName { get; private set; }

        public string? LogoFileUrl { get; private set; }

        public string MenuBackgroundColor { get; private set; } = "#091e38";

        public string LogoBackgroundColor { get; private set; } = "#ffffff";

        /// <summary>Text typed in the top row's search, not yet run.</summary>
        public string SearchString { get; set; } = string.Empty;

        /// <summary>Text of the search the search page last ran.</summary>
        public string LastSearchString { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            var preferences = await _userProfileService.GetPreferencesAsync();
            await LoadInstitution(preferences.DefaultInstitutionId);
        }

        /// <summary>
        /// Makes the institution the user's default (saved as the "Institution" preference),
        /// shows it, and raises InstitutionChanged.
        /// </summary>
        public async Task ChangeInstitution(int id)
        {
            await _userProfileService.SetPreferenceAsync("Institution", id);
            await LoadInstitution(id);
            await InstitutionChanged.InvokeAsync(id);
            StateHasChanged();
        }

        private async Task LoadInstitution(int? id)
        {
            var institution = id.GetValueOrDefault() > 0
                ? await _institutionsService.GetAsync(id!.Value)
                : await _institutionsService.GetDefaultAsync();
            DefaultInstitutionId = institution?.Id ?? id;
            PageHeading = institution?.Name;
            OrganizationName = institution?.OrganizationName;
            LogoFileUrl = institution?.LogoFileUrl;
        }
    }
}
