/*
 * Editable course with its linked courses, books, transaction types, attributes and prerequisite
 * groups, each a list that starts empty. It also holds optional minimum and maximum hour and unit
 * values.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseEditModel
{
    public int Id { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }

    public List<CourseLinkListModel> LinkedCourses { get; set; } = new();

    public List<BookListModel> CourseBooks { get; set; } = new();

    public List<TransactionTypeModel> CourseTransactionTypes { get; set; } = new();

    /// <summary>
    /// Attribute ids held as plain ints, apart from CourseAttributes; this class does not keep the
    /// two in step.
    /// </summary>
    public List<int> SelectedCourseAttributes { get; set; } = new();

    public List<CourseAttributeModel> CourseAttributes { get; set; } = new();

    public List<CourseRuleGroup> CoursePrerequisiteGroups { get; set; } = new();

    public bool BillByCourse { get; set; }

    public decimal? ClockHours { get; set; }

    public decimal? ContinuingEdUnits { get; set; }

    public decimal? CreditHours { get; set; }

    /// <summary>
    /// Non-nullable and starts empty, unlike the other text fields.
    /// </summary>
    public string Description { get; set; } = string.Empty;

    public bool ExcludeFromRetakeLogic { get; set; }

    public int? GradeScaleId { get; set; }

    public bool IsActive { get; set; }

    public string? LearningObjectives { get; set; }

    public decimal? MaximumClockHours { get; set; }

    public decimal? MaximumContinuingEdUnits { get; set; }

    public decimal? MaximumCreditHours { get; set; }

    public decimal? MinimumClockHours { get; set; }

    public decimal? MinimumContinuingEdUnits { get; set; }

    public decimal? MinimumCreditHours { get; set; }

    public int? SubjectAreaId { get; set; }
}
