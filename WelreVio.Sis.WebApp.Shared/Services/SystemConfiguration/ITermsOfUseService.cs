/*
 * Terms of use service: ICrudService over TermOfUseListModel and TermOfUseDetailModel, adding
 * nothing.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface ITermsOfUseService : ICrudService<TermOfUseListModel, TermOfUseDetailModel>
    {
    }
}
