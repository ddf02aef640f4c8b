/*
 * Adds no members, so a list row carries only BaseCrudModel's data.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    public class DocumentStatusListModel : BaseCrudModel
    {
    }
}
