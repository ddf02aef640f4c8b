// Stand-in for the SIS back-end web APIs: answers in the shape their callers read, and lists that show what another call saved.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.HttpResults;

namespace SisApi;

public partial class JsonStore
{
    /// <summary>What a rule does with a request to its path (see Shapes).</summary>
    enum Does
    {
        /// <summary>Kept (or read) at the other path, answered as the plain store answers there.</summary>
        Keep,
        /// <summary>Kept at the other path, answered with the new document's id as a bare number.</summary>
        Id,
        /// <summary>Kept at the other path, answered as a command response {id, code, message}.</summary>
        Command,
        /// <summary>A report asked for: the rows stored at the other path, the request itself not kept.</summary>
        Rows,
        /// <summary>The body's fields laid over the stored document of the body's id (a settings page, a release).</summary>
        Merge,
        /// <summary>The whole list sent (or the body's field Arg) replaces the list kept at the other path.</summary>
        Replace,
        /// <summary>The one document of the other path whose field Arg is the path's last number.</summary>
        ByField,
        /// <summary>A run: a row of the list at the other path, stamped as Arg says, answered {batchId, isSuccess, status}.</summary>
        Run,
        /// <summary>A run per entry of the body's list named in Arg (before ":", then its stamps), answered {"Data":[{"Id":...}]} (read case-sensitively).</summary>
        RunEach,
        /// <summary>A new API key (Arg: "key1" is apiKey1) kept in the tenant info, answered as the key's text.</summary>
        NewKey,
        /// <summary>The files of the ids the body lists (all, with no body) leave the list at the other path, answered as the list removed.</summary>
        Remove,
        /// <summary>The document of the other path whose id is the user's preference Arg (the only one when none is set).</summary>
        Preferred,
        /// <summary>The list Item2 of the last save at the other path whose Item1 is the path's number (each save sends {Item1, Item2}: the whole list).</summary>
        Saved,
        /// <summary>One run at the other path (what was posted, stamped as Arg says), answered {"Data":[{"Id":...}]} (read case-sensitively).</summary>
        Start,
        /// <summary>Each entry of the body's list named in Arg kept (by its id) in the list at the other path, answered as the entries kept.</summary>
        Each,
        /// <summary>The rows of the list at the other path whose field is the value Arg names ("field=value").</summary>
        Where,
        /// <summary>A grid query (a Telerik DataSourceRequest) answered from the rows stored at the other path, by the request's filters, sorts, groups and page.</summary>
        Grid,
        /// <summary>The document stored at the other path, whatever the method (an action that answers the record it ran on).</summary>
        Read
    }

    /// <summary>
    /// Path rules, tried in order: the methods ("POST|PUT"), the path (a regular expression on the path
    /// after "/api/", without case), the path it is kept or read at (with $1 from the match), and what
    /// it does (Arg may take $1 too). Run stamps are "field=now" (the time), "field=user" (the user's
    /// full name), "field=@name" (the body's field), "field=id" (the new document's id, as text) or
    /// "field=text" (a number kept as a number).
    /// </summary>
    static readonly (string Method, Regex Path, string Store, Does Does, string? Arg)[] Shapes =
    [
        // Saves whose callers read the new id (Convert.ToInt32 / int.TryParse of the body).
        ("POST", Rx("(Admissions/LeadApplications)/Post"), "$1", Does.Id, null),
        ("PUT", Rx("(Admissions/(?:Lead|Program)Applications)/Put"), "$1", Does.Keep, null),
        ("POST", Rx("(Admissions/ProgramApplications)/Post"), "$1", Does.Keep, null),
        ("POST", Rx("(Admissions/LeadApplications/[0-9]+/Pages)"), "$1", Does.Id, null),
        ("POST", Rx("(Admissions/TransferInstitutions)"), "$1", Does.Id, null),
        ("POST", Rx("(Admissions/Applicants/[0-9]+/Exams)"), "$1", Does.Id, null),
        ("POST", Rx("(Communications/EmailDefinitions)"), "$1", Does.Id, null),
        ("POST", Rx("(DocumentManagement/DocumentDefinitions)"), "$1", Does.Id, null),
        ("POST", Rx("DocumentManagement/People/([0-9]+)/Documents"), "DocumentManagement/Documents", Does.Id, "personId=$1"),
        ("POST", Rx("(SystemConfiguration/DataManagement/SourceImport)"), "$1", Does.Id, "dateAdded=now"),
        ("POST", Rx("(Academics/Programs)"), "$1", Does.Id, null),
        // Saves whose callers read a command response.
        ("POST|PUT", Rx("(Academics/CourseTemplates)"), "$1", Does.Command, null),
        // Reports whose callers read a list of rows: only what is stored for them.
        ("POST", Rx("(Academics/Students/IPEDSData)"), "$1", Does.Rows, null),
        // One record read by another path than the one it is saved at.
        ("GET", Rx("(Admissions/LeadApplications)/Institution/[0-9]+"), "$1", Does.ByField, "institutionId"),
        ("GET", Rx("(Admissions/ProgramApplications)/0/Programs/[0-9]+"), "$1", Does.ByField, "programId"),
        ("GET", Rx("(CareerServices/Graduates)/[0-9]+/Placements"), "$1/0/Placements", Does.Saved, null),
        ("GET", Rx("(StudentAccounts/StatementGenerationProcess/Summaries/[0-9]+)/Details"), "$1", Does.Keep, null),
        ("GET", Rx("(SystemConfiguration/DataManagement/SourceImport)s"), "$1", Does.Keep, null),
        ("GET", Rx("(CareerServices/Certifications)/Student/([0-9]+)"), "$1", Does.Where, "studentId=$2"),
        ("GET", Rx("(CareerServices)/(JobTypes)"), "$1/ReferenceTypes/$2", Does.Keep, null),
        // A person's documents are kept in one list (Documents/{id} opens each), read by person and by the grids.
        ("GET", Rx("DocumentManagement/People/([0-9]+)/Documents"), "DocumentManagement/Documents", Does.Where, "personId=$1"),
        ("PUT", Rx("DocumentManagement/People/[0-9]+/Documents/([0-9]+)"), "DocumentManagement/Documents/$1", Does.Keep, null),
        ("POST", Rx("DocumentManagement/Documents/Query/[^/]+"), "DocumentManagement/Documents", Does.Grid, null),
        // Documentation requests are saved as {documentRequests:[...]}, one record each, and read per student.
        ("POST|PUT", Rx("(DocumentManagement/DocumentationRequests)"), "$1", Does.Each, "documentRequests"),
        ("GET", Rx("(DocumentManagement/DocumentationRequests)/Students"), "$1", Does.Keep, null),
        ("GET", Rx("(DocumentManagement/DocumentationRequests)/Students/([0-9]+)"), "$1", Does.Where, "studentId=$2"),
        // A state board report generated answers the report it was generated for.
        ("PUT", Rx("(DocumentManagement/StateBoardDocuments/[0-9]+)/Generate"), "$1", Does.Read, null),
        ("GET", Rx("(SystemConfiguration)/Institutions/(Announcements|CalendarItems)"), "$1/$2", Does.Keep, null),
        ("POST", Rx("(SystemConfiguration/Institutions)/ApplicantPortalOptions"), "$1", Does.Merge, null),
        ("GET", Rx("(SystemConfiguration/Institutions)/DefaultInstitution"), "$1", Does.Preferred, "Institution"),
        ("PUT", Rx("(Academics/Students/[0-9]+/Holds)"), "$1", Does.Merge, null),
        ("PUT", Rx("(Communications/SevisReports/Batches)"), "$1", Does.Merge, null),
        // Lists saved whole: what is sent is the list kept.
        ("PUT", Rx("(StudentAccounts/BusinessProcessConfigurations/[^/]+)"), "$1", Does.Replace, null),
        ("POST", Rx("(DocumentManagement/Institutions/DocumentExtensions)"), "$1", Does.Replace, "documentExtensions"),
        ("POST", Rx("(DocumentManagement/DocumentDefinitions/[0-9]+/Extensions)"), "$1", Does.Replace, "extensions"),
        // Runs listed where their pages list them.
        ("POST", Rx("(StudentAccounts/(?:RevenueRecognition|GeneralLedgerExport|StatementGeneration)Process)"), "$1/Summaries", Does.Run, "statusCode=N,dateStarted=now,fullName=user"),
        ("POST", Rx("(StudentAccounts/Student9010Process)/QueueStudent9010BatchJob"), "$1", Does.Run, "batchStatusDate=now,createdByPersonName=user"),
        ("POST", Rx("(Academics/FvtGeReports)/Report"), "$1", Does.Run, "dateCreated=now,reportType=@type"),
        ("POST", Rx("(Communications/People/[0-9]+)/Email"), "$1/CommunicationsLogs", Does.Run, "dateSent=now"),
        ("POST", Rx("(Academics/GraduationProcessing)/StartNew"), "$1", Does.RunEach, "items:evaluationDate=now,evaluationStatus=P,startedByPersonName=user"),
        ("POST", Rx("(Academics/AcademicStandingEvaluations)/StartNew"), "$1", Does.RunEach, "parameters"),
        ("POST", Rx("(Academics/SapEvaluations)/StartNew"), "$1", Does.Start, "name=id,evaluationDate=now,evaluationStatus=P,startedByPersonName=user"),
        ("POST", Rx("(Communications/SevisReports/Batches)"), "$1", Does.Run, "transactionNumber=id,status=P,dateExported=now"),
        ("PUT", Rx("SystemConfiguration/Organization/GenerateApiKey"), "SystemConfiguration/Organization/TenantInfo", Does.NewKey, null),
        // Files kept under the record they were uploaded to.
        ("GET", Rx("(Communications/EmailDefinitions/[0-9]+)/Attachments"), "$1/UploadAttachments", Does.Keep, null),
        ("POST", Rx("(Communications/EmailDefinitions/[0-9]+)/RemoveAttachments"), "$1/UploadAttachments", Does.Remove, null),
        ("POST", Rx("(DocumentManagement/DocumentDefinitions/[0-9]+)/RemoveDocument"), "$1/UploadDocument", Does.Remove, null),
    ];

    /// <summary>
    /// Names the server builds from stored codes, per collection: the code field, the name field and
    /// the name of each code (the resource keys the pages localize, as the details page names them).
    /// </summary>
    static readonly (Regex Collection, string Code, string Name, Dictionary<string, string> Names)[] CodeNames =
    [
        (Rx("StudentAccounts/BillingMethods"), "frequency", "frequencyName",
            new() { ["P"] = "PROGRAM", ["T"] = "TERM", ["Y"] = "PAYMENT_PERIOD", ["A"] = "ACADEMIC_YEAR" }),
        (Rx("StudentAccounts/BillingMethods"), "effectiveDate", "effectiveDateName",
            new() { ["E"] = "DATE_ENROLLED", ["S"] = "START_DATE", ["C"] = "COURSE_SECTION_START", ["R"] = "DATE_REGISTERED" }),
    ];

    /// <summary>
    /// Fields the server copies from a linked record, per collection: the id field, the field set, the
    /// linked collection (path end) and its field.
    /// </summary>
    static readonly (Regex Collection, string Id, string Field, string Linked, string From)[] Links =
    [
        (Rx("Academics/Students/[0-9]+/Holds"), "holdReasonId", "holdProcesses", "/HoldReasons", "holdProcesses"),
        (Rx("CareerServices/Graduates/[0-9]+/Placements"), "employerJobId", "jobTitle", "/EmployerJobs", "jobTitle"),
        (Rx("CareerServices/Graduates/[0-9]+/Placements"), "placementStatusId", "placementStatus", "/PlacementStatuses", "name"),
        (Rx("CareerServices/EmployerJobs"), "employerId", "employer", "/Employers", "name"),
        (Rx("Academics/Students/[0-9]+/Statuses"), "statusId", "studentStatusName", "SystemConfiguration/Statuses", "name"),
        (Rx("Academics/Students/[0-9]+/Statuses"), "previousStatusId", "previousStudentStatusName", "SystemConfiguration/Statuses", "name"),
        (Rx("Academics/Students/[0-9]+/Statuses"), "statusChangeReasonId", "reason", "/StudentStatusChangeReasons", "name"),
        (Rx("Academics/Faculties"), "jobTitleId", "jobTitle", "/JobTitles", "name"),
        (Rx("Academics/Faculties"), "departmentId", "department", "/Departments", "name"),
        (Rx("CareerServices/EmployerJobs"), "jobTypeId", "jobType", "/JobTypes", "name"),
        (Rx("CareerServices/Certifications"), "certificationSubjectId", "certificationSubject", "/CertificationSubjects", "name"),
        (Rx("CareerServices/Certifications"), "gradeId", "grade", "/Grades", "name"),
        (Rx("SystemConfiguration/Workflows"), "workflowEntityDescriptorId", "entityName", "/Workflows/EntityDescriptors", "name"),
        (Rx("DocumentManagement/Documents"), "documentDefinitionId", "documentName", "/DocumentDefinitions", "name"),
    ];

    /// <summary>Fields the caller reads under another name than the one saved, per collection: the field set and the row's own field.</summary>
    static readonly (Regex Collection, string Field, string From)[] Aliases =
    [
        (Rx("CareerServices/EmployerJobs"), "name", "jobTitle"),
    ];

    /// <summary>
    /// Fields the server copies from the row's student (its studentId, else the student of its personId), per
    /// collection: the field set and the student's field as the report rows name it (StudentFacts).
    /// </summary>
    static readonly (Regex Collection, string Field, string From)[] StudentLinks =
    [
        (Rx("CareerServices/Graduates"), "name", "name"),
        (Rx("CareerServices/Graduates"), "program", "programName"),
        (Rx("CareerServices/Graduates"), "campusName", "campusName"),
        (Rx("CareerServices/Graduates"), "studentStatusName", "statusName"),
        (Rx("CareerServices/Certifications"), "student", "name"),
        (Rx("CareerServices/Certifications"), "programName", "programName"),
        (Rx("DocumentManagement/DocumentationRequests"), "personName", "name"),
        (Rx("DocumentManagement/DocumentationRequests"), "studentIdentifier", "studentIdentifier"),
        (Rx("DocumentManagement/Documents"), "personFullName", "name"),
        (Rx("DocumentManagement/Documents"), "studentIdentifier", "studentIdentifier"),
        (Rx("DocumentManagement/Documents"), "studentStatusName", "statusName"),
        (Rx("DocumentManagement/Documents"), "studentCampusName", "campusName"),
        (Rx("DocumentManagement/Documents"), "studentProgramName", "programName"),
        (Rx("DocumentManagement/Documents"), "startTermName", "startTermName"),
    ];

    /// <summary>Fields only a form keeps, left out of the record answered, per collection: a program's campuses are read as programCampuses (the form adds their ids to programCampusIds).</summary>
    static readonly (Regex Collection, string Field)[] FormOnlyFields =
    [
        (Rx("Academics/Programs"), "programCampusIds"),
    ];

    partial void CallerShapes(StoreRequest request, ref IResult? answer)
    {
        foreach (var (method, pattern, store, does, arg) in Shapes)
        {
            if (!method.Split('|').Contains(request.Method, StringComparer.OrdinalIgnoreCase)) continue;
            var match = pattern.Match(request.Path);
            if (!match.Success) continue;
            answer = Shape(request, match.Result(store), does, arg == null ? null : match.Result(arg));
            break;
        }
    }

    /// <summary>
    /// A list read with activeOnly=true: the records whose isActive is false are left out, except the one of
    /// the query's id (the caller's current pick, which it sends so that it stays listed).
    /// </summary>
    static IResult ActiveOnly(IResult answer, string? keepId) =>
        answer is ContentHttpResult { ResponseContent: { } text } && JsonNode.Parse(text) is JsonArray list
            ? Json(new JsonArray(list.Where(r => r is not JsonObject row || Field(row, "isActive")?.ToString() != "false" || GetId(row)?.ToString() == keepId)
                .Select(r => r?.DeepClone()).ToArray()))
            : answer;

    IResult Shape(StoreRequest request, string store, Does does, string? arg)
    {
        var body = request.Body;
        switch (does)
        {
            case Does.Keep:
                return request.IsGet ? GetStored(store) : WriteStored(store, body, request.IsPost);
            case Does.Id:
            {
                var doc = Stamped(AddOrReplace(Collection(store), AsDocument(body), null), arg ?? "");
                return Json(JsonValue.Create(GetId(doc))!);
            }
            case Does.Command:
            {
                var doc = AddOrReplace(Collection(store), AsDocument(body), null);
                return Json(new JsonObject { ["id"] = GetId(doc), ["code"] = StatusCodes.Status200OK, ["message"] = null });
            }
            case Does.Rows:
                return ListResult(store, _nodes.GetValueOrDefault(store) as JsonArray ?? []);
            case Does.Merge:
            {
                var sent = AsDocument(body);
                var doc = Find(store, GetId(sent) ?? 0);
                if (doc == null) return Json(AddOrReplace(Collection(store), (JsonObject)sent.DeepClone(), null));
                foreach (var (name, value) in sent)
                    Set(doc, name, value?.DeepClone());
                return Json(doc);
            }
            case Does.Replace:
            {
                var list = (arg == null ? body : body is JsonObject wrapper ? Field(wrapper, arg) : null) as JsonArray ?? [];
                var kept = new JsonArray();
                foreach (var item in list.OfType<JsonObject>())
                    AddOrReplace(kept, (JsonObject)item.DeepClone(), null);
                _nodes[store] = kept;
                return ListResult(store, kept);
            }
            case Does.ByField:
            {
                var value = request.Path[(request.Path.LastIndexOf('/') + 1)..];
                var docs = (_nodes.GetValueOrDefault(store) as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
                // A record that names none is the one of the caller's own (only) institution.
                var doc = docs.FirstOrDefault(d => Field(d, arg!)?.ToString() == value)
                    ?? docs.FirstOrDefault(d => Field(d, arg!) == null);
                var found = (JsonObject?)doc?.DeepClone() ?? new JsonObject();
                if (found.Count > 0) ServerFields(store, found);
                return Json(found);
            }
            case Does.Run:
            {
                var run = Stamped(AddOrReplace(Collection(store), AsDocument(body), null), arg!);
                return Json(new JsonObject { ["batchId"] = GetId(run), ["isSuccess"] = true, ["status"] = Field(run, "statusCode")?.DeepClone() });
            }
            case Does.RunEach:
            {
                var runs = new JsonArray();
                var (list, stamps) = arg!.Contains(':') ? (arg[..arg.IndexOf(':')], arg[(arg.IndexOf(':') + 1)..]) : (arg, "");
                foreach (var item in (body is JsonObject wrapper ? Field(wrapper, list) as JsonArray : null)?.OfType<JsonObject>() ?? [])
                    runs.Add(new JsonObject { ["Id"] = GetId(Stamped(AddOrReplace(Collection(store), (JsonObject)item.DeepClone(), null), stamps)) });
                return Json(new JsonObject { ["Data"] = runs });
            }
            case Does.Start:
            {
                var run = Stamped(AddOrReplace(Collection(store), AsDocument(body), null), arg!);
                return Json(new JsonObject { ["Data"] = new JsonArray(new JsonObject { ["Id"] = GetId(run) }) });
            }
            case Does.Each:
            {
                var kept = new JsonArray();
                foreach (var item in (body is JsonObject wrapper ? Field(wrapper, arg!) as JsonArray : null)?.OfType<JsonObject>() ?? [])
                    kept.Add(AddOrReplace(Collection(store), (JsonObject)item.DeepClone(), null).DeepClone());
                return Json(Rows(store, kept));
            }
            case Does.Where:
            {
                var (field, value) = (arg![..arg.IndexOf('=')], arg[(arg.IndexOf('=') + 1)..]);
                var rows = (_nodes.GetValueOrDefault(store) as JsonArray)?.OfType<JsonObject>().Where(d => Field(d, field)?.ToString() == value) ?? [];
                return ListResult(store, new JsonArray(rows.Select(d => d.DeepClone()).ToArray()));
            }
            case Does.Grid:
                return GridAnswer(Rows(store, _nodes.GetValueOrDefault(store) as JsonArray ?? []).OfType<JsonObject>().ToList(),
                    body as JsonObject ?? [], request.Query?["summaryDataOnly"].ToString() == "true");
            case Does.Read:
                return GetStored(store);
            case Does.NewKey:
            {
                var key = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
                if (_nodes.GetValueOrDefault(store) is not JsonObject tenant) _nodes[store] = tenant = new JsonObject();
                var keyId = body is JsonObject keyRequest ? Field(keyRequest, "keyId")?.ToString() : null;
                tenant[keyId == "key2" ? "apiKey2" : "apiKey1"] = key;
                return Results.Text(key);
            }
            case Does.Remove:
            {
                var files = Collection(store);
                var ids = (body as JsonArray)?.Select(id => id?.ToString()).ToHashSet();
                var removed = files.OfType<JsonObject>().Where(f => ids == null || ids.Contains(GetId(f)?.ToString())).ToList();
                foreach (var file in removed)
                {
                    files.Remove(file);
                    file["uploaded"] = false;
                }
                return Json(new JsonArray(removed.ToArray<JsonNode?>()));
            }
            case Does.Saved:
            {
                var number = Regex.Match(request.Path, "[0-9]+").Value;
                var save = (_nodes.GetValueOrDefault(store) as JsonArray)?.OfType<JsonObject>().LastOrDefault(d => Field(d, "item1")?.ToString() == number);
                return ListResult(request.Path, save == null ? [] : Field(save, "item2") as JsonArray ?? []);
            }
            case Does.Preferred:
            {
                var preference = (_nodes.GetValueOrDefault("SystemConfiguration/UserProfile/AppPreferences") as JsonArray)?.OfType<JsonObject>()
                    .FirstOrDefault(p => Field(p, "name")?.ToString() == arg) is { } set ? Field(set, "value")?.ToString() : null;
                var docs = (_nodes.GetValueOrDefault(store) as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
                var doc = docs.FirstOrDefault(d => GetId(d)?.ToString() == preference) ?? (docs.Count == 1 ? docs[0] : null);
                return Json(doc?.DeepClone() ?? new JsonObject());
            }
        }
        return Results.NotFound();
    }

    /// <summary>The run as the server keeps it: what was posted with the stamps of its rule.</summary>
    JsonObject Stamped(JsonObject run, string stamps)
    {
        foreach (var stamp in stamps.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            var (name, source) = (stamp[..stamp.IndexOf('=')], stamp[(stamp.IndexOf('=') + 1)..]);
            run[name] = source switch
            {
                "now" => DateTimeOffset.Now,
                "user" => (_nodes.GetValueOrDefault("SystemConfiguration/UserProfile") as JsonObject) is { } profile ? Field(profile, "fullName")?.DeepClone() : null,
                "id" => GetId(run)?.ToString(),
                _ when source.StartsWith('@') => Field(run, source[1..])?.DeepClone(),
                _ when long.TryParse(source, out var number) => number,
                _ => source
            };
        }
        return run;
    }

    partial void CallerShapesFields(string collection, JsonObject row)
    {
        foreach (var (pattern, code, name, names) in CodeNames)
            if (pattern.IsMatch(collection) && Field(row, code)?.ToString() is { } value && names.TryGetValue(value, out var key))
                row[name] = key;

        // A document definition's download file is the file uploaded under it (the posted browser file is not kept).
        if (collection.Equals("DocumentManagement/DocumentDefinitions", StringComparison.OrdinalIgnoreCase))
        {
            row.Remove("attachment");
            if ((_nodes.GetValueOrDefault($"{collection}/{GetId(row)}/UploadDocument") as JsonArray)?.OfType<JsonObject>().LastOrDefault() is { } download)
                row["downloadStorageIdentifier"] = Field(download, "storedFileName")?.DeepClone();
        }

        // A graduation run's programs, campuses and statuses are the ids its posted parameters list ({"Data":[...]}).
        if (collection.Equals("Academics/GraduationProcessing", StringComparison.OrdinalIgnoreCase))
            foreach (var kind in new[] { "program", "campus", "status" })
                if (Field(row, kind + "IdString")?.ToString() is { } ids && JsonNode.Parse(ids) is JsonObject parameters)
                    row[kind + "Ids"] = Field(parameters, "Data")?.DeepClone();

        // A G/L export run is named (and opened) by its summary id, the id of its Summaries row.
        if (collection.Equals("StudentAccounts/GeneralLedgerExportProcess/Summaries", StringComparison.OrdinalIgnoreCase))
            row["generalLedgerExportResultSummaryId"] = GetId(row);

        // An uploaded file is listed by its record, its bytes read at its own path; an e-mail definition's
        // attachments are the files uploaded under it (the posted browser file is not kept).
        if (Rx(".*/Upload(Attachments|Document)").IsMatch(collection)) row.Remove("content");
        if (collection.Equals("Communications/EmailDefinitions", StringComparison.OrdinalIgnoreCase))
            row["emailDefinitionAttachments"] = Rows($"{collection}/{GetId(row)}/UploadAttachments", _nodes.GetValueOrDefault($"{collection}/{GetId(row)}/UploadAttachments") as JsonArray ?? []);

        foreach (var (pattern, id, field, linked, from) in Links)
            if (pattern.IsMatch(collection) && Field(row, field) == null && LinkedField(linked, Field(row, id)?.ToString(), from) is { } linkedValue)
                row[field] = linkedValue;

        foreach (var (pattern, field) in FormOnlyFields)
            if (pattern.IsMatch(collection))
                row.Remove(row.FirstOrDefault(p => string.Equals(p.Key, field, StringComparison.OrdinalIgnoreCase)).Key ?? field);

        foreach (var (pattern, field, from) in Aliases)
            if (pattern.IsMatch(collection) && Field(row, field) == null)
                row[field] = Field(row, from)?.DeepClone();

        JsonObject? student = null;
        foreach (var (pattern, field, from) in StudentLinks)
            if (pattern.IsMatch(collection) && Field(row, field) == null && (student ??= StudentOf(row)) != null)
                row[field] = Field(student, from)?.DeepClone();

        // A name joined from an id stored with the row: holdReasonId names a HoldReasons record.
        foreach (var (key, value) in row.ToList())
        {
            if (!key.EndsWith("Id", StringComparison.OrdinalIgnoreCase) || key.Length <= 2 || value is not JsonValue) continue;
            var stem = key[..^2];
            if (Field(row, stem + "Name") != null) continue;
            var plural = char.ToUpperInvariant(stem[0]) + stem[1..];
            var name = new[] { plural + "s", plural + "es", plural.EndsWith('y') ? plural[..^1] + "ies" : null }
                .Where(p => p != null).Select(p => NameOf("/" + p, value)).FirstOrDefault(n => n != null);
            if (name != null) row[stem + "Name"] = name;
        }
    }

    /// <summary>The facts of the row's student: its studentId, or the student of its personId.</summary>
    JsonObject? StudentOf(JsonObject row)
    {
        var id = long.TryParse(Field(row, "studentId")?.ToString(), out var studentId) && studentId > 0 ? studentId
            : Docs(StudentRecords).Where(s => Field(s, "personId")?.ToString() is { } person && person == Field(row, "personId")?.ToString()).Select(GetId).FirstOrDefault();
        return id is > 0 ? StudentFacts(id.Value) : null;
    }

    static Regex Rx(string pattern) => new("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
}
