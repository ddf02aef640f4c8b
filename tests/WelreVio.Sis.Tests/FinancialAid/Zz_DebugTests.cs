using Bunit;
using Microsoft.AspNetCore.Components;
namespace WelreVio.Sis.Tests.FinancialAid;
public class Zz_DebugTests : FinancialAidTestContext
{
    [Fact] public void Sweep()
    {
        var asm = typeof(WelreVio.Sis.FinancialAid.Components.FinancialAidSystemOptions).Assembly;
        var sb = new System.Text.StringBuilder();
        var notifier = Render<WelreVio.Web.Shared.Framework.NotificationComponent>().Instance;
        foreach (var t in asm.GetTypes().Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.Name != "_Imports").OrderBy(t => t.FullName))
        {
            var before = Api.Requests.Count;
            try
            {
                var cut = Render(b => { b.OpenComponent<CascadingValue<WelreVio.Web.Shared.Framework.NotificationComponent>>(0); b.AddAttribute(1, "Value", notifier); b.AddAttribute(2, "ChildContent", (RenderFragment)(c => { c.OpenComponent(0, t); if (t.GetProperty("id") != null) c.AddAttribute(1, "id", 0); c.CloseComponent(); })); b.CloseComponent(); });
                System.Threading.Thread.Sleep(200);
                File.WriteAllText($"/tmp/t007/sweep-{t.Name}.html", cut.Markup);
                sb.AppendLine($"OK   {t.FullName} " + string.Join(" ", Api.Requests.Skip(before).Select(r => r.Method + " " + r.Uri.PathAndQuery)));
            }
            catch (Exception e) { sb.AppendLine($"FAIL {t.FullName}: {e.GetType().Name}: {e.Message.Split('\n')[0]} @ {e.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains("FinancialAid.Components") || l.Contains("Telerik"))?.Trim()}"); }
        }
        File.WriteAllText("/tmp/t007/sweep.txt", sb.ToString());
    }
}
