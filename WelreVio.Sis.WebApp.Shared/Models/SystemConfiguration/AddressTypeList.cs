using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration
{
    /// <summary>
    /// The address types a person can have, by the ids the People/{id}/Addresses records use
    /// (1 permanent, 2 local, 4 mailing).
    /// </summary>
    public static class AddressTypeList
    {
        public static List<GenericTypeModel> AddressTypes => new List<GenericTypeModel>
        {
            new GenericTypeModel { Id = 1, Name = "Permanent" },
            new GenericTypeModel { Id = 2, Name = "Local" },
            new GenericTypeModel { Id = 4, Name = "Mailing" },
        };
    }
}
