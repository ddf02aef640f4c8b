/*
 * A list row for an interaction sequence, adding a count of applicants.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class InteractionSequenceListModel : BaseCrudModel
    {
        public int ApplicantCount { get; set; }

    }
}
