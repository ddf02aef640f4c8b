namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>What the API answers when it has created an entity: the new entity's id.</summary>
public class EntityServiceResponseModel
{
    public int Id { get; set; }
}
