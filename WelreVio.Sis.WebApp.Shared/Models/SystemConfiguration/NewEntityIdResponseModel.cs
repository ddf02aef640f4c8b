namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The answer to an add: the id the API gave the new item.
/// </summary>
public class NewEntityIdResponseModel
{
    public int Id { get; set; }
}
