// Stand-in for the SIS back-end web APIs (not ours, not to be had here): serves this machine only.
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
app.Run();
