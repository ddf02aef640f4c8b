/*
 * A Blazor page that edits one charge in a charge batch, or adds a new one, depending on the
 * route's id. On initialization, RefreshData either loads the existing charge or seeds Model from
 * the batch's defaults. It then loads the term, charge-type and bank-account lookups. The render
 * methods build a Telerik card whose form is bound to Model. Typing a student number runs a lookup
 * that fills the name, status, program list and the ten newest charges. Save sends Model through
 * the batch service, delete goes through a two-step confirmation driven by isDeleting, and
 * isProcessing disables the buttons while a request is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Finance;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;
using Telerik.FontIcons;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges;

/// <summary>
/// Both route segments must be integers; an id of zero or less is treated as a new charge, and a
/// positive id is treated as an existing charge in the batch.
/// </summary>
[Route("/studentaccounts/transactions/batchcharge/{batchId:int}/{id:int}")]
public class AccountBatchChargeDetail : ComponentBase
{
    /// <summary>
    /// Passed to every batch-service call, both to load the batch's defaults and to update or
    /// delete a charge in it.
    /// </summary>
    [Parameter]
    public int batchId { get; set; }
    /// <summary>
    /// When positive, the student number box is read-only, the student search is skipped and the
    /// Delete button is shown.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    /// <summary>
    /// Supplied by an ancestor component; used to show the not-found, update-failed and
    /// delete-failed messages.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter]
    bool isReadonly { get; set; }

    /// <summary>
    /// Filled only on the new-charge branch of RefreshData, where its defaults seed Model.
    /// </summary>
    public BatchChargeSummaryModel batchInfo { get; set; } = new();

    /// <summary>
    /// Bound to the form; RefreshData replaces the whole instance, so the form picks up the new
    /// object on the next render.
    /// </summary>
    BatchChargeDetailModel Model { get; set; } = new BatchChargeDetailModel();
    List<TermListModel> termsList { get; set; } = new List<TermListModel>();
    /// <summary>
    /// Enrollments for the current student, used as the program combo box's data; it stays empty
    /// until a student is loaded or found.
    /// </summary>
    List<StudentProgramEnrollmentModel> _programsList = new List<StudentProgramEnrollmentModel>();
    /// <summary>
    /// Holds only transaction types whose ChargeOrPayment is "C", sorted by name.
    /// </summary>
    List<TransactionTypeListModel> chargeTypesList { get; set; } = new List<TransactionTypeListModel>();
    List<BankAccountListModel> bankAccountsList { get; set; } = new List<BankAccountListModel>();
    /// <summary>
    /// Holds at most ten charges, newest first; it is emptied at the start of each student search.
    /// </summary>
    List<AccountLedgerTransactionModel> chargeData { get; set; } = new List<AccountLedgerTransactionModel>();
    /// <summary>
    /// Chooses which of the two button groups in RenderFormButtons is visible, using the hidden
    /// class defined in BuildRenderTree.
    /// </summary>
    bool isDeleting { get; set; } = false;
    /// <summary>
    /// True while loading, saving or deleting; every button checks it to disable itself.
    /// </summary>
    bool isProcessing { get; set; } = false;

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can match frames between renders;
    /// each nested fragment lambda starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)RenderHeader);
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)RenderForm);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        // Defines the hidden class that RenderFormButtons toggles to show either the normal
        // buttons or the delete confirmation.
        builder.AddMarkupContent(4, "<style type=\"text/css\">\n\n.hidden {\n    display: none;\n}    \n</style>");
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "float: right;");
        builder.OpenElement(2, "button");
        // The close icon leaves the page without saving, the same as the Cancel button.
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
        builder.AddAttribute(4, "class", "btn btn-link");
        builder.AddAttribute(5, "title", _loc["CLOSE"].Value);
        builder.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "h5");
        builder.AddContent(9, _loc["EDIT_CHARGE_DETAIL"].Value);
        builder.CloseElement();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        // On submit, DataAnnotationsValidator checks Model, and HandleChargeFormSubmit runs only
        // if validation passes.
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleChargeFormSubmit));
        builder.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<ValidationSummary>(0);
            validation.CloseComponent();
            validation.OpenComponent<DataAnnotationsValidator>(1);
            validation.CloseComponent();
        }));
        builder.AddAttribute(4, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(5, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out two groups: the editable detail fields in three columns, and the recent-charges
    /// panel below them.
    /// </summary>
    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "LabelText", _loc["DETAIL_TRANSACTION"].Value);
        builder.AddComponentParameter(2, "Columns", 3);
        builder.AddComponentParameter(3, "ColumnSpacing", "15px");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderDetailItems);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(5);
        builder.AddComponentParameter(6, "LabelText", _loc["RECENT_CHARGES"].Value);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(0);
            group.AddAttribute(1, "Template", (RenderFragment)RenderRecentCharges);
            group.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Items built by AddFormField have no template, so the form generates their editors from the
    /// Model property named in Field; those names must match BatchChargeDetailModel properties.
    /// </summary>
    private void RenderDetailItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", "PersonId");
        builder.AddAttribute(2, "Template", (RenderFragment)RenderStudentNumber);
        builder.CloseComponent();

        // This item has no Field, so it only displays the name and status and binds nothing.
        builder.OpenComponent<FormItem>(3);
        builder.AddAttribute(4, "Template", (RenderFragment)RenderStudentInfo);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(5);
        builder.AddComponentParameter(6, "Field", "StudentId");
        builder.AddComponentParameter(7, "LabelText", _loc["PROGRAM"].Value);
        builder.AddAttribute(8, "Template", (RenderFragment)RenderProgram);
        builder.CloseComponent();

        AddFormField(builder, 9, "TransactionDate", "TRANSACTION_DATE");

        builder.OpenComponent<FormItem>(10);
        builder.AddComponentParameter(11, "Field", "TermId");
        builder.AddAttribute(12, "Template", (RenderFragment)RenderTerm);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(13);
        builder.AddComponentParameter(14, "Field", "ChargeTypeId");
        builder.AddAttribute(15, "Template", (RenderFragment)RenderChargeType);
        builder.CloseComponent();

        AddFormField(builder, 16, "Description", "DESCRIPTION");
        AddFormField(builder, 17, "ReferenceNumber", "REF");
        AddFormField(builder, 18, "Amount", "AMOUNT");
    }

    /// <summary>
    /// OpenRegion gives the helper its own sequence space, so each call can reuse 0 to 2 while the
    /// caller passes a distinct outer number (9, 16, 17 and 18).
    /// </summary>
    private void AddFormField(RenderTreeBuilder builder, int sequence, string field, string labelKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "LabelText", _loc[labelKey].Value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderStudentNumber(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddContent(1, _loc["STUDENT_NUMBER"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikTextBox>(2);
        // OnChange fires when the edit is committed rather than on every keystroke, and it starts
        // HandleStudentNumberSearch.
        builder.AddComponentParameter(3, "OnChange", EventCallback.Factory.Create<object>(this, HandleStudentNumberSearch));
        // An existing charge keeps its student; the search handler also returns early when id is
        // positive.
        builder.AddComponentParameter(4, "ReadOnly", id > 0);
        builder.AddComponentParameter(5, "Value", Model.StudentIdentifier);
        // Keeps Model.StudentIdentifier in step with the box, because the search reads that
        // property rather than the event argument.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Model.StudentIdentifier = value));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => Model.StudentIdentifier));
        builder.CloseComponent();
    }

    /// <summary>
    /// Displays FullName and StatusName as set by the student search or by the loaded charge
    /// detail.
    /// </summary>
    private void RenderStudentInfo(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "label");
        builder.AddContent(2, _loc["NAME"].Value);
        builder.AddContent(3, ":");
        builder.CloseElement();
        builder.OpenElement(4, "span");
        builder.OpenElement(5, "b");
        builder.AddContent(6, Model.FullName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.OpenElement(8, "label");
        builder.AddContent(9, _loc["STATUS"].Value);
        builder.AddContent(10, ":");
        builder.CloseElement();
        builder.OpenElement(11, "span");
        builder.OpenElement(12, "b");
        builder.AddContent(13, Model.StatusName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderProgram(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddContent(1, _loc["PROGRAM"].Value);
        builder.CloseElement();
        // The value type is int?, so clearing the selection writes null to Model.StudentId.
        builder.OpenComponent<TelerikMultiColumnComboBox<StudentProgramEnrollmentModel, int?>>(2);
        builder.AddComponentParameter(3, "Width", "400px");
        builder.AddComponentParameter(4, "Data", _programsList);
        builder.AddComponentParameter(5, "Filterable", true);
        builder.AddComponentParameter(6, "TextField", "ProgramName");
        // The Id of the chosen enrollment row is written to Model.StudentId through ValueChanged.
        builder.AddComponentParameter(7, "ValueField", "Id");
        builder.AddComponentParameter(8, "Value", Model.StudentId);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => Model.StudentId = value));
        builder.AddComponentParameter(10, "ValueExpression", (Expression<Func<int?>>)(() => Model.StudentId));
        builder.AddAttribute(11, "MultiColumnComboBoxColumns", (RenderFragment)(columns =>
        {
            AddProgramColumn(columns, 0, "ProgramName", "PROGRAM");
            AddProgramColumn(columns, 1, "CampusName", "CAMPUS");
            AddProgramColumn(columns, 2, "StatusName", "STATUS");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the same region pattern as AddFormField, with each column fixed at 110px.
    /// </summary>
    private void AddProgramColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MultiColumnComboBoxColumn>(0);
        builder.AddComponentParameter(1, "Width", "110px");
        builder.AddComponentParameter(2, "Field", field);
        builder.AddComponentParameter(3, "Title", _loc[titleKey].Value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderTerm(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddContent(1, _loc["TERM"].Value);
        builder.CloseElement();
        // The value type is a non-nullable int, so an empty selection maps to 0 rather than null.
        builder.OpenComponent<TelerikComboBox<TermListModel, int>>(2);
        builder.AddComponentParameter(3, "Data", termsList);
        builder.AddComponentParameter(4, "TextField", "Name");
        builder.AddComponentParameter(5, "ValueField", "Id");
        builder.AddComponentParameter(6, "Value", Model.TermId);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => Model.TermId = value));
        builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => Model.TermId));
        builder.CloseComponent();
    }

    /// <summary>
    /// Offers only the charge-type list filtered in RefreshData.
    /// </summary>
    private void RenderChargeType(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddContent(1, _loc["CHARGE_TYPE"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikComboBox<TransactionTypeListModel, int>>(2);
        builder.AddComponentParameter(3, "Data", chargeTypesList);
        builder.AddComponentParameter(4, "TextField", "Name");
        builder.AddComponentParameter(5, "ValueField", "Id");
        builder.AddComponentParameter(6, "Value", Model.ChargeTypeId);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => Model.ChargeTypeId = value));
        builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => Model.ChargeTypeId));
        builder.CloseComponent();
    }

    /// <summary>
    /// The panel appears only once a person is known, either after a successful lookup or when an
    /// existing charge is loaded; otherwise nothing is rendered.
    /// </summary>
    private void RenderRecentCharges(RenderTreeBuilder builder)
    {
        if (Model.PersonId > 0)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddContent(1, _loc["OTHER_RECENT_CHARGES"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderChargesGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Binds directly to chargeData, so a reassignment in GetPreviousCharges shows up on the next
    /// render.
    /// </summary>
    private void RenderChargesGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<AccountLedgerTransactionModel>>(0);
        builder.AddComponentParameter(1, "Data", chargeData);
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddAttribute(3, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(0);
            columns.AddComponentParameter(1, "Field", "TransactionDate");
            columns.AddComponentParameter(2, "Title", _loc["DATE"].Value);
            columns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The template receives the row as object, so it is cast back to
                // AccountLedgerTransactionModel; the date is shown in the current culture's short
                // date format.
                var charge = context as AccountLedgerTransactionModel;
                cell.OpenElement(0, "span");
                cell.AddContent(1, charge.TransactionDate.ToShortDateString());
                cell.CloseElement();
            }));
            columns.CloseComponent();

            AddGridColumn(columns, 4, "Description", "DESCRIPTION");
            AddGridColumn(columns, 5, "ReferenceNumber", "REF");
            AddGridColumn(columns, 6, "TransactionTypeName", "TRX_TYPE");
            AddGridColumn(columns, 7, "TermName", "TERM");
            AddGridColumn(columns, 8, "CampusName", "CAMPUS");

            columns.OpenComponent<GridColumn>(9);
            columns.AddComponentParameter(10, "Field", "ChargeAmount");
            columns.AddComponentParameter(11, "Title", _loc["AMOUNT"].Value);
            columns.AddComponentParameter(12, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
            columns.AddAttribute(13, "Template", (RenderFragment<object>)(context => cell =>
            {
                var charge = context as AccountLedgerTransactionModel;
                cell.OpenElement(0, "span");
                // A null ChargeAmount shows as zero, and "c" formats the value as currency in the
                // current culture.
                cell.AddContent(1, charge.ChargeAmount.GetValueOrDefault().ToString("c"));
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Title", _loc[titleKey].Value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Both spans are always rendered and only their class changes, so exactly one group is
    /// visible: normal buttons when isDeleting is false, and the confirmation prompt when it is
    /// true.
    /// </summary>
    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", isDeleting ? "hidden" : "");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "float-left pt-1");

        builder.OpenComponent<TelerikButton>(4);
        builder.AddComponentParameter(5, "Class", "m-2");
        builder.AddComponentParameter(6, "ButtonType", ButtonType.Submit);
        builder.AddComponentParameter(7, "Icon", FontIcon.Save);
        builder.AddComponentParameter(8, "ThemeColor", "primary");
        // Save stays disabled until a person is loaded (PersonId > 0), so a new charge cannot be
        // submitted before a successful student lookup.
        builder.AddComponentParameter(9, "Enabled", !isProcessing && Model.PersonId > 0);
        builder.AddAttribute(10, "ChildContent", LocalizedText("SAVE"));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(11);
        builder.AddComponentParameter(12, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(13, "Icon", FontIcon.Cancel);
        builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
        builder.AddComponentParameter(15, "Enabled", !isProcessing);
        builder.AddAttribute(16, "ChildContent", LocalizedText("CANCEL"));
        builder.CloseComponent();

        // Delete is offered only for an existing charge, because a new one has no id to delete.
        if (id > 0)
        {
            builder.OpenComponent<TelerikButton>(17);
            builder.AddComponentParameter(18, "Class", "ml-2");
            builder.AddComponentParameter(19, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(20, "Icon", FontIcon.Trash);
            // The first click only switches to the confirmation state; no request is sent yet.
            builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteEvent));
            builder.AddComponentParameter(22, "ThemeColor", "error");
            builder.AddComponentParameter(23, "Enabled", !isProcessing && Model.PersonId > 0);
            builder.AddAttribute(24, "ChildContent", LocalizedText("DELETE"));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "span");
        builder.AddAttribute(26, "class", isDeleting ? "" : "hidden");
        builder.AddContent(27, _loc["ARE_YOU_SURE_YOU_WANT_TO_DELETE_THIS_RECORD"].Value);

        builder.OpenComponent<TelerikButton>(28);
        builder.AddComponentParameter(29, "Class", "m-2");
        builder.AddComponentParameter(30, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(31, "Icon", FontIcon.Trash);
        builder.AddComponentParameter(32, "ThemeColor", "error");
        // This confirmation button is the only one that actually sends the delete request.
        builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteConfirmEvent));
        builder.AddComponentParameter(34, "Enabled", !isProcessing);
        builder.AddAttribute(35, "ChildContent", LocalizedText("DELETE"));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(36);
        builder.AddComponentParameter(37, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(38, "Icon", FontIcon.Cancel);
        builder.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteCancelEvent));
        builder.AddComponentParameter(40, "Enabled", !isProcessing);
        builder.AddAttribute(41, "ChildContent", LocalizedText("CANCEL"));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a localized string as a fragment so it can be used as a button's ChildContent.
    /// </summary>
    private RenderFragment LocalizedText(string key)
    {
        return content => content.AddContent(0, _loc[key].Value);
    }

    /// <summary>
    /// Buttons stay disabled during the initial load; Blazor re-renders after the awaited load
    /// completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        isProcessing = true;
        await RefreshData();
        isProcessing = false;
    }

    /// <summary>
    /// The order of steps matters: Model must be assigned before the term and charge-type lists
    /// load, because both calls pass the current selection from Model.
    /// </summary>
    private async Task RefreshData()
    {
        if (id > 0)
        {
            // An existing charge brings its own student, term and charge type, and PersonId for
            // the recent-charges query.
            Model = await _chargeBatchService.GetBatchChargeDetailAsync(batchId, id);
            // GetValueOrDefault turns a null StudentId into 0, which skips the enrollment load and
            // leaves the program list empty.
            if (Model.StudentId.GetValueOrDefault() > 0)
            {
                _programsList = await _studentsService.GetStudentEnrollments(Model.StudentId.Value);
            }
            await GetPreviousCharges();
        }
        else
        {
            batchInfo = await _chargeBatchService.GetBatchChargeSummaryDetailsAsync(batchId);
            // For a new charge, null batch defaults become 0; for example, a DefaultAmount of null
            // gives an Amount of 0. PersonId keeps its default, so Save stays disabled and recent
            // charges stay hidden until a lookup succeeds.
            Model = new BatchChargeDetailModel
            {
                Description = batchInfo.Description,
                ReferenceNumber = batchInfo.ReferenceNumber,
                TermId = batchInfo.DefaultTermId.GetValueOrDefault(),
                ChargeTypeId = batchInfo.DefaultChargeTypeId.GetValueOrDefault(),
                Amount = batchInfo.DefaultAmount.GetValueOrDefault(),
                TransactionDate = batchInfo.TransactionDate
            };
        }

        termsList = await _termService.GetListAsync(true, Model.TermId);
        var ctList = await _transactionTypeService.GetListAsync(true, Model.ChargeTypeId);
        // Charge types are narrowed to entries flagged "C" and sorted by name; all other
        // transaction types are dropped.
        chargeTypesList = ctList.Where(w => w.ChargeOrPayment == "C").OrderBy(o => o.Name).ToList();
        var baList = await _bankAccountService.GetListAsync();
        bankAccountsList = baList.OrderBy(o => o.Name).ToList();
    }

    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Ignored for existing charges. The earlier recent-charges list is cleared before the lookup
    /// so stale rows never stay attached to a new number.
    /// </summary>
    private async Task HandleStudentNumberSearch()
    {
        if (id > 0)
        {
            return;
        }
        chargeData = new List<AccountLedgerTransactionModel>();
        var response = await _applicantService.FindByStudentIdentifier(Model.StudentIdentifier);

        // On a miss, PersonId returns to 0, which disables Save and Delete and hides the
        // recent-charges panel; StudentId becomes null and the program list is left as it was.
        if (response is null)
        {
            Model.PersonId = 0;
            Model.FullName = string.Empty;
            Model.StudentId = null;
            Model.StatusName = string.Empty;
            notifier.ShowError(_loc["STUDENT_NOT_FOUND"]);
            return;
        }

        Model.FullName = response.FullName;
        Model.StudentId = response.StudentId;
        Model.PersonId = response.PersonId;
        // The student status is preferred; for example, a null StudentStatusName with an applicant
        // status present shows the applicant status.
        Model.StatusName = response.StudentStatusName ?? response.ApplicantStatusName;

        _programsList = await _studentsService.GetStudentEnrollments(response.StudentId);

        await GetPreviousCharges();
    }

    /// <summary>
    /// Requests the person's charge transactions from the named StudentAccountsAPI client; for
    /// example, a PersonId of 42 gives People/42/AccountLedger/ChargeTransactions.
    /// </summary>
    private async Task GetPreviousCharges()
    {
        var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
        var url = $"People/{Model.PersonId}/AccountLedger/ChargeTransactions";
        var invoices = await client.GetFromJsonAsync<List<AccountLedgerTransactionModel>>(url);

        // The results are sorted newest first and cut to ten; fewer than ten are kept as they are.
        chargeData = invoices.OrderByDescending(o => o.TransactionDate).Take(10).ToList();
    }

    /// <summary>
    /// On success the page navigates away and isProcessing is left set; on failure an error is
    /// shown and the buttons are enabled again.
    /// </summary>
    private async Task HandleChargeFormSubmit()
    {
        isProcessing = true;

        // This is the only save path; Model is sent with the batch id whether id is zero or
        // positive.
        var response = await _chargeBatchService.UpdateBatchCharge(batchId, Model);
        if (response.IsSuccess)
        {
            _navigationManager.NavigateUpOneLevel();
            return;
        }
        else
        {
            notifier.ShowError(_loc["CHARGE_UPDATE_FAILED"]);
        }

        isProcessing = false;
    }
    /// <summary>
    /// This only reveals the confirmation group; the delete happens in OnDeleteConfirmEvent.
    /// </summary>
    private void OnDeleteEvent()
    {
        isDeleting = true;
    }

    /// <summary>
    /// Restores the normal buttons without contacting the server.
    /// </summary>
    private void OnDeleteCancelEvent()
    {
        isDeleting = false;
    }

    /// <summary>
    /// Success is judged by the HTTP status code. On failure, isDeleting is not reset, so the
    /// confirmation prompt stays visible with its buttons enabled again.
    /// </summary>
    private async Task OnDeleteConfirmEvent()
    {
        isProcessing = true;

        var response = await _chargeBatchService.DeleteBatchCharge(batchId, id);

        if (response.IsSuccessStatusCode)
        {
            _navigationManager.NavigateUpOneLevel();
            return;
        }
        else
        {
            notifier.ShowError(_loc["CHARGE_DELETE_FAILED"]);
        }

        isProcessing = false;
    }

    /// <summary>
    /// The injected services below back every load, lookup, save and delete; the HTTP client
    /// factory is used only to fetch recent charges.
    /// </summary>
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStudentsService _studentsService { get; set; }
    [Inject]
    private IApplicantsService _applicantService { get; set; }
    [Inject]
    private ITransactionTypesService _transactionTypeService { get; set; }
    [Inject]
    private IBankAccountsService _bankAccountService { get; set; }
    [Inject]
    private ITermsService _termService { get; set; }
    [Inject]
    private IChargeBatchesService _chargeBatchService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
}
