// Stand-in for the SIS back-end web APIs: where the rules of the server's own work (joins, counts, answers in the caller's shape) plug into the store.
using System.Text.Json.Nodes;

namespace SisApi;

/// <summary>A request as the rules see it: the path after "/api/" (no query), the HTTP method, the query and the JSON body.</summary>
public record StoreRequest(string Path, string Method, IQueryCollection? Query, JsonNode? Body)
{
    public bool IsGet => HttpMethods.IsGet(Method);
    public bool IsPost => HttpMethods.IsPost(Method);
    public bool IsPut => HttpMethods.IsPut(Method);
    public bool IsDelete => HttpMethods.IsDelete(Method);
}

public partial class JsonStore
{
    /// <summary>
    /// The server's own work, each part's rules in their own file of this class, tried in this order
    /// before the plain store (under the store's lock). A rule that answers the request sets answer;
    /// it may read and write the store through GetStored, WriteStored and DeleteStored.
    /// </summary>
    IResult? ServerWork(StoreRequest request)
    {
        IResult? answer = null;
        ServerLists(request, ref answer);
        if (answer == null) Students(request, ref answer);
        if (answer == null) Academics(request, ref answer);
        if (answer == null) AccountsAndReports(request, ref answer);
        if (answer == null) CallerShapes(request, ref answer);
        if (answer == null) PlacementReport(request, ref answer);
        if (request.IsGet && string.Equals(request.Query?["activeOnly"].ToString(), "true", StringComparison.OrdinalIgnoreCase))
            answer = ActiveOnly(answer ?? GetStored(request.Path), request.Query?["id"].ToString()); // whichever rule answered the list (CallerShapes.cs)
        return answer;
    }

    /// <summary>The fields the server adds to a row it sends (names joined from ids, full names), each part's in its own file.</summary>
    void ServerFields(string collection, JsonObject row)
    {
        StudentFields(collection, row);
        AcademicFields(collection, row);
        CallerShapesFields(collection, row);
    }

    /// <summary>Lists that the server owns (ServerLists.cs).</summary>
    partial void ServerLists(StoreRequest request, ref IResult? answer);
    /// <summary>A new student as one record under every path that reads it (Students.cs).</summary>
    partial void Students(StoreRequest request, ref IResult? answer);
    partial void StudentFields(string collection, JsonObject row);
    /// <summary>Sections, registrations, rosters, attendance and grades joined up (Academics.cs).</summary>
    partial void Academics(StoreRequest request, ref IResult? answer);
    partial void AcademicFields(string collection, JsonObject row);
    /// <summary>Student-account and report lists from what was posted (AccountsAndReports.cs).</summary>
    partial void AccountsAndReports(StoreRequest request, ref IResult? answer);
    /// <summary>Answers in the shape their callers read, lists that show what was saved (CallerShapes.cs).</summary>
    partial void CallerShapes(StoreRequest request, ref IResult? answer);
    partial void CallerShapesFields(string collection, JsonObject row);
    /// <summary>The placement analysis report's rows (PlacementReport.cs).</summary>
    partial void PlacementReport(StoreRequest request, ref IResult? answer);
}
