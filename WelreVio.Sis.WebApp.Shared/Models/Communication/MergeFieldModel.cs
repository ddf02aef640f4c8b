namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// A field that can be merged into an email template; Code is the text inserted.
    /// </summary>
    public class MergeFieldModel : BaseCrudModel
    {
        public int EmailTypeId { get; set; }
    }
}
