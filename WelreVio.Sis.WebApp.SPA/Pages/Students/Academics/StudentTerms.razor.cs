/*
 * Loads one student's term records from an OData query endpoint and copies each term's overall GPA
 * onto the term for display. The load runs on first initialization and again whenever the id
 * parameter changes, tracked through a private copy of the id; the refresh handler reruns it. Only
 * a successful, non-empty response replaces queryStudent, so a failed request keeps the earlier
 * data.
 */
using System.Net.Http.Json;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

public partial class StudentTerms
{
    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    [CascadingParameter] public bool _isReadonly { get; set; }

    /// <summary>
    /// Last id that was loaded; OnParametersSetAsync compares it with the parameter to avoid
    /// reloading on every parameter pass.
    /// </summary>
    private int _id { get; set; }

    private bool addStudentCategoryEnabled { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;
    [Inject] private IStudentsService _studentService { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Starts as an empty model so the page has an object to render before the first load finishes.
    /// </summary>
    private StudentTermQueryModel queryStudent { get; set; } = new StudentTermQueryModel();

    protected override async Task OnInitializedAsync()
    {
        _id = id;

        await RefreshList();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Blazor also calls this right after OnInitializedAsync, and since _id already matches
        // then, the first load is not repeated.
        if (_id != id)
        {
            _id = id;
            await RefreshList();
        }
    }

    private async Task RefreshList()
    {
        // Expands only GPA rows whose type is flagged as the overall GPA, plus term details and
        // the standing name.
        string query = $"Students?$Filter=id eq {_id}" +                     
                   $"&$Select=Id" +
                   $"&$Expand=StudentTerms($Expand=Term($Select=Name,Code,StartDate,EndDate),StudentTermGpas($Select=Id,Gpa,CumulativeGpa;$Filter=GpaType/IsOverallGpa eq true;$Expand=GpaType($Select=Name)),AcademicStandingStatus($Select=Name))";

        var httpClient = _httpClientFactory.CreateClient("QueryAPI");

        var response = await httpClient.GetAsync(query);
        if (response.IsSuccessStatusCode)
        {
            var dataset = await response.Content.ReadFromJsonAsync<StudentTermODataResponse>();
            // An id with no matching student yields an empty array and leaves queryStudent
            // unchanged.
            if (dataset != null && dataset.value.Length > 0)
            {
                queryStudent = dataset.value.First();
                queryStudent.StudentTerms.ForEach(st =>
                {
                    // A term with no overall GPA row gets null for both Gpa and CumulativeGpa.
                    st.Gpa       = st.StudentTermGpas.FirstOrDefault()?.Gpa;
                    st.CumulativeGpa = st.StudentTermGpas.FirstOrDefault()?.CumulativeGpa;
                });
            }
        }
    }

    private async Task<string> GetAuthToken()
    {
        AccessTokenRequestOptions options = new AccessTokenRequestOptions
        {
            Scopes = new[] { "https://identity.example/YOUR_API_APP_ID/API.Access" }
        };

        var result = await TokenProvider.RequestAccessToken(options);
        // On failure this returns an empty string rather than redirecting to sign-in.
        if (result.TryGetToken(out var token))
        {
            return token.Value;
        }
        return string.Empty;
    }
    private async Task HandleRefreshClick() => await RefreshList();

}
