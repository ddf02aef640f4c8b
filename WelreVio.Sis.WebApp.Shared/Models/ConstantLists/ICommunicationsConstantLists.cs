namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Fixed option lists of the communication module, with localized names.
    /// </summary>
    public interface ICommunicationsConstantLists
    {
        /// <summary>
        /// Interaction types; the ids are those stored as InteractionTypeId.
        /// </summary>
        List<SelectOptionModel> GetInteractionDefinitionTypes();

        /// <summary>
        /// Departments an interaction belongs to; the code is the value stored as Department.
        /// </summary>
        List<SelectOptionModel> GetInteractionDepartments();

        /// <summary>
        /// Interaction statuses; the ids are those stored as InteractionStatusId.
        /// </summary>
        List<SelectOptionModel> GetInteractionStatuses();
    }
}
