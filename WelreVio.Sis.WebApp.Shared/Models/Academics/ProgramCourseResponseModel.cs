namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// One course of a program in a catalog, with the program category it is listed under. Rows are
/// compared by value, so rows reduced to their category fields fold into one per category.
/// </summary>
public record ProgramCourseResponseModel
{
    public int CatalogProgramCategoryId { get; set; }

    public int CatalogProgramCategoryTypeId { get; set; }

    public string? CatalogProgramCategoryTypeName { get; set; }

    public string? CategoryName { get; set; }

    public int CourseId { get; set; }

    public string? CourseCode { get; set; }

    public string? CourseName { get; set; }

    public decimal? CreditHours { get; set; }

    public bool IsRequired { get; set; }

    public bool AllowAddCategory { get; set; }
}
