namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Values of the system configuration option lists that code compares against.
    /// </summary>
    public static class SystemConfigurationConstantListsValues
    {
        /// <summary>
        /// The kinds of dashboard a user can create; each kind starts with its own default reports.
        /// </summary>
        public enum DashboardTypesEnum
        {
            Lead = 1,
            Student = 2,
            Other = 3
        }

        /// <summary>
        /// The kinds of record a data management batch imports from a file; the name is the
        /// batch's EntityType, which picks the columns of its detail grid.
        /// </summary>
        public enum EntityTypesEnum
        {
            TransferCredits = 1,
            HighSchool = 2
        }
    }
}
