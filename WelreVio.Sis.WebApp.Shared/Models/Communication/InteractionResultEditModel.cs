/*
 * Overrides Name and Code from BaseCrudModel only to mark them [Required], and requires an
 * interaction type id of 1 or more.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class InteractionResultEditModel : BaseCrudModel
    {
        [Required]
        public override string? Name { get; set; }

        [Required]
        public override string? Code { get; set; }

        [Range(1, int.MaxValue)]
        public int InteractionTypeId { get; set; }
    }
}
