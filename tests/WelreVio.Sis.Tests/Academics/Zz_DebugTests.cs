using Bunit;
using Xunit.Abstractions;
namespace WelreVio.Sis.Tests.Academics;
public class Zz_DebugTests : AcademicsTestContext
{
    private readonly ITestOutputHelper _out;
    public Zz_DebugTests(ITestOutputHelper o) { _out = o; }
    [Fact]
    public void Dump()
    {
        var asm = typeof(WelreVio.Sis.Academics.Components.Schools.SchoolList).Assembly;
        foreach (var t in asm.GetTypes().Where(t => t.Name.EndsWith("List") && typeof(Microsoft.AspNetCore.Components.IComponent).IsAssignableFrom(t) && !t.IsGenericType).OrderBy(t => t.FullName))
        {
            Api.Requests.Clear();
            string err = "";
            try { var notifier = Render<WelreVio.Web.Shared.Framework.NotificationComponent>().Instance; Render(new Microsoft.AspNetCore.Components.RenderFragment(b => { b.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<WelreVio.Web.Shared.Framework.NotificationComponent>>(0); b.AddAttribute(1, "Value", notifier); b.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(c => { c.OpenComponent(0, t); c.CloseComponent(); })); b.CloseComponent(); })); }
            catch (Exception e) { err = e.GetType().Name + ": " + e.Message.Split('\n')[0]; }
            _out.WriteLine($"{t.FullName} | {string.Join(" ; ", Api.Requests.Select(r => r.Method + " " + r.Uri.PathAndQuery))} | {err}");
        }
    }
}
