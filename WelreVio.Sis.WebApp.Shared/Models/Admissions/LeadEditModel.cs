namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A lead being added or edited.
/// </summary>
public class LeadEditModel
{
    public int Id { get; set; }

    public int? PersonId { get; set; }

    public int? StudentId { get; set; }

    public int InstitutionId { get; set; }

    public string? FullName { get; set; }

    public int LeadStatusId { get; set; }

    public int? CampusId { get; set; }

    public int? ProgramId { get; set; }

    public int? StartTermId { get; set; }

    public int? ShiftId { get; set; }

    public int? CountryId { get; set; }

    public int? CitizenshipId { get; set; }

    public int? NationalityId { get; set; }

    public int? EthnicityId { get; set; }

    public int? RaceId { get; set; }

    public int? GenderId { get; set; }

    public int? SexId { get; set; }

    public int? PronounId { get; set; }

    public int? MaritalStatusId { get; set; }

    public bool SkipDuplicateCheck { get; set; }
}
