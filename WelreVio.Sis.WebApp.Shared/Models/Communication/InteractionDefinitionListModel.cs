/*
 * A list row for an interaction definition, carrying both its type id and the type's display text.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class InteractionDefinitionListModel : BaseCrudModel
    {
        public int InteractionTypeId { get; set; }

        public string? InteractionType { get; set; }
    }
}
