/*
 * Maps a decimal band from Low to High onto a GradeLevelId, and either bound may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeLevelProgressionRangeModel
{
    public int GradeLevelId { get; set; }

    public decimal? High { get; set; }

    public int Id { get; set; }

    public decimal? Low { get; set; }
}
