using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Fixed option lists of the system configuration module, with localized names.
    /// </summary>
    public interface ISystemConfigurationConstantLists
    {
        /// <summary>
        /// Dashboard kinds; the ids are the values of
        /// <see cref="SystemConfigurationConstantListsValues.DashboardTypesEnum"/>.
        /// </summary>
        List<SelectOptionModel> GetDashBoardTypes();

        /// <summary>
        /// Kinds of record a data management batch imports; the ids are the values of
        /// <see cref="SystemConfigurationConstantListsValues.EntityTypesEnum"/>.
        /// </summary>
        List<SelectOptionModel> GetEntityTypesList();

        /// <summary>
        /// Days of the week; the ids run 0 for Sunday to 6 for Saturday, as <see cref="DayOfWeek"/>.
        /// </summary>
        List<SelectOptionModel> GetDaysOfWeek(bool shortNames);

        /// <summary>
        /// Months of the year; the ids run 1 for January to 12 for December.
        /// </summary>
        List<SelectOptionModel> GetMonthsOfTheYear();

        /// <summary>
        /// The choices of a workflow property of the LIST kind, looked up by the property's name:
        /// the members of the constant list (enum) of that name; none for an unknown name.
        /// </summary>
        List<ListValue> GetWorkflowListValues(string attributeName);
    }
}
