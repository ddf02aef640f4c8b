/*
 * Edits one source import record and its list of mappings, where each mapping holds detail rows
 * that can form a parent/child tree. On start it loads script templates and builds fixed option
 * lists, then loads the record from the SystemConfigurationAPI client, or creates an empty one
 * when id is 0. Adding, editing and removing mappings and details happens in memory on _entity
 * through _editMapping. Items added here get negative ids from counters starting at -100, so
 * removing them drops them outright, while stored items (positive ids) are only flagged IsDelete.
 * Submitting sends the whole record by PUT or POST and then reloads it.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.DataManagement.Components.Organization;

[Route("/settings/data/0/sourceimport/mapping/{id:int}/details")]
public partial class SourceMappingDetails
{

    /// <summary>
    /// Route id of the record; 0 means a new record, and it is overwritten with the server's id
    /// after a successful POST.
    /// </summary>
    [Parameter] public int id { get; set; }
    [Parameter] public EventCallback OnFormClosing { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    private SourceImportModel _entity { get; set; }
    private List<SelectOptionModel> _sourceTypeList { get; set; }
    private List<SelectOptionModel> _dataTypeList { get; set; }
    private List<SelectOptionModel> _modulesList { get; set; }
    private List<ScriptTemplateModel> _scriptList { get; set; }
    private List<SelectOptionModel> _scriptTagList { get; set; }
    /// <summary>
    /// The mapping open in the details editor; when editing an existing mapping this is the same
    /// instance held in _entity.Mappings, not a copy.
    /// </summary>
    private SourceImportMappingModel _editMapping { get; set; }
    private string sql { get; set; }
    private bool _showMappingDetails { get; set; }

    [Inject]
    private IScriptTemplatesService scriptTemplatesService { get; set; } = null!;
    [Inject] private IHttpClientFactory httpClientFactory { get; set; } = null!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        _scriptList = await scriptTemplatesService.GetListAsync();

        _sourceTypeList = new List<SelectOptionModel>()
        {
            new SelectOptionModel() { Name = "Constant", Id = 1 },
            new SelectOptionModel() { Name = "Multiple", Id = 2 }
        };

        _dataTypeList = new List<SelectOptionModel>()
        {
            new SelectOptionModel() { Name = "String", Code = "String" },
            new SelectOptionModel() { Name = "Numeric", Code = "Numeric" }
        };

        // Module options use ids 1 to 10 with localized names.
        _modulesList = new List<SelectOptionModel>
        {
            new()
            {
                Id = 1,
                Name = _loc["ACADEMICS"],
            },
            new()
            {
                Id = 2,
                Name = _loc["ADMISSIONS"],
            },
            new()
            {
                Id = 3,
                Name = _loc["CAREER_SERVICES"],
            },
            new()
            {
                Id = 4,
                Name = _loc["COMMUNICATIONS"],
            },
            new()
            {
                Id = 5,
                Name = _loc["DOCUMENT_MANAGEMENT"],
            },
            new()
            {
                Id = 6,
                Name = _loc["FACILITIES"],
            },
            new()
            {
                Id = 7,
                Name = _loc["FINANCIAL_AID"],
            },
            new()
            {
                Id = 8,
                Name = _loc["STUDENT_ACCOUNTS"],
            },
            new()
            {
                Id = 9,
                Name = _loc["STUDENT_PORTAL"],
            },
            new()
            {
                Id = 10,
                Name = _loc["SYSTEM_CONFIGURATION"],
            }
        };

        // Runs after the option lists are built so they exist before the record is loaded.
        await RefreshList();
    }

    private async Task RefreshList()
    {
        // A new record gets an empty Mappings list so later Add calls on it have a list to add to.
        if (id == 0)
        {
            _entity = new SourceImportModel();
            _entity.Mappings = new List<SourceImportMappingModel>();
        }
        else
        {
            _entity = await httpClientFactory.CreateClient("SystemConfigurationAPI")
              .GetFromJsonAsync<SourceImportModel>($"DataManagement/SourceImport/{id}");

            // The API result carries details as a flat list with ParentId, so the Children links
            // are rebuilt here.
            SetHierarchy();
        }
    }

    private void SetHierarchy()
    {
        // Only Multiple mappings get a tree; each detail with a ParentId is appended to the
        // Children of the detail with that Id in the same mapping, and is skipped when no such
        // parent exists there.
        foreach (var mapping in _entity.Mappings.Where(x => x.SourceType == SourceImportDetailType.Multiple))
        {
            foreach (var detail in mapping.MappingDetails.Where(x => x.ParentId.HasValue))
            {
                var parent = mapping.MappingDetails.FirstOrDefault(x => x.Id == detail.ParentId);

                if (parent is not null)
                {
                    parent.Children.Add(detail);
                }
            }
        }
    }

    private async Task HandleRefreshButtonClick()
    {
        await RefreshList();
    }

    private void HandleAddMapping()
    {
        // Id stays 0, which HandleSaveMapping takes as the sign of a new mapping.
        _editMapping = new SourceImportMappingModel
        {
            SourceType = SourceImportDetailType.Constant,
            MappingDetails = new List<SourceImportMappingDetailModel>(),
        };

        _showMappingDetails = true;
    }
    private void HandleScriptChange(object value)
    {

    }

    private void HandleSaveMapping()
    {
        if (_editMapping.Id == 0)
        {
            // Post-increment hands out -100 to the first new mapping, -99 to the next, and so on.
            _editMapping.Id = _nextMappingItemId++;

            _entity.Mappings.Add(_editMapping);

            // The list is replaced by a fresh copy, so anything holding the old list reference
            // sees a new instance.
            _entity.Mappings = _entity.Mappings.ToArray().ToList();
        }
        else
        {
            // Existing mappings are replaced in place at their index, keeping their position in
            // the list.
            var entity = _entity.Mappings.FirstOrDefault(x => x.Id == _editMapping.Id);
            var index = _entity.Mappings.IndexOf(entity);

            _entity.Mappings[index] = _editMapping;
        }

        _editMapping = new SourceImportMappingModel();
        _showMappingDetails = false;
    }

    private void HandleMappingClosing()
    {
        // Only the editor reference is dropped; edits already made to a stored mapping instance
        // are not undone.
        _editMapping = new SourceImportMappingModel();
        _showMappingDetails = false;
    }
    private void HandleEditMapping(int mappingId)
    {
        _showMappingDetails = true;
        // Hands the stored instance to the editor, so changes apply to _entity directly.
        _editMapping = _entity.Mappings.FirstOrDefault(x => x.Id == mappingId);
    }
    private void HandleAddMappingDetail()
    {
        // Detail ids come from a separate counter, also starting at -100; SourceImportId and
        // SourceImportMappingId are copied from the mapping as it is at this moment.
        var nextId = _nextMappingDetailItemId++;

        var reportDetail = new SourceImportMappingDetailModel()
        {
            Id = nextId,
            SourceImportId = _editMapping.SourceImportId,
            SourceImportMappingId = _editMapping.Id
        };
        _editMapping.MappingDetails.Add(reportDetail);

        _editMapping.MappingDetails = _editMapping.MappingDetails.ToArray().ToList();
    }
    private int _nextMappingItemId { get; set; } = -100;
    private int _nextMappingDetailItemId { get; set; } = -100;

    /// <summary>
    /// Handles a child row created under a tree node: the new row is linked by ParentId and added
    /// both to the parent's Children and to the flat MappingDetails list, so the tree and flat
    /// views both include it.
    /// </summary>
    private void AddChildMappingDetail(TreeListCommandEventArgs args)
    {
        var nextId = _nextMappingDetailItemId++;

        var parent = (SourceImportMappingDetailModel)args.ParentItem;
        var child = (SourceImportMappingDetailModel)args.Item;

        child.ParentId = parent.Id;
        child.SourceImportId = _editMapping.SourceImportId;
        child.SourceImportMappingId = _editMapping.Id;
        child.Id = nextId;


        parent.Children.Add(child);
        _editMapping.MappingDetails.Add(child);

        _editMapping.MappingDetails = _editMapping.MappingDetails.ToArray().ToList();
    }

    /// <summary>
    /// Only Field, WhenValue and ThenValue are copied onto the stored detail found by Id; if no
    /// detail matches, nothing changes.
    /// </summary>
    private void UpdateMappingDetail(TreeListCommandEventArgs args)
    {
        var item = (SourceImportMappingDetailModel)args.Item;

        var entity = _editMapping.MappingDetails.FirstOrDefault(x => x.Id == item.Id);

        if (entity is not null)
        {
            entity.Field = item.Field;
            entity.WhenValue = item.WhenValue;
            entity.ThenValue = item.ThenValue;
        }
    }

    private void RemoveMappingDetail(SourceImportMappingDetailModel item)
    {
        RemoveChildren(item);
    }

    /// <summary>
    /// Depth-first: each child is handled before its parent. For example, a stored detail with Id 5
    /// and a new child with Id -99 ends with the child removed from MappingDetails and detail 5
    /// flagged IsDelete.
    /// </summary>
    private void RemoveChildren(SourceImportMappingDetailModel parent)
    {
        foreach (var detail in parent.Children)
        {
            RemoveChildren(detail);
        }

        if (parent.Id < 0)
        {
            _editMapping.MappingDetails.Remove(parent);

            _editMapping.MappingDetails = _editMapping.MappingDetails.ToArray().ToList();
        }
        else
        {
            parent.IsDelete = true;
        }
    }

    private async Task HandleSubmit()
    {
        if (IsValidForm())
        {
            var http = httpClientFactory.CreateClient("SystemConfigurationAPI");

            HttpResponseMessage response;
            // A positive Id means the record exists, so it is updated with PUT at the route id;
            // otherwise it is created with POST.
            if (_entity.Id > 0)
            {
                response = await http.PutAsJsonAsync($"DataManagement/SourceImport/{id}", _entity);
            }
            else
            {
                response = await http.PostAsJsonAsync("DataManagement/SourceImport", _entity);
                if (response.IsSuccessStatusCode)
                {
                    // The POST response body is read as the new integer id and stored on both the
                    // entity and id, so a later submit takes the PUT branch.
                    var newId = await response.Content.ReadFromJsonAsync<int>();

                    _entity.Id = newId;
                    id = newId;
                }
            }

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SOURCE_IMPORT_SAVED"]);
                // Reloading replaces the in-memory entity, along with any negative ids, with the
                // server's copy.
                await RefreshList();
            }
            else
            {
                // On failure the response body text is shown as the error detail.
                notifier.ShowError(_loc["ERROR_SAVING_SOURCE_IMPORT_DATA"], await response.Content.ReadAsStringAsync());
            }
        }
    }

    private bool IsValidForm()
    {
        return true;
    }

    private void RemoveDetailItem(SourceImportMappingModel item)
    {
        // Same rule as for details: unsaved mappings (negative Id) are removed, saved ones are
        // flagged on the passed item.
        var entity = _entity.Mappings.FirstOrDefault(x => x.Id == item.Id);

        if (entity.Id < 0)
        {
            _entity.Mappings.Remove(entity);

            _entity.Mappings = _entity.Mappings.ToArray().ToList();
        }
        else
        {
            item.IsDelete = true;
        }
    }

    private void HandleDataTypeWhenChanged(string value, SourceImportMappingDetailModel item)
    {
        // The value is written both to the stored detail found by Id and to the row item passed
        // in, since the two may be separate instances.
        var detail = _editMapping.MappingDetails.FirstOrDefault(x => x.Id == item.Id);

        detail.DataTypeWhen = value;
        item.DataTypeWhen = value;

    }

    private void HandleDataTypeThenChanged(string value, SourceImportMappingDetailModel item)
    {
        var detail = _editMapping.MappingDetails.FirstOrDefault(x => x.Id == item.Id);

        detail.DataTypeThen = value;
        item.DataTypeThen = value;
    }

    private async Task HandleFormClosing()
    {
        // Passes the close request on to the parent component's callback.
        await OnFormClosing.InvokeAsync();
    }
    private void GenerateSql()
    {
    }
}
