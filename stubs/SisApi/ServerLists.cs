// Stand-in for the SIS back-end web APIs: the lists that only the server owns, computed where .NET can (countries, time zones, award years from today's date) and otherwise made of the members the app's code names; the states and counties kept under their country, the municipalities and zip codes under their counties; lists one module reads from another's records; the provisioning check.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace SisApi;

public partial class JsonStore
{
    /// <summary>Where the countries are kept from their first read on, so that the countries settings page edits the list every module reads.</summary>
    const string CountriesPath = "SystemConfiguration/Countries";

    /// <summary>Where a saved status type (its customization, valid next types and excluded institutions) is kept by the plain store.</summary>
    const string StatusTypesPath = "SystemConfiguration/Statuses/StatusTypes";

    /// <summary>Lists answered as computed: the read's path pattern and its members.</summary>
    static readonly (Regex Path, Func<JsonArray> Members)[] OwnedLists =
    [
        (Owned("[^/]+/TimeZones"), TimeZones),
        (Owned("[^/]+/ReferenceTypes/RoleTypes"), RoleTypes),
        (Owned("Academics/SapStatusTypes"), () => Named(false, "SAPMET", "SAPNOTMET", "SAPPROBATION", "SAPWARNING")),
        (Owned("FinancialAid/AwardingStatusTypes"), () => Named(false, "Pending")),
        (Owned("FinancialAid/FundTypes"), () => Numbered(FundTypeIds)),
        (Owned("Communications/EmailDefinitions/EmailTypes"), () => Named(true, "NEWAPP", "NOTIFICATION", "WORKFLOW")),
        (Owned("FinancialAid/AidYears"), AidYears),
    ];

    /// <summary>Award years listed before the current one (and one after it).</summary>
    const int PreviousAidYears = 3;

    /// <summary>Lists one module reads from what another module stores: the read's path and the stored collection.</summary>
    static readonly (string Read, string Stored)[] SharedLists =
    [
        ("Facilities/Terms", "Academics/Terms"),
        ("FinancialAid/GradeLevels", "Academics/GradeLevels"),
    ];

    /// <summary>Where the rooms of each building are kept (Buildings/5/Rooms) and where a room assignment is kept.</summary>
    static readonly Regex BuildingRooms = Owned("Facilities/Buildings/(?<building>[0-9]+)/Rooms");
    const string RoomAssignmentsPath = "Facilities/RoomAssignments";

    static readonly Regex RoomsRead = Owned("Facilities/Rooms");
    static readonly Regex RoomAssign = Owned("Facilities/Rooms/(?<room>[0-9]+)/RoomAssignments(/(?<id>[0-9]+))?");
    static readonly Regex TermRoomAssignments = Owned("Facilities/Terms/(?<term>[0-9]+)/RoomAssignments");

    /// <summary>Checks answered as a bare boolean: true when every field sent is filled (the real check is the sign-in provider's).</summary>
    static readonly Regex FilledCheck = Owned("SystemConfiguration/Organization/AccountProvisioning/Validate");

    /// <summary>
    /// Status types by the ids the pages compare StatusTypeId with (13 new prospects, 15 and 20
    /// application defaults, 30-36 admission and enrollment, 50-65 standing, leave and withdrawal,
    /// 70 and 80 completion). The code names no names for them: each is named by its id.
    /// </summary>
    static readonly int[] StatusTypeIds = [13, 15, 20, 30, 33, 35, 36, 50, 55, 60, 65, 70, 80];

    /// <summary>Fund types by the ids the aid pages compare FundTypeId with (3 and 8 take origination fees, 8 an overpayment, 9 bank fees); the code names no names for them.</summary>
    static readonly int[] FundTypeIds = [3, 8, 9];

    /// <summary>Role type 4 is the one the role and user pages treat as advisor; the others are the members of RoleType.</summary>
    const int AdvisorRoleTypeId = 4;

    /// <summary>Rows whose type name the server joins from a list above: (list path, type id field, name field, type list path, field of the type).</summary>
    static readonly (string List, string IdField, string NameField, string Types, string TypeField)[] TypeJoins =
    [
        ("FinancialAid/AcademicYearAwardingStatuses", "awardingStatusTypeId", "awardingStatusTypeName", "FinancialAid/AwardingStatusTypes", "name"),
        ("Communications/EmailDefinitions", "emailTypeId", "emailTypeCode", "Communications/EmailDefinitions/EmailTypes", "code"),
    ];

    static readonly Regex CountriesRead = Owned("[^/]+/Countries");

    /// <summary>
    /// Places kept under a country, read and saved ({data:[...]}) by every module at the path of their parents:
    /// the path (each parent's id in a group named as the row's field that holds it) and where the rows are kept.
    /// </summary>
    static readonly (Regex Path, string Stored)[] Places =
    [
        (Owned("[^/]+/Countries/(?<countryId>[0-9]+)/States"), "SystemConfiguration/States"),
        (Owned("[^/]+/Countries/(?<countryId>[0-9]+)/States/(?<stateId>[0-9]+)/Counties"), CountiesKept),
        (Owned("[^/]+/Countries/Municipalities"), MunicipalitiesKept),
        (Owned("[^/]+/Countries/Zipcodes"), ZipcodesKept),
    ];
    const string CountiesKept = "SystemConfiguration/Counties";
    const string MunicipalitiesKept = "SystemConfiguration/Municipalities";
    const string ZipcodesKept = "SystemConfiguration/Zipcodes";

    /// <summary>Where the links between counties and municipalities are kept (county, municipality and the county's state).</summary>
    const string CountyMunicipalitiesPath = "SystemConfiguration/CountyMunicipalities";

    /// <summary>The two sides that save county-municipality links inside their rows: where the side is kept, its rows' field of links and the link's field that names the row.</summary>
    static readonly (string Stored, string Links, string Own)[] LinkSides =
    [
        (CountiesKept, "municipalities", "countyId"),
        (MunicipalitiesKept, "counties", "municipalityId"),
    ];

    /// <summary>The links of one county or of one municipality.</summary>
    static readonly Regex LinksRead = Owned("[^/]+/Countries/(?:Counties/(?<countyId>[0-9]+)/Municipalities|Municipalities/(?<municipalityId>[0-9]+)/Counties)");

    /// <summary>A country's or a county's municipalities: those linked to a county of that country (and state and county id).</summary>
    static readonly Regex MunicipalitiesRead = Owned("[^/]+/Countries/(?<countryId>[0-9]+)(?:/States/(?<stateId>[0-9]+)/Counties/(?<countyId>[0-9]+))?/Municipalities");

    /// <summary>Zip codes read by the locations (county and municipality) saved in each: the zip codes of a municipality, or the locations of a zip code.</summary>
    static readonly Regex ZipcodesRead = Owned("[^/]+/Countries/[0-9]+/States/[0-9]+/Counties/(?<countyId>[0-9]+)/Municipalities/(?<municipalityId>[0-9]+)/Zipcodes");
    static readonly Regex ZipcodeLocations = Owned("[^/]+/Countries/Zipcodes/(?<code>[^/]+)/Locations");
    static readonly Regex StatusTypeLists = new($"^{StatusTypesPath}/(?<id>[0-9]+)/(?<list>ValidNext|ExcludedInstitutionIds)$", RegexOptions.IgnoreCase);

    partial void ServerLists(StoreRequest request, ref IResult? answer)
    {
        var path = request.Path;
        if (request.IsGet && CountriesRead.IsMatch(path))
            answer = ListResult(path, StoredCountries());
        else if (!request.IsGet && !request.IsDelete && path.Equals(CountriesPath, StringComparison.OrdinalIgnoreCase)
            && request.Body is JsonObject countriesBody && Field(countriesBody, "data") is JsonArray sent)
            answer = Json(SaveRows(StoredCountries(), sent));
        else if (Places.FirstOrDefault(p => p.Path.IsMatch(path)) is { Path: { } placePath, Stored: { } keptAt })
        {
            // A read lists the rows whose parents are the path's; a save keeps each row sent under its own parents.
            var parents = placePath.Match(path).Groups.Values.Where(g => g.Name != "0").ToList();
            if (request.IsGet)
                answer = ListResult(path, Copies(Collection(keptAt).OfType<JsonObject>()
                    .Where(row => parents.All(parent => (GetId(row, parent.Name) ?? 0).ToString() == parent.Value))));
            else if (request.Body is JsonObject placesBody && Field(placesBody, "data") is JsonArray placeRows)
                answer = Json(SaveRows(Collection(keptAt), placeRows, row => KeepLinks(keptAt, row)));
        }
        else if (request.IsGet && LinksRead.Match(path) is { Success: true } linksOf)
            answer = ListResult(path, Copies(Collection(CountyMunicipalitiesPath).OfType<JsonObject>().Where(link => Names(link, linksOf))));
        else if (request.IsGet && MunicipalitiesRead.Match(path) is { Success: true } municipalitiesOf)
        {
            // The municipalities linked to a county (its row, with its id as countyId) that lies where the path says.
            var linked = Collection(CountyMunicipalitiesPath).OfType<JsonObject>()
                .Where(link => Find(CountiesKept, GetId(link, "countyId") ?? 0) is { } county && Names(new JsonObject
                {
                    ["countryId"] = Field(county, "countryId")?.DeepClone(), ["stateId"] = Field(county, "stateId")?.DeepClone(), ["countyId"] = GetId(county)
                }, municipalitiesOf))
                .Select(link => GetId(link, "municipalityId")).ToHashSet();
            answer = ListResult(path, Copies(Collection(MunicipalitiesKept).OfType<JsonObject>().Where(m => linked.Contains(GetId(m)))));
        }
        else if (request.IsGet && ZipcodesRead.Match(path) is { Success: true } zipcodesOf)
            answer = ListResult(path, Copies(Collection(ZipcodesKept).OfType<JsonObject>()
                .Where(zip => Kept(Field(zip, "countiesMunicipalities")).Any(location => Names(location, zipcodesOf)))));
        else if (request.IsGet && ZipcodeLocations.Match(path) is { Success: true } locationsOf)
            answer = ListResult(path, new JsonArray(Collection(ZipcodesKept).OfType<JsonObject>()
                .Where(zip => Names(zip, locationsOf)).SelectMany(zip => Kept(Field(zip, "countiesMunicipalities")))
                .Select(location => (JsonNode)WithCountyState((JsonObject)location.DeepClone())).ToArray()));
        else if (request.IsGet && OwnedLists.FirstOrDefault(l => l.Path.IsMatch(path)).Members is { } members)
            answer = Json(members());
        else if (request.IsGet && path.Equals(StatusTypesPath, StringComparison.OrdinalIgnoreCase))
            answer = Json(StatusTypes());
        else if (request.IsGet && SharedLists.FirstOrDefault(l => l.Read.Equals(path, StringComparison.OrdinalIgnoreCase)).Stored is { } stored)
            answer = Json(Rows(stored, _nodes.GetValueOrDefault(stored) as JsonArray ?? []));
        else if (request.IsPut && FilledCheck.IsMatch(path))
            answer = Json(JsonValue.Create((request.Body as JsonObject ?? []).All(f => !string.IsNullOrWhiteSpace(f.Value?.ToString()))));
        else if (request.IsGet && RoomsRead.IsMatch(path))
        {
            // The rooms of the usage asked for (their room type's) in the campus's buildings, with the beds left in the term.
            var (usage, campus, term) = (Query(request, "roomUsage"), Query(request, "campusId"), Query(request, "termId"));
            answer = Json(new JsonArray(Rooms()
                .Where(r => usage == "" || StoredById("RoomTypes", Field(r, "roomTypeId")) is { } type && Field(type, "roomUsage")?.ToString() == usage)
                .Where(r => campus == "" || Find("Facilities/Buildings", GetId(r, "buildingId") ?? 0) is { } building && Field(building, "campusId")?.ToString() == campus)
                .Select(r =>
                {
                    var taken = RoomAssignments().Count(a => Field(a, "roomId")?.ToString() == GetId(r)?.ToString() && Field(a, "termId")?.ToString() == term);
                    r["vacancyCount"] = (GetId(r, "capacity") ?? 0) - taken;
                    return (JsonNode)r;
                }).ToArray()));
        }
        else if (RoomAssign.Match(path) is { Success: true } assign && (request.IsPost || request.IsDelete))
        {
            // A person assigned to a room for a term, answered with the assignment's id; a delete takes it out.
            if (request.IsDelete)
            {
                var list = Collection(RoomAssignmentsPath);
                list.Remove(list.OfType<JsonObject>().FirstOrDefault(a => GetId(a)?.ToString() == assign.Groups["id"].Value));
                answer = Results.Ok();
            }
            else
            {
                var doc = (JsonObject)(request.Body as JsonObject ?? []).DeepClone();
                doc["roomId"] = long.Parse(assign.Groups["room"].Value);
                answer = Json(JsonValue.Create(GetId(AddOrReplace(Collection(RoomAssignmentsPath), doc, null)))!);
            }
        }
        else if (request.IsGet && TermRoomAssignments.Match(path) is { Success: true } termAssignments)
        {
            // The term's assignments (in the campus's buildings) with their room, building and term.
            var rooms = Rooms();
            answer = Json(new JsonArray(RoomAssignments()
                .Where(a => Field(a, "termId")?.ToString() == termAssignments.Groups["term"].Value)
                .Select(a => (Assignment: (JsonObject)a.DeepClone(), Room: rooms.FirstOrDefault(r => GetId(r)?.ToString() == Field(a, "roomId")?.ToString())))
                .Where(x => Query(request, "campusId") == "" || Find("Facilities/Buildings", GetId(x.Room ?? [], "buildingId") ?? 0) is { } building && Field(building, "campusId")?.ToString() == Query(request, "campusId"))
                .Select(x =>
                {
                    foreach (var (field, from) in new[] { ("roomName", "name"), ("roomNumber", "roomNumber"), ("floorNumber", "floorNumber"), ("buildingName", "buildingName") })
                        x.Assignment[field] = Field(x.Room ?? [], from)?.DeepClone();
                    x.Assignment["termName"] = NameOf("Academics/Terms", Field(x.Assignment, "termId"));
                    return (JsonNode)x.Assignment;
                }).ToArray()));
        }
        else if (request.IsGet && StatusTypeLists.Match(path) is { Success: true } typeList)
        {
            // The lists saved with the status type (POST StatusTypes/{id} keeps them as sent).
            var saved = Find(StatusTypesPath, long.Parse(typeList.Groups["id"].Value));
            var ids = saved == null ? null : Field(saved, typeList.Groups["list"].Value == "ValidNext" ? "validNextStatusTypeIds" : "excludedInstitutionIds");
            answer = Json(ids?.DeepClone() ?? new JsonArray());
        }
        else if (request.IsGet && TypeJoins.FirstOrDefault(j => j.List.Equals(path, StringComparison.OrdinalIgnoreCase)) is { List: not null } join)
        {
            // The list's rows with the name of their type.
            var types = OwnedLists.First(l => l.Path.IsMatch(join.Types)).Members().OfType<JsonObject>().ToList();
            var rows = Rows(path, _nodes.GetValueOrDefault(path) as JsonArray ?? []);
            foreach (var row in rows.OfType<JsonObject>().Where(r => Field(r, join.NameField) == null))
                row[join.NameField] = types.Where(t => GetId(t)?.ToString() == Field(row, join.IdField)?.ToString())
                    .Select(t => Field(t, join.TypeField)?.DeepClone()).FirstOrDefault();
            answer = Json(rows);
        }
    }

    /// <summary>Every building's rooms, as the server sends them (with building and room type names).</summary>
    List<JsonObject> Rooms() => _nodes.Where(n => BuildingRooms.IsMatch(n.Key))
        .SelectMany(n => Rows(n.Key, n.Value as JsonArray ?? []).OfType<JsonObject>().Select(r => (JsonObject)r.DeepClone())).ToList();

    IEnumerable<JsonObject> RoomAssignments() => Collection(RoomAssignmentsPath).OfType<JsonObject>();

    /// <summary>A query value of the request ("" when not sent).</summary>
    static string Query(StoreRequest request, string name) => request.Query?[name].ToString() ?? "";

    /// <summary>A number field of a document (null when it holds none).</summary>
    static long? GetId(JsonObject doc, string field) => long.TryParse(Field(doc, field)?.ToString(), out var n) ? n : null;

    /// <summary>The countries of .NET's region data (ISO 3166 two-letter code, English name), kept in the store from their first read.</summary>
    JsonArray StoredCountries()
    {
        if (_nodes.GetValueOrDefault(CountriesPath) is JsonArray stored) return stored;
        var countries = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(culture => new RegionInfo(culture.Name))
            .Where(region => region.TwoLetterISORegionName.All(char.IsAsciiLetterUpper))
            .DistinctBy(region => region.TwoLetterISORegionName)
            .OrderBy(region => region.EnglishName, StringComparer.InvariantCulture)
            .Select((region, index) => (JsonNode)new JsonObject { ["id"] = index + 1L, ["name"] = region.EnglishName, ["code"] = region.TwoLetterISORegionName });
        return (JsonArray)(_nodes[CountriesPath] = new JsonArray(countries.ToArray()));
    }

    /// <summary>
    /// The geographic locations pages save their rows as {data:[...]}: a row with an id of 0 or
    /// below is new (it gets the next id of the list), a stored row flagged isDelete is taken out,
    /// any other replaces the stored row of its id; kept is told of each row (with its id) saved or taken out.
    /// </summary>
    static JsonArray SaveRows(JsonArray list, JsonArray sent, Action<JsonObject>? kept = null)
    {
        foreach (var row in sent.OfType<JsonObject>().Select(r => (JsonObject)r.DeepClone()))
        {
            var id = GetId(row) ?? 0;
            if (Field(row, "isDelete")?.ToString() == "true")
                list.Remove(list.OfType<JsonObject>().FirstOrDefault(c => GetId(c) == id));
            else
            {
                if (id < 0) SetId(row, 0);
                AddOrReplace(list, row, null);
            }
            kept?.Invoke(row);
        }
        return list;
    }

    /// <summary>
    /// A saved county's or municipality's links replace the ones it had (a row taken out keeps none); each link
    /// names the row, and the state of its county. Links whose county or municipality is not picked yet are not kept.
    /// </summary>
    void KeepLinks(string keptAt, JsonObject row)
    {
        if (LinkSides.FirstOrDefault(side => side.Stored == keptAt) is not { Links: { } links, Own: { } own }) return;
        var table = Collection(CountyMunicipalitiesPath);
        foreach (var old in table.OfType<JsonObject>().Where(link => GetId(link, own) == GetId(row)).ToList())
            table.Remove(old);
        if (Field(row, "isDelete")?.ToString() == "true") return;
        foreach (var link in Kept(Field(row, links)).Select(l => (JsonObject)l.DeepClone()))
        {
            link[own] = GetId(row);
            if (GetId(link, "countyId") > 0 && GetId(link, "municipalityId") > 0)
                AddOrReplace(table, WithCountyState(link), 0);
        }
    }

    /// <summary>A link (or a zip code's location) given the state of its county.</summary>
    JsonObject WithCountyState(JsonObject link)
    {
        link["stateId"] = Field(Find(CountiesKept, GetId(link, "countyId") ?? 0) ?? [], "stateId")?.DeepClone();
        return link;
    }

    /// <summary>The rows of a saved list of links not flagged isDelete.</summary>
    static IEnumerable<JsonObject> Kept(JsonNode? links) =>
        (links as JsonArray ?? []).OfType<JsonObject>().Where(link => Field(link, "isDelete")?.ToString() != "true");

    /// <summary>Whether a row holds every id (or code) the path names, each in the field its group is named after.</summary>
    static bool Names(JsonObject row, Match path) =>
        path.Groups.Values.Where(g => g.Success && g.Name != "0").All(g => Field(row, g.Name)?.ToString() == g.Value);

    static JsonArray Copies(IEnumerable<JsonObject> rows) => new(rows.Select(row => row.DeepClone()).ToArray());

    /// <summary>The machine's time zones: the display name, with the zone's id as its code (what a campus keeps).</summary>
    static JsonArray TimeZones() => new(TimeZoneInfo.GetSystemTimeZones()
        .Select((zone, index) => (JsonNode)new JsonObject { ["id"] = index + 1L, ["name"] = zone.DisplayName, ["code"] = zone.Id })
        .ToArray());

    /// <summary>
    /// Federal award years (1 July to 30 June) around today's: the previous few, the current one and
    /// the next, each numbered by the year it starts and named "2026-2027" (the name is also its code).
    /// </summary>
    static JsonArray AidYears()
    {
        var today = DateTime.Today;
        var current = today.Month >= 7 ? today.Year : today.Year - 1;
        return new(Enumerable.Range(current - PreviousAidYears, PreviousAidYears + 2)
            .Select(start => (JsonNode)new JsonObject
            {
                ["id"] = (long)start, ["name"] = $"{start}-{start + 1}", ["code"] = $"{start}-{start + 1}",
                ["startDate"] = new DateTime(start, 7, 1).ToString("yyyy-MM-dd"), ["endDate"] = new DateTime(start + 1, 6, 30).ToString("yyyy-MM-dd"),
                ["isActive"] = true
            })
            .Reverse()
            .ToArray());
    }

    /// <summary>The members of RoleType and the advisor role type, each by its name.</summary>
    static JsonArray RoleTypes() => new(Enum.GetValues<RoleType>().Select(type => ((int)type, type.ToString()))
        .Append((AdvisorRoleTypeId, "Advisor"))
        .Select(type => (JsonNode)new JsonObject { ["id"] = (long)type.Item1, ["name"] = type.Item2 })
        .ToArray());

    /// <summary>The status types, with what was saved for each (whether it is customized).</summary>
    JsonArray StatusTypes()
    {
        var types = Numbered(StatusTypeIds);
        foreach (var type in types.OfType<JsonObject>())
            type["isCustomized"] = Find(StatusTypesPath, GetId(type)!.Value) is { } saved && Field(saved, "isCustomized")?.ToString() == "true";
        return types;
    }

    /// <summary>Members the code names only by their ids: each is named by its id.</summary>
    static JsonArray Numbered(int[] ids) => new(ids
        .Select(id => (JsonNode)new JsonObject { ["id"] = (long)id, ["name"] = id.ToString(CultureInfo.InvariantCulture) })
        .ToArray());

    /// <summary>Members named by the code (it compares their names or codes, not ids), numbered in the order given; withCode: the name is also the code.</summary>
    static JsonArray Named(bool withCode, params string[] names) => new(names
        .Select((name, index) =>
        {
            var member = new JsonObject { ["id"] = index + 1L, ["name"] = name };
            if (withCode) member["code"] = name;
            return (JsonNode)member;
        })
        .ToArray());

    static Regex Owned(string pattern) => new($"^{pattern}$", RegexOptions.IgnoreCase);
}
