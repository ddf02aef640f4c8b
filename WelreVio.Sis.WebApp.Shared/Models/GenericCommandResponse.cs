namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// What the API answers to a command: the id of the resource it made, a status code of its own
/// and a message (a string key).
/// </summary>
public class GenericCommandResponse
{
    public int Id { get; set; }

    public int Code { get; set; }

    public string? Message { get; set; }
}
