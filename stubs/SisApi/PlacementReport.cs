// Stand-in for the SIS back-end web APIs: the placement analysis report's rows, from the placements and exams saved on the students' graduate pages.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace SisApi;

public partial class JsonStore
{
    static readonly JsonSerializerOptions WebJson = new(JsonSerializerDefaults.Web);

    /// <summary>A graduate's saved placements (Graduates/0/Placements keeps each save as {Item1: student id, Item2: list}) or exams.</summary>
    static readonly Regex GraduateRecords = new(@"^CareerServices/Graduates/(Student/)?(?<student>[0-9]+)/(?<kind>Placements|Exams)$", RegexOptions.IgnoreCase);

    /// <summary>
    /// CareerServices/Reports/Query: one row per stored placement and per stored exam of a graduate,
    /// with the graduate's name, program, campus and status, the employer's, status's and
    /// advisor's names; then the grid request's own filters, sorts, pages and groups.
    /// </summary>
    partial void PlacementReport(StoreRequest request, ref IResult? answer)
    {
        if (!request.IsPost || !string.Equals(request.Path, "CareerServices/Reports/Query", StringComparison.OrdinalIgnoreCase))
            return;

        var placements = new Dictionary<long, List<JsonObject>>();
        var rows = new List<PlacementQueryResponseModel>();
        foreach (var (path, node) in _nodes)
        {
            if (GraduateRecords.Match(path) is not { Success: true } match || node is not JsonArray stored)
                continue;
            var student = long.Parse(match.Groups["student"].Value);
            foreach (var doc in stored.OfType<JsonObject>())
            {
                if (match.Groups["kind"].Value.Equals("Exams", StringComparison.OrdinalIgnoreCase))
                    rows.Add(ReportRow(student, doc, isExam: true));
                else if (Field(doc, "item2") is JsonArray saved && long.TryParse(Field(doc, "item1")?.ToString(), out var savedFor))
                    placements[savedFor] = saved.OfType<JsonObject>().ToList(); // each save sends the student's whole list
                else
                    (placements.TryGetValue(student, out var list) ? list : placements[student] = []).Add(doc);
            }
        }
        rows.AddRange(placements.SelectMany(p => p.Value.Select(doc => ReportRow(p.Key, doc, isExam: false))));

        var query = request.Body?.Deserialize<DataSourceRequest>(WebJson) ?? new DataSourceRequest();
        var result = rows.ToDataSourceResult(query);
        var envelope = new DataEnvelope<PlacementQueryResponseModel> { TotalItemCount = result.Total };
        if (query.Groups.Count > 0)
            envelope.GroupedData = result.Data.Cast<AggregateFunctionsGroup>().ToList();
        else
            envelope.CurrentPageData = result.Data.Cast<PlacementQueryResponseModel>().ToList();
        answer = Json(JsonSerializer.SerializeToNode(envelope, WebJson)!);
    }

    PlacementQueryResponseModel ReportRow(long studentId, JsonObject doc, bool isExam)
    {
        var graduate = (_nodes.GetValueOrDefault("CareerServices/Graduates") as JsonArray)?.OfType<JsonObject>()
            .LastOrDefault(g => Field(g, "studentId")?.ToString() == studentId.ToString());
        // The student as stored by the new-student page (an applicant) or where the student pages read it.
        var student = _nodes.Where(n => n.Key.EndsWith("/Students", StringComparison.OrdinalIgnoreCase) || n.Key.EndsWith("/Applicants", StringComparison.OrdinalIgnoreCase))
            .SelectMany(n => n.Value as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(s => GetId(s) == studentId);
        string? Text(JsonObject? from, string name) => from == null ? null : Field(from, name)?.ToString() is { Length: > 0 } text ? text : null;
        var row = new PlacementQueryResponseModel
        {
            StudentId = (int)studentId,
            FullName = Text(graduate, "name") ?? Text(student, "fullName")
                ?? (student == null ? null : $"{Text(student, "firstName")} {Text(student, "lastName")}".Trim()),
            ProgramName = Text(graduate, "program") ?? Text(student, "programName") ?? NameOf("/Programs", student?["programId"]),
            CampusName = Text(graduate, "campusName") ?? Text(student, "campusName") ?? NameOf("/Campuses", student?["campusId"]),
            StudentStatusName = Text(graduate, "studentStatusName") ?? Text(student, "statusName") ?? NameOf("/Statuses", student?["statusId"]),
            IsExam = isExam,
            IsPlacement = !isExam
        };
        if (isExam)
        {
            row.ExamName = Text(doc, "examName") ?? NameOf("/Exams", Field(doc, "examId"));
            row.DateTaken = DateTimeOffset.TryParse(Text(doc, "dateTaken"), out var taken) ? taken : null;
            row.Passed = Field(doc, "passed")?.ToString() == "true";
            return row;
        }
        row.EmployerId = int.TryParse(Text(doc, "employerId"), out var employerId) ? employerId : null;
        row.EmployerName = NameOf("/Employers", Field(doc, "employerId"));
        row.JobTitle = Text(doc, "jobTitle") ?? LinkedField("/EmployerJobs", Field(doc, "employerJobId")?.ToString(), "jobTitle");
        row.PlacementStatus = Text(doc, "placementStatus") ?? NameOf("/PlacementStatuses", Field(doc, "placementStatusId"));
        row.PlacementDate = DateTime.TryParse(Text(doc, "placementDate"), out var placed) ? placed : null;
        row.AdvisorName = NameOf("/Advisors", Field(doc, "advisorId"));
        return row;
    }
}
