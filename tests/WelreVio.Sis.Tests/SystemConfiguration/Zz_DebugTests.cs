using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
namespace WelreVio.Sis.Tests.SystemConfiguration;
public class Zz_DebugTests : SystemConfigurationTestContext
{
    [Fact]
    public void Dump()
    {
        var cut = RenderPage<CalendarItemDetails>(p => p.Add(x => x.id, 0));
        File.WriteAllText("/tmp/t004/dump.html", cut.Markup);
    }
}
