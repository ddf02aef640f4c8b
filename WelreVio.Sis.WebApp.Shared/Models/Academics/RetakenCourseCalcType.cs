namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Which grades of a retaken course a GPA type counts.
/// </summary>
public enum RetakenCourseCalcType
{
    UseHighest = 0,
    UseLatest = 1,
    AverageAllGrades = 2,
    UseAllGrades = 3
}
