namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GpaTypeEditModel
{
    public string? CourseAttributeList { get; set; }

    public string? CourseSubjectAreaList { get; set; }

    public int Id { get; set; }

    public bool IsOverallGpa { get; set; }

    public RetakenCourseCalcType RetakenCourseCalcType { get; set; }
}
