/*
 * Adds no members, so an email type carries only what BaseCrudModel declares.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class EmailTypeModel : BaseCrudModel
    {
    }
}
