namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A score level of a rubric, or a feature's description of that level (then Selected marks
    /// the level picked in a review).
    /// </summary>
    public class RubricScoreDefinition
    {
        public int Index { get; set; }

        public string? Name { get; set; }

        public int Value { get; set; }

        public bool Selected { get; set; }
    }
}
