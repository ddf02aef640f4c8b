namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A feature (row) of a rubric with its description per score level, its weight and the score
    /// value given in a review.
    /// </summary>
    public class RubricFeatureDefinition
    {
        public int Index { get; set; }

        public string? Name { get; set; }

        public decimal Weight { get; set; }

        public int SelectedScore { get; set; }

        public List<RubricScoreDefinition> Scores { get; set; } = new List<RubricScoreDefinition>();
    }
}
