namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// A request body that carries its content under one property, as some API routes expect
/// (<c>{ "data": ... }</c>).
/// </summary>
public class RequestWrapper<T>
{
    public RequestWrapper(T data)
    {
        Data = data;
    }

    public T Data { get; set; }
}
