namespace WelreVio.Sis.WebApp.Shared.Services;

/// <summary>
/// The body the API answers to a batch being started: the records it made. Read with the
/// serializer's default (exact) member names.
/// </summary>
public class CrudServiceResponse
{
    public List<CrudServiceResponseItem> Data { get; set; } = new();
}
