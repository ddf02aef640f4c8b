using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Builds the system configuration option lists on each call, so the names follow the current
    /// culture.
    /// </summary>
    public class SystemConfigurationConstantLists : ISystemConfigurationConstantLists
    {
        private readonly IStringLocalizer<SharedResourceStrings> _loc;

        public SystemConfigurationConstantLists(IStringLocalizer<SharedResourceStrings> loc)
        {
            _loc = loc;
        }

        public List<SelectOptionModel> GetDashBoardTypes()
        {
            // One entry per dashboard kind; the upper-case enum name is the text key, e.g. "LEAD".
            return Enum.GetValues<SystemConfigurationConstantListsValues.DashboardTypesEnum>()
                .Select(s => new SelectOptionModel
                {
                    Id = (int)s,
                    Code = s.ToString(),
                    Name = _loc[s.ToString().ToUpperInvariant()]
                })
                .ToList();
        }

        public List<SelectOptionModel> GetEntityTypesList()
        {
            // The enum name is the code ("TransferCredits"); its words in upper case, joined by
            // "_", are the text key ("TRANSFER_CREDITS").
            return Enum.GetValues<SystemConfigurationConstantListsValues.EntityTypesEnum>()
                .Select(s => new SelectOptionModel
                {
                    Id = (int)s,
                    Code = s.ToString(),
                    Name = _loc[Regex.Replace(s.ToString(), "(?<=[a-z])(?=[A-Z])", "_").ToUpperInvariant()]
                })
                .ToList();
        }

        public List<SelectOptionModel> GetDaysOfWeek(bool shortNames)
        {
            // Short names use the three-letter keys ("SUN", "MON" ...), long names the full day
            // names ("SUNDAY", "MONDAY" ...).
            return Enum.GetValues<DayOfWeek>()
                .Select(s =>
                {
                    var name = s.ToString().ToUpperInvariant();
                    return new SelectOptionModel
                    {
                        Id = (int)s,
                        Code = name[..3],
                        Name = _loc[shortNames ? name[..3] : name]
                    };
                })
                .ToList();
        }

        public List<SelectOptionModel> GetMonthsOfTheYear()
        {
            // Month names come from the current culture; MonthNames has a 13th, empty entry for
            // thirteen-month calendars, which is left out.
            var monthNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            return Enumerable.Range(1, 12)
                .Select(month => new SelectOptionModel
                {
                    Id = month,
                    Code = month.ToString(CultureInfo.InvariantCulture),
                    Name = monthNames[month - 1]
                })
                .ToList();
        }

        public List<ListValue> GetWorkflowListValues(string attributeName)
        {
            // The constant lists are the enums nested in the ...ConstantListsValues classes; the
            // list of a property is the enum named after it, with or without the "Enum" suffix.
            // Each member is stored by its name and shown by its upper-case text key.
            var list = typeof(SystemConfigurationConstantListsValues).Assembly.GetTypes()
                .Where(t => t.IsEnum && t.DeclaringType?.Name.EndsWith("ConstantListsValues") == true)
                .FirstOrDefault(t => string.Equals(t.Name, attributeName, StringComparison.OrdinalIgnoreCase)
                                     || string.Equals(t.Name, attributeName + "Enum", StringComparison.OrdinalIgnoreCase));
            if (list == null)
            {
                return new List<ListValue>();
            }
            return Enum.GetNames(list)
                .Select(name => new ListValue { Key = name, Value = _loc[name.ToUpperInvariant()] })
                .ToList();
        }
    }
}
