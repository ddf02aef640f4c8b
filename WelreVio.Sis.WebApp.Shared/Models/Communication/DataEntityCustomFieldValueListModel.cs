/*
 * Carries only the Id of a custom field value in a list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class DataEntityCustomFieldValueListModel
    {
        public int Id { get; set; }
    }
}
