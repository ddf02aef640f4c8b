/*
 * PaymentPlanTemplateModel serves as both ICrudService type arguments, with nothing added.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    public interface IPaymentPlanTemplatesService : ICrudService<PaymentPlanTemplateModel, PaymentPlanTemplateModel>
    {
    }
}
