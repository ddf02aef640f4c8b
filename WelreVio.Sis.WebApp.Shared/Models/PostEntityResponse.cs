namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>What the API answers to a create or an action: the entity's id, whether it succeeded, and why not.</summary>
public class PostEntityResponse
{
    public int Id { get; set; }

    public bool IsSuccess { get; set; }

    public string? Message { get; set; }
}
