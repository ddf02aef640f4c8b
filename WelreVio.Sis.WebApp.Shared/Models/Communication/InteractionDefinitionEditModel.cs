using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An interaction definition; an email definition applies only to the email type (3).
    /// Instructions are stored HTML-encoded.
    /// </summary>
    public class InteractionDefinitionEditModel : BaseCrudModel
    {
        [Required]
        public override string? Name { get; set; }

        [Required]
        public override string? Code { get; set; }

        [Range(1, int.MaxValue)]
        public int InteractionTypeId { get; set; }

        public int? EmailDefinitionId { get; set; }

        public string? Instructions { get; set; }
    }
}
