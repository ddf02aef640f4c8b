using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A state board report document. The programs, campuses and student statuses picked in the
    /// form are lists of ids; on the wire they travel as comma-separated strings, which
    /// <see cref="StringToList"/> and <see cref="ListToString"/> convert.
    /// </summary>
    public class StateBoardDocumentModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public int ProcessYear { get; set; }

        public int? ProcessMonth { get; set; }

        public string? LicenseNumber { get; set; }

        public int? StudentIdentificationTypeId { get; set; }

        public DateTime? DateRequested { get; set; }

        public string? ProgramIds { get; set; }

        public string? CampusIds { get; set; }

        public string? StudentStatusIds { get; set; }

        [JsonIgnore]
        public List<int> Programs { get; set; } = new List<int>();

        [JsonIgnore]
        public List<int> Campuses { get; set; } = new List<int>();

        [JsonIgnore]
        public List<int> StudentStatuses { get; set; } = new List<int>();

        /// <summary>
        /// Fills the id lists from the comma-separated strings read from the server.
        /// </summary>
        public void StringToList()
        {
            Programs = ParseIds(ProgramIds);
            Campuses = ParseIds(CampusIds);
            StudentStatuses = ParseIds(StudentStatusIds);
        }

        /// <summary>
        /// Writes the id lists into the comma-separated strings sent to the server.
        /// </summary>
        public void ListToString()
        {
            ProgramIds = string.Join(",", Programs ?? new List<int>());
            CampusIds = string.Join(",", Campuses ?? new List<int>());
            StudentStatusIds = string.Join(",", StudentStatuses ?? new List<int>());
        }

        private static List<int> ParseIds(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<int>();
            }

            return value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => int.TryParse(x, out var id) ? (int?)id : null)
                .Where(x => x.HasValue)
                .Select(x => x!.Value)
                .ToList();
        }
    }
}
