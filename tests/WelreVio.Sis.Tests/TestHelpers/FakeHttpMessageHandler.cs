using System.Net;
using System.Text;
using System.Text.Json;
using NSubstitute;

namespace WelreVio.Sis.Tests.TestHelpers;

/// <summary>
/// Answers every request with the JSON set for its path (or [] when none is set) and keeps the
/// requests with their bodies, so a test can check what a service sent.
/// </summary>
public class FakeHttpMessageHandler : HttpMessageHandler
{
    private readonly Dictionary<string, string> _responses = new(StringComparer.OrdinalIgnoreCase);

    public List<(HttpMethod Method, Uri Uri, string? Body)> Requests { get; } = [];

    /// <summary>Answers as a network does, after the caller has gone on (a page renders before its data arrives).</summary>
    public bool AnswersLater { get; set; }

    public FakeHttpMessageHandler Respond(string pathAndQuery, object body)
    {
        _responses[pathAndQuery] = JsonSerializer.Serialize(body, JsonSerializerOptions.Web);
        return this;
    }

    /// <summary>A factory whose named clients all go through this handler, with the client name in the base address.</summary>
    public IHttpClientFactory Factory()
    {
        var factory = Substitute.For<IHttpClientFactory>();
        factory.CreateClient(Arg.Any<string>()).Returns(call =>
            new HttpClient(this, false) { BaseAddress = new Uri($"http://localhost/api/{call.Arg<string>()}/") });
        return factory;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (AnswersLater) await Task.Yield();
        var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
        Requests.Add((request.Method, request.RequestUri!, body));
        var json = _responses.TryGetValue(request.RequestUri!.PathAndQuery, out var found) ? found : "[]";
        return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
    }
}
