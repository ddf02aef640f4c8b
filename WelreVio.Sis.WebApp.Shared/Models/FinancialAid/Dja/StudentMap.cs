/*
 * Holds two optional Guids: NewLeafId and NewLeafEnrollmentId.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class StudentMap
{
    public Guid? NewLeafId { get; set; }

    public Guid? NewLeafEnrollmentId { get; set; }
}
