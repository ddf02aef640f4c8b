// Stand-in for the SIS back-end web APIs' data: keeps what the app sends, in memory, as JSON documents per resource path.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace SisApi;

/// <summary>
/// One JSON node per resource path (the path after "/api/", without the query): a JSON array for
/// a collection, a JSON object for a resource the app reads as one object. Nothing is computed:
/// reports, batch runs, evaluations and exports answer from what is stored under their path.
/// Where a caller reads an answer of another form than the stored document (a bare id, a started
/// run, a built model, an imported batch, an integration section by a provider's code) the answer
/// takes that form from what is stored.
/// Field names are kept as sent (web defaults: camelCase) and matched without case.
/// </summary>
public partial class JsonStore
{
    readonly Dictionary<string, JsonNode> _nodes = new(StringComparer.OrdinalIgnoreCase);
    readonly Lock _lock = new();

    /// <summary>Loads the starting documents: { "documents": { "/api/Module/Path": object or array } }.</summary>
    public JsonStore(string seedFile)
    {
        if (!File.Exists(seedFile)) return;
        var seed = JsonNode.Parse(File.ReadAllText(seedFile))?["documents"]?.AsObject();
        foreach (var (path, node) in seed ?? [])
        {
            if (node != null) _nodes[Normalize(path)] = node.DeepClone();
        }
    }

    public IResult Get(string rawPath, IQueryCollection? query = null)
    {
        var path = Normalize(rawPath);
        lock (_lock)
            return ServerWork(new StoreRequest(path, HttpMethods.Get, query, null)) ?? GetStored(path);
    }

    /// <summary>A read answered from what is stored at the path (or, by its shape, near it).</summary>
    IResult GetStored(string path)
    {
        {
            if (SectionByCode.Match(path) is { Success: true } byCode)
            {
                // The integration section that holds a provider of this code, with all its providers.
                var section = (_nodes.GetValueOrDefault(byCode.Groups["sections"].Value) as JsonArray)?.OfType<JsonObject>()
                    .FirstOrDefault(d => Preferences(d).Any(p => string.Equals(Field(p, "code")?.ToString(), byCode.Groups["code"].Value, StringComparison.OrdinalIgnoreCase)));
                return Json(section ?? new JsonObject());
            }
            if (CurrentTaxProcess.Match(path) is { Success: true } current)
            {
                // The open tax slip run of this type; none answers 204, which the app reads as "no run".
                var run = (_nodes.GetValueOrDefault(current.Groups["processes"].Value) as JsonArray)?.OfType<JsonObject>()
                    .LastOrDefault(d => string.Equals(Field(d, "taxProcessType")?.ToString(), current.Groups["type"].Value, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Field(d, "status")?.ToString(), "OPEN", StringComparison.OrdinalIgnoreCase));
                return run == null ? Results.NoContent() : Json(run);
            }
            if (_nodes.TryGetValue(path, out var stored))
                return stored is JsonArray list ? ListResult(path, list) : Json(stored);
            if (ApiShapes.IsSingleton(path))
                return Json(new JsonObject());
            if (TrySplitId(path, out var collection, out var id))
            {
                // A missing document reads as an empty object: callers use GetFromJsonAsync, which
                // throws on 404, and test the fields (Terms/0 for an unset default term).
                var doc = (JsonObject?)Find(collection, id)?.DeepClone() ?? new JsonObject();
                if (doc.Count > 0) ServerFields(collection, doc);
                return Json(doc);
            }
            if (path.EndsWith("/content", StringComparison.OrdinalIgnoreCase)
                && TrySplitId(path[..^"/content".Length], out _, out _))
            {
                // Documents/5/Content: the last file uploaded under Documents/5/, as a base64 string.
                var file = LastUploadUnder(path[..^"content".Length]);
                return file == null ? Results.NotFound() : Json(file["content"]!.DeepClone());
            }
            if (ApiShapes.ReadsParent(path))
                return ListResult(path, _nodes.GetValueOrDefault(path[..path.LastIndexOf('/')]) as JsonArray ?? []);
            if (ReferenceList.Match(path) is { Success: true } reference)
            {
                // ".../ReferenceTypes/Campuses" lists the entries kept in the settings collection of that name.
                var name = reference.Groups["name"].Value;
                var entries = _nodes.GetValueOrDefault($"{reference.Groups["module"].Value}/{name}") as JsonArray
                    ?? _nodes.Where(n => n.Key.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase) && n.Key.Count(c => c == '/') == 1)
                        .Select(n => n.Value).OfType<JsonArray>().FirstOrDefault();
                if (entries != null) return ListResult(path, entries);
            }
            return ListResult(path, []);
        }
    }

    /// <summary>POST and PUT: store the body. A grid query (".../Query") is answered, not stored.</summary>
    public IResult Write(string rawPath, JsonNode? body, bool isPost, IQueryCollection? query = null)
    {
        var path = Normalize(rawPath);
        lock (_lock)
            return ServerWork(new StoreRequest(path, isPost ? HttpMethods.Post : HttpMethods.Put, query, body)) ?? WriteStored(path, body, isPost);
    }

    /// <summary>A write kept at the path as sent (or in the form its path names).</summary>
    IResult WriteStored(string path, JsonNode? body, bool isPost)
    {
        {
            if (isPost && path.EndsWith("/query", StringComparison.OrdinalIgnoreCase))
            {
                // Grid reads (Telerik DataSourceRequest) get the documents stored at the parent path.
                var items = _nodes.GetValueOrDefault(path[..^"/query".Length]) as JsonArray ?? [];
                return Json(new JsonObject
                {
                    ["currentPageData"] = Rows(path[..^"/query".Length], items),
                    ["totalItemCount"] = items.Count
                });
            }
            if (isPost && ApiShapes.IsBuild(path))
                return Json(new JsonObject { ["data"] = AsDocument(body).DeepClone() });
            if (isPost && ApiShapes.IsStartNew(path))
            {
                // The run is kept with what started it; its id names it to the caller.
                var run = AddOrReplace(Collection(path[..path.LastIndexOf('/')]), AsDocument(body), null);
                return Json(new JsonObject { ["Data"] = new JsonArray(new JsonObject { ["Id"] = GetId(run) }) });
            }
            if (isPost && path.EndsWith("/WebRequests", StringComparison.OrdinalIgnoreCase) && body is JsonObject message)
                message["dateAdded"] ??= DateTime.Now;
            if (isPost && LedgerPost.Match(path) is { Success: true } posted && body is JsonObject transaction)
                return Json(PostLedgerTransaction(posted.Groups["ledger"].Value, posted.Groups["kind"].Value, transaction));
            if (isPost && VoidPost.Match(path) is { Success: true } voidPath)
            {
                // Transactions/7/Void marks ledger row 7 void; the page leaves void rows out of the balance.
                var rowId = long.Parse(voidPath.Groups["id"].Value);
                var (ledger, row) = LedgerRows().FirstOrDefault(r => GetId(r.Row) == rowId);
                if (row == null) return Results.NotFound();
                row["isVoided"] = true;
                UpdateBalance(ledger);
                return Json(row);
            }
            if (BatchByPath.Match(path) is { Success: true } batchPath && body is JsonObject batch)
                return Json(SaveBatch(batchPath.Groups["batches"].Value, long.Parse(batchPath.Groups["id"].Value), batch, isPost));
            if (SectionById.IsMatch(path) && body is JsonObject update && Field(update, "preferences") is JsonArray preferences
                && TrySplitId(path, out var sections, out var sectionId))
                return Json(SaveSection(sections, sectionId, update, preferences));
            if (path.EndsWith("/contacts", StringComparison.OrdinalIgnoreCase)
                && body is JsonObject contactsBody && Field(contactsBody, "contacts") is JsonArray contacts)
            {
                // People/5/Contacts is saved as { contacts: [...] }, the whole list at once, and
                // read back as that list.
                var saved = new JsonArray();
                foreach (var contact in contacts.OfType<JsonObject>())
                    AddOrReplace(saved, (JsonObject)contact.DeepClone(), null);
                _nodes[path] = saved;
                return Json(saved);
            }
            if (body is JsonObject wrapper && Field(wrapper, "settings") is JsonArray settings)
            {
                // Institution settings are saved as {appName, settings:[...]} and read back as the
                // list of settings: each one replaces the stored setting of its name.
                var stored = Collection(path);
                foreach (var setting in settings.OfType<JsonObject>())
                {
                    var name = Field(setting, "name")?.ToString();
                    var existing = stored.OfType<JsonObject>().FirstOrDefault(d =>
                        string.Equals(Field(d, "name")?.ToString(), name, StringComparison.OrdinalIgnoreCase));
                    var doc = (JsonObject)setting.DeepClone();
                    doc["appName"] ??= Field(wrapper, "appName")?.DeepClone();
                    if (existing != null)
                        stored.Remove(existing);
                    AddOrReplace(stored, doc, null);
                }
                return Json(stored);
            }
            if (ApiShapes.IsSingleton(path) || _nodes.GetValueOrDefault(path) is JsonObject)
            {
                NumberNewRows(body, _nodes.GetValueOrDefault(path));
                _nodes[path] = body ?? new JsonObject();
                return Json(_nodes[path]);
            }
            if (TrySplitId(path, out var collection, out var id))
            {
                var doc = AsDocument(body);
                return Json(AddOrReplace(Collection(collection), doc, id));
            }
            var list = Collection(path);
            if (body is JsonArray many)
            {
                var saved = new JsonArray();
                foreach (var item in many.ToList())
                {
                    many.Remove(item);
                    var doc = AddOrReplace(list, AsDocument(item), null);
                    saved.Add(doc.DeepClone());
                }
                return Json(saved);
            }
            var single = AddOrReplace(list, AsDocument(body), null);
            return isPost && ApiShapes.AnswersId(path) ? Json(JsonValue.Create(GetId(single))!) : Json(single);
        }
    }

    /// <summary>A multipart POST: every file (as base64 "content") with the form fields, one document each.</summary>
    public async Task<IResult> Upload(string rawPath, IFormCollection form)
    {
        if (BatchUpload.Match(Normalize(rawPath)) is { Success: true } upload)
            return await ImportBatch(upload.Groups["batches"].Value, int.Parse(upload.Groups["type"].Value), form);

        var docs = new List<JsonObject>();
        foreach (var file in form.Files)
        {
            using var stream = new MemoryStream();
            await file.CopyToAsync(stream);
            var doc = FormFields(form);
            doc["name"] = file.Name;
            doc["fileName"] = file.FileName;
            doc["contentType"] = file.ContentType;
            doc["length"] = file.Length;
            doc["content"] = Convert.ToBase64String(stream.ToArray());
            docs.Add(doc);
        }
        if (docs.Count == 0) docs.Add(FormFields(form));

        var path = Normalize(rawPath);
        lock (_lock)
        {
            var list = Collection(path);
            JsonObject last = null!;
            foreach (var doc in docs)
            {
                last = AddOrReplace(list, doc, null);
                if (doc["fileName"] == null) continue;
                // The upload result its caller reads: the file is kept under its path and id.
                doc["uploaded"] = true;
                doc["errorCode"] = 0;
                doc["storedFileName"] = $"{path}/{GetId(doc)}/{doc["fileName"]}";
                doc["storageIdentifier"] = doc["storedFileName"]!.DeepClone();
                doc["originalName"] = doc["fileName"]!.DeepClone();
            }
            return ApiShapes.AnswersUploadList(path) ? Json(new JsonArray(docs.Select(d => d.DeepClone()).ToArray())) : Json(last);
        }
    }

    public IResult Delete(string rawPath, IQueryCollection? query = null)
    {
        var path = Normalize(rawPath);
        lock (_lock)
            return ServerWork(new StoreRequest(path, HttpMethods.Delete, query, null)) ?? DeleteStored(path);
    }

    IResult DeleteStored(string path)
    {
        {
            if (TrySplitId(path, out var collection, out var id))
            {
                var list = _nodes.GetValueOrDefault(collection) as JsonArray;
                var doc = list?.OfType<JsonObject>().FirstOrDefault(d => GetId(d) == id);
                if (doc == null) return Results.NotFound();
                list!.Remove(doc);
                return Json(doc);
            }
            if (_nodes.Remove(path, out var removed))
                return Json(removed);

            // ".../{Field}/{value}", e.g. UserProfile/AppPreferences/Name/x: remove by a field's value.
            var segments = path.Split('/');
            if (segments.Length >= 3
                && _nodes.GetValueOrDefault(string.Join('/', segments[..^2])) is JsonArray byField)
            {
                var value = Uri.UnescapeDataString(segments[^1]);
                var matches = byField.OfType<JsonObject>()
                    .Where(d => string.Equals(Field(d, segments[^2])?.ToString(), value, StringComparison.OrdinalIgnoreCase))
                    .ToList();
                foreach (var match in matches) byField.Remove(match);
                if (matches.Count > 0) return Json(new JsonArray(matches.ToArray<JsonNode?>()));
            }
            return Results.NotFound();
        }
    }

    static readonly Regex SectionByCode = new(@"^(?<sections>[^/]+/IntegrationSections)/Code/(?<code>[^/]+)$", RegexOptions.IgnoreCase);
    static readonly Regex ReferenceList = new(@"^(?<module>[^/]+)/ReferenceTypes/(?<name>[^/]+)$", RegexOptions.IgnoreCase);
    static readonly Regex CurrentTaxProcess = new(@"^(?<processes>[^/]+/TaxStudentProcesses)/Type/(?<type>[^/]+)/Current$", RegexOptions.IgnoreCase);
    static readonly Regex LedgerPost = new(@"^(?<ledger>[^/]+/Students/[0-9]+/AccountLedger)/(?<kind>Charge|Payment|Refund)Transactions$", RegexOptions.IgnoreCase);
    static readonly Regex VoidPost = new(@"^[^/]+/Transactions/(?<id>[0-9]+)/Void$", RegexOptions.IgnoreCase);
    static readonly Regex SectionById = new(@"^[^/]+/IntegrationSections/[0-9]+$", RegexOptions.IgnoreCase);
    static readonly Regex BatchUpload = new(@"^(?<batches>[^/]+/BatchImport)/-?[0-9]+/Type/(?<type>[0-9]+)$", RegexOptions.IgnoreCase);
    static readonly Regex BatchByPath = new(@"^(?<batches>[^/]+/BatchImport)/(?<id>[0-9]+)$", RegexOptions.IgnoreCase);

    static IEnumerable<JsonObject> Preferences(JsonObject section) =>
        (Field(section, "integrationPreferences") as JsonArray)?.OfType<JsonObject>() ?? [];

    /// <summary>
    /// Saving a section's providers ({sectionId, defaultPreference, preferences}): each provider
    /// sent replaces the stored one of its id, and the default is the one named.
    /// </summary>
    JsonObject SaveSection(string sections, long id, JsonObject update, JsonArray preferences)
    {
        var section = Find(sections, id) ?? AddOrReplace(Collection(sections), new JsonObject { ["integrationPreferences"] = new JsonArray() }, id);
        if (Field(section, "integrationPreferences") is not JsonArray stored)
            section["integrationPreferences"] = stored = new JsonArray();
        foreach (var preference in preferences.OfType<JsonObject>())
            AddOrReplace(stored, (JsonObject)preference.DeepClone(), GetId(preference));
        var defaultId = Field(update, "defaultPreference")?.GetValue<long>() ?? 0;
        section["defaultPreference"] = defaultId;
        foreach (var preference in stored.OfType<JsonObject>())
            preference["isDefault"] = GetId(preference) == defaultId;
        return section;
    }

    /// <summary>
    /// A CSV file imported as a batch of the entity type: the batch (open, "Imported") in the
    /// BatchImport collection and one row per line under BatchImport/{id}/Details, the line's
    /// fields as JSON keyed by the header's names.
    /// </summary>
    async Task<IResult> ImportBatch(string batches, int entityTypeId, IFormCollection form)
    {
        var file = form.Files.FirstOrDefault();
        if (file == null)
            return Json(new JsonObject { ["isSuccess"] = false, ["message"] = "No file was sent." });
        using var reader = new StreamReader(file.OpenReadStream());
        var lines = (await reader.ReadToEndAsync()).Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
        if (lines.Count < 2)
            return Json(new JsonObject { ["isSuccess"] = false, ["message"] = $"{file.FileName} holds no rows under its header." });
        var header = CsvFields(lines[0]);

        lock (_lock)
        {
            var profile = _nodes.GetValueOrDefault("SystemConfiguration/UserProfile") as JsonObject;
            var batch = AddOrReplace(Collection(batches), new JsonObject
            {
                ["entityTypeId"] = entityTypeId,
                ["entityType"] = Enum.GetName((SystemConfigurationConstantListsValues.EntityTypesEnum)entityTypeId),
                ["batchStatusId"] = (int)ProcessBatchStatusEnum.Imported,
                ["batchStatus"] = nameof(ProcessBatchStatusEnum.Imported),
                ["batchStatusDate"] = DateTimeOffset.Now,
                ["personName"] = profile == null ? null : Field(profile, "fullName")?.DeepClone(),
                ["fileName"] = file.FileName
            }, null);
            var id = GetId(batch)!.Value;
            var details = Collection($"{batches}/{id}/Details");
            foreach (var line in lines.Skip(1))
            {
                var values = CsvFields(line);
                var row = new JsonObject();
                for (var i = 0; i < header.Count; i++)
                    row[header[i]] = i < values.Count ? values[i] : "";
                row["Errors"] = new JsonArray();
                AddOrReplace(details, new JsonObject
                {
                    ["batchProcessId"] = id,
                    ["status"] = nameof(ProcessBatchStatusEnum.Imported),
                    ["batchDetailJson"] = row.ToJsonString(Output)
                }, null);
            }
            return Json(new JsonObject
            {
                ["isSuccess"] = true,
                ["recordsAdded"] = lines.Count - 1,
                ["exceptionCount"] = 0,
                ["message"] = $"{lines.Count - 1} rows of {file.FileName} imported into batch {id}."
            });
        }
    }

    /// <summary>
    /// A batch saved (PUT: a cancel sends its new status id) or posted (POST): the status name
    /// follows the id, and the batch's rows take the batch's status.
    /// </summary>
    /// <summary>
    /// A posted charge, payment or refund becomes a row of the student's ledger (".../AccountLedger/Transactions"):
    /// a charge adds to what the student owes, a payment takes from it and a refund gives back, as a negative payment.
    /// Row ids run across all ledgers, because a void names the row by id alone.
    /// </summary>
    JsonObject PostLedgerTransaction(string ledger, string kind, JsonObject posted)
    {
        var charge = kind.Equals("Charge", StringComparison.OrdinalIgnoreCase);
        var refund = kind.Equals("Refund", StringComparison.OrdinalIgnoreCase);
        var typeId = Field(posted, charge ? "transactionTypeId" : refund ? "refundTypeId" : "paymentTypeId");
        var amount = decimal.TryParse(Field(posted, charge ? "amount" : "transactionAmount")?.ToString(),
            System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : 0;
        var id = LedgerRows().Select(r => GetId(r.Row) ?? 0).DefaultIfEmpty(0).Max() + 1;
        var row = new JsonObject
        {
            ["id"] = id,
            ["transactionNumber"] = id,
            ["termName"] = NameOf("/Terms", Field(posted, "termId")),
            ["transactionDate"] = Field(posted, "transactionDateTime")?.DeepClone(),
            ["transactionTypeId"] = typeId?.DeepClone(),
            ["transactionTypeName"] = NameOf("/TransactionTypes", typeId) ?? Field(posted, "paymentTypeName")?.ToString(),
            ["referenceNumber"] = Field(posted, "referenceNumber")?.DeepClone(),
            ["description"] = Field(posted, "description")?.DeepClone(),
            ["chargeOrPayment"] = charge ? "C" : "P",
            ["chargeAmount"] = charge ? amount : 0,
            ["paymentAmount"] = charge ? 0 : refund ? -amount : amount,
            ["isRefund"] = refund,
            ["isVoided"] = false
        };
        Collection(ledger + "/Transactions").Add(row);
        UpdateBalance(ledger);
        return row;
    }

    /// <summary>The student's account balance (".../Students/5" accountBalance): charges less payments, void rows left out.</summary>
    void UpdateBalance(string ledger)
    {
        static decimal Amount(JsonObject row, string name) =>
            decimal.TryParse(Field(row, name)?.ToString(), System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : 0;
        var balance = ((_nodes.GetValueOrDefault(ledger + "/Transactions") as JsonArray)?.OfType<JsonObject>() ?? [])
            .Where(r => Field(r, "isVoided")?.ToString() != "true")
            .Sum(r => Amount(r, "chargeAmount") - Amount(r, "paymentAmount"));
        if (!TrySplitId(ledger[..^"/AccountLedger".Length], out var students, out var id)) return;
        var student = Find(students, id) ?? AddOrReplace(Collection(students), new JsonObject(), id);
        student["accountBalance"] = balance;
    }

    /// <summary>Every ledger row, with its ledger (".../Students/5/AccountLedger").</summary>
    IEnumerable<(string Ledger, JsonObject Row)> LedgerRows() => _nodes
        .Where(n => n.Key.EndsWith("/AccountLedger/Transactions", StringComparison.OrdinalIgnoreCase))
        .SelectMany(n => (n.Value as JsonArray ?? []).OfType<JsonObject>().Select(r => (n.Key[..^"/Transactions".Length], r)));

    /// <summary>The name of the document with this id in a stored collection whose path ends so (".../Terms").</summary>
    string? NameOf(string collectionEnd, JsonNode? id) => LinkedField(collectionEnd, id?.ToString(), "name");

    /// <summary>A field of the record with this id in a stored collection whose path ends so.</summary>
    string? LinkedField(string collectionEnd, string? id, string field) =>
        long.TryParse(id, out var n)
            ? _nodes.Where(c => c.Key.EndsWith(collectionEnd, StringComparison.OrdinalIgnoreCase))
                .SelectMany(c => c.Value as JsonArray ?? []).OfType<JsonObject>()
                .Where(d => GetId(d) == n).Select(d => Field(d, field)?.ToString()).FirstOrDefault(f => f != null)
            : null;

    JsonObject SaveBatch(string batches, long id, JsonObject batch, bool isPost)
    {
        var doc = AddOrReplace(Collection(batches), (JsonObject)batch.DeepClone(), id);
        var statusId = isPost ? (int)ProcessBatchStatusEnum.Posted : Field(doc, "batchStatusId")?.GetValue<int>() ?? 0;
        var status = Enum.GetName((ProcessBatchStatusEnum)statusId);
        doc.Remove(doc.FirstOrDefault(p => string.Equals(p.Key, "batchStatusId", StringComparison.OrdinalIgnoreCase)).Key ?? "batchStatusId");
        doc.Remove(doc.FirstOrDefault(p => string.Equals(p.Key, "batchStatus", StringComparison.OrdinalIgnoreCase)).Key ?? "batchStatus");
        doc["batchStatusId"] = statusId;
        doc["batchStatus"] = status;
        doc["batchStatusDate"] = DateTimeOffset.Now;
        foreach (var row in (_nodes.GetValueOrDefault($"{batches}/{id}/Details") as JsonArray)?.OfType<JsonObject>() ?? [])
            row["status"] = status;
        return doc;
    }

    /// <summary>The fields of one CSV line: separated by commas, a field in double quotes may hold commas and "" for a quote.</summary>
    static List<string> CsvFields(string line)
    {
        var fields = new List<string>();
        var field = new System.Text.StringBuilder();
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            var c = line[i];
            if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
            else if (c == '"') quoted = !quoted;
            else if (c == ',' && !quoted) { fields.Add(field.ToString().Trim()); field.Clear(); }
            else field.Append(c);
        }
        fields.Add(field.ToString().Trim());
        return fields;
    }

    static string Normalize(string path)
    {
        path = path.Trim('/');
        return path.StartsWith("api/", StringComparison.OrdinalIgnoreCase) ? path[4..].Trim('/') : path;
    }

    /// <summary>"Terms/5" names document 5 of "Terms", unless the app reads that path as a list.</summary>
    static bool TrySplitId(string path, out string collection, out long id)
    {
        var slash = path.LastIndexOf('/');
        collection = slash > 0 ? path[..slash] : "";
        id = 0;
        return slash > 0 && long.TryParse(path[(slash + 1)..], out id) && !ApiShapes.IsList(path);
    }

    /// <summary>The Query API answers in the OData form { "value": [...] }.</summary>
    IResult ListResult(string path, JsonArray list) =>
        path.StartsWith("Query/", StringComparison.OrdinalIgnoreCase)
            ? Json(new JsonObject { ["value"] = Rows(path, list) })
            : Json(Rows(path, list));

    /// <summary>A copy of the stored rows of a list with the fields the server adds to each (see ServerFields).</summary>
    JsonArray Rows(string path, JsonArray list)
    {
        var rows = (JsonArray)list.DeepClone();
        foreach (var row in rows.OfType<JsonObject>()) ServerFields(path, row);
        return rows;
    }

    JsonArray Collection(string path)
    {
        if (_nodes.GetValueOrDefault(path) is not JsonArray list)
        {
            list = [];
            _nodes[path] = list;
        }
        return list;
    }

    JsonObject? Find(string collection, long id) =>
        (_nodes.GetValueOrDefault(collection) as JsonArray)?.OfType<JsonObject>().FirstOrDefault(d => GetId(d) == id);

    /// <summary>Replaces the document with the same id, or adds it (the next id when it has none).</summary>
    static JsonObject AddOrReplace(JsonArray list, JsonObject doc, long? id)
    {
        id ??= GetId(doc);
        if (id is null or 0)
            id = list.OfType<JsonObject>().Select(d => GetId(d) ?? 0).DefaultIfEmpty(0).Max() + 1;
        SetId(doc, id.Value);

        var existing = list.OfType<JsonObject>().FirstOrDefault(d => GetId(d) == id);
        NumberNewRows(doc, existing);
        if (existing != null)
            list[list.IndexOf(existing)] = doc;
        else
            list.Add(doc);
        return doc;
    }

    /// <summary>
    /// Rows of a saved document's lists (at any depth) sent with an id of 0 or below (a new row, or a grid's
    /// temporary -100, -101, ...) get the next id of their list, above every id the list holds or held when last saved.
    /// </summary>
    static void NumberNewRows(JsonNode? node, JsonNode? before)
    {
        if (node is JsonObject doc)
            foreach (var (name, value) in doc.ToList())
                NumberNewRows(value, before is JsonObject old ? Field(old, name) : null);
        if (node is not JsonArray rows) return;
        var oldRows = (before as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
        var next = rows.OfType<JsonObject>().Concat(oldRows).Select(r => GetId(r) ?? 0).Append(0).Max();
        foreach (var row in rows.OfType<JsonObject>())
        {
            if (GetId(row) <= 0) SetId(row, ++next);
            NumberNewRows(row, oldRows.FirstOrDefault(r => GetId(r) == GetId(row)));
        }
    }

    JsonObject? LastUploadUnder(string prefix) => _nodes
        .Where(n => n.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        .SelectMany(n => n.Value as JsonArray ?? [])
        .OfType<JsonObject>()
        .LastOrDefault(d => d["content"] is JsonValue);

    /// <summary>A bare value (or no body) is kept as { "value": ... }, so it can carry an id.</summary>
    static JsonObject AsDocument(JsonNode? body) => body switch
    {
        JsonObject doc => doc,
        null => new JsonObject(),
        _ => new JsonObject { ["value"] = body.DeepClone() }
    };

    static JsonObject FormFields(IFormCollection form)
    {
        var doc = new JsonObject();
        foreach (var (key, value) in form) doc[key] = value.ToString();
        return doc;
    }

    static JsonNode? Field(JsonObject doc, string name) =>
        doc.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    static long? GetId(JsonObject doc) => Field(doc, "id") switch
    {
        JsonValue v when v.TryGetValue(out long n) => n,
        JsonValue v when v.TryGetValue(out string? s) && long.TryParse(s, out var n) => n,
        _ => null
    };

    static void SetId(JsonObject doc, long id)
    {
        var name = doc.FirstOrDefault(p => string.Equals(p.Key, "id", StringComparison.OrdinalIgnoreCase)).Key ?? "id";
        doc[name] = id;
    }

    static readonly JsonSerializerOptions Output = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static IResult Json(JsonNode node) =>
        Results.Content(node.ToJsonString(Output), "application/json; charset=utf-8");
}
