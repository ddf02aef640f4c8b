// Stand-in for the SIS back-end web APIs: a new student as one record under every path that reads it, and the people records around it (users, faculty, high schools, status changes).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace SisApi;

/// <summary>
/// A new applicant (POST Admissions/Applicants) is the student: one document in Academics/Students
/// (id = student id) with its person in SystemConfiguration/People (id = person id) and the posted
/// applicant in Admissions/Applicants (id = student id). The other paths that read a student answer
/// from that one document; a person edit is copied into the students of that person.
/// </summary>
public partial class JsonStore
{
    const string StudentRecords = "Academics/Students";
    const string PersonRecords = "SystemConfiguration/People";
    const string ApplicantRecords = "Admissions/Applicants";
    const string UserRecords = "SystemConfiguration/Users";
    const string FacultyRecords = "Academics/Faculties";
    const string StatusRecords = "SystemConfiguration/Statuses";

    /// <summary>Student field, and the field of the posted applicant or saved person it is copied from (when sent).</summary>
    static readonly (string Student, string From)[] StudentFromPerson =
    [
        ("firstName", "firstName"), ("lastName", "lastName"), ("emailAddress", "personalEmailAddress"),
        ("phoneNumber", "phoneNumber"), ("campusId", "campusId"), ("statusId", "statusId"), ("programId", "programId"),
        ("advisorId", "advisorId"), ("countryId", "countryId"), ("institutionId", "institutionId"),
        ("studentIdentifier", "studentIdentifier")
    ];

    /// <summary>Person fields taken from the posted applicant.</summary>
    static readonly string[] PersonFromApplicant = ["firstName", "lastName", "preferredName", "birthDate", "personalEmailAddress", "phoneNumber", "studentIdentifier"];

    /// <summary>Address fields taken from the posted applicant into the person's permanent address (type 1, as the contact page reads it).</summary>
    static readonly string[] AddressFromApplicant = ["address", "city", "state", "zip", "countryId"];

    /// <summary>Names (and types) the server joins into rows it sends: row collection, field, id field, settings collection, its field.</summary>
    static readonly (string Rows, string Field, string IdField, string Source, string SourceField)[] StudentJoins =
    [
        (StudentRecords, "campusName", "campusId", "Campuses", "name"),
        (StudentRecords, "programName", "programId", "Programs", "name"),
        (StudentRecords, "statusName", "statusId", "Statuses", "name"),
        (StudentRecords, "statusTypeId", "statusId", "Statuses", "statusTypeId"),
        (ApplicantRecords, "campus", "campusId", "Campuses", "name"),
        (ApplicantRecords, "program", "programId", "Programs", "name"),
        (ApplicantRecords, "status", "statusId", "Statuses", "name"),
        (ApplicantRecords, "statusTypeId", "statusId", "Statuses", "statusTypeId"),
        (AwardRecords, "fundTypeId", "fundId", "Funds", "fundTypeId")
    ];

    const string AwardRecords = "FinancialAid/FundSources";
    const string AidAcademicYearRecords = "FinancialAid/StudentAcademicYears";

    /// <summary>An award's status name by its id: the names the award form lists for the ids (FundSourceDetails.razor.cs), 1 first.</summary>
    static readonly string[] AwardStatusNames =
    [
        "PENDING_REVIEW", "ACCEPTED", "REJECTED", "CANCELED", "APPROVED", "SCHOOL_REVIEW", "STUDENT_REVIEW", "STUDENT_REVIEW_COMPLETED",
        "APPROVED_READY_TO_BE_ORIGINATED", "APPROVED_PRIOR_TO_DAYS", "APPROVED_PRIOR_TO_AWARD_YEAR_UPDATES", "SEND_TO_COD", "BATCHED",
        "ORIGINATED_ACCEPTED", "ORIGINATED_REJECTED", "READY_TO_CROSSCHECK", "APPROVED_PENDING_NEW_START", "PENDING_EXCESS_CASH", "PENDING_ACCOUNT_REFUND"
    ];

    /// <summary>The fees the award form takes (bank fees for fund type 9, origination fees for 3 and 8): the net amount is the gross amount less them.</summary>
    static readonly string[] AwardFees = ["bankFees", "originationFees"];

    /// <summary>The text fields of a student search, in the order they are matched below.</summary>
    static readonly string[] SearchTexts = ["firstName", "lastName", "studentIdentifier", "emailAddress"];

    /// <summary>A student search filter's property name and the student's field it narrows by (ids for the lists, a date for STARTDATE).</summary>
    static readonly (string Property, string Field)[] SearchFilterFields =
    [
        ("STATUSES", "statusId"), ("CAMPUSES", "campusId"), ("PROGRAMS", "programId"), ("SHIFTS", "shiftId"), ("STARTDATE", "startDate")
    ];

    /// <summary>Names joined into a row from the computed award years (ServerLists.cs): the row's field and the aid year's.</summary>
    static readonly (string Field, string AidYearField)[] AidYearJoins = [("aidYearName", "name"), ("aidYearCode", "code")];

    /// <summary>
    /// A student's aid records read from what was saved for them (rows whose studentId is the
    /// path's): the read's path, the stored collection, and the member of the student that lists
    /// them (none: the read is the list itself).
    /// </summary>
    static readonly (Regex Path, string Stored, string? Member)[] StudentAidLists =
    [
        (new(@"^FinancialAid/Students/(?<id>[0-9]+)$", RegexOptions.IgnoreCase), AidAcademicYearRecords, "studentAcademicYears"),
        (new(@"^FinancialAid/Students/(?<id>[0-9]+)/FundSources$", RegexOptions.IgnoreCase), AwardRecords, null),
    ];

    /// <summary>Saves sent as {data:[...]}: each row kept in the collection of the path.</summary>
    static readonly string[] DataSaves = [AwardRecords];

    /// <summary>A student's aid sheet: saved as a one-item list ({data:[sheet]}) and read back as the sheet.</summary>
    static readonly Regex AidSheet = new(@"^FinancialAid/Students/[0-9]+/ShoppingSheet$", RegexOptions.IgnoreCase);

    /// <summary>Lists whose rows carry the full name the server builds from the first and last name.</summary>
    static readonly string[] FullNameRows = [ApplicantRecords, "Admissions/Leads"];

    /// <summary>Reads of one student answered from its record, with what is stored at the path itself (the account balance).</summary>
    static readonly Regex StudentRead = new(@"^(Academics/Students/(?<id>[0-9]+)/(summary|Details)|StudentAccounts/Students/(?<id>[0-9]+))$", RegexOptions.IgnoreCase);
    static readonly Regex StudentList = new(@"^Academics/Students/(?<ids>[0-9,]+)/List$", RegexOptions.IgnoreCase);
    static readonly Regex StudentTop = new(@"^Academics/Students/Top/(?<amount>[0-9]+)$", RegexOptions.IgnoreCase);
    static readonly Regex StudentGraduate = new(@"^CareerServices/Graduates/Student/(?<id>[0-9]+)$", RegexOptions.IgnoreCase);
    static readonly Regex RecentStudent = new(@"^Academics/Students/Recent/(?<id>[0-9]+)/[0-9]+$", RegexOptions.IgnoreCase);
    static readonly Regex PersonPut = new(@"^SystemConfiguration/People(/(?<id>[0-9]+))?$", RegexOptions.IgnoreCase);
    static readonly Regex PersonAddresses = new(@"^SystemConfiguration/People/[0-9]+/Addresses$", RegexOptions.IgnoreCase);
    static readonly Regex StatusChanges = new(@"^Academics/Students/(?<id>[0-9]+)/Statuses$", RegexOptions.IgnoreCase);
    static readonly Regex ApplicantEducation = new(@"^Admissions/Applicants/[0-9]+/Education$", RegexOptions.IgnoreCase);
    /// <summary>An applicant accepted (admitted) is a status change of the student too.</summary>
    static readonly Regex ApplicantAccept = new(@"^Admissions/Applicants/(?<id>[0-9]+)/Accept$", RegexOptions.IgnoreCase);
    static readonly Regex StatusTransitions = new(@"^Academics/Students/(?<id>[0-9]+)/ValidStatusTransitions$", RegexOptions.IgnoreCase);
    static readonly Regex HighSchoolsOf = new(@"^Admissions/HighSchools/Institution/(?<id>[0-9]+)$", RegexOptions.IgnoreCase);
    static readonly Regex FacultyRead = new(@"^Academics/Faculties(/(?<id>[0-9]+))?$", RegexOptions.IgnoreCase);
    static readonly Regex UserRoles = new(@"^SystemConfiguration/Users/(?<id>[0-9]+)/Institutions/[0-9]+/Roles$", RegexOptions.IgnoreCase);

    partial void Students(StoreRequest request, ref IResult? answer)
    {
        var path = request.Path;
        var body = request.Body as JsonObject;
        if (request.IsPost && path.Equals(ApplicantRecords, StringComparison.OrdinalIgnoreCase) && body != null)
            answer = Json(AddStudent(body));
        else if (request.IsPut && (path.Equals(ApplicantRecords, StringComparison.OrdinalIgnoreCase) || ApplicantEducation.IsMatch(path)) && body != null
            && Find(StudentRecords, GetId(body) ?? 0) is { } applicantStudent)
        {
            // An applicant edit (or its education, sent as the whole applicant) is the student's and the person's edit too.
            var applicant = AddOrReplace(Collection(ApplicantRecords), (JsonObject)body.DeepClone(), GetId(body));
            CopyInto(applicantStudent, applicant);
            SavePerson(PersonOf(applicant), long.TryParse(Field(applicantStudent, "personId")?.ToString(), out var personId) ? personId : null);
            answer = Json(applicant);
        }
        else if (request.IsGet && StudentRead.Match(path) is { Success: true } read
            && Find(StudentRecords, long.Parse(read.Groups["id"].Value)) is { } student)
        {
            var doc = (JsonObject)student.DeepClone();
            ServerFields(StudentRecords, doc);
            var own = _nodes.GetValueOrDefault(path) as JsonObject
                ?? (TrySplitId(path, out var collection, out var id) ? Find(collection, id) : null);
            foreach (var (name, value) in own ?? [])
                doc[name] = value?.DeepClone();
            answer = Json(doc);
        }
        else if (request.IsGet && StudentGraduate.Match(path) is { Success: true } graduateRead
            && Find(StudentRecords, long.Parse(graduateRead.Groups["id"].Value)) is { } graduateStudent)
        {
            // The student's graduate record: the student's name, program, campus and status, with what was saved for the student.
            var row = (JsonObject)graduateStudent.DeepClone();
            ServerFields(StudentRecords, row);
            var graduate = new JsonObject
            {
                ["studentId"] = GetId(row), ["name"] = Field(row, "name")?.DeepClone(), ["program"] = Field(row, "programName")?.DeepClone(),
                ["campusName"] = Field(row, "campusName")?.DeepClone(), ["studentStatusName"] = Field(row, "statusName")?.DeepClone()
            };
            var saved = Collection("CareerServices/Graduates").OfType<JsonObject>().LastOrDefault(g => Field(g, "studentId")?.ToString() == graduateRead.Groups["id"].Value);
            foreach (var (name, value) in saved ?? [])
                if (value != null) Set(graduate, name, value.DeepClone());
            answer = Json(graduate);
        }
        else if (request.IsGet && StudentList.Match(path) is { Success: true } list)
        {
            var ids = list.Groups["ids"].Value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToHashSet();
            answer = Json(StudentRows(s => ids.Contains(GetId(s) ?? 0)));
        }
        else if (request.IsGet && StudentTop.Match(path) is { Success: true } top)
        {
            var text = request.Query?["searchText"].ToString() ?? "";
            var rows = StudentRows(s => string.IsNullOrWhiteSpace(text) || ContainsText(s, text, "firstName", "lastName", "name", "studentIdentifier", "emailAddress"));
            answer = Json(new JsonArray(rows.Take(int.Parse(top.Groups["amount"].Value)).Select(r => r!.DeepClone()).ToArray()));
        }
        else if (request.IsPost && path.Equals("Academics/Students/Search", StringComparison.OrdinalIgnoreCase))
        {
            // Every field of the request is matched against the student's field of that name (the
            // first and last name also against the full name); a request without text matches every
            // student. Each of the search filters sent narrows the students further.
            var search = body ?? [];
            var texts = SearchTexts.Select(t => Field(search, t)?.ToString()).ToList();
            var filters = (Field(search, "searchFilters") as JsonArray ?? []).OfType<JsonObject>().ToList();
            answer = Json(StudentRows(s =>
                (texts.All(string.IsNullOrWhiteSpace)
                    || ContainsText(s, texts[0], "firstName", "name")
                    || ContainsText(s, texts[1], "lastName", "name")
                    || ContainsText(s, texts[2], "studentIdentifier")
                    || ContainsText(s, texts[3], "emailAddress"))
                && filters.All(f => MatchesFilter(s, f))));
        }
        else if (request.IsPut && RecentStudent.Match(path) is { Success: true } recent)
        {
            // The student opened last comes first in Students/Recent.
            var recents = Collection("Academics/Students/Recent");
            var studentId = long.Parse(recent.Groups["id"].Value);
            foreach (var seen in recents.OfType<JsonObject>().Where(r => GetId(r) == studentId).ToList())
                recents.Remove(seen);
            recents.Insert(0, new JsonObject { ["id"] = studentId });
            answer = Results.Ok();
        }
        else if (request.IsGet && path.Equals("Academics/Students/Recent", StringComparison.OrdinalIgnoreCase))
        {
            var order = Collection(path).OfType<JsonObject>().Select(r => GetId(r)).ToList();
            answer = Json(new JsonArray(StudentRows(s => order.Contains(GetId(s))).OfType<JsonObject>()
                .OrderBy(s => order.IndexOf(GetId(s))).Select(s => s.DeepClone()).ToArray()));
        }
        else if (request.IsPost && path.Equals("Academics/ReportingTools/Students/Query", StringComparison.OrdinalIgnoreCase))
            answer = GridAnswer(StudentRows(_ => true).OfType<JsonObject>().ToList(), body ?? [], request.Query?["summaryDataOnly"].ToString() == "true");
        else if (request.IsPut && PersonPut.Match(path) is { Success: true } personPut && body != null)
        {
            // People is saved as { people: [...] }, People/5 as { model: {...}, modifiedBy }.
            var people = Field(body, "people") as JsonArray
                ?? (Field(body, "model") is JsonObject model ? new JsonArray(model.DeepClone()) : null);
            if (people == null) return;
            var saved = new JsonArray();
            foreach (var person in people.OfType<JsonObject>())
            {
                var id = personPut.Groups["id"].Success ? long.Parse(personPut.Groups["id"].Value) : GetId(person);
                var stored = SavePerson((JsonObject)person.DeepClone(), id);
                var ofPerson = (JsonObject s) => Field(s, "personId")?.ToString() == GetId(stored).ToString();
                foreach (var personStudent in Collection(StudentRecords).OfType<JsonObject>().Where(ofPerson))
                    CopyInto(personStudent, stored);
                foreach (var personApplicant in Collection(ApplicantRecords).OfType<JsonObject>().Where(ofPerson))
                    foreach (var name in PersonFromApplicant)
                        personApplicant[name] = Field(stored, name)?.DeepClone();
                saved.Add(stored.DeepClone());
            }
            answer = Json(personPut.Groups["id"].Success ? saved[0]! : saved);
        }
        else if (request.IsGet && StudentAidLists.FirstOrDefault(l => l.Path.IsMatch(path)) is { Path: not null } aidList)
        {
            var studentId = aidList.Path.Match(path).Groups["id"].Value;
            var rows = Rows(aidList.Stored, new JsonArray(Collection(aidList.Stored).OfType<JsonObject>()
                .Where(r => Field(r, "studentId")?.ToString() == studentId).Select(r => r.DeepClone()).ToArray()));
            answer = Json(aidList.Member == null ? rows : new JsonObject { ["id"] = long.Parse(studentId), [aidList.Member] = rows });
        }
        else if ((request.IsPost || request.IsPut) && DataSaves.Contains(path, StringComparer.OrdinalIgnoreCase) && body != null && Field(body, "data") is JsonArray dataRows)
        {
            var saved = new JsonArray();
            foreach (var row in dataRows.OfType<JsonObject>())
                saved.Add(AddOrReplace(Collection(path), (JsonObject)row.DeepClone(), null).DeepClone());
            answer = Json(saved);
        }
        else if ((request.IsPost || request.IsPut) && AidSheet.IsMatch(path) && body != null && Field(body, "data") is JsonArray { Count: > 0 } sheets
            && sheets[0] is JsonObject sheet)
        {
            // The stored sheet keeps its id, so the page's next save updates it (PUT).
            SetId(sheet, GetId(_nodes.GetValueOrDefault(path) as JsonObject ?? []) ?? 1);
            answer = WriteStored(path, sheet.DeepClone(), request.IsPost);
        }
        else if (request.IsPost && new[] { StatusChanges.Match(path), ApplicantAccept.Match(path) }.FirstOrDefault(m => m.Success) is { } statusChange
            && body != null && Find(StudentRecords, long.Parse(statusChange.Groups["id"].Value)) is { } changed)
        {
            // A status change is listed with the status it changed from, and the student takes the new status.
            var row = (JsonObject)body.DeepClone();
            if (Field(row, "dateEffective") == null) row["dateEffective"] = Field(body, "dateAccepted")?.DeepClone();
            row["previousStatusId"] = Field(changed, "statusId")?.DeepClone();
            foreach (var record in new[] { changed, Find(ApplicantRecords, GetId(changed) ?? 0) }.OfType<JsonObject>())
                Set(record, "statusId", Field(body, "statusId")?.DeepClone());
            answer = Json(AddOrReplace(Collection($"{StudentRecords}/{GetId(changed)}/Statuses"), row, null));
        }
        else if (request.IsGet && StatusTransitions.Match(path) is { Success: true } transitions
            && Find(StudentRecords, long.Parse(transitions.Groups["id"].Value)) is { } changing)
        {
            // The active statuses of the next status types stored for the student's current status
            // type (status types settings page), or every active status where none are stored.
            var typeId = StoredById("Statuses", Field(changing, "statusId")) is { } current ? Field(current, "statusTypeId")?.ToString() : null;
            var next = (Find(StatusTypesPath, long.TryParse(typeId, out var type) ? type : 0) is { } saved ? Field(saved, "validNextStatusTypeIds") as JsonArray : null)
                ?.Select(id => id?.ToString()).ToList();
            answer = Json(Rows(StatusRecords, new JsonArray(Collection(StatusRecords).OfType<JsonObject>()
                .Where(s => Field(s, "isActive")?.ToString() == "true" && (next is not { Count: > 0 } || next.Contains(Field(s, "statusTypeId")?.ToString())))
                .Select(s => s.DeepClone()).ToArray())));
        }
        else if (request.IsGet && HighSchoolsOf.Match(path) is { Success: true } highSchools)
        {
            // The stored high schools that list the institution.
            var institution = highSchools.Groups["id"].Value;
            answer = Json(Rows("Admissions/HighSchools", new JsonArray(Collection("Admissions/HighSchools").OfType<JsonObject>()
                .Where(h => new[] { "institutionIds", "highSchoolInstitutions" }.Any(f => (Field(h, f) as JsonArray)?.Any(i => i?.ToString() == institution) == true))
                .Select(h => h.DeepClone()).ToArray())));
        }
        else if (request.IsPost && path.Equals(UserRecords, StringComparison.OrdinalIgnoreCase) && body != null)
        {
            // A new user is a person too: its person record and id; ids follow the signed-in user's.
            var user = (JsonObject)body.DeepClone();
            var profile = _nodes.GetValueOrDefault("SystemConfiguration/UserProfile") as JsonObject;
            var userId = Collection(UserRecords).OfType<JsonObject>().Select(u => GetId(u) ?? 0)
                .Append(long.TryParse(Field(profile ?? [], "userId")?.ToString(), out var profileUserId) ? profileUserId : 0).Max() + 1;
            var personId = NewPersonId();
            SavePerson(new JsonObject
            {
                ["firstName"] = Field(user, "firstName")?.DeepClone(), ["lastName"] = Field(user, "lastName")?.DeepClone(),
                ["preferredName"] = Field(user, "preferredName")?.DeepClone(), ["emailAddress"] = Field(user, "emailAddress")?.DeepClone()
            }, personId);
            Set(user, "personId", personId);
            answer = Json(AddOrReplace(Collection(UserRecords), user, userId));
        }
        else if (request.IsPut && path.Equals(UserRecords, StringComparison.OrdinalIgnoreCase) && body != null
            && Find(UserRecords, GetId(body) ?? 0) is { } storedUser)
        {
            // An edited user keeps its person.
            var user = (JsonObject)body.DeepClone();
            if (Field(user, "personId") == null) Set(user, "personId", Field(storedUser, "personId")?.DeepClone());
            answer = Json(AddOrReplace(Collection(UserRecords), user, GetId(storedUser)));
        }
        else if (request.IsGet && FacultyRead.Match(path) is { Success: true } facultyRead)
        {
            // Faculty are the users in a role of the Faculty role type, each with what was saved for it.
            var rows = FacultyRows();
            answer = facultyRead.Groups["id"].Success
                ? Json(rows.OfType<JsonObject>().FirstOrDefault(f => GetId(f)?.ToString() == facultyRead.Groups["id"].Value)?.DeepClone() ?? new JsonObject())
                : Json(rows);
        }
        else if (request.IsPut && PersonAddresses.IsMatch(path) && body != null && Field(body, "values") is JsonArray addresses)
        {
            // People/5/Addresses is saved as { values: [...] }, the person's addresses at once, and read back as that list.
            var saved = new JsonArray();
            foreach (var address in addresses.OfType<JsonObject>())
                AddOrReplace(saved, (JsonObject)address.DeepClone(), null);
            _nodes[path] = saved;
            answer = Json(saved);
        }
    }

    partial void StudentFields(string collection, JsonObject row)
    {
        // Joined on every read (a form sends back what it read, and the id may have changed since).
        foreach (var join in StudentJoins.Where(j => j.Rows.Equals(collection, StringComparison.OrdinalIgnoreCase)))
        {
            if (StoredById(join.Source, Field(row, join.IdField)) is { } source)
                Set(row, join.Field, Field(source, join.SourceField)?.DeepClone());
        }
        if (collection.Equals(AwardRecords, StringComparison.OrdinalIgnoreCase))
        {
            // An award with its status's name, its net amount and the sequence of its aid academic year.
            Set(row, "fundSourceStatusName", int.TryParse(Field(row, "fundSourceStatusId")?.ToString(), out var status) && status >= 1 && status <= AwardStatusNames.Length
                ? AwardStatusNames[status - 1] : null);
            Set(row, "netAmount", Number(row, "grossAmount") - AwardFees.Sum(fee => Number(row, fee)));
            Set(row, "studentAcademicYearSequence", AidAcademicYearSequence(Field(row, "studentAcademicYearId")));
        }
        if (collection.Equals(AidAcademicYearRecords, StringComparison.OrdinalIgnoreCase))
            Set(row, "studentAcademicYearSequence", AidAcademicYearSequence(GetId(row)));
        if (FullNameRows.Contains(collection, StringComparer.OrdinalIgnoreCase) && Field(row, "fullName") == null)
            row["fullName"] = FullName(row);

        // A user is listed by its first and last name, with its username as its code.
        if (collection.Equals(UserRecords, StringComparison.OrdinalIgnoreCase))
        {
            if (Field(row, "name") == null) row["name"] = FullName(row);
            if (Field(row, "code") == null) row["code"] = Field(row, "username")?.DeepClone();
        }

        if (Field(row, "aidYearId") is { } aidYearId
            && AidYears().OfType<JsonObject>().FirstOrDefault(y => GetId(y)?.ToString() == aidYearId.ToString()) is { } aidYear)
            foreach (var (field, from) in AidYearJoins.Where(j => Field(row, j.Field) == null))
                row[field] = Field(aidYear, from)?.DeepClone();

    }

    /// <summary>The place (1, 2, ...) of the aid academic year among its student's, in start-date order; 0 for none stored.</summary>
    int AidAcademicYearSequence(JsonNode? id)
    {
        var year = Find(AidAcademicYearRecords, long.TryParse(id?.ToString(), out var n) ? n : 0);
        return year == null ? 0 : Docs(AidAcademicYearRecords).Where(y => Field(y, "studentId")?.ToString() == Field(year, "studentId")?.ToString())
            .OrderBy(y => DateTimeOffset.TryParse(Field(y, "startDate")?.ToString(), out var start) ? start : DateTimeOffset.MaxValue).ThenBy(y => GetId(y))
            .ToList().IndexOf(year) + 1;
    }

    /// <summary>
    /// One faculty row per user whose saved roles (the last save per institution) hold a role of
    /// the Faculty role type: the user's id, person, names, job title and department, with the faculty record saved under
    /// that id laid over them; faculty records saved without such a user are listed as saved.
    /// </summary>
    JsonArray FacultyRows()
    {
        var facultyRoles = Collection("SystemConfiguration/Roles").OfType<JsonObject>()
            .Where(r => Field(r, "roleTypeId")?.ToString() == ((int)RoleType.Faculty).ToString())
            .Select(r => GetId(r)?.ToString()).ToHashSet();
        var facultyUsers = _nodes.Where(n => UserRoles.IsMatch(n.Key))
            .Where(n => (n.Value as JsonArray)?.OfType<JsonObject>().LastOrDefault() is { } saved
                && (Field(saved, "roleIds") as JsonArray ?? []).Any(id => facultyRoles.Contains(id?.ToString())))
            .Select(n => UserRoles.Match(n.Key).Groups["id"].Value).ToHashSet();
        var rows = new JsonArray();
        foreach (var user in Collection(UserRecords).OfType<JsonObject>().Where(u => facultyUsers.Contains(GetId(u)?.ToString() ?? "")))
        {
            var row = new JsonObject
            {
                ["id"] = GetId(user), ["personId"] = Field(user, "personId")?.DeepClone(), ["name"] = FullName(user),
                ["firstName"] = Field(user, "firstName")?.DeepClone(), ["lastName"] = Field(user, "lastName")?.DeepClone(),
                ["preferredName"] = Field(user, "preferredName")?.DeepClone(), ["isActive"] = Field(user, "isActive")?.DeepClone(),
                ["jobTitleId"] = Field(user, "jobTitleId")?.DeepClone(), ["departmentId"] = Field(user, "departmentId")?.DeepClone()
            };
            foreach (var (name, value) in Find(FacultyRecords, GetId(user) ?? 0) ?? [])
                if (value != null) Set(row, name, value.DeepClone());
            rows.Add(row);
        }
        foreach (var saved in Collection(FacultyRecords).OfType<JsonObject>().Where(f => !facultyUsers.Contains(GetId(f)?.ToString() ?? "")))
            rows.Add(saved.DeepClone());
        return Rows(FacultyRecords, rows);
    }

    /// <summary>The new applicant's person, student and applicant; the answer names the student and the person.</summary>
    JsonObject AddStudent(JsonObject posted)
    {
        var person = PersonOf(posted);
        var personId = NewPersonId();
        SavePerson(person, personId);
        // An applicant sent without an institution is of the user's default institution.
        if (Field(posted, "institutionId")?.ToString() is null or "0" && DefaultInstitutionId() is { } institutionId)
            Set(posted, "institutionId", institutionId);
        var address = new JsonObject { ["id"] = 1, ["personId"] = personId, ["addressTypeId"] = 1, ["addressTypeName"] = "PERMANENT" };
        foreach (var name in AddressFromApplicant)
            address[name] = Field(posted, name)?.DeepClone();
        _nodes[$"{PersonRecords}/{personId}/Addresses"] = new JsonArray(address);

        var student = AddOrReplace(Collection(StudentRecords), new JsonObject { ["personId"] = personId }, null);
        var studentId = GetId(student)!.Value;
        student["studentId"] = studentId;
        student["leadCreationDate"] = DateTime.Now;
        CopyInto(student, posted);

        var applicant = (JsonObject)posted.DeepClone();
        applicant["personId"] = personId;
        applicant["studentId"] = studentId;
        applicant["leadCreationDate"] = student["leadCreationDate"]!.DeepClone();
        return AddOrReplace(Collection(ApplicantRecords), applicant, studentId);
    }

    /// <summary>The next person id (people are numbered after the signed-in user's person).</summary>
    long NewPersonId()
    {
        var profilePersonId = (_nodes.GetValueOrDefault("SystemConfiguration/UserProfile") as JsonObject)?["personId"]?.GetValue<long>() ?? 0;
        return Collection(PersonRecords).OfType<JsonObject>().Select(p => GetId(p) ?? 0).Append(profilePersonId).Max() + 1;
    }

    /// <summary>The user's default institution: the one its "Institution" preference names, or the only one stored.</summary>
    long? DefaultInstitutionId()
    {
        var preference = (_nodes.GetValueOrDefault("SystemConfiguration/UserProfile/AppPreferences") as JsonArray)?.OfType<JsonObject>()
            .FirstOrDefault(p => Field(p, "name")?.ToString() == "Institution") is { } set ? Field(set, "value")?.ToString() : null;
        var institutions = Collection("SystemConfiguration/Institutions").OfType<JsonObject>().ToList();
        return GetId(institutions.FirstOrDefault(i => GetId(i)?.ToString() == preference) ?? (institutions.Count == 1 ? institutions[0] : new JsonObject()));
    }

    /// <summary>The person fields of an applicant.</summary>
    static JsonObject PersonOf(JsonObject applicant)
    {
        var person = new JsonObject();
        foreach (var name in PersonFromApplicant)
            person[name] = Field(applicant, name)?.DeepClone();
        return person;
    }

    /// <summary>Keeps the person sent over the stored one of its id (fields not sent are kept).</summary>
    JsonObject SavePerson(JsonObject person, long? id)
    {
        if (Find(PersonRecords, id ?? 0) is not { } stored)
            return AddOrReplace(Collection(PersonRecords), person, id);
        foreach (var (name, value) in person.ToList())
        {
            person.Remove(name);
            Set(stored, name, value);
        }
        return stored;
    }

    /// <summary>
    /// The student's fields from an applicant or person (those it carries), with the name they make.
    /// A null leaves the field out: the student models read a missing id as 0.
    /// </summary>
    static void CopyInto(JsonObject student, JsonObject from)
    {
        foreach (var (name, source) in StudentFromPerson)
        {
            if (!from.Any(p => string.Equals(p.Key, source, StringComparison.OrdinalIgnoreCase))) continue;
            student.Remove(name);
            if (Field(from, source) is { } value) student[name] = value.DeepClone();
        }
        student["name"] = FullName(student);
    }

    static string FullName(JsonObject row) => $"{Field(row, "firstName")} {Field(row, "lastName")}".Trim();

    /// <summary>The stored students that match, as rows the server sends.</summary>
    JsonArray StudentRows(Func<JsonObject, bool> match) =>
        Rows(StudentRecords, new JsonArray(Collection(StudentRecords).OfType<JsonObject>().Where(match).Select(s => s.DeepClone()).ToArray()));

    /// <summary>
    /// True when the student's field (on its record, or as saved on its details) is one of the
    /// filter's ids, or for a date falls on the filter's day; a filter of another name narrows nothing.
    /// </summary>
    bool MatchesFilter(JsonObject student, JsonObject filter)
    {
        var property = Field(filter, "propertyName")?.ToString();
        var field = SearchFilterFields.FirstOrDefault(f => string.Equals(f.Property, property, StringComparison.OrdinalIgnoreCase)).Field;
        if (field == null) return true;
        var value = (Field(student, field) ?? (_nodes.GetValueOrDefault($"{StudentRecords}/{GetId(student)}/Details") is JsonObject details ? Field(details, field) : null))?.ToString();
        if (Field(filter, "values") is JsonArray { Count: > 0 } ids)
            return ids.Any(id => id?.ToString() == value);
        return DateTimeOffset.TryParse(Field(filter, "textValue")?.ToString(), out var day) && DateTimeOffset.TryParse(value, out var date)
            && date.Date == day.Date;
    }

    /// <summary>True when one of the fields contains the text (without case); an empty text matches nothing.</summary>
    static bool ContainsText(JsonObject doc, string? text, params string[] fields) =>
        !string.IsNullOrWhiteSpace(text)
            && fields.Any(f => Field(doc, f)?.ToString().Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) == true);

    /// <summary>The document of this id in a settings collection ("SystemConfiguration/Campuses" for "Campuses").</summary>
    JsonObject? StoredById(string name, JsonNode? id) =>
        long.TryParse(id?.ToString(), out var n)
            ? _nodes.Where(c => c.Key.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase) && c.Key.Count(ch => ch == '/') == 1)
                .SelectMany(c => c.Value as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(d => GetId(d) == n)
            : null;
}
