namespace WelreVio.Sis.WebApp.Shared.Services;

/// <summary>One record named in a CrudServiceResponse.</summary>
public class CrudServiceResponseItem
{
    public int Id { get; set; }
}
