/*
 * Holds one imported transfer credit row. Every field, including CreditHours and Grade, is a
 * string, so a value such as "3.0" or "abc" is kept as given.
 */
using System.ComponentModel;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BatchProcessJsonModels;

/// <summary>
/// One imported transfer credit: a course a student took at another institution.
/// </summary>
public class TransferCreditsBatchDetailJson : IBatchDetailJson
{
    [DisplayName("Student ID")]
    public string? StudentIdentifier { get; set; }

    [DisplayName("Institution")]
    public string? InstitutionName { get; set; }

    [DisplayName("Course Code")]
    public string? CourseCode { get; set; }

    [DisplayName("Course Name")]
    public string? CourseName { get; set; }

    [DisplayName("Term")]
    public string? Term { get; set; }

    /// <summary>
    /// No number conversion happens here, e.g. "3.0" stays text until something else parses it.
    /// </summary>
    [DisplayName("Credit Hours")]
    public string? CreditHours { get; set; }

    [DisplayName("Grade")]
    public string? Grade { get; set; }

    /// <summary>
    /// May be null or empty, and readers must handle both.
    /// </summary>
    [DisplayName("Errors")]
    public List<string>? Errors { get; set; }
}
