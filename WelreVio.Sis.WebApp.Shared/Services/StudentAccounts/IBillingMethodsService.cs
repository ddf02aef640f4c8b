using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Billing methods: list, read, add, update and delete only.
    /// </summary>
    public interface IBillingMethodsService : ICrudService<BillingMethodListModel, BillingMethodEditModel>
    {
    }
}
