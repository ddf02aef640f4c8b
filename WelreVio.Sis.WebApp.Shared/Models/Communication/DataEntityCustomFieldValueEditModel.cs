/*
 * Holds one custom field value as text, found by a field definition id, an entity name and that
 * entity's record id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class DataEntityCustomFieldValueEditModel
    {
        public int Id { get; set; }

        public int DataEntityCustomFieldDefinitionId { get; set; }

        public string? EntityName { get; set; }

        public int RecordId { get; set; }

        public string? Value { get; set; }
    }
}
