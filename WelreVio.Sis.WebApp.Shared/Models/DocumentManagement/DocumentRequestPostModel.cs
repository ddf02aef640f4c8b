namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// One documentation request sent to the generate and clear calls.
    /// </summary>
    public class DocumentRequestPostModel
    {
        public int Id { get; set; }

        public Dictionary<string, string> DocumentRequestParameters { get; set; } = new Dictionary<string, string>();
    }
}
