// Stand-in for the SIS back-end web APIs (not ours, not to be had here): serves this machine only, and hosts the built SPA on the same origin.
using System.Text.Json;
using System.Text.Json.Nodes;
using SisApi;

var builder = WebApplication.CreateBuilder(args);
// The SPA's files come from the referenced project's build output, in any environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSignalR();
builder.Services.AddSingleton(new JsonStore(Path.Combine(AppContext.BaseDirectory, "seed.json")));

var app = builder.Build();

// The SPA: its static web assets (the _framework files under both their plain and fingerprinted
// names), with index.html for every path nothing else answers.
app.MapStaticAssets();

// Every module API is at /api/{Module}/ (ApiUrlProvider on localhost); the hub sits under Communications.
app.MapHub<MessageHub>("/api/Communications/messageHub");

app.MapGet("/api/{**path}", (string path, HttpRequest request, JsonStore store) => store.Get(path, request.Query));
app.MapDelete("/api/{**path}", (string path, HttpRequest request, JsonStore store) => store.Delete(path, request.Query));
app.MapMethods("/api/{**path}", ["POST", "PUT"], async (string path, HttpRequest request, JsonStore store) =>
{
    if (request.HasFormContentType)
        return await store.Upload(path, await request.ReadFormAsync());

    using var reader = new StreamReader(request.Body);
    var text = await reader.ReadToEndAsync();
    JsonNode? body;
    try
    {
        body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
    }
    catch (JsonException)
    {
        return Results.BadRequest();
    }
    return store.Write(path, body, request.Method == HttpMethods.Post, request.Query);
}).DisableAntiforgery();

app.MapFallbackToFile("index.html");

app.Run();
