using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The form of a new dashboard. Its Key starts with "MyDashboard:", the prefix under which the
/// page finds the user's dashboards, and is unique to this dashboard.
/// </summary>
public class AddMyDashboardModel : MyDashboardModel
{
    public AddMyDashboardModel()
    {
        Key = $"MyDashboard:{Guid.NewGuid():N}";
    }

    /// <summary>Unset (0) is not a kind, so the form asks for one.</summary>
    [EnumDataType(typeof(SystemConfigurationConstantListsValues.DashboardTypesEnum))]
    public SystemConfigurationConstantListsValues.DashboardTypesEnum DashboardType { get; set; }

    public bool IsDefaultDashboard { get; set; }
}
