using System.Text.Json;

namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A scoring rubric: the score levels (columns) and the features (rows) scored against them.
    /// It is stored as JSON text, which <see cref="ToString"/> produces.
    /// </summary>
    public class RubricModel
    {
        public bool Weighted { get; set; }

        public List<RubricScoreDefinition> Scores { get; set; } = new List<RubricScoreDefinition>();

        public List<RubricFeatureDefinition> Features { get; set; } = new List<RubricFeatureDefinition>();

        /// <summary>
        /// The rubric as JSON, the form kept in the document definition and the review.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }
}
