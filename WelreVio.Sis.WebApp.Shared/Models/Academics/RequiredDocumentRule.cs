namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// REQUIRED_DOCUMENT: a document (ItemId) on file with at least a status (ItemStatusId).
/// </summary>
public class RequiredDocumentRule : CourseRule
{
    public RequiredDocumentRule()
    {
    }

    public RequiredDocumentRule(string name, int id, int? itemId, int? itemStatusId) : base(name, id)
    {
        ItemId = itemId;
        ItemStatusId = itemStatusId;
    }
}
