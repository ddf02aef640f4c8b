/*
 * Gathers one applicant's identity, contact details, statuses, enrollment choices, advisors,
 * financial aid settings and prior education into one object that the pages load and send back.
 * The related collections start empty rather than null. Most lookups are nullable ids, so an unset
 * choice is null instead of zero. The non-nullable ints and dates fall back to 0 and
 * DateTime.MinValue when unset.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant with the enrollment, education and transfer data the application pages edit.
/// </summary>
public class ApplicantEditModel
{
    public int Id { get; set; }

    public int? PersonId { get; set; }

    public string? StudentIdentifier { get; set; }

    public int InstitutionId { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? FullName { get; set; }

    public string? PreferredName { get; set; }

    public DateTime? BirthDate { get; set; }

    public string? PersonalEmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }

    public string? AuthToken { get; set; }

    public int StatusId { get; set; }

    public string? StatusName { get; set; }

    public int StatusTypeId { get; set; }

    public int StudentStatusId { get; set; }

    public int? CampusId { get; set; }

    public string? CampusName { get; set; }

    public int? ProgramId { get; set; }

    public string? ProgramName { get; set; }

    public int? CatalogId { get; set; }

    public int? CatalogProgramId { get; set; }

    public int? StartTermId { get; set; }

    public string? StartTermName { get; set; }

    public int? ShiftId { get; set; }

    public int? AdvisorId { get; set; }

    public int? AcademicAdvisorId { get; set; }

    public int? FinancialAidAdvisorId { get; set; }

    public int? GradeLevelId { get; set; }

    public int? AdmissionsTypeId { get; set; }

    public int? ApplicantTypeId { get; set; }

    public int? LeadSourceId { get; set; }

    public int? SponsorId { get; set; }

    public int? SponsorDiscountId { get; set; }

    public int? FeeScheduleId { get; set; }

    public int? DefaultFeeScheduleId { get; set; }

    public int? CountryId { get; set; }

    public int? EducationLevelId { get; set; }

    public int? CollegeLevelId { get; set; }

    /// <summary>
    /// Both InterestIds and ApplicantInterests hold interest ids. InterestIds starts empty, while
    /// ApplicantInterests may be null, so readers must check which one was filled.
    /// </summary>
    public List<int> InterestIds { get; set; } = [];

    /// <summary>
    /// This date is non-nullable, so an unset value reads DateTime.MinValue here and in
    /// DateEnrolled rather than null.
    /// </summary>
    public DateTime DateAccepted { get; set; }

    public DateTime DateEnrolled { get; set; }

    public bool SkipDuplicateCheck { get; set; }

    public List<StudentHighSchoolModel> StudentHighSchools { get; set; } = [];

    public List<ApplicantTransferInstitutionModel> ApplicantInstitutions { get; set; } = [];

    public List<ApplicantTransferCourseModel> ApplicantCourses { get; set; } = [];

    /// <summary>
    /// A single high school name and graduation year sit alongside the StudentHighSchools list;
    /// nothing here keeps them in step.
    /// </summary>
    public string? HighSchoolName { get; set; }

    public int? HighSchoolGradYear { get; set; }

    public int? AcademicCalendarId { get; set; }

    public List<int>? ApplicantInterests { get; set; }

    /// <summary>
    /// This is an int, not a bool, like FirstTimeBorrower, IncarceratedIndicator, IsPLUSDenied,
    /// IsPLUSExpected and UseStandardBudgetForHours. Their codes are not defined here, and all
    /// default to 0.
    /// </summary>
    public int AreLoansExpected { get; set; }

    public int? CampusTypeId { get; set; }

    public bool FinancialAidOptOut { get; set; }

    public int FirstTimeBorrower { get; set; }

    public decimal? HoursGiven { get; set; }

    public decimal? HoursToDate { get; set; }

    public int IncarceratedIndicator { get; set; }

    public int IsPLUSDenied { get; set; }

    public int IsPLUSExpected { get; set; }

    public int? LivingSituationId { get; set; }

    public int? MealPlanId { get; set; }

    /// <summary>
    /// The NewLeaf values are Guids rather than ints like the other ids, and all of them are
    /// nullable.
    /// </summary>
    public Guid? NewLeafAcademicCalendar { get; set; }

    public Guid? NewLeafCostSchedule { get; set; }

    public Guid? NewLeafEnrollmentId { get; set; }

    public Guid? NewLeafId { get; set; }

    public Guid? NewLeafPace { get; set; }

    public Guid? NewLeafShoppingSheetId { get; set; }

    public int PackageMaxLoans { get; set; }

    public int? StudentEligibility { get; set; }

    public int? StudentLivesWith { get; set; }

    public int? TransportationTypeId { get; set; }

    public int UseStandardBudgetForHours { get; set; }

    public decimal? WeeksGiven { get; set; }
}
