namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>A program category assigned to a student (the student's side of the catalog program categories).</summary>
public class StudentProgramCategoryModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public int CatalogProgramCategoryId { get; set; }

    public int CatalogProgramCategoryTypeId { get; set; }

    public string? CategoryName { get; set; }

    public string? CategoryTypeName { get; set; }
}
