/*
 * Carries a fee schedule for editing, with its versions in a list that starts empty.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A fee schedule with its versions.
    /// </summary>
    public class FeeScheduleEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Range(1, int.MaxValue) makes the default 0 fail validation, so a billing method must be
        /// chosen.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int BillingMethodId { get; set; }

        public List<FeeScheduleVersionModel> FeeScheduleVersions { get; set; } = new();
    }
}
