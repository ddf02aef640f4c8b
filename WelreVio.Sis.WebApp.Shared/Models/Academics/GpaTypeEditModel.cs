/*
 * Carries a GpaType's settings: include and exclude lists of course attributes and subject areas
 * held as strings, transfer and retake handling, and where the result is shown.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GpaTypeEditModel
{
    public string? Code { get; set; }

    public string? CourseAttributeList { get; set; }

    public string? CourseSubjectAreaList { get; set; }

    public string? ExcludeCourseAttributeList { get; set; }

    public string? ExcludeCourseSubjectAreaList { get; set; }

    public int Id { get; set; }

    public bool IncludeTransferCourses { get; set; }

    public bool IsOverallGpa { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// An enum value that, when unset, holds whichever RetakenCourseCalcType member equals 0.
    /// </summary>
    public RetakenCourseCalcType RetakenCourseCalcType { get; set; }

    public bool ShowOnDegreeProgress { get; set; }

    public bool ShowOnReportCard { get; set; }

    public bool ShowOnTranscript { get; set; }

    public string? SourceSystemRecordId { get; set; }
}
