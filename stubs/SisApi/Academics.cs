// Stand-in for the SIS back-end web APIs: course sections joined with their course, campus and term; registrations (by section or by course template),
// rosters, attendance and grades kept once and read back by every page that lists them; students' holds listed.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace SisApi;

/// <summary>
/// Registrations are kept in "{Module}/Registrations", one document per student in a section (its id is the
/// roster's StudentTermCourseSectionId), with the student's grades on it; attendance is kept as posted per
/// dated meeting of a section. Students are read from "{Module}/Students" (a new student's one record).
/// </summary>
public partial class JsonStore
{
    static readonly Regex SectionsPath = new(@"^(?<m>[^/]+)/TermCourseSections$", RegexOptions.IgnoreCase);
    static readonly Regex SectionStudents = new(@"^(?<m>[^/]+)/TermCourseSections/(?<id>[0-9]+)/(?<kind>Students|PendingStudents)(/(?<action>Register|Unregister|ChangeSection|[0-9]+))?$", RegexOptions.IgnoreCase);
    static readonly Regex BatchRegister = new(@"^(?<m>[^/]+)/TermCourseSections/Register/Batch$", RegexOptions.IgnoreCase);
    static readonly Regex SelectStudents = new(@"^(?<m>[^/]+)/TermCourseSections/(?<template>Template/)?Students/(?<kind>Planned|Required|Group|StudentGroup)(/(?<group>[0-9]+))?$", RegexOptions.IgnoreCase);
    static readonly Regex StatusChange = new(@"^(?<m>[^/]+)/TermCourseSections/BatchStatusChange$", RegexOptions.IgnoreCase);
    static readonly Regex SectionGrades = new(@"^(?<m>[^/]+)/TermCourseSections/(?<id>[0-9]+)/(?<kind>MidTermGrades|FinalGrades)$", RegexOptions.IgnoreCase);
    static readonly Regex MeetingTimes = new(@"^(?<m>[^/]+)/TermCourseSections/(?<id>[0-9]+)/SpecificMeetingTimes$", RegexOptions.IgnoreCase);
    static readonly Regex MeetingAttendance = new(@"^(?<m>[^/]+)/TermCourseSections/(?<id>[0-9]+)/SpecificMeetingTimes/(?<mt>[0-9]+)/Attendance$", RegexOptions.IgnoreCase);
    static readonly Regex TermWork = new(@"^(?<m>[^/]+)/Terms/(?<id>-?[0-9]+)/(?<kind>RegistrationSummaryReport|RegistrationStudentDetailReport|GenerateRandomExamCodes)$", RegexOptions.IgnoreCase);
    static readonly Regex StudentTermsQuery = new(@"^Query/Students$", RegexOptions.IgnoreCase);
    static readonly Regex StatusReport = new(@"^(?<m>[^/]+)/Students/StatusReport/(?<kind>Summary|Detail)$", RegexOptions.IgnoreCase);
    static readonly Regex HoldsQuery = new(@"^(?<m>[^/]+)/Holds/Query$", RegexOptions.IgnoreCase);
    static readonly Regex StudentHolds = new(@"^(?<m>[^/]+)/Students/(?<id>[0-9]+)/Holds$", RegexOptions.IgnoreCase);
    static readonly Regex StatusReasons = new(@"^(?<m>[^/]+)/StudentStatusChangeReasons/Status/(?<id>[0-9]+)$", RegexOptions.IgnoreCase);
    static readonly Regex TemplateCourses = new(@"^(?<m>[^/]+)/CourseTemplates/(?<id>[0-9]+)(/Courses/(?<course>[0-9]+)|/(?<query>Query))?$", RegexOptions.IgnoreCase);
    static readonly Regex StudentCourses = new(@"^(?<m>[^/]+)/Students/(?<id>[0-9]+)/(?<kind>courses|coursesections|registrations|terms|Attendance)$", RegexOptions.IgnoreCase);

    /// <summary>A term detail report row's fields (besides the student's): the row field, the stored record it is read from and that record's field.</summary>
    static readonly (string Field, string From, string SourceField)[] TermDetailFields =
    [
        ("courseCode", "section", "courseCode"), ("sectionCode", "section", "sectionCode"), ("courseName", "section", "courseName"),
        ("facultyName", "section", "primaryFacultyName"), ("classStartDate", "section", "startDate"), ("classEndDate", "section", "endDate"),
        ("termCode", "term", "code"), ("termName", "term", "name"), ("creditHours", "course", "creditHours"),
        ("dateAdded", "registration", "dateRegistered"), ("classStatusName", "registration", "statusName"),
        ("letterGrade", "registration", "letterGrade"), ("numericGrade", "registration", "numericGrade"),
        ("startTermName", "startTerm", "name"), ("startTermCode", "startTerm", "code"), ("catalogName", "catalog", "name")
    ];

    /// <summary>The section statuses the scheduling page names (Id, Name), read back as the section's status.</summary>
    static readonly string[] SectionStatuses = ["", "Active", "Cancelled", "Pending"];

    partial void Academics(StoreRequest request, ref IResult? answer)
    {
        var path = request.Path;
        Match m;
        if (request.IsGet && (m = SectionsPath.Match(path)).Success)
        {
            // Sections of the query's term, course and campus (0 or none: any).
            var rows = Rows(path, Collection(path));
            answer = Json(new JsonArray(rows.OfType<JsonObject>()
                .Where(s => Matches(s, "termId", request.Query?["termId"].ToString()) && Matches(s, "courseId", request.Query?["courseId"].ToString())
                    && (Matches(s, "campusId", request.Query?["campusId"].ToString()) || (Field(s, "sharedCampusIds") as JsonArray ?? []).Any(c => c?.ToString() == request.Query?["campusId"].ToString())))
                .Select(s => s.DeepClone()).ToArray()));
        }
        else if (request.IsPost && SectionsPath.IsMatch(path) && request.Body is JsonObject newSection && Num(newSection, "termCourseSectionStatusId") == 0)
            Set(newSection, "termCourseSectionStatusId", 1); // a new section is open (Active) until its status is changed; the store keeps it
        else if (request.IsPost && (m = StatusChange.Match(path)).Success && request.Body is JsonObject change)
        {
            var status = Field(change, "status")?.GetValue<int>() ?? 0;
            foreach (var id in Field(change, "ids") as JsonArray ?? [])
                if (Find($"{m.Groups["m"]}/TermCourseSections", (long)id!) is { } section)
                    Set(section, "termCourseSectionStatusId", status);
            answer = Json(new JsonObject { ["code"] = 200, ["message"] = "OK" });
        }
        else if (request.IsPost && (m = BatchRegister.Match(path)).Success && request.Body is JsonObject batch)
        {
            var results = new JsonArray();
            foreach (var entry in (Field(batch, "data") as JsonArray ?? []).OfType<JsonObject>())
            {
                var saved = Register(m.Groups["m"].Value, entry);
                results.Add(new JsonObject
                {
                    ["studentId"] = Field(entry, "studentId")?.DeepClone(),
                    ["termCourseSectionId"] = Field(entry, "termCourseSectionId")?.DeepClone(),
                    ["isOk"] = saved != null
                });
            }
            answer = Json(new JsonObject { ["data"] = results });
        }
        else if ((m = SectionStudents.Match(path)).Success)
            answer = SectionStudentsWork(request, m);
        else if (request.IsGet && (m = SelectStudents.Match(path)).Success)
        {
            var ids = request.Query?["ids"].Select(long.Parse).ToList() ?? [];
            var students = StudentsToSelect(m.Groups["m"].Value, m.Groups["kind"].Value, m.Groups["group"].Value, ids);
            answer = Json(m.Groups["template"].Success ? TemplateSelection(m.Groups["m"].Value, students, ids) : students);
        }
        else if (request.IsPut && (m = SectionGrades.Match(path)).Success && request.Body is JsonObject grades)
        {
            // Each student's grade on the student's registration in the section: final or mid-term.
            var prefix = m.Groups["kind"].Value.StartsWith("Mid", StringComparison.OrdinalIgnoreCase) ? "midTerm" : "";
            foreach (var message in (Field(grades, "studentGradeMessages") as JsonArray ?? []).OfType<JsonObject>())
            {
                var registration = RegistrationOf(m.Groups["m"].Value, long.Parse(m.Groups["id"].Value), Num(message, "studentId"));
                if (registration == null) continue;
                Set(registration, prefix == "" ? "letterGrade" : "midTermLetterGrade", Field(message, "letterGrade")?.DeepClone());
                Set(registration, prefix == "" ? "numericGrade" : "midTermNumericGrade", Field(message, "numericGrade")?.DeepClone());
                Set(registration, prefix == "" ? "gradeComments" : "midTermGradeComments", Field(message, "comments")?.DeepClone());
            }
            answer = Json(new JsonObject { ["code"] = 200 });
        }
        else if (request.IsGet && (m = MeetingTimes.Match(path)).Success)
            answer = Json(SpecificMeetingTimes(m.Groups["m"].Value, long.Parse(m.Groups["id"].Value)));
        else if (request.IsGet && (m = MeetingAttendance.Match(path)).Success)
            answer = Json(MeetingAttendanceRows(m.Groups["m"].Value, long.Parse(m.Groups["id"].Value), long.Parse(m.Groups["mt"].Value)));
        else if (request.IsPost && (m = MeetingAttendance.Match(path)).Success && request.Body is JsonArray posted)
        {
            // The whole meeting's attendance replaces what was kept for it; each row kept is a student attendance with its own id.
            var next = AttendanceRows(m.Groups["m"].Value).Select(a => Num(a.Row, "studentAttendanceId")).DefaultIfEmpty(0).Max() + 1;
            foreach (var row in posted.OfType<JsonObject>().Where(r => Num(r, "studentAttendanceId") == 0))
                Set(row, "studentAttendanceId", next++);
            _nodes[path] = posted.DeepClone();
            answer = Json(_nodes[path]);
        }
        else if ((m = TermWork.Match(path)).Success)
            answer = TermWorkAnswer(request, m);
        else if (request.IsGet && StudentTermsQuery.IsMatch(path) && (request.Query?["$Expand"].ToString() ?? "").StartsWith("StudentTerms", StringComparison.OrdinalIgnoreCase)
            && Regex.Match(request.Query?["$Filter"].ToString() ?? "", @"^id eq (?<id>[0-9]+)$", RegexOptions.IgnoreCase) is { Success: true } byId)
        {
            // The student's terms (OData, as the student's terms page asks): the terms of the student's registrations.
            var id = long.Parse(byId.Groups["id"].Value);
            answer = Json(new JsonObject { ["value"] = new JsonArray(new JsonObject { ["id"] = id, ["studentTerms"] = StudentRows("Academics", id, "terms", path) }) });
        }
        else if (request.IsGet && (m = StatusReport.Match(path)).Success)
        {
            // Every stored student as a report row; the summary counts them by status.
            var module = m.Groups["m"].Value;
            var rows = ((_nodes.GetValueOrDefault($"{module}/Students") as JsonArray)?.OfType<JsonObject>() ?? []).Select(s =>
            {
                var row = StudentPart(module, GetId(s) ?? 0);
                row["statusName"] = row["studentStatusName"]?.DeepClone();
                row["startTermName"] = Str(s, "startTermName") ?? NameOf("/Terms", Field(s, "startTermId"));
                row["enrollmentLevelName"] = Str(s, "currentEnrollmentLevel") ?? Str(s, "enrollmentLevelName");
                row["personId"] = Field(s, "personId")?.DeepClone();
                return row;
            }).ToList();
            answer = Json(m.Groups["kind"].Value.Equals("Detail", StringComparison.OrdinalIgnoreCase)
                ? new JsonArray(rows.ToArray<JsonNode?>())
                : new JsonArray(rows.GroupBy(r => Str(r, "statusName")).Select(g => (JsonNode)new JsonObject
                {
                    ["statusName"] = g.Key,
                    ["statusCount"] = g.Count()
                }).ToArray()));
        }
        else if (request.IsGet && (m = StudentCourses.Match(path)).Success)
            answer = Json(StudentRows(m.Groups["m"].Value, long.Parse(m.Groups["id"].Value), m.Groups["kind"].Value.ToLowerInvariant(), path));
        else if (!request.IsGet && (m = TemplateCourses.Match(path)).Success && (request.IsPost || m.Groups["course"].Success))
            answer = TemplateCoursesWork(request, m);
        else if (request.IsPost && (m = HoldsQuery.Match(path)).Success)
            answer = GridAnswer(HoldRows(m.Groups["m"].Value).ToList(), request.Body as JsonObject ?? [], request.Query?["summaryDataOnly"].ToString() == "true");
        else if (request.IsGet && (m = StatusReasons.Match(path)).Success)
            // The change reasons saved with this status among their associated statuses.
            answer = Json(new JsonArray(Docs($"{m.Groups["m"]}/StudentStatusChangeReasons")
                .Where(r => (Field(r, "statuses") as JsonArray ?? []).OfType<JsonObject>().Any(st => GetId(st) == long.Parse(m.Groups["id"].Value)))
                .Select(r => r.DeepClone()).ToArray()));
    }

    /// <summary>
    /// A course template's courses, kept in "{Module}/CourseTemplates/{id}/Courses" by course id: a course added (POST .../CourseTemplates/{id}),
    /// its term order changed (PUT .../Courses/{courseId}?termOrder=) or removed (DELETE); the template's grid lists every stored course, those added marked selected.
    /// </summary>
    IResult? TemplateCoursesWork(StoreRequest request, Match m)
    {
        var courses = Collection($"{m.Groups["m"]}/CourseTemplates/{m.Groups["id"]}/Courses");
        JsonObject? Added(long? courseId) => courses.OfType<JsonObject>().FirstOrDefault(c => GetId(c) == courseId);
        if (m.Groups["query"].Success)
            return GridAnswer(Docs($"{m.Groups["m"]}/Courses").Select(c => new JsonObject
                {
                    ["id"] = GetId(c), ["courseId"] = GetId(c), ["courseCode"] = Str(c, "code"), ["courseName"] = Str(c, "name"),
                    ["isSelected"] = Added(GetId(c)) != null, ["termOrder"] = Num(Added(GetId(c)), "termOrder")
                }).Where(r => request.Query?["selectedOnly"].ToString() != "True" || Str(r, "isSelected") == "true").ToList(),
                request.Body as JsonObject ?? [], false);
        if (request.IsPost && request.Body is JsonObject course)
        {
            var added = (JsonObject)course.DeepClone();
            Set(added, "isSelected", true);
            return Json(AddOrReplace(courses, added, Num(course, "courseId")));
        }
        if (Added(long.Parse(m.Groups["course"].Value)) is not { } stored) return Results.NotFound();
        if (request.IsDelete) courses.Remove(stored);
        else Set(stored, "termOrder", int.TryParse(request.Query?["termOrder"].ToString(), out var order) ? order : 0);
        return Json(stored);
    }

    /// <summary>Every stored student hold as a hold list row: the student's name, status, campus and program with the hold's reason and dates.</summary>
    IEnumerable<JsonObject> HoldRows(string module) => _nodes
        .Select(n => (Match: StudentHolds.Match(n.Key), n.Value))
        .Where(n => n.Match.Success && n.Match.Groups["m"].Value.Equals(module, StringComparison.OrdinalIgnoreCase))
        .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>().Select(hold =>
        {
            var student = Find($"{module}/Students", long.Parse(n.Match.Groups["id"].Value));
            var row = StudentPart(module, long.Parse(n.Match.Groups["id"].Value));
            row["name"] = row["fullName"]?.DeepClone();
            row["statusName"] = row["studentStatusName"]?.DeepClone();
            row["firstName"] = Str(student, "firstName");
            row["lastName"] = Str(student, "lastName");
            row["startTermName"] = Str(student, "startTermName") ?? NameOf("/Terms", student == null ? null : Field(student, "startTermId"));
            row["holdReason"] = NameOf("/HoldReasons", Field(hold, "holdReasonId"));
            row["datePlacedOnHold"] = Field(hold, "datePlacedOnHold")?.DeepClone();
            row["dateHoldReleased"] = Field(hold, "dateReleased")?.DeepClone();
            return row;
        }));

    partial void AcademicFields(string collection, JsonObject row)
    {
        if (collection.EndsWith("/CourseTemplates", StringComparison.OrdinalIgnoreCase))
            Set(row, "courses", new JsonArray(Docs($"{collection}/{GetId(row)}/Courses").Select(c => c.DeepClone()).ToArray())); // a template with its courses
        if (!collection.EndsWith("/TermCourseSections", StringComparison.OrdinalIgnoreCase)
            && !collection.EndsWith("/TermCourseSections/Query", StringComparison.OrdinalIgnoreCase))
            return;
        // A section with its course, campus and term, its registered students counted.
        var module = collection[..collection.IndexOf('/')];
        var course = Find($"{module}/Courses", Num(row, "courseId"));
        Set(row, "courseCode", Str(course, "code"));
        Set(row, "courseName", Str(course, "name"));
        Set(row, "campusName", NameOf("/Campuses", Field(row, "campusId")));
        Set(row, "termName", Str(Find($"{module}/Terms", Num(row, "termId")), "name"));
        Set(row, "name", $"{Str(course, "code")}-{Str(row, "sectionCode")} {Str(course, "name")}".Trim());
        Set(row, "studentCount", RegistrationsOf(module).Count(r => Num(r, "termCourseSectionId") == GetId(row)));
        var status = (int)Num(row, "termCourseSectionStatusId");
        Set(row, "status", status > 0 && status < SectionStatuses.Length ? SectionStatuses[status] : null);
    }

    /// <summary>Registers, unregisters, moves or lists the students of one section.</summary>
    IResult? SectionStudentsWork(StoreRequest request, Match m)
    {
        var module = m.Groups["m"].Value;
        var sectionId = long.Parse(m.Groups["id"].Value);
        var action = m.Groups["action"].Value;
        var body = request.Body as JsonObject;
        if (m.Groups["kind"].Value.Equals("PendingStudents", StringComparison.OrdinalIgnoreCase))
            return request.IsGet ? Json(new JsonArray()) : null; // no registration waits for approval here
        if (request.IsGet && action == "")
            return Json(new JsonArray(RegistrationsOf(module).Where(r => Num(r, "termCourseSectionId") == sectionId)
                .Select(r => (JsonNode)RosterRow(module, r)).ToArray()));
        if (request.IsDelete && long.TryParse(action, out var studentId)
            || request.IsPut && action.Equals("Unregister", StringComparison.OrdinalIgnoreCase) && body != null && (studentId = Num(body, "studentId")) > 0)
        {
            if (RegistrationOf(module, sectionId, studentId) is not { } registration) return Results.NotFound();
            Collection($"{module}/Registrations").Remove(registration);
            return Json(new JsonObject { ["code"] = 200 });
        }
        if (request.IsPut && action.Equals("ChangeSection", StringComparison.OrdinalIgnoreCase) && body != null)
        {
            if (RegistrationOf(module, sectionId, Num(body, "studentId")) is not { } registration) return Results.NotFound();
            var to = Find($"{module}/TermCourseSections", Num(body, "toTermCourseSectionId"));
            Set(registration, "termCourseSectionId", Num(body, "toTermCourseSectionId"));
            Set(registration, "termId", to == null ? null : Field(to, "termId")?.DeepClone());
            Set(registration, "courseId", to == null ? null : Field(to, "courseId")?.DeepClone());
            return Json(registration);
        }
        if ((request.IsPost || request.IsPut) && body != null && action is "" or "Register" or "register")
        {
            body["termCourseSectionId"] = sectionId;
            var saved = Register(module, body);
            return saved == null ? Results.BadRequest("No such section or student.") : Json(new JsonObject { ["id"] = GetId(saved), ["code"] = 200 });
        }
        return null;
    }

    /// <summary>A student registered in a section once (a repeat updates the registration); null when either is not stored.</summary>
    JsonObject? Register(string module, JsonObject entry)
    {
        var sectionId = Num(entry, "termCourseSectionId");
        var studentId = Num(entry, "studentId");
        var section = Find($"{module}/TermCourseSections", sectionId);
        if (section == null || Find($"{module}/Students", studentId) == null) return null;
        var registration = RegistrationOf(module, sectionId, studentId) ?? AddOrReplace(Collection($"{module}/Registrations"), new JsonObject
        {
            ["studentId"] = studentId,
            ["termCourseSectionId"] = sectionId,
            ["statusName"] = "Registered",
            ["dateRegistered"] = DateTimeOffset.Now
        }, null);
        Set(registration, "termId", Field(section, "termId")?.DeepClone());
        Set(registration, "courseId", Field(section, "courseId")?.DeepClone());
        Set(registration, "campusId", Field(section, "campusId")?.DeepClone());
        foreach (var name in new[] { "isAudit", "isRetake", "comment", "gradeScaleId", "letterGrade", "numericGrade" })
            if (Field(entry, name) is { } value) Set(registration, name, value.DeepClone());
        return registration;
    }

    IEnumerable<JsonObject> RegistrationsOf(string module) =>
        (_nodes.GetValueOrDefault($"{module}/Registrations") as JsonArray)?.OfType<JsonObject>() ?? [];

    JsonObject? RegistrationOf(string module, long sectionId, long studentId) =>
        RegistrationsOf(module).FirstOrDefault(r => Num(r, "termCourseSectionId") == sectionId && Num(r, "studentId") == studentId);

    /// <summary>The student's names as the roster, selection and course rows show them.</summary>
    JsonObject StudentPart(string module, long studentId)
    {
        var student = Find($"{module}/Students", studentId);
        var name = Str(student, "fullName") ?? Str(student, "name")
            ?? string.Join(" ", new[] { Str(student, "firstName"), Str(student, "lastName") }.Where(s => !string.IsNullOrEmpty(s)));
        return new JsonObject
        {
            ["studentId"] = studentId,
            ["fullName"] = name,
            ["studentIdentifier"] = Str(student, "studentIdentifier"),
            ["campusName"] = Str(student, "campusName") ?? NameOf("/Campuses", student == null ? null : Field(student, "campusId")),
            ["programName"] = Str(student, "programName") ?? NameOf("/Programs", student == null ? null : Field(student, "programId")),
            ["studentStatusName"] = Str(student, "studentStatusName") ?? Str(student, "statusName") ?? NameOf("/Statuses", student == null ? null : Field(student, "statusId"))
        };
    }

    /// <summary>A roster row (StudentRosterModel): the registration with its student, grades and last attended day.</summary>
    JsonObject RosterRow(string module, JsonObject registration)
    {
        var row = StudentPart(module, Num(registration, "studentId"));
        var section = Find($"{module}/TermCourseSections", Num(registration, "termCourseSectionId"));
        var scaleId = Num(registration, "gradeScaleId") is > 0 and var own ? own
            : (Field(section ?? new JsonObject(), "gradeScaleIds") as JsonArray)?.Select(i => long.TryParse(i?.ToString(), out var n) ? n : 0).FirstOrDefault()
              ?? 0;
        if (scaleId == 0)
            scaleId = (Field(section ?? new JsonObject(), "gradeScales") as JsonArray)?.OfType<JsonObject>().Select(g => Num(g, "gradeScaleId")).FirstOrDefault() ?? 0;
        if (scaleId == 0) // a section without its own grade scale grades on its course's
            scaleId = Num(Find($"{module}/Courses", Num(section, "courseId")), "gradeScaleId");
        row["studentTermCourseSectionId"] = GetId(registration);
        row["courseId"] = Num(registration, "courseId");
        row["gradeScaleId"] = scaleId;
        row["gradeScaleName"] = NameOf("/GradeScales", scaleId);
        row["lastDateAttended"] = LastAttended(module, registration);
        row["isAudit"] = Str(registration, "isAudit") == "true";
        foreach (var name in new[] { "statusName", "comment", "letterGrade", "numericGrade", "midTermLetterGrade", "midTermNumericGrade", "midTermGradeComments" })
            row[name] = Field(registration, name)?.DeepClone();
        row["status"] = Str(registration, "statusName");
        return row;
    }

    /// <summary>The attendance kept for a section's dated meetings, one row per student and meeting.</summary>
    IEnumerable<(long SectionId, JsonObject Row)> AttendanceRows(string module) => _nodes
        .Select(n => (Match: MeetingAttendance.Match(n.Key), n.Value))
        .Where(n => n.Match.Success && n.Match.Groups["m"].Value.Equals(module, StringComparison.OrdinalIgnoreCase))
        .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>().Select(r => (long.Parse(n.Match.Groups["id"].Value), r)));

    string? LastAttended(string module, JsonObject registration) => AttendanceRows(module)
        .Where(a => a.SectionId == Num(registration, "termCourseSectionId") && Num(a.Row, "studentId") == Num(registration, "studentId")
            && decimal.TryParse(Str(a.Row, "unitsAttended"), out var units) && units > 0)
        .Select(a => Str(a.Row, "date")).Max();

    /// <summary>A section's dated meetings as its calendar was saved, each with its students and posted attendance counted.</summary>
    JsonArray SpecificMeetingTimes(string module, long sectionId)
    {
        var section = Find($"{module}/TermCourseSections", sectionId);
        var students = RegistrationsOf(module).Count(r => Num(r, "termCourseSectionId") == sectionId);
        var meetings = (JsonArray)(Field(section ?? new JsonObject(), "specificMeetingTimes")?.DeepClone() ?? new JsonArray());
        foreach (var meeting in meetings.OfType<JsonObject>()) // each with the id it was given when the section was saved
        {
            meeting["nbOfStudents"] = students;
            meeting["nbOfPostedAttendances"] = (_nodes.GetValueOrDefault($"{module}/TermCourseSections/{sectionId}/SpecificMeetingTimes/{GetId(meeting)}/Attendance") as JsonArray)?.Count ?? 0;
        }
        return meetings;
    }

    /// <summary>The attendance kept for a meeting, or one row per registered student to take it.</summary>
    JsonArray MeetingAttendanceRows(string module, long sectionId, long meetingId)
    {
        if (_nodes.GetValueOrDefault($"{module}/TermCourseSections/{sectionId}/SpecificMeetingTimes/{meetingId}/Attendance") is JsonArray kept)
            return (JsonArray)kept.DeepClone();
        var meeting = SpecificMeetingTimes(module, sectionId).OfType<JsonObject>().FirstOrDefault(t => GetId(t) == meetingId);
        var date = Str(meeting, "date");
        return new JsonArray(RegistrationsOf(module).Where(r => Num(r, "termCourseSectionId") == sectionId).Select(r =>
        {
            var row = StudentPart(module, Num(r, "studentId"));
            row["id"] = meetingId;
            row["date"] = date?.Length >= 10 ? date[..10] : date;
            row["statusName"] = Str(r, "statusName");
            row["unitsTotal"] = decimal.TryParse(Str(meeting, "attendanceUnits"), out var units) ? units // or the meeting's length in hours
                : DateTime.TryParse(Str(meeting, "startTime"), out var start) && DateTime.TryParse(Str(meeting, "endTime"), out var end) ? Math.Round((decimal)(end - start).TotalHours, 2) : null;
            return (JsonNode)row;
        }).ToArray());
    }

    /// <summary>A term's registrations by student (with exam codes) or by student in a course, and exam codes drawn for its students.</summary>
    IResult? TermWorkAnswer(StoreRequest request, Match m)
    {
        var module = m.Groups["m"].Value;
        var termId = long.Parse(m.Groups["id"].Value);
        var kind = m.Groups["kind"].Value.ToLowerInvariant();
        var inTerm = RegistrationsOf(module).Where(r => termId == 0 || Num(r, "termId") == termId).ToList();
        var codes = Collection($"{module}/Terms/{termId}/ExamCodes");
        if (kind == "generaterandomexamcodes" && request.IsPost && request.Body is JsonObject options)
        {
            // One random code in [minValue, maxValue] per student of the term, no two alike; existing codes stay unless replaceExisting.
            var min = (int)Num(options, "minValue");
            var max = (int)Num(options, "maxValue");
            if (Str(options, "replaceExisting") == "true") codes.Clear();
            var used = codes.OfType<JsonObject>().Select(c => Num(c, "examCode")).ToHashSet();
            foreach (var studentId in inTerm.Select(r => Num(r, "studentId")).Distinct()
                .Where(id => !codes.OfType<JsonObject>().Any(c => Num(c, "studentId") == id)))
            {
                if (used.Count > max - min) return Results.BadRequest("The range holds fewer codes than the term has students.");
                long code;
                do code = Random.Shared.Next(min, max + 1); while (!used.Add(code));
                codes.Add(new JsonObject { ["studentId"] = studentId, ["examCode"] = code.ToString() });
            }
            if (Find($"{module}/Terms", termId) is { } term)
            {
                Set(term, "examCodesGeneratedDate", DateTime.Now);
                Set(term, "examCodesGeneratedByPersonName", Str(_nodes.GetValueOrDefault("SystemConfiguration/UserProfile") as JsonObject, "fullName"));
            }
            return Json(new JsonObject { ["code"] = 200 });
        }
        if (!request.IsGet) return null;
        if (kind == "registrationstudentdetailreport")
        {
            var courseId = long.TryParse(request.Query?["courseId"].ToString(), out var c) ? c : 0;
            return Json(new JsonArray(inTerm.Where(r => courseId == 0 || Num(r, "courseId") == courseId).Select(r =>
            {
                var student = Find($"{module}/Students", Num(r, "studentId"));
                var from = new Dictionary<string, JsonObject?>
                {
                    ["registration"] = r,
                    ["section"] = Rows($"{module}/TermCourseSections", new JsonArray(Find($"{module}/TermCourseSections", Num(r, "termCourseSectionId"))?.DeepClone()))[0] as JsonObject,
                    ["course"] = Find($"{module}/Courses", Num(r, "courseId")),
                    ["term"] = Find($"{module}/Terms", Num(r, "termId")),
                    ["startTerm"] = Find($"{module}/Terms", Num(student, "startTermId")),
                    ["catalog"] = Find($"{module}/Catalogs", Num(student, "catalogId"))
                };
                var row = StudentPart(module, Num(r, "studentId"));
                foreach (var (name, source, sourceField) in TermDetailFields)
                    row[name] = from[source] is { } doc ? Field(doc, sourceField)?.DeepClone() : null;
                return (JsonNode)row;
            }).ToArray()));
        }
        return Json(new JsonArray(inTerm.GroupBy(r => Num(r, "studentId")).Select(g =>
        {
            var student = Find($"{module}/Students", g.Key);
            var row = StudentPart(module, g.Key);
            row["statusName"] = row["studentStatusName"]?.DeepClone();
            row["courseCount"] = g.Count();
            row["takingRegistrationUnits"] = g.Sum(r => decimal.TryParse(Str(Find($"{module}/Courses", Num(r, "courseId")), "creditHours"), out var u) ? u : 0);
            row["startTermName"] = Str(student, "startTermName") ?? NameOf("/Terms", student == null ? null : Field(student, "startTermId"));
            row["examCode"] = Str(codes.OfType<JsonObject>().FirstOrDefault(c => Num(c, "studentId") == g.Key), "examCode");
            return (JsonNode)row;
        }).ToArray()));
    }

    /// <summary>Students a section (or a student group) can register: selection rows, marked "Registered" when they are in every chosen section.</summary>
    JsonArray StudentsToSelect(string module, string kind, string group, List<long> sectionIds)
    {
        var students = ((_nodes.GetValueOrDefault($"{module}/Students") as JsonArray)?.OfType<JsonObject>() ?? []).ToList();
        if (kind.Contains("Group", StringComparison.OrdinalIgnoreCase))
        {
            var members = ((_nodes.GetValueOrDefault($"{module}/StudentGroups/{group}/GroupMembers") as JsonArray)?.OfType<JsonObject>() ?? [])
                .SelectMany(d => (Field(d, "addStudents") as JsonArray)?.OfType<JsonObject>() ?? [d])
                .Select(d => Num(d, "studentId")).ToHashSet();
            students = students.Where(s => members.Contains(GetId(s) ?? 0)).ToList();
        }
        return new JsonArray(students.Select(s =>
        {
            var id = GetId(s) ?? 0;
            var row = StudentPart(module, id);
            var registered = sectionIds.Count > 0 && sectionIds.All(sid => RegistrationOf(module, sid, id) != null);
            row["uniqueId"] = id;
            row["studentName"] = row["fullName"]?.DeepClone();
            row["statusName"] = registered ? "Registered" : "Planned"; // the selection statuses the registration page names
            row["studentStatusTypeId"] = Field(s, "statusTypeId")?.DeepClone() ?? 0;
            row["catalogName"] = Str(s, "catalogName") ?? NameOf("/Catalogs", Field(s, "catalogId"));
            row["startTermName"] = Str(s, "startTermName") ?? NameOf("/Terms", Field(s, "startTermId"));
            return (JsonNode)row;
        }).ToArray());
    }

    /// <summary>A template registration's rows: each student with each chosen section, "Available" unless the student is registered in it.</summary>
    JsonArray TemplateSelection(string module, JsonArray students, List<long> sectionIds) => new(students.OfType<JsonObject>()
        .SelectMany(student => sectionIds.Distinct().Select(sectionId =>
        {
            var section = Rows($"{module}/TermCourseSections", new JsonArray(Find($"{module}/TermCourseSections", sectionId)?.DeepClone()))[0] as JsonObject;
            var row = (JsonObject)student.DeepClone();
            row["termCourseSectionId"] = sectionId;
            foreach (var name in new[] { "courseId", "courseName", "sectionCode", "termId", "termName" }) row[name] = section == null ? null : Field(section, name)?.DeepClone();
            row["courseSectionCode"] = row["sectionCode"]?.DeepClone();
            row["availabilityStatus"] = RegistrationOf(module, sectionId, Num(student, "studentId")) == null ? "Available" : "Registered";
            return (JsonNode)row;
        })).ToArray());

    /// <summary>A student's courses (registrations and courses added to the student), terms and attendance.</summary>
    JsonArray StudentRows(string module, long studentId, string kind, string path)
    {
        var registrations = RegistrationsOf(module).Where(r => Num(r, "studentId") == studentId).ToList();
        if (kind == "attendance")
            return new JsonArray(AttendanceRows(module).Where(a => Num(a.Row, "studentId") == studentId).Select(a =>
            {
                var section = Rows($"{module}/TermCourseSections", new JsonArray(Find($"{module}/TermCourseSections", a.SectionId)?.DeepClone()))[0] as JsonObject;
                var row = new JsonObject { ["termCourseSectionId"] = a.SectionId, ["termCode"] = Str(Find($"{module}/Terms", Num(section, "termId")), "code") };
                foreach (var name in new[] { "courseCode", "courseName", "sectionCode" }) row[name] = Str(section, name);
                foreach (var name in new[] { "date", "unitsAttended", "unitsAbsent", "makeUpUnits", "unitsTotal" }) row[name] = Field(a.Row, name)?.DeepClone();
                return (JsonNode)row;
            }).ToArray());
        if (kind == "terms")
            return new JsonArray(registrations.GroupBy(r => Num(r, "termId")).Select(g => (JsonNode)new JsonObject
            {
                ["id"] = g.Key,
                ["term"] = Find($"{module}/Terms", g.Key)?.DeepClone(),
                ["creditsTaking"] = g.Sum(r => decimal.TryParse(Str(Find($"{module}/Courses", Num(r, "courseId")), "creditHours"), out var c) ? c : 0)
            }).ToArray());
        var rows = new JsonArray();
        foreach (var registration in registrations)
        {
            var section = Rows($"{module}/TermCourseSections", new JsonArray(Find($"{module}/TermCourseSections", Num(registration, "termCourseSectionId"))?.DeepClone()))[0] as JsonObject;
            var course = Find($"{module}/Courses", Num(registration, "courseId"));
            var term = Find($"{module}/Terms", Num(registration, "termId"));
            var row = RosterRow(module, registration);
            row["id"] = GetId(registration);
            row["termCourseSectionId"] = Num(registration, "termCourseSectionId");
            row["registeredTermId"] = Num(registration, "termId");
            row["dateAdded"] = Field(registration, "dateRegistered")?.DeepClone();
            row["statusDate"] = Field(registration, "dateRegistered")?.DeepClone();
            row["termName"] = Str(term, "name");
            row["termCode"] = Str(term, "code");
            row["startDate"] = Field(section ?? new JsonObject(), "startDate")?.DeepClone();
            row["primaryFaculty"] = Str(section, "primaryFacultyName");
            foreach (var name in new[] { "courseCode", "courseName", "sectionCode", "campusName" }) row[name] = Str(section, name);
            foreach (var name in new[] { "creditHours", "clockHours", "clockOrCredit", "continuingEdUnits" })
                if (course != null && Field(course, name) is { } value) row[name] = value.DeepClone();
            rows.Add(row);
        }
        if (kind == "courses")
        {
            // Courses added to the student (not in a section yet) as they were posted, with the course's code and name.
            foreach (var added in ((_nodes.GetValueOrDefault(path) as JsonArray)?.OfType<JsonObject>() ?? []).Select(d => (JsonObject)d.DeepClone()))
            {
                var course = Find($"{module}/Courses", Num(added, "courseId"));
                added["courseCode"] ??= Str(course, "code");
                added["courseName"] ??= Str(course, "name");
                rows.Add(added);
            }
        }
        return rows;
    }

    static bool Matches(JsonObject doc, string field, string? value) =>
        !long.TryParse(value, out var wanted) || wanted == 0 || Num(doc, field) == wanted;

    static string? Str(JsonObject? doc, string name) => doc == null ? null : Field(doc, name) is JsonValue v ? v.ToString() : null;

    static long Num(JsonObject? doc, string name) => long.TryParse(Str(doc, name), out var n) ? n : 0;

    /// <summary>Sets a field under the name it is stored with (fields are matched without case).</summary>
    static void Set(JsonObject doc, string name, JsonNode? value)
    {
        var key = doc.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Key ?? name;
        doc[key] = value;
    }
}
