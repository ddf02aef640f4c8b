/*
 * Tests the HTTP services directly against FakeHttpMessageHandler, whose factory supplies their
 * client and which records each request with its method, URI and body. The cases cover the verb
 * and path of each call, a service that filters what the API returns, and the active-only flag in
 * the query string. They also cover an id of 0 that sends nothing, and how ApiUrlProvider picks
 * the API base from the app origin, the configured endpoint and the dev flag.
 */
using WelreVio.Sis.Tests.TestHelpers;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.SPA.Services;
using WelreVio.Sis.WebApp.SPA.Services.Academics;

namespace WelreVio.Sis.Tests.Services;

public class CrudServiceBaseTests
{
    [Fact]
    public async Task Service_calls_its_module_client_and_controller_with_the_verb_of_each_call()
    {
        var handler = new FakeHttpMessageHandler();
        var service = new TermsService(handler.Factory());

        // Both arguments are expected in the query string, as activeOnly=True&id=7.
        await service.GetListAsync(true, 7);
        await service.AddAsync(new TermEditModel { Name = "Fall" });
        await service.UpdateAsync(new TermEditModel { Id = 3, Name = "Spring" });
        await service.DeleteAsync(3);

        // Equal over the sequence also checks order, so the four calls must be recorded in the
        // order they were made.
        Assert.Equal(
            [
                (HttpMethod.Get, "/api/AcademicsAPI/Terms?activeOnly=True&id=7"),
                (HttpMethod.Post, "/api/AcademicsAPI/Terms"),
                (HttpMethod.Put, "/api/AcademicsAPI/Terms"),
                (HttpMethod.Delete, "/api/AcademicsAPI/Terms/3"),
            ],
            handler.Requests.Select(r => (r.Method, r.Uri.PathAndQuery)));
        // Index 2 is the PUT, and its JSON body uses camel-case names.
        Assert.Contains("\"name\":\"Spring\"", handler.Requests[2].Body);
    }

    [Fact]
    public async Task Service_with_its_own_controller_name_and_filter_lists_only_its_policies()
    {
        // This service reads the AcademicStandingPolicies path, and of the two rows returned only
        // the one with policyType G must remain.
        var handler = new FakeHttpMessageHandler().Respond("/api/AcademicsAPI/AcademicStandingPolicies?activeOnly=False",
            new[] { new { id = 1, policyType = "G" }, new { id = 2, policyType = "A" } });
        var service = new GraduationHonorPoliciesService(handler.Factory());

        var list = await service.GetListAsync();

        Assert.Equal("G", Assert.Single(list).PolicyType);
    }

    [Fact]
    public async Task Payment_plan_types_read_for_active_only_ask_the_api_for_active_only()
    {
        // The path registered here uses lowercase true, unlike the True in the terms calls.
        var handler = new FakeHttpMessageHandler().Respond("/api/StudentAccountsAPI/Students/PaymentPlanTypes?activeOnly=true", new[] { new { id = 1, name = "Monthly" } });

        var types = await new WelreVio.Sis.WebApp.SPA.Services.StudentAccounts.StudentsService(handler.Factory()).GetPaymentPlanTypeAsync(true);

        Assert.Equal("Monthly", Assert.Single(types).Name);
    }

    [Fact]
    public async Task Term_zero_is_not_read_from_the_api()
    {
        var handler = new FakeHttpMessageHandler();

        // The result is null and no request is recorded: id 0 is answered without calling the API.
        Assert.Null(await new TermsService(handler.Factory()).GetAsync(0));
        Assert.Empty(handler.Requests);
    }

    [Theory]
    [InlineData("https://localhost", false, "http://localhost:5080/api/Academics/")]
    [InlineData("https://api.example", false, "https://api.example/api/Academics/")]
    [InlineData("https://localhost", true, "https://localhost/api/Academics/")]
    [InlineData("", false, "http://localhost:5080/api/Academics/")]
    public void Api_on_the_apps_own_host_is_served_from_its_origin(string apiBaseEndpoint, bool devUiOnly, string expected)
    {
        // From the cases: a localhost or empty endpoint falls back to the app origin passed first,
        // other hosts are used as given, and devUiOnly keeps the configured endpoint even on
        // localhost.
        var provider = new ApiUrlProvider("http://localhost:5080/", apiBaseEndpoint, devUiOnly);

        Assert.Equal(expected, provider.GetApiUrl("Academics"));
    }
}
