using Bunit;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.Diagnostics;
using WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences;
using WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;
using WelreVio.Sis.SystemConfiguration.Components.Statuses;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
namespace WelreVio.Sis.Tests.SystemConfiguration;
public class Zz_DebugTests : SystemConfigurationTestContext
{
    void Dump<T>(string name, Action<ComponentParameterCollectionBuilder<T>>? p = null) where T : IComponent
    {
        try { var cut = RenderPage<T>(p); System.Threading.Thread.Sleep(300); File.WriteAllText($"/tmp/t004/dump-{name}.html", cut.Markup + "\n\nREQ:\n" + string.Join("\n", Api.Requests.Select(r => r.Method + " " + r.Uri.PathAndQuery + " " + r.Body))); }
        catch (Exception e) { File.WriteAllText($"/tmp/t004/dump-{name}.html", "EXC " + e); }
    }
    [Fact] public void D1() => Dump<TermsOfUseDetails>("terms", p => p.Add(x => x.id, 0));
    [Fact] public void D2() => Dump<AnnouncementDetails>("ann", p => p.Add(x => x.id, 0));
    [Fact] public void D3() => Dump<RelationshipTypeDetails>("rel", p => p.Add(x => x.id, 0));
    [Fact] public void D4() => Dump<StudentPortalOptions>("spo");
    [Fact] public void D5() => Dump<Organization>("org");
    [Fact] public void D6() => Dump<AccountProvisioning>("acct");
    [Fact] public void D7() => Dump<PersonalIdentification>("pid");
    [Fact] public void D8() => Dump<GeneralReferenceItem>("gri", p => p.Add(x => x.ModuleName, "SystemConfiguration").Add(x => x.ReferenceItemType, "VisaStatuses"));
    [Fact] public void D9() => Dump<EmailIntegration>("email");
    [Fact] public void D10() => Dump<WorkflowList>("wfl");
    [Fact] public void D11() => Dump<HealthCheckClient>("hc");
    [Fact] public void D12() => Dump<Setup>("setup");
    [Fact] public void D13() => Dump<Settings>("settings");
    [Fact] public void D14() => Dump<GeographicLocations>("geo");
    [Fact] public void D15() => Dump<StudentPortalContentElementList>("spce");
    [Fact] public void D16() => Dump<InstitutionDetails>("inst", p => p.Add(x => x.id, 0));
    [Fact] public void D17() => Dump<RoleDetails>("role", p => p.Add(x => x.id, 0));
    [Fact] public void D18() => Dump<UserDetails>("user", p => p.Add(x => x.id, 0));
    [Fact] public void D19() => Dump<StatusTypeList>("stl");
    [Fact] public void D20() => Dump<WorkflowDetails>("wfd", p => p.Add(x => x.id, 0));
    [Fact] public void D21() => Dump<ApiUserDetails>("apiu", p => p.Add(x => x.id, 0));
}
