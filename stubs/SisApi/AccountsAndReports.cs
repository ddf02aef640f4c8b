// Stand-in for the SIS back-end web APIs: student-account work and report lists built from what was posted (ledgers, runs, pending charges, deposits, students, registrations, attendance, plans, organizations, applicants).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace SisApi;

public partial class JsonStore
{
    /// <summary>
    /// Report grids (POST ".../Query", a Telerik DataSourceRequest) and the stored records each lists:
    /// the rows are filtered, sorted, grouped and paged by the request (or counted by its groups
    /// with ?summaryDataOnly=true). "#" in a path is a number.
    /// </summary>
    static readonly (Regex Path, Func<JsonStore, Match, IEnumerable<JsonObject>> Rows)[] ReportGrids = Table<Func<JsonStore, Match, IEnumerable<JsonObject>>>(
        ("StudentAccounts/Transactions/Query", (s, _) => s.TransactionRows()),
        ("StudentAccounts/ReportingTools/PaymentPlans/Query", (s, _) => s.PaymentPlanRows()),
        ("StudentAccounts/ReportingTools/Funding/Query", (s, _) => s.FundingRows()),
        ("Academics/ReportingTools/Attendance/Query", (s, _) => s.AttendanceRows()),
        ("Academics/ReportingTools/Grades/Query", (s, _) => s.RegistrationRows(null)),
        ("Academics/ReportingTools/StudentOrganizations/Query", (s, _) => s.StudentKindRows("Academics", "StudentOrganizations").Select(s.WithOrganization)),
        // Report cards are for the students registered in the term.
        ("SystemConfiguration/BatchReport/ReportCards/Students/Query/Terms/(?<term>#)/IsReportCard/[^/]+", (s, m) =>
            s.RegistrationRows(m.Groups["term"].Value).Select(r => Field(r, "studentId")?.ToString()).Distinct()
                .Select(id => s.StudentFacts(long.Parse(id!)))));

    /// <summary>Report files the report service renders: the file lists the stored rows it covers, per student.</summary>
    static readonly (Regex Path, Func<JsonStore, long, JsonObject, IEnumerable<JsonObject>> Rows)[] ReportFiles = Table<Func<JsonStore, long, JsonObject, IEnumerable<JsonObject>>>(
        ("SystemConfiguration/BatchReport/(Unofficial|Official)Transcripts", (s, id, _) => s.RegistrationRows(null).Where(r => Field(r, "studentId")?.ToString() == id.ToString())),
        ("SystemConfiguration/BatchReport/StudentSchedule", (s, id, body) => s.RegistrationRows(null).Where(r => Field(r, "studentId")?.ToString() == id.ToString()
            && (Field(body, "termIds") is not JsonArray { Count: > 0 } terms || terms.Any(t => t?.ToString() == Field(r, "termId")?.ToString())))),
        ("SystemConfiguration/BatchReport/TitleIVCreditBalance", (s, id, _) => s.TransactionRows().Where(r => Field(r, "studentId")?.ToString() == id.ToString())));

    /// <summary>Report documents the report viewer asks for (by report path): a plain file of the stored rows it covers, per student.</summary>
    static readonly (Regex Path, Func<JsonStore, long, IEnumerable<JsonObject>> Rows)[] ReportDocuments = Table<Func<JsonStore, long, IEnumerable<JsonObject>>>(
        (".*AccountStatement\\.trdp", (s, id) => s.TransactionRows().Where(r => Field(r, "studentId")?.ToString() == id.ToString())));

    /// <summary>
    /// Student-account work, by method and path: runs kept where their lists read them, the pending charges a
    /// registration billing run makes and their posting to the ledger, new charge, payment and payment plan batches,
    /// refund calculations, undeposited payments and receipts of a bank account, their deposit and a deposit's rows,
    /// payment plan types, the aid cash flow report and report documents.
    /// A rule that answers null leaves the request to the rules after it.
    /// </summary>
    static readonly (string Method, Regex Path, Func<JsonStore, StoreRequest, Match, IResult?> Answer)[] AccountWork = Work(
        ("POST", "StudentAccounts/RegistrationBillingProcess", (s, r, _) => s.RegistrationBillingRun(r.Body as JsonObject ?? [])),
        ("GET", "StudentAccounts/RegistrationBillingProcess/Summaries/(?<id>#)/Details", (s, _, m) => s.GetStored($"{RegistrationBillingRuns}/{m.Groups["id"].Value}")),
        ("POST", "StudentAccounts/PendingCharges", (s, r, _) => s.PostPendingCharges(r.Body as JsonArray ?? [])),
        ("POST", "StudentAccounts/PaymentPlanBatches", (s, r, _) => s.PaymentPlanBatch(r.Body as JsonObject ?? [])),
        ("POST", "(?<batches>StudentAccounts/(Charge|Payment)Batches)", (s, r, m) => s.NewBatch(m.Groups["batches"].Value, (JsonObject)(r.Body as JsonObject ?? []).DeepClone())),
        ("POST", "(?<calculations>StudentAccounts/Students/#/RefundCalculations)", (s, r, m) => s.RefundCalculation(m.Groups["calculations"].Value, r.Body as JsonObject ?? [])),
        ("POST", "(?<ledger>StudentAccounts/Students/#/AccountLedger)/PaymentTransactions", (s, r, m) => s.PaymentWithBankAccount(m.Groups["ledger"].Value, r.Body as JsonObject ?? [])),
        ("GET", "StudentAccounts/Transactions/BankAccount/(?<bank>#)/UndepositedTransactions", (s, r, m) => Json(new JsonArray(s.UndepositedPayments(m.Groups["bank"].Value, r.Query).ToArray<JsonNode?>()))),
        ("GET", "StudentAccounts/MiscReceiptTransactions/(?<bank>#)/UndepositedTransactions", (s, r, m) => Json(new JsonArray(s.UndepositedReceipts(m.Groups["bank"].Value, r.Query).ToArray<JsonNode?>()))),
        ("POST", "StudentAccounts/BankAccounts/#/Deposits", (s, r, _) => s.Deposit(r.Path, r.Body as JsonObject ?? [])),
        ("GET", "StudentAccounts/BankAccounts/(?<bank>#)/Deposits/(?<deposit>#)/Transactions", (s, _, m) => Json(new JsonArray(s.UndepositedPayments(m.Groups["bank"].Value, null, m.Groups["deposit"].Value)
            .Concat(s.UndepositedReceipts(m.Groups["bank"].Value, null, m.Groups["deposit"].Value)).ToArray<JsonNode?>()))),
        // A payment plan type is a fund (its isActive kept, for a read with activeOnly=true).
        ("GET", "StudentAccounts/Students/PaymentPlanTypes", (s, _, _) => Json(new JsonArray(s.Docs("FinancialAid/Funds")
            .Select(f => (JsonNode)new JsonObject { ["id"] = GetId(f), ["name"] = Text(f, "name"), ["isActive"] = Field(f, "isActive")?.DeepClone() }).ToArray()))),
        ("POST", "FinancialAid/ReportingTools/ProjectedCashFlowByFund", (s, r, _) => Json(new JsonArray(s.CashFlowRows(r.Body as JsonObject ?? []).ToArray<JsonNode?>()))),
        ("GET", "(?<documents>Reports/PdfReports/Documents)/(?<id>#)", (s, _, m) => s.ReportDocument(m.Groups["documents"].Value, long.Parse(m.Groups["id"].Value))));

    static (string, Regex, Func<JsonStore, StoreRequest, Match, IResult?>)[] Work(params (string Method, string Pattern, Func<JsonStore, StoreRequest, Match, IResult?> Answer)[] rules) =>
        Table(rules.Select(r => (r.Pattern, r)).ToArray()).Select(t => (t.Item2.Method, t.Item1, t.Item2.Answer)).ToArray();

    static (Regex, T)[] Table<T>(params (string Pattern, T Rows)[] rules) => rules
        .Select(r => (new Regex("^" + r.Pattern.Replace("#", "[0-9]+") + "$", RegexOptions.IgnoreCase), r.Rows)).ToArray();

    static readonly Regex GeneralLedgerMapPut = new(@"^StudentAccounts/TransactionTypes/(?<type>[0-9]+)/GeneralLedgerMap$", RegexOptions.IgnoreCase);
    static readonly Regex ReportCardRun = new(@"^SystemConfiguration/BatchReport/(Midterm)?ReportCards$", RegexOptions.IgnoreCase);

    partial void AccountsAndReports(StoreRequest request, ref IResult? answer)
    {
        var path = request.Path;
        foreach (var (method, pattern, work) in AccountWork)
            if (method == request.Method && pattern.Match(path) is { Success: true } match && work(this, request, match) is { } done)
            {
                answer = done;
                return;
            }
        if (request.IsPost && ReportGrids.FirstOrDefault(g => g.Path.IsMatch(path)) is { Path: not null } grid)
            answer = GridAnswer(grid.Rows(this, grid.Path.Match(path)).ToList(), request.Body as JsonObject ?? [],
                request.Query?["summaryDataOnly"].ToString() == "true");
        else if (request.IsPost && ReportFiles.FirstOrDefault(f => f.Path.IsMatch(path)) is { Path: not null } file && request.Body is JsonObject body)
            answer = Json(ReportFilesAnswer(path, body, id => file.Rows(this, id, body)));
        else if (request.IsPost && ReportCardRun.IsMatch(path))
        {
            // A report card run is kept as posted; the caller opens it by the id of its log.
            var run = AddOrReplace(Collection("SystemConfiguration/BatchReport/ReportCards"), AsDocument(request.Body?.DeepClone()), null);
            answer = Json(new JsonObject { ["reportCardLogId"] = GetId(run) });
        }
        else if (request.IsGet && path.Equals("StudentAccounts/Transactions/Balances", StringComparison.OrdinalIgnoreCase))
            answer = Json(Balances(request.Query?["TermIds"].ToString()));
        else if (request.IsGet && path.Equals("StudentAccounts/TransactionTypes/GeneralLedgerMap", StringComparison.OrdinalIgnoreCase))
            answer = Json(GeneralLedgerMap());
        else if (request.IsPut && GeneralLedgerMapPut.Match(path) is { Success: true } put && request.Body is JsonObject mapping)
        {
            // One mapping per transaction type, campus and program: a save replaces the stored one.
            var stored = Collection("StudentAccounts/TransactionTypes/GeneralLedgerMap");
            stored.Remove(stored.OfType<JsonObject>().FirstOrDefault(m => SameMapping(m, mapping)));
            var saved = (JsonObject)mapping.DeepClone();
            saved["transactionTypeId"] = long.Parse(put.Groups["type"].Value);
            stored.Add(saved);
            answer = Json(saved);
        }
        else if (request.IsGet && path.Equals("SystemConfiguration/Campuses/ReportingInfo1098T", StringComparison.OrdinalIgnoreCase))
            // The 1098-T filer codes (TCC and taxpayer id) that the stored campuses carry.
            answer = Json(new JsonArray(Docs("SystemConfiguration/Campuses")
                .Select(c => (JsonNode)new JsonObject { ["tccNumber"] = Field(c, "tccNumber")?.DeepClone(), ["taxpayerId"] = Field(c, "taxpayerId")?.DeepClone() }).ToArray()));
        else if (request.IsGet && path.Equals("Admissions/Applicants/SummaryReportData", StringComparison.OrdinalIgnoreCase))
            answer = Json(new JsonArray(Docs("Admissions/Applicants")
                .GroupBy(a => Field(a, "statusName")?.ToString() ?? NameOf("/Statuses", Field(a, "statusId")) ?? "")
                .Select(g => (JsonNode)new JsonObject { ["statusName"] = g.Key, ["depositName"] = null, ["appCount"] = g.Count() }).ToArray()));
    }

    IEnumerable<JsonObject> Docs(string collection) => (_nodes.GetValueOrDefault(collection) as JsonArray)?.OfType<JsonObject>() ?? [];

    /// <summary>The document of this id in a stored collection whose path ends so ("/Courses").</summary>
    JsonObject? DocOf(string collectionEnd, JsonNode? id) =>
        long.TryParse(id?.ToString(), out var n)
            ? _nodes.Where(c => c.Key.EndsWith(collectionEnd, StringComparison.OrdinalIgnoreCase))
                .SelectMany(c => c.Value as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(d => GetId(d) == n)
            : null;

    static string? Text(JsonObject? doc, string name) => doc == null ? null : Field(doc, name)?.ToString();

    static decimal Number(JsonObject doc, string name) =>
        decimal.TryParse(Field(doc, name)?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : 0;

    /// <summary>What every report row says of its student (Academics/Students), under the names the report models use.</summary>
    JsonObject StudentFacts(long studentId)
    {
        var student = Find("Academics/Students", studentId) ?? new JsonObject();
        var campus = DocOf("/Campuses", Field(student, "campusId"));
        var program = DocOf("/Programs", Field(student, "programId"));
        var status = DocOf("/Statuses", Field(student, "statusId"));
        var startTerm = DocOf("/Terms", Field(student, "startTermId"));
        var name = Text(student, "name") ?? $"{Text(student, "firstName")} {Text(student, "lastName")}".Trim();
        return new JsonObject
        {
            ["id"] = studentId,
            ["studentId"] = studentId,
            ["personId"] = Field(student, "personId")?.DeepClone(),
            ["studentIdentifier"] = Text(student, "studentIdentifier"),
            ["firstName"] = Text(student, "firstName"),
            ["lastName"] = Text(student, "lastName"),
            ["name"] = name,
            ["fullName"] = name,
            ["personName"] = name,
            ["emailAddress"] = Text(student, "emailAddress"),
            ["campusName"] = Text(student, "campusName") ?? Text(campus, "name"),
            ["campusCode"] = Text(campus, "code"),
            ["campus"] = Text(student, "campusName") ?? Text(campus, "name"),
            ["programName"] = Text(student, "programName") ?? Text(program, "name"),
            ["programCode"] = Text(program, "code"),
            ["program"] = Text(student, "programName") ?? Text(program, "name"),
            ["statusName"] = Text(student, "statusName") ?? Text(status, "name"),
            ["statusCode"] = Text(status, "code"),
            ["studentStatusName"] = Text(student, "statusName") ?? Text(status, "name"),
            ["studentStatusCode"] = Text(status, "code"),
            ["status"] = Text(student, "statusName") ?? Text(status, "name"),
            ["startTermName"] = Text(startTerm, "name"),
            ["startTerm"] = Text(startTerm, "name")
        };
    }

    /// <summary>A stored row with its student's facts; the row's own fields win.</summary>
    JsonObject WithStudent(long studentId, JsonObject row)
    {
        var joined = StudentFacts(studentId);
        foreach (var (key, value) in row)
        {
            var same = joined.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Key;
            if (same != null) joined.Remove(same);
            joined[key] = value?.DeepClone();
        }
        return joined;
    }

    /// <summary>Rows kept per student at "{module}/Students/{id}/{kind}" (a student's organizations, plans, attendance).</summary>
    IEnumerable<JsonObject> StudentKindRows(string module, string kind) => _nodes
        .Select(n => (n.Value, Match: Regex.Match(n.Key, $"^{module}/Students/(?<id>[0-9]+)/{kind}$", RegexOptions.IgnoreCase)))
        .Where(n => n.Match.Success)
        .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>().Select(r => WithStudent(long.Parse(n.Match.Groups["id"].Value), r)))
        .ToList();

    /// <summary>A student's organization row with the organization's name and its type's name.</summary>
    JsonObject WithOrganization(JsonObject row)
    {
        var organization = Find("Academics/StudentOrganizations", (long)Number(row, "studentOrganizationId"));
        row["studentOrganizationName"] ??= Text(organization, "name");
        row["studentOrganizationTypeName"] ??= Text(organization, "studentOrganizationTypeName")
            ?? Text(Find("Academics/StudentOrganizationTypes", (long)Number(organization ?? [], "studentOrganizationTypeId")), "name");
        return row;
    }

    /// <summary>Ledger rows (JsonStore.LedgerRows) with their student, under the names of the transactions grid.</summary>
    IEnumerable<JsonObject> TransactionRows() => LedgerRows()
        .Where(r => TrySplitId(r.Ledger[..^"/AccountLedger".Length], out _, out _))
        .Select(r =>
        {
            TrySplitId(r.Ledger[..^"/AccountLedger".Length], out _, out var studentId);
            var row = WithStudent(studentId, r.Row);
            row["transactionDateTime"] = Field(r.Row, "transactionDate")?.DeepClone();
            row["transactionType"] = Text(r.Row, "transactionTypeName");
            row["term"] = Text(r.Row, "termName");
            return row;
        }).ToList();

    /// <summary>
    /// Each student's balance: the stored account balance (JsonStore.UpdateBalance), or with term ids the
    /// charges less payments of the ledger rows of those terms. Deferred revenue and payment plan balances are
    /// the real server's figures: answered as 0.
    /// </summary>
    JsonArray Balances(string? termIdsJson)
    {
        var termIds = string.IsNullOrEmpty(termIdsJson) ? [] : JsonNode.Parse(termIdsJson) as JsonArray ?? [];
        var termNames = termIds.Count == 0 ? null : termIds.Select(t => NameOf("/Terms", t)).ToHashSet();
        var rows = TransactionRows().Where(r => termNames == null || termNames.Contains(Text(r, "termName"))).ToList();
        var students = termNames == null
            ? Docs("Academics/Students").Select(s => GetId(s) ?? 0).Union(rows.Select(r => (long)Number(r, "studentId")))
            : rows.Select(r => (long)Number(r, "studentId")).Distinct();
        var balances = new JsonArray();
        foreach (var id in students)
        {
            var own = rows.Where(r => (long)Number(r, "studentId") == id).ToList();
            var balance = termNames == null
                ? Number(Find("StudentAccounts/Students", id) ?? [], "accountBalance")
                : own.Where(r => Text(r, "isVoided") != "true").Sum(r => Number(r, "chargeAmount") - Number(r, "paymentAmount"));
            var row = StudentFacts(id);
            row["overallAccountBalance"] = balance;
            row["deferredRevenueBalance"] = 0;
            row["paymentPlanBalance"] = 0;
            row["lastPaymentDate"] = own.Where(r => Text(r, "chargeOrPayment") == "P" && Text(r, "isVoided") != "true")
                .Select(r => Text(r, "transactionDate")).Max();
            balances.Add(row);
        }
        return balances;
    }

    /// <summary>Payment plans kept per student (also those made from a template), with their student.</summary>
    IEnumerable<JsonObject> PaymentPlanRows() =>
        StudentKindRows("StudentAccounts", "PaymentPlans").Concat(StudentKindRows("StudentAccounts", "PaymentPlans/Template"));

    /// <summary>
    /// Funding: each scheduled disbursement of a stored fund source (its fund is the award) and each scheduled
    /// payment of a payment plan, with the student.
    /// </summary>
    IEnumerable<JsonObject> FundingRows()
    {
        foreach (var source in StoredAwards())
        {
            var studentId = (long)Number(source, "studentId");
            var disbursements = (Field(source, "scheduledDisbursements") as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
            foreach (var scheduled in disbursements.DefaultIfEmpty(null))
            {
                var row = StudentFacts(studentId);
                row["paymentOrAward"] = Text(source, "fundName");
                row["type"] = Text(source, "fundName");
                row["status"] = Text(source, "fundSourceStatusName");
                row["studentAcademicYear"] = Text(source, "studentAcademicYearSequence");
                row["amount"] = scheduled == null ? Number(source, "grossAmount") : Number(scheduled, "scheduledAmount");
                row["scheduledDate"] = scheduled == null ? null : Field(scheduled, "scheduledDate")?.DeepClone();
                row["termName"] = scheduled == null ? null : Text(scheduled, "termName") ?? NameOf("/Terms", Field(scheduled, "termId"));
                yield return row;
            }
        }
        foreach (var plan in PaymentPlanRows())
        {
            foreach (var payment in (Field(plan, "scheduledPayments") as JsonArray)?.OfType<JsonObject>() ?? [])
            {
                var row = StudentFacts((long)Number(plan, "studentId"));
                row["paymentOrAward"] = Text(plan, "fundName");
                row["type"] = Text(plan, "fundName");
                row["status"] = Text(payment, "statusName") ?? Text(payment, "status");
                row["amount"] = Number(payment, "paymentAmount");
                row["scheduledDate"] = Field(payment, "scheduledDateTime")?.DeepClone();
                row["termName"] = NameOf("/Terms", Field(payment, "termId"));
                yield return row;
            }
        }
    }

    /// <summary>The stored awards (fund sources), also those kept per student.</summary>
    IEnumerable<JsonObject> StoredAwards() => Docs("FinancialAid/FundSources")
        .SelectMany(d => Field(d, "data") is JsonArray data ? data.OfType<JsonObject>() : new[] { d })
        .Concat(StudentKindRows("FinancialAid", "FundSources"));

    /// <summary>
    /// Projected cash flow by fund (and scheduled funds overdue): each scheduled disbursement of a stored award with
    /// its student, the student's status and the award's fund, where it matches each selection the request makes
    /// (institutions, aid years, student statuses, funds, disbursement statuses, the disbursement dates and, for a
    /// student with a start date, the start dates). A disbursement stores one amount: it is the gross and the net.
    /// </summary>
    IEnumerable<JsonObject> CashFlowRows(JsonObject selections)
    {
        bool Picked(string selection, JsonNode? value) =>
            Field(selections, selection) is not JsonArray { Count: > 0 } picked || picked.Any(p => p?.ToString() == value?.ToString());
        foreach (var source in StoredAwards())
        {
            var studentId = (long)Number(source, "studentId");
            var student = Find("Academics/Students", studentId) ?? [];
            var institutionId = Field(student, "institutionId") ?? Field(DocOf("/Campuses", Field(student, "campusId")) ?? [], "institutionId");
            if (!Picked("institutionIds", institutionId) || !Picked("aidYears", Field(source, "aidYearId")) || !Picked("studentStatuses", Field(student, "statusId"))
                || !Picked("funds", Field(source, "fundId"))
                || !Between(Text(student, "startDate"), Text(selections, "studentStartEDateLow"), Text(selections, "studentStartDateHigh")))
                continue;
            var facts = StudentFacts(studentId);
            var institution = Find("SystemConfiguration/Institutions", long.TryParse(institutionId?.ToString(), out var id) ? id : 0);
            foreach (var scheduled in (Field(source, "scheduledDisbursements") as JsonArray)?.OfType<JsonObject>() ?? [])
            {
                if (!Picked("disbursementStatusIds", Field(scheduled, "scheduledDisbursementStatusId"))
                    || !Between(Text(scheduled, "scheduledDate"), Text(selections, "disbursementScheduleDateLow"), Text(selections, "disbursementScheduleDateHigh")))
                    continue;
                yield return new JsonObject
                {
                    ["institutionCode"] = Text(institution, "code"),
                    ["institutionName"] = Text(institution, "name"),
                    ["personLastName"] = Text(facts, "lastName"),
                    ["personFirstName"] = Text(facts, "firstName"),
                    ["studentIdentifier"] = Text(facts, "studentIdentifier"),
                    ["studentId"] = studentId,
                    ["statusCode"] = Text(facts, "statusCode"),
                    ["statusName"] = Text(facts, "statusName"),
                    ["fundCode"] = Text(Find("FinancialAid/Funds", (long)Number(source, "fundId")), "code"),
                    ["grossAmount"] = Number(scheduled, "scheduledAmount"),
                    ["netAmount"] = Number(scheduled, "scheduledAmount"),
                    ["scheduledDate"] = Field(scheduled, "scheduledDate")?.DeepClone()
                };
            }
        }
    }

    /// <summary>A registration's section, course and term, under the names the grade and attendance models use.</summary>
    void AddSection(JsonObject row, JsonNode? sectionId)
    {
        var section = Find("Academics/TermCourseSections", long.TryParse(sectionId?.ToString(), out var id) ? id : 0);
        var course = DocOf("/Courses", section == null ? null : Field(section, "courseId"));
        var term = DocOf("/Terms", Field(row, "termId") ?? (section == null ? null : Field(section, "termId")));
        row["courseCode"] ??= Text(course, "code");
        row["courseName"] ??= Text(course, "name");
        row["courseSection"] ??= Text(section, "sectionCode");
        row["termName"] ??= Text(term, "name");
        row["termCode"] ??= Text(term, "code");
        row["startDate"] ??= Field(term ?? [], "startDate")?.DeepClone();
        row["endDate"] ??= Field(term ?? [], "endDate")?.DeepClone();
    }

    /// <summary>Registrations (Academics/Registrations) with their grades, section and student; of one term when given.</summary>
    IEnumerable<JsonObject> RegistrationRows(string? termId) => Docs("Academics/Registrations")
        .Where(r => termId == null || Text(r, "termId") == termId)
        .Select(r =>
        {
            var row = WithStudent((long)Number(r, "studentId"), r);
            AddSection(row, Field(r, "termCourseSectionId"));
            row["letterGradeCode"] = Text(r, "letterGrade");
            row["letterGradeName"] = Text(r, "letterGrade");
            row["midtermLetterGradeCode"] = Text(r, "midTermLetterGrade");
            row["midtermLetterGradeName"] = Text(r, "midTermLetterGrade");
            row["comment"] ??= Text(r, "gradeComments");
            return row;
        }).ToList();

    static readonly Regex SectionAttendance = new(@"^Academics/TermCourseSections/(?<section>[0-9]+)/SpecificMeetingTimes/[0-9]+/Attendance$", RegexOptions.IgnoreCase);

    /// <summary>Attendance taken by meeting time of a section, and attendance kept per student, with section and student.</summary>
    IEnumerable<JsonObject> AttendanceRows() => _nodes
        .Select(n => (n.Value, Match: SectionAttendance.Match(n.Key))).Where(n => n.Match.Success)
        .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>().Select(r =>
        {
            var row = WithStudent((long)Number(r, "studentId"), r);
            AddSection(row, n.Match.Groups["section"].Value);
            row["attendanceDate"] = Field(r, "date")?.DeepClone();
            row["attendance"] = Text(r, "attendanceTextValue") ?? Text(r, "statusName");
            return row;
        }))
        .Concat(StudentKindRows("Academics", "Attendance").Select(row =>
        {
            AddSection(row, Field(row, "termCourseSectionId"));
            row["attendanceDate"] = Field(row, "date")?.DeepClone();
            return row;
        })).ToList();

    /// <summary>
    /// The G/L map: one line per transaction type, campus and program (the stored mapping where one was saved),
    /// with their names.
    /// </summary>
    JsonArray GeneralLedgerMap()
    {
        var map = new JsonArray();
        var campuses = _nodes.Where(n => n.Key.EndsWith("/Campuses", StringComparison.OrdinalIgnoreCase) && n.Key.Count(c => c == '/') == 1)
            .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>()).ToList();
        var programs = Docs("Academics/Programs").ToList();
        foreach (var type in Docs("StudentAccounts/TransactionTypes"))
            foreach (var campus in campuses)
                foreach (var program in programs)
                {
                    var line = new JsonObject
                    {
                        ["transactionTypeId"] = GetId(type),
                        ["transactionTypeName"] = Text(type, "name"),
                        ["campusId"] = GetId(campus),
                        ["campusName"] = Text(campus, "name"),
                        ["programId"] = GetId(program),
                        ["programName"] = Text(program, "name")
                    };
                    var saved = Docs("StudentAccounts/TransactionTypes/GeneralLedgerMap").FirstOrDefault(m => SameMapping(m, line));
                    foreach (var (key, value) in saved ?? [])
                        if (Field(line, key) == null) line[key] = value?.DeepClone();
                    line["projectName"] = NameOf("/Projects", Field(line, "projectId"));
                    line["grantName"] = NameOf("/Grants", Field(line, "grantId"));
                    map.Add(line);
                }
        return map;
    }

    static bool SameMapping(JsonObject a, JsonObject b) =>
        new[] { "transactionTypeId", "campusId", "programId" }.All(f => Field(a, f)?.ToString() == Field(b, f)?.ToString());

    /// <summary>
    /// A report file per student asked for: plain text, the student's line and one line per stored row it
    /// covers (no layout: the report service renders the real document).
    /// </summary>
    JsonObject ReportFilesAnswer(string path, JsonObject body, Func<long, IEnumerable<JsonObject>> rowsOf)
    {
        var report = path[(path.LastIndexOf('/') + 1)..];
        var files = new JsonArray();
        foreach (var id in (Field(body, "studentIds") as JsonArray ?? []).Select(s => long.Parse(s!.ToString())))
        {
            files.Add(new JsonObject
            {
                ["isSuccess"] = true,
                ["fileName"] = $"{report}-{id}",
                ["mimeType"] = "text/plain",
                ["dataBase64"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(ReportText(report, id, rowsOf(id))))
            });
        }
        return new JsonObject { ["isSuccess"] = true, ["message"] = "PDF_GENERATED", ["data"] = files };
    }

    /// <summary>A report's plain text for a student: the student's line and one line per row.</summary>
    string ReportText(string report, long id, IEnumerable<JsonObject> rows)
    {
        var student = StudentFacts(id);
        var text = new StringBuilder($"{report}: {Text(student, "name")} ({Text(student, "studentIdentifier") ?? id.ToString()})\n");
        foreach (var row in rows)
            text.AppendLine(string.Join("\t", row.Where(p => p.Value is JsonValue && !student.ContainsKey(p.Key)).Select(p => $"{p.Key}: {p.Value}")));
        return text.ToString();
    }

    /// <summary>
    /// A grid's answer from its rows: the request's filters (equal to, contains, one of), sorts, groups and page,
    /// as {currentPageData | groupedData, totalItemCount}; with summaryOnly the counts per group as chart data.
    /// </summary>
    static IResult GridAnswer(List<JsonObject> rows, JsonObject request, bool summaryOnly)
    {
        var filtered = rows.Where(r => (Field(request, "filters") as JsonArray ?? []).OfType<JsonObject>().All(f => Matches(r, f))).ToList();
        IOrderedEnumerable<JsonObject>? sorted = null;
        foreach (var sort in (Field(request, "sorts") as JsonArray ?? []).OfType<JsonObject>())
        {
            var member = Text(sort, "member") ?? "";
            var descending = Text(sort, "sortDirection") is "1" or "Descending";
            Func<JsonObject, string?> key = r => Text(r, member);
            sorted = sorted == null
                ? descending ? filtered.OrderByDescending(key, ValueOrder) : filtered.OrderBy(key, ValueOrder)
                : descending ? sorted.ThenByDescending(key, ValueOrder) : sorted.ThenBy(key, ValueOrder);
        }
        var ordered = sorted?.ToList() ?? filtered;
        var groups = (Field(request, "groups") as JsonArray ?? []).OfType<JsonObject>().Select(g => Text(g, "member") ?? "").ToList();
        if (summaryOnly)
        {
            var chart = groups.Count == 0 ? new JsonArray() : Groups(ordered, groups, true);
            return Json(new JsonObject { ["currentPageData"] = chart, ["totalItemCount"] = chart.Count });
        }
        var pageSize = (int)Number(request, "pageSize");
        var page = Math.Max(1, (int)Number(request, "page"));
        var shown = pageSize > 0 ? ordered.Skip((page - 1) * pageSize).Take(pageSize).ToList() : ordered;
        return Json(new JsonObject
        {
            ["currentPageData"] = groups.Count > 0 ? new JsonArray() : new JsonArray(shown.Select(r => r.DeepClone()).ToArray()),
            ["groupedData"] = groups.Count > 0 ? Groups(shown, groups, false) : null,
            ["totalItemCount"] = ordered.Count
        });
    }

    const string RegistrationBillingRuns = "StudentAccounts/RegistrationBillingProcess/Summaries";
    const string PendingCharges = "StudentAccounts/PendingCharges";

    /// <summary>The signed-in user's full name, as the server stamps it on what the user starts.</summary>
    string? UserFullName() => _nodes.GetValueOrDefault("SystemConfiguration/UserProfile") is JsonObject profile ? Text(profile, "fullName") : null;

    /// <summary>
    /// A registration billing run: kept as a new ("N") run where its list reads it, with its start, user and
    /// names, answered {batchId, isSuccess, status}. A run for a term bills the term's registrations (PendingCharges).
    /// </summary>
    IResult RegistrationBillingRun(JsonObject posted)
    {
        var run = AddOrReplace(Collection(RegistrationBillingRuns), (JsonObject)posted.DeepClone(), null);
        Set(run, "statusCode", "N");
        Set(run, "dateStarted", DateTimeOffset.Now);
        Set(run, "fullName", UserFullName());
        Set(run, "billingMethodName", NameOf("/BillingMethods", Field(run, "billingMethodId")));
        Set(run, "programName", NameOf("/Programs", Field(run, "programId")));
        Set(run, "termName", NameOf("/Terms", Field(run, "termId")));
        if (Text(run, "termId") is { } termId)
            BillRegistrations(run, termId);
        return Json(new JsonObject { ["batchId"] = GetId(run), ["isSuccess"] = true, ["status"] = "N" });
    }

    /// <summary>
    /// One pending charge per stored registration of the term and charge whose amount the stored records name:
    /// the charges of the registration's course (its transaction types with an amount) or, for a course that names
    /// none, the flat amounts of the fee schedules the run names. A charge already pending or posted for the
    /// registration is not made again. Amounts by rate and units are the real server's figures: not made.
    /// </summary>
    void BillRegistrations(JsonObject run, string termId)
    {
        var scheduleCharges = (Field(run, "feeScheduleList") as JsonArray ?? [])
            .SelectMany(id => FeeScheduleCharges(Find("StudentAccounts/FeeSchedules", long.TryParse(id?.ToString(), out var n) ? n : 0))).ToList();
        var pending = Collection(PendingCharges);
        foreach (var registration in Docs("Academics/Registrations").Where(r => Text(r, "termId") == termId).ToList())
        {
            var course = Find("Academics/Courses", (long)Number(registration, "courseId"));
            var courseCharges = (Field(course ?? [], "courseTransactionTypes") as JsonArray ?? []).OfType<JsonObject>()
                .Where(c => Field(c, "amount") is JsonValue).Select(c => (Type: Field(c, "transactionTypeId"), Amount: Number(c, "amount"))).ToList();
            var studentId = (long)Number(registration, "studentId");
            var student = StudentFacts(studentId);
            foreach (var (type, amount) in courseCharges.Count > 0 ? courseCharges : scheduleCharges)
            {
                bool Billed(JsonObject c) => Text(c, "registrationId") == GetId(registration)?.ToString() && Text(c, "transactionTypeId") == type?.ToString();
                if (pending.OfType<JsonObject>().Any(Billed) || LedgerRows().Any(r => Billed(r.Row))) continue;
                AddOrReplace(pending, new JsonObject
                {
                    ["studentId"] = studentId,
                    ["studentName"] = Text(student, "name"),
                    ["programName"] = Text(student, "programName"),
                    ["transactionTypeId"] = type?.DeepClone(),
                    ["transactionTypeName"] = NameOf("/TransactionTypes", type),
                    ["amount"] = amount,
                    ["termId"] = Field(registration, "termId")?.DeepClone(),
                    ["registrationId"] = GetId(registration),
                    ["registrationBillingProcessId"] = GetId(run)
                }, null);
            }
        }
    }

    /// <summary>The flat amount of each transaction type of a fee schedule's active versions (its first rate band that names one).</summary>
    static IEnumerable<(JsonNode? Type, decimal Amount)> FeeScheduleCharges(JsonObject? schedule) =>
        (Field(schedule ?? [], "feeScheduleVersions") as JsonArray ?? []).OfType<JsonObject>().Where(v => Text(v, "isActive") == "true")
            .SelectMany(v => (Field(v, "feeScheduleTransactionTypes") as JsonArray ?? []).OfType<JsonObject>())
            .Select(t => (Type: Field(t, "transactionTypeId"), Rate: (Field(t, "rates") as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(r => Field(r, "flatAmount") is JsonValue)))
            .Where(t => t.Rate != null).Select(t => (t.Type, Number(t.Rate!, "flatAmount")));

    /// <summary>
    /// Pending charges posted ([{id, transactionDateOption, transactionDate, referenceNumber}]): each becomes a charge
    /// on its student's ledger, dated as chosen ("D") or on its term's start, and leaves the pending list.
    /// </summary>
    IResult PostPendingCharges(JsonArray posted)
    {
        var pending = Collection(PendingCharges);
        var rows = new JsonArray();
        foreach (var item in posted.OfType<JsonObject>())
        {
            if (pending.OfType<JsonObject>().FirstOrDefault(c => GetId(c) == GetId(item)) is not { } charge) continue;
            var date = Text(item, "transactionDateOption") == "D" ? Field(item, "transactionDate") : Field(DocOf("/Terms", Field(charge, "termId")) ?? [], "startDate");
            var row = PostLedgerTransaction($"StudentAccounts/Students/{Text(charge, "studentId")}/AccountLedger", "Charge", new JsonObject
            {
                ["transactionTypeId"] = Field(charge, "transactionTypeId")?.DeepClone(),
                ["amount"] = Field(charge, "amount")?.DeepClone(),
                ["termId"] = Field(charge, "termId")?.DeepClone(),
                ["transactionDateTime"] = date?.DeepClone(),
                ["referenceNumber"] = Field(item, "referenceNumber")?.DeepClone(),
                ["description"] = Text(charge, "transactionTypeName")
            });
            row["registrationId"] = Field(charge, "registrationId")?.DeepClone();
            pending.Remove(charge);
            rows.Add(row.DeepClone());
        }
        return Json(rows);
    }

    /// <summary>The page's own names of the payment frequencies (its radio labels), which the batch list shows as the batch's type.</summary>
    static readonly Dictionary<PaymentFrequencyType, string> FrequencyNames = new()
    {
        [PaymentFrequencyType.Semimonthly] = "SEMI_MONTHLY", [PaymentFrequencyType.Monthly] = "MONTHLY",
        [PaymentFrequencyType.Quarterly] = "QUARTERLY", [PaymentFrequencyType.Days] = "DAYS"
    };

    /// <summary>
    /// A payment plan batch (NewBatch): where the page sends no type, with the name of the payment frequency it sent.
    /// </summary>
    IResult PaymentPlanBatch(JsonObject posted)
    {
        var batch = (JsonObject)posted.DeepClone();
        if (Text(batch, "type") == null && Enum.TryParse<PaymentFrequencyType>(Text(batch, "paymentFrequency"), true, out var frequency))
            Set(batch, "type", FrequencyNames.GetValueOrDefault(frequency));
        return NewBatch("StudentAccounts/PaymentPlanBatches", batch);
    }

    /// <summary>A new batch (charges, payments, payment plans): kept as posted with the date it was added, answered {isSuccess, batchId}.</summary>
    IResult NewBatch(string batches, JsonObject batch)
    {
        AddOrReplace(Collection(batches), batch, null);
        Set(batch, "dateAdded", DateTime.Now);
        return Json(new JsonObject { ["isSuccess"] = true, ["batchId"] = GetId(batch) });
    }

    /// <summary>
    /// A refund calculation asked for ({asofdate, name, refundperiod, termId}): listed as a new ("N") calculation of
    /// that date by the user. Its methods and amounts are the real server's figures: none are made. The status has
    /// no name in the code: its name is blank.
    /// </summary>
    IResult RefundCalculation(string calculations, JsonObject posted)
    {
        var calculation = (JsonObject)posted.DeepClone();
        Set(calculation, "calculationDate", Field(posted, "asofdate")?.DeepClone());
        Set(calculation, "status", "N");
        Set(calculation, "statusName", "");
        Set(calculation, "calculatedByUserName", UserFullName());
        return Json(AddOrReplace(Collection(calculations), calculation, null));
    }

    /// <summary>A payment posted to the ledger (JsonStore.PostLedgerTransaction) keeps the bank account and term it was posted to.</summary>
    IResult PaymentWithBankAccount(string ledger, JsonObject posted)
    {
        var row = PostLedgerTransaction(ledger, "Payment", posted);
        row["bankAccountId"] = Field(posted, "bankAccountId")?.DeepClone();
        row["termId"] = Field(posted, "termId")?.DeepClone();
        return Json(row);
    }

    /// <summary>The lowDate/highDate bounds of a query (Between).</summary>
    static bool InDates(JsonObject doc, string field, IQueryCollection? query) =>
        Between(Text(doc, field), query?["lowDate"].ToString(), query?["highDate"].ToString());

    /// <summary>A date within the bounds; an unset bound (the minimum, or none) bounds nothing, nor does a row without a date.</summary>
    static bool Between(string? text, string? lowText, string? highText)
    {
        static DateTime? Bound(string? text) => DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d) && d.Year > 1 ? d : null;
        if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)) return true;
        var (low, high) = (Bound(lowText), Bound(highText));
        return (low == null || date >= low) && (high == null || date <= high);
    }

    /// <summary>
    /// The ledger's payments (not refunds, not void) posted to the bank account within the dates and not yet
    /// deposited (or, with a deposit's id, taken by that deposit), under the names of the ledger transaction model.
    /// </summary>
    IEnumerable<JsonObject> UndepositedPayments(string bankAccountId, IQueryCollection? query, string? depositId = null) => TransactionRows()
        .Where(r => Text(r, "chargeOrPayment") == "P" && Text(r, "isRefund") != "true" && Text(r, "isVoided") != "true"
            && Text(r, "bankAccountId") == bankAccountId && Text(r, "depositId") == depositId && InDates(r, "transactionDate", query))
        .Select(r =>
        {
            var row = new JsonObject();
            foreach (var name in new[] { "id", "studentId", "studentIdentifier", "transactionTypeId", "transactionTypeName", "transactionNumber", "transactionDate", "paymentAmount", "description", "referenceNumber", "termId", "termName", "bankAccountId", "campusName" })
                if (Field(r, name) is JsonValue value) row[name] = value.DeepClone();
            row["fullName"] = Text(r, "name");
            row["amount"] = Number(r, "paymentAmount");
            return row;
        }).ToList();

    /// <summary>
    /// The stored miscellaneous receipts of the bank account within the dates and not yet deposited (or, with a
    /// deposit's id, taken by that deposit), their transaction date the date and time the receipt form saves.
    /// </summary>
    IEnumerable<JsonObject> UndepositedReceipts(string bankAccountId, IQueryCollection? query, string? depositId = null) => Docs("StudentAccounts/MiscReceiptTransactions")
        .Where(d => Text(d, "bankAccountId") == bankAccountId && Text(d, "depositId") == depositId && InDates(d, "transactionDateTime", query))
        .Select(d =>
        {
            var receipt = (JsonObject)d.DeepClone();
            if (Field(d, "transactionDateTime") is JsonValue date) Set(receipt, "transactionDate", date.DeepClone());
            return receipt;
        }).ToList();

    /// <summary>A bank deposit: kept as posted, and the ledger payments and receipts it lists are deposited by it.</summary>
    IResult Deposit(string deposits, JsonObject posted)
    {
        var deposit = AddOrReplace(Collection(deposits), (JsonObject)posted.DeepClone(), null);
        var ids = (string name) => (Field(posted, name) as JsonArray ?? []).OfType<JsonObject>().Select(GetId).ToHashSet();
        var (payments, receipts) = (ids("accountLedgerTransactions"), ids("miscReceiptTransactions"));
        foreach (var (_, row) in LedgerRows().Where(r => payments.Contains(GetId(r.Row))))
            row["depositId"] = GetId(deposit);
        foreach (var receipt in Docs("StudentAccounts/MiscReceiptTransactions").Where(d => receipts.Contains(GetId(d))))
            Set(receipt, "depositId", GetId(deposit));
        return Json(deposit);
    }

    /// <summary>
    /// A report document the viewer asked for (PdfReports/Documents/{id}, the request kept there): for a report of
    /// ReportDocuments a plain file of the rows it covers for the student of its StudentId parameter and the
    /// student's account balance; other reports are left to the plain store.
    /// </summary>
    IResult? ReportDocument(string documents, long id)
    {
        var asked = Find(documents, id);
        var reportPath = Text(asked, "reportPath") ?? "";
        if (ReportDocuments.FirstOrDefault(d => d.Path.IsMatch(reportPath)) is not { Path: not null } document) return null;
        var parameters = Field(asked!, "parameters") as JsonObject ?? [];
        var studentId = (long)Number(parameters, "StudentId");
        var text = ReportText(Path.GetFileNameWithoutExtension(reportPath), studentId, document.Rows(this, studentId));
        text += $"accountBalance: {Number(Find("StudentAccounts/Students", studentId) ?? [], "accountBalance")}\n";
        return Results.Text(text, "text/plain; charset=utf-8");
    }

    /// <summary>Sort order of field values: numbers by value, other text without case.</summary>
    static readonly Comparer<string?> ValueOrder = Comparer<string?>.Create((a, b) =>
        decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out var y)
            ? x.CompareTo(y) : string.Compare(a, b, StringComparison.OrdinalIgnoreCase));

    /// <summary>Groups by the members in turn: {member, key, items | subgroups, hasSubgroups, itemCount}.</summary>
    static JsonArray Groups(List<JsonObject> rows, List<string> members, bool chart) => new(rows
        .GroupBy(r => Text(r, members[0]) ?? "")
        .Select(g =>
        {
            var inner = members.Count > 1 ? Groups(g.ToList(), members[1..], chart) : null;
            return (JsonNode)new JsonObject
            {
                ["member"] = members[0],
                ["key"] = g.Key,
                [chart ? "subgroups" : "items"] = inner ?? (chart ? [] : new JsonArray(g.Select(r => r.DeepClone()).ToArray())),
                ["hasSubgroups"] = inner != null,
                ["itemCount"] = g.Count()
            };
        }).ToArray());

    /// <summary>A filter (or a composite of them, "and"/"or") holds for a row: values compared as text, without case.</summary>
    static bool Matches(JsonObject row, JsonObject filter)
    {
        if (Field(filter, "filterDescriptors") is JsonArray parts)
        {
            var each = parts.OfType<JsonObject>().Select(p => Matches(row, p)).ToList();
            return each.Count == 0 || (Text(filter, "logicalOperator") is "1" or "Or" ? each.Any(x => x) : each.All(x => x));
        }
        var member = Text(filter, "member");
        if (member == null) return true;
        var actual = Text(row, member) ?? "";
        var value = Field(filter, "value");
        return Text(filter, "operator") switch
        {
            "1" or "Contains" => actual.Contains(value?.ToString() ?? "", StringComparison.OrdinalIgnoreCase),
            "2" or "IsContainedIn" => (value as JsonArray ?? []).Any(v => string.Equals(v?.ToString(), actual, StringComparison.OrdinalIgnoreCase)),
            "3" or "IsNull" => actual.Length == 0,
            _ => string.Equals(actual, value?.ToString(), StringComparison.OrdinalIgnoreCase)
        };
    }
}
