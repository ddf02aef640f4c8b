/*
 * Holds one imported high school row as text, with a DisplayName label per property and an Errors
 * list for the row. GraduationYear is a string, so a non-numeric value can still be held.
 */
using System.ComponentModel;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BatchProcessJsonModels;

/// <summary>
/// One imported high school record of a student.
/// </summary>
public class HighSchoolBatchDetailJson : IBatchDetailJson
{
    [DisplayName("Student ID")]
    public string? StudentIdentifier { get; set; }

    [DisplayName("High School")]
    public string? HighSchoolName { get; set; }

    [DisplayName("Graduation Year")]
    public string? GraduationYear { get; set; }

    /// <summary>
    /// May be null or empty, and readers must handle both.
    /// </summary>
    [DisplayName("Errors")]
    public List<string>? Errors { get; set; }
}
