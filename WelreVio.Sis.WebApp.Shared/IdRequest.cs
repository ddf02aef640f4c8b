namespace WelreVio.Sis.WebApp.Shared;

/// <summary>A request body that names one record by its id.</summary>
public record IdRequest<T>(T Id);
