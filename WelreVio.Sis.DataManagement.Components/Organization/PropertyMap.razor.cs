/*
 * Lets a user pick an uploaded import file and map each of its columns to a property of that
 * file's entity type, then save the mapping. The component builds its markup by hand in
 * BuildRenderTree. On initialization and on Refresh it fetches the file list from the
 * "SystemConfigurationAPI" client and sorts it by upload date. Clicking a file name loads that
 * file's property-map rows, records the file id and entity type, and rebuilds the list of target
 * properties for that type. In-cell edits write the chosen target back into fileDetails, and Save
 * posts every row for the selected file, then reports the outcome through the cascaded notifier.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.DataManagement.Components.Organization;

public class PropertyMap : ComponentBase
{
    /// <summary>
    /// Every API call in this component creates the named "SystemConfigurationAPI" client from this
    /// factory.
    /// </summary>
    [Inject]
    IHttpClientFactory httpClientFactory { get; set; }
    /// <summary>
    /// Options for the Maps To combo box and the lookup used by GetTextForProperty. It starts empty
    /// so both work before any file is chosen, and LoadEntityProperties replaces it on each file
    /// click.
    /// </summary>
    private List<SelectOptionModel> entityProperties { get; set; } = new List<SelectOptionModel>();
    /// <summary>
    /// Supplied by an ancestor component; only HandleApplyButtonClick uses it, to report the save
    /// result.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Supplied by an ancestor; when true, the mapping fieldset is disabled and the Save button is
    /// not rendered.
    /// </summary>
    [CascadingParameter]
    bool isReadonly { get; set; }
    /// <summary>
    /// Recomputed by HandleGridCellEdit: true only when no row in fileDetails has an empty-string
    /// target.
    /// </summary>
    bool applyEnabled { get; set; }
    bool alwaysApply { get; set; }
    /// <summary>
    /// Data for the file grid; null until the first fetch in RefreshFileList completes.
    /// </summary>
    List<FileImportLogModel> fileImportLogs { get; set; }
    /// <summary>
    /// Rows of the mapping grid; null until a file name is clicked, and HandleApplyButtonClick does
    /// nothing while it is null.
    /// </summary>
    List<FileImportPropertyMapModel> fileDetails { get; set; }
    /// <summary>
    /// Set together with selectedFileId in HandleFileNameClick. The save request sends it as the
    /// entity type and uses selectedFileId in its route.
    /// </summary>
    string selectedEntityName { get; set; }
    int selectedFileId { get; set; }

    /// <summary>
    /// Renders two sections: the uploaded-file grid with its Refresh and Excel toolbar, and a card
    /// whose body comes from BuildMappingDetails. Sequence numbers are fixed literals per call site
    /// so Blazor's diffing can match frames between renders. Each nested RenderFragment lambda gets
    /// its own builder, which is why numbering restarts at 0 inside them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddMarkupContent(2, "<h4>Property Mapping</h4>\n    ");
        builder.OpenElement(3, "p");
        builder.AddContent(4, (string)_loc["SELECT_AN_UPLOADED_FILE_TO_LOAD_THE_PROPERTY_MAPPING_DETAILS"]);
        builder.CloseElement();

        // Single selection is enabled, but selecting a row does not load details; only the name
        // button in the first column does.
        builder.OpenComponent<TelerikGrid<FileImportLogModel>>(5);
        builder.AddAttribute(6, "Data", fileImportLogs);
        builder.AddAttribute(7, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(8, "PageSize", 5);
        builder.AddAttribute(9, "Pageable", true);
        builder.AddAttribute(10, "Sortable", true);
        builder.AddAttribute(11, "Resizable", true);
        builder.AddAttribute(12, "Reorderable", true);
        builder.AddAttribute(13, "FilterMode", GridFilterMode.FilterMenu);
        // AllPages makes the Excel export include every row, not just the five on the current
        // page.
        builder.AddAttribute(14, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddAttribute(1, "FileName", "file-import-logs-export");
            export.AddAttribute(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddAttribute(15, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<TelerikButton>(0);
            // Created with this as receiver, so the component re-renders after the refresh task
            // completes and the grid shows the new list.
            toolbar.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshFilesButtonClick));
            toolbar.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["REFRESH"])));
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(3, "\n            <span class=\"k-toolbar-spacer\"></span>\n            ");
            // The ExcelExport command triggers the GridExcelExport declared in the GridExport
            // fragment above.
            toolbar.OpenComponent<GridCommandButton>(4);
            toolbar.AddAttribute(5, "Command", "ExcelExport");
            toolbar.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            toolbar.CloseComponent();
        }));
        builder.AddAttribute(16, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", "OriginalFileName");
            columns.AddAttribute(2, "Title", (string)_loc["FILE_NAME"]);
            // The grid passes the row as object, so the template casts it back to
            // FileImportLogModel.
            columns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as FileImportLogModel;
                cell.OpenElement(0, "button");
                // The lambda captures this row's item, so each button passes its own Id to
                // HandleFileNameClick.
                cell.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleFileNameClick(item.Id)));
                cell.AddAttribute(2, "class", "btn btn-link");
                cell.AddContent(3, item.OriginalFileName);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(4);
            columns.AddAttribute(5, "Field", "DateAdded");
            columns.AddAttribute(6, "Title", (string)_loc["DATE_UPLOADED"]);
            columns.AddAttribute(7, "Template", (RenderFragment<object>)(context => cell =>
            {
                var log = context as FileImportLogModel;
                cell.OpenElement(0, "span");
                // Shows the upload time through the shared ToLocalDateTimeString extension rather
                // than the raw DateAdded value.
                cell.AddContent(1, log.DateAdded.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            columns.CloseComponent();

            // EntityType and StatusName have no template, so the grid renders the field values as
            // plain text.
            columns.OpenComponent<GridColumn>(8);
            columns.AddAttribute(9, "Field", "EntityType");
            columns.AddAttribute(10, "Title", (string)_loc["ENTITY_TYPE"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(11);
            columns.AddAttribute(12, "Field", "StatusName");
            columns.AddAttribute(13, "Title", (string)_loc["STATUS"]);
            columns.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(17, "\n");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "p-4");
        builder.OpenComponent<TelerikCard>(20);
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, "Mapping Details")));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            // The method group converts to a RenderFragment, so BuildMappingDetails renders as the
            // CardBody's child content on every render of this component.
            card.AddAttribute(3, "ChildContent", (RenderFragment)BuildMappingDetails);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the editable mapping grid over fileDetails. Only the Maps To column can be edited;
    /// its editor stores a property Code and its display template shows the matching Name.
    /// </summary>
    private void BuildMappingDetails(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // Blazor emits the disabled attribute when isReadonly is true and omits it when false. A
        // disabled fieldset disables the native form controls inside it.
        builder.AddAttribute(1, "disabled", isReadonly);

        builder.OpenComponent<TelerikGrid<FileImportPropertyMapModel>>(2);
        builder.AddAttribute(3, "Data", fileDetails);
        builder.AddAttribute(4, "SelectionMode", GridSelectionMode.Single);
        // With in-cell editing, committing a cell edit raises OnUpdate, which runs
        // HandleGridCellEdit.
        builder.AddAttribute(5, "EditMode", GridEditMode.Incell);
        builder.AddAttribute(6, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridCellEdit));
        builder.AddAttribute(7, "Pageable", true);
        builder.AddAttribute(8, "Sortable", true);
        builder.AddAttribute(9, "Resizable", true);
        builder.AddAttribute(10, "Reorderable", true);
        builder.AddAttribute(11, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(12, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddAttribute(1, "FileName", "mapping-details-export");
            export.AddAttribute(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddAttribute(13, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            // Only the Save button depends on isReadonly. The spacer and export button keep fixed
            // sequence numbers so diffing stays stable whichever way the branch goes.
            if (!isReadonly)
            {
                toolbar.OpenComponent<TelerikButton>(0);
                toolbar.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleApplyButtonClick));
                toolbar.AddAttribute(2, "ThemeColor", "primary");
                toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["SAVE_MAPPING"])));
                toolbar.CloseComponent();
            }
            toolbar.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>\n                    ");
            toolbar.OpenComponent<GridCommandButton>(5);
            toolbar.AddAttribute(6, "Command", "ExcelExport");
            toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            toolbar.CloseComponent();
        }));
        builder.AddAttribute(14, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(0);
            // Import name, sample data and suggested map are all marked non-editable, so Maps To
            // is the only column the in-cell editor opens.
            columns.AddAttribute(1, "Editable", false);
            columns.AddAttribute(2, "Field", "ImportPropertyName");
            columns.AddAttribute(3, "Title", (string)_loc["IMPORT_NAME"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(4);
            columns.AddAttribute(5, "Editable", false);
            columns.AddAttribute(6, "Title", (string)_loc["SAMPLE_DATA"]);
            columns.AddAttribute(7, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as FileImportPropertyMapModel;
                cell.OpenElement(0, "span");
                // Sample values are joined with commas and no spaces; for example ["Ann","Bo"]
                // shows as "Ann,Bo".
                cell.AddContent(1, string.Join(',', detail.SampleValues));
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(8);
            columns.AddAttribute(9, "Field", "TargetPropertyName");
            columns.AddAttribute(10, "Title", (string)_loc["MAPS_TO"]);
            columns.AddAttribute(11, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as FileImportPropertyMapModel;
                var text = string.IsNullOrEmpty(detail.TargetPropertyName) ? (string)_loc["SELECT_A_PROPERTY"] : GetTextForProperty(detail.TargetPropertyName);
                cell.OpenElement(0, "span");
                cell.AddContent(1, text);
                cell.CloseElement();
            }));
            // The editor lists entityProperties with Name as the visible text and Code as the
            // value, so TargetPropertyName always holds a Code, never a display name.
            columns.AddAttribute(12, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FileImportPropertyMapModel;
                editor.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
                editor.AddAttribute(1, "Data", entityProperties);
                editor.AddAttribute(2, "TextField", "Name");
                editor.AddAttribute(3, "ValueField", "Code");
                editor.AddAttribute(4, "Placeholder", (string)_loc["SELECT_A_PROPERTY"]);
                editor.AddAttribute(5, "Value", item.TargetPropertyName);
                // Writes the selected Code onto the item the editor was given. HandleGridCellEdit
                // then copies it onto the fileDetails row with the same ImportPropertyName.
                editor.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.TargetPropertyName = value));
                // Value, ValueChanged and ValueExpression together form the manual equivalent of a
                // two-way bind; ValueExpression tells the component which property it is bound to.
                editor.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => item.TargetPropertyName));
                editor.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(13);
            columns.AddAttribute(14, "Editable", false);
            columns.AddAttribute(15, "Field", "SuggestedTargetPropertyName");
            columns.AddAttribute(16, "Title", (string)_loc["SUGGESTED_MAP"]);
            columns.AddAttribute(17, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as FileImportPropertyMapModel;
                cell.OpenElement(0, "span");
                cell.AddContent(1, detail.SuggestedTargetPropertyName);
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The first render can happen before this fetch finishes, so the file grid may briefly render
    /// with null Data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshFileList();
    }

    private async Task RefreshFileList()
    {
        // The status parameter is repeated, so files in status P, M or R are requested.
        // GetFromJsonAsync throws on a non-success HTTP status.
        var someFiles = await httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<FileImportLogModel>>("DataManagement/InProcess?status=P&status=M&status=R");

        // Ascending order puts the oldest upload first.
        fileImportLogs = someFiles.OrderBy(o => o.DateAdded).ToList();
    }

    /// <summary>
    /// Looks the id up in the currently loaded list and returns without changes if it is no longer
    /// there. selectedFileId is set before the fetch. selectedEntityName and entityProperties
    /// change only after the rows arrive, so the Maps To text resolves against the new entity's
    /// options.
    /// </summary>
    private async Task HandleFileNameClick(int id)
    {
        var selectedRow = fileImportLogs.FirstOrDefault(w => w.Id == id);

        if (selectedRow == null)
            return;

        selectedFileId = id;
        
        fileDetails = await httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<FileImportPropertyMapModel>>($"DataManagement/PropertyMap/{id}");

        // The entity type comes from the clicked list row, not from the property-map response.
        selectedEntityName = selectedRow.EntityType;

        LoadEntityProperties();
    }


    /// <summary>
    /// Rebuilds the option list from scratch on each file click, so options from a previously
    /// chosen entity never carry over. The checks compare upper-cased names, so "Student" and
    /// "student" both match. Any entity type other than country, student or applicant gets an empty
    /// list: the combo box then has no options and Maps To shows raw codes.
    /// </summary>
    private void LoadEntityProperties()
    {

        entityProperties = new List<SelectOptionModel>();

        if (selectedEntityName.ToUpper() == "COUNTRY")
        {
            // For country the display Name and the stored Code are identical.
            entityProperties.Add(new SelectOptionModel { Name = "Name", Code = "Name" });
            entityProperties.Add(new SelectOptionModel { Name = "Code", Code = "Code" });
            entityProperties.Add(new SelectOptionModel { Name = "SourceSystemRecordId", Code = "SourceSystemRecordId" });
        }

        if (selectedEntityName.ToUpper() == "STUDENT" || selectedEntityName.ToUpper() == "APPLICANT")
        {
            // Student and applicant share one list. Name is the text shown in the combo box and
            // the Maps To column; Code is what is stored in TargetPropertyName and posted on save,
            // dotted codes included.
            entityProperties.Add(new SelectOptionModel { Name = "Address Line 1", Code = "Address" });
            entityProperties.Add(new SelectOptionModel { Name = "Address Line 2", Code = "Address2" });
            entityProperties.Add(new SelectOptionModel { Name = "City", Code = "City" });
            entityProperties.Add(new SelectOptionModel { Name = "State / Province", Code = "State" });
            entityProperties.Add(new SelectOptionModel { Name = "Zip (Postal Code)", Code = "Zip" });
            entityProperties.Add(new SelectOptionModel { Name = "Advisor Id", Code = "AdvisorId" });
            entityProperties.Add(new SelectOptionModel { Name = "Advisor Source System Id", Code = "Advisor.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Allow SMS", Code = "AllowSms" });
            entityProperties.Add(new SelectOptionModel { Name = "Birth Date", Code = "BirthDate" });
            entityProperties.Add(new SelectOptionModel { Name = "Campus Id", Code = "CampusId" });
            entityProperties.Add(new SelectOptionModel { Name = "Campus Source System Id", Code = "Campus.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Catalog Id", Code = "CatalogId" });
            entityProperties.Add(new SelectOptionModel { Name = "Catalog Source System Id", Code = "Catalog.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Catalog Fee Schedule Id", Code = "FeeScheduleId" });
            entityProperties.Add(new SelectOptionModel { Name = "Catalog Fee Schedule Source System Id", Code = "FeeSchedule.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Citizenship Id", Code = "CitizenshipId" });
            entityProperties.Add(new SelectOptionModel { Name = "Citizenship Source System Id", Code = "Citizenship.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Country Id", Code = "CountryId" });
            entityProperties.Add(new SelectOptionModel { Name = "Country Source System Id", Code = "Country.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Date Enrolled", Code = "DateEnrolled" });
            entityProperties.Add(new SelectOptionModel { Name = "Degree Id", Code = "DegreeId" });
            entityProperties.Add(new SelectOptionModel { Name = "Degree Source System Id", Code = "Degree.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Driver's License Number", Code = "DriversLicense" });
            entityProperties.Add(new SelectOptionModel { Name = "Driver's License State", Code = "DriversLicenseState" });
            entityProperties.Add(new SelectOptionModel { Name = "Education Level Id", Code = "EducationLevelId" });
            entityProperties.Add(new SelectOptionModel { Name = "Education Level Source System Id", Code = "EducationLevel.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Ethnicity Id", Code = "EthnicityId" });
            entityProperties.Add(new SelectOptionModel { Name = "Ethnicity Source System Id", Code = "Ethnicity.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Expected Completion Date", Code = "ExpectedCompletionDate" });
            entityProperties.Add(new SelectOptionModel { Name = "First Name", Code = "FirstName" });
            entityProperties.Add(new SelectOptionModel { Name = "Gender Id", Code = "GenderId" });
            entityProperties.Add(new SelectOptionModel { Name = "Gender Source System Id", Code = "Gender.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "High School Grad/GED Year", Code = "HighSchoolGradYear" });
            entityProperties.Add(new SelectOptionModel { Name = "High School Name", Code = "HighSchoolName" });
            entityProperties.Add(new SelectOptionModel { Name = "Last Name", Code = "LastName" });
            entityProperties.Add(new SelectOptionModel { Name = "Marital Status Id", Code = "MaritalStatusId" });
            entityProperties.Add(new SelectOptionModel { Name = "Marital Status Source System Id", Code = "MaritalStatus.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Personal Email Address", Code = "PersonalEmailAddress" });
            entityProperties.Add(new SelectOptionModel { Name = "Phone Number", Code = "PhoneNumber" });
            entityProperties.Add(new SelectOptionModel { Name = "Phone Number 2", Code = "PhoneNumber2" });
            entityProperties.Add(new SelectOptionModel { Name = "Preferred Name", Code = "PreferredName" });
            entityProperties.Add(new SelectOptionModel { Name = "Previous Education", Code = "PreviousEducation" });
            entityProperties.Add(new SelectOptionModel { Name = "Program Id", Code = "ProgramId" });
            entityProperties.Add(new SelectOptionModel { Name = "Program Source System Id", Code = "Program.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Pronoun Id", Code = "PronounId" });
            entityProperties.Add(new SelectOptionModel { Name = "Pronoun Source System Id", Code = "Pronoun.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Pronoun Text", Code = "PronounName" });
            entityProperties.Add(new SelectOptionModel { Name = "Race Id", Code = "RaceId" });
            entityProperties.Add(new SelectOptionModel { Name = "Race Source System Id", Code = "Race.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "School Email Address", Code = "SchoolEmailAddress" });
            entityProperties.Add(new SelectOptionModel { Name = "Sex Source System Id", Code = "Sex.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Sex Id", Code = "SexId" });
            entityProperties.Add(new SelectOptionModel { Name = "Shift Id", Code = "ShiftId" });
            entityProperties.Add(new SelectOptionModel { Name = "Shift Source System Id", Code = "Shift.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Sms Phone Number", Code = "SmsPhoneNumber" });
            entityProperties.Add(new SelectOptionModel { Name = "SourceSystemRecordId", Code = "SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "SSN", Code = "Ssn" });
            entityProperties.Add(new SelectOptionModel { Name = "Start Term Id", Code = "StartTermId" });
            entityProperties.Add(new SelectOptionModel { Name = "Start Term Source System Id", Code = "StartTerm.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Status Id", Code = "StatusId" });
            entityProperties.Add(new SelectOptionModel { Name = "Status Source System Id", Code = "Status.SourceSystemRecordId" });
            entityProperties.Add(new SelectOptionModel { Name = "Student Identifier", Code = "StudentIdentifier" });
            // "Do Not Import" stores the non-empty code "NA", so a row set to it counts as mapped
            // in the applyEnabled calculation.
            entityProperties.Add(new SelectOptionModel { Name = "Do Not Import", Code = "NA" });
        }
    }


    /// <summary>
    /// Returns the Name of the first option whose Code equals propName, or propName itself when
    /// none matches, for example when entityProperties is still empty.
    /// </summary>
    private string GetTextForProperty(string propName)
    {
        var row = entityProperties.FirstOrDefault(w => w.Code == propName);
        if (row == null)
            return propName;

        return row.Name;
    }

    /// <summary>
    /// Items that are not FileImportPropertyMapModel are ignored. The edited row is matched to
    /// fileDetails by ImportPropertyName, and only the first match is updated if names repeat.
    /// </summary>
    private void HandleGridCellEdit(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var item = args.Item as FileImportPropertyMapModel;

        if (item == null)
            return;

        var matched = fileDetails.FirstOrDefault(w => w.ImportPropertyName == item.ImportPropertyName);
        if (matched != null)
        {
            // A cleared combo box yields null, which is stored as "" so the check below treats the
            // row as unmapped.
            matched.TargetPropertyName = (item.TargetPropertyName == null ? "" : item.TargetPropertyName);
        }
        // Only empty strings count as unmapped, not nulls left from the server. For example,
        // targets "FirstName", "" and "NA" give false; once the middle row is set, it becomes
        // true.
        applyEnabled = (fileDetails.Any(w => w.TargetPropertyName == "") ? false : true);
    }

    private async Task HandleRefreshFilesButtonClick()
    {
        await RefreshFileList();
    }



    /// <summary>
    /// Does nothing until a file has been clicked. Otherwise it sends one PropertyMapModel per row,
    /// in fileDetails order and including unmapped rows, to the route of the selected file.
    /// </summary>
    private async Task HandleApplyButtonClick()
    {
        if (fileDetails == null)
            return;

        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");

        var savePropertyMapModel = new SavePropertyMapModel
        {
            EntityType = selectedEntityName
        };

        foreach (var detail in fileDetails)
        {
            // Each entry repeats the entity type and carries the row's ExtendedPropertyId
            // alongside the import and target names.
            savePropertyMapModel.PropertyMaps.Add(new PropertyMapModel
            {
                EntityType = selectedEntityName,
                ImportPropertyName = detail.ImportPropertyName,
                TargetPropertyName = detail.TargetPropertyName,
                ExtendedPropertyId = detail.ExtendedPropertyId
            });

        }

        // Unlike the GET calls, a non-success status does not throw here; it is checked below.
        var result = await client.PostAsJsonAsync($"DataManagement/PropertyMap/{selectedFileId}", savePropertyMapModel);

        if (result.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["PROPERTY_MAP_SUCCESSFULLY_SAVED"]);
            // Only the file list is reloaded; fileDetails and the current selection stay as they
            // were, so the mapping grid keeps showing the saved rows.
            await RefreshFileList();
        }
        else
        {
            // The raw response body is passed to the notifier as the error detail beneath the
            // localized failure title.
            var reason = await result.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_SAVE"], reason);
        }
    }
}
