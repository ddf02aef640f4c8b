/*
 * A routed Blazor page, shown inside the student layout, where a user creates or edits one
 * transfer-institution record for a student. On initialization it loads the institution reference
 * list through the "AdmissionsAPI" HTTP client, sorted by name. It then either builds a new edit
 * model, when the route's institutionId is 0, or fetches the existing record through the
 * applicants service. The card body shows either the edit form or, once the Add New button sets a
 * flag, a nested TransferInstitution component whose save callback reloads the list and selects
 * the new entry. Saving adds or updates according to the model's Id, reports through the cascaded
 * notifier and navigates back to the student's education list.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Layout;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.Admissions.Components.TransferInstitutions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

/// <summary>
/// Both route segments are int-constrained and bind by name to StudentId and institutionId, so a
/// non-numeric segment does not match this page.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/education/{institutionId:int}")]
    public class ApplicantInstitution : ComponentBase
    {
    [Parameter]
    public int StudentId { get; set; }
    /// <summary>
    /// A value of 0 selects create mode in ReloadEntity. Any other value is fetched on load and is
    /// passed again to the update call in SaveItem.
    /// </summary>
    [Parameter]
    public int institutionId { get; set; }
    /// <summary>
    /// Raised with StudentId after a successful save, before navigating away. When nothing assigns
    /// it, InvokeAsync completes without calling anything.
    /// </summary>
    [Parameter]
    public EventCallback<int> OnSaved { get; set; }
    /// <summary>
    /// Must come from a cascading ancestor, because SaveItem calls ShowSuccess or ShowError on it.
    /// The default! initializer only satisfies nullable analysis.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;
    [Inject]
    private IHttpClientFactory _httpClientFactory {  get; set; }
    [Inject]
    private IUserProfileService _userProfileService { get; set; }
    [Inject]
    private IApplicantsService _applicantService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private int userInstitutionId {  get; set; } 
    /// <summary>
    /// Starts empty rather than null so the combo box has data on the first render, which Blazor
    /// performs while OnInitializedAsync is still awaiting.
    /// </summary>
    private ReferenceItemModel[] _transferInstitutionList { get; set; } 
        = Array.Empty<ReferenceItemModel>();
    /// <summary>
    /// Gives the form a non-null model for the first render. ReloadEntity later replaces the whole
    /// instance, and the next render passes the new object to the form.
    /// </summary>
    private ApplicantTransferInstitutionEditModel entity { get; set; }
        = new ApplicantTransferInstitutionEditModel();
    /// <summary>
    /// Chooses what the card body shows: false shows the edit form and true shows the
    /// TransferInstitution child. AddNewTransferInstitution sets it, and both child callbacks clear
    /// it.
    /// </summary>
    private bool showTransferInstitutionDetails { get; set; } = false;

    /// <summary>
    /// Each frame's sequence number identifies its position for Blazor's diffing. Keep the numbers
    /// unique and in increasing order when you add or move elements; renumbering shifts which
    /// frames are treated as the same.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Defines the mt-32 class used on the Add New button. It pushes the button down 32px so it
        // lines up with the combo box, which sits below its own label.
        builder.AddMarkupContent(0, "<style>\n    .mt-32 {\n        margin-top: 32px;\n    }\n</style>\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pb-4");
        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(5);
            card.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(7, "span");
                header.AddAttribute(8, "title", "Close");
                // The close icon has the same effect as Cancel: it navigates away and discards
                // unsaved edits held in entity.
                header.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                header.AddAttribute(10, "style", "float: right; cursor: pointer;");
                header.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
                header.CloseElement();
                header.OpenElement(12, "span");
                header.AddContent(13, (string)_loc["APPLICANT_INSTITUTIONS"]);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(14);
            card.AddAttribute(15, "ChildContent", (RenderFragment)(body =>
            {
                // The form and the child component are mutually exclusive. Leaving the form does
                // not reset entity, so values typed before clicking Add New are still there when
                // the form returns.
                if (!showTransferInstitutionDetails)
                {
                    body.OpenComponent<TelerikForm>(16);
                    // TelerikForm builds its EditContext from this model, and validation runs
                    // against its properties.
                    body.AddComponentParameter(17, "Model", entity);
                    body.AddComponentParameter(18, "Columns", 1);
                    // Runs only after validation passes. SaveItem has no parameters, and this
                    // factory overload accepts such a handler and drops the EditContext argument.
                    body.AddComponentParameter(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                    body.AddAttribute(20, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(21);
                        items.AddComponentParameter(22, "LabelText", (string)_loc["INSTITUTION_DETAILS"]);
                        items.AddComponentParameter(23, "Columns", 2);
                        items.AddComponentParameter(24, "ColumnSpacing", "20px");
                        items.AddAttribute(25, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(26);
                            // Field must match a property name on the model so the form can link
                            // validation messages and labels to it.
                            group.AddComponentParameter(27, "Field", "TransferInstitutionId");
                            group.AddComponentParameter(28, "LabelText", (string)_loc["INSTITUTION_ATTENDED"]);
                            group.AddAttribute(29, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(30, "label");
                                template.AddAttribute(31, "for", "TransferInstitutionId");
                                template.AddAttribute(32, "class", "k-label k-form-label");
                                template.AddContent(33, (string)_loc["INSTITUTION_ATTENDED"]);
                                template.CloseElement();
                                // The combo box lists ReferenceItemModel items, shows each Name
                                // and stores the int Id in entity.TransferInstitutionId.
                                template.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(34);
                                template.AddComponentParameter(35, "Data", _transferInstitutionList);
                                template.AddComponentParameter(36, "Id", "TransferInstitutionId");
                                template.AddComponentParameter(37, "TextField", "Name");
                                template.AddComponentParameter(38, "ValueField", "Id");
                                template.AddComponentParameter(39, "Width", "100%");
                                template.AddComponentParameter(40, "Value", entity.TransferInstitutionId);
                                // Value, ValueChanged and ValueExpression together act as a
                                // two-way binding. The expression tells the form's validation
                                // which model field this editor edits.
                                template.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { entity.TransferInstitutionId = value; }));
                                template.AddComponentParameter(42, "ValueExpression", (Expression<Func<int>>)(() => entity.TransferInstitutionId));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            // A second item on the same field that renders only the Add New
                            // button. It fills the second column of the two-column group, beside
                            // the combo box.
                            group.OpenComponent<FormItem>(43);
                            group.AddComponentParameter(44, "Field", "TransferInstitutionId");
                            group.AddComponentParameter(45, "LabelText", (string)_loc["INSTITUTION_ATTENDED"]);
                            group.AddAttribute(46, "Template", (RenderFragment)(template =>
                            {
                                template.OpenComponent<TelerikButton>(47);
                                template.AddComponentParameter(48, "ButtonType", ButtonType.Button);
                                template.AddComponentParameter(49, "Class", "mt-32");
                                // Switches the body to the TransferInstitution child. The form is
                                // kept in memory rather than submitted.
                                template.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewTransferInstitution));
                                template.AddAttribute(51, "ChildContent", (RenderFragment)(button =>
                                {
                                    button.AddContent(52, (string)_loc["ADD_NEW"]);
                                }));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormGroup>(53);
                        items.AddComponentParameter(54, "LabelText", (string)_loc["ATTENDANCE_DETAILS"]);
                        items.AddComponentParameter(55, "Columns", 2);
                        items.AddComponentParameter(56, "ColumnSpacing", "20px");
                        items.AddAttribute(57, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(58);
                            group.AddComponentParameter(59, "Field", "GradDate");
                            group.AddAttribute(60, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(61, "label");
                                template.AddAttribute(62, "for", "GradDate");
                                template.AddAttribute(63, "class", "k-label k-form-label");
                                template.AddContent(64, (string)_loc["GRADUATION_DATE"]);
                                template.CloseElement();
                                template.OpenComponent<TelerikDatePicker<DateTime?>>(65);
                                template.AddComponentParameter(66, "Id", "GradDate");
                                template.AddComponentParameter(67, "Value", entity.GradDate);
                                template.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { entity.GradDate = value; }));
                                template.AddComponentParameter(69, "ValueExpression", (Expression<Func<DateTime?>>)(() => entity.GradDate));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(70);
                            group.AddComponentParameter(71, "Field", "LastDateAttended");
                            group.AddAttribute(72, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(73, "label");
                                template.AddAttribute(74, "for", "LastDateAttended");
                                template.AddAttribute(75, "class", "k-label k-form-label");
                                template.AddContent(76, (string)_loc["LAST_DATE_ATTENDED"]);
                                template.CloseElement();
                                template.OpenComponent<TelerikDatePicker<DateTime?>>(77);
                                template.AddComponentParameter(78, "Id", "LastDateAttended");
                                template.AddComponentParameter(79, "Value", entity.LastDateAttended);
                                template.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { entity.LastDateAttended = value; }));
                                template.AddComponentParameter(81, "ValueExpression", (Expression<Func<DateTime?>>)(() => entity.LastDateAttended));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(82);
                            group.AddComponentParameter(83, "Field", "DateEnrolled");
                            group.AddAttribute(84, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(85, "label");
                                template.AddAttribute(86, "for", "DateEnrolled");
                                template.AddAttribute(87, "class", "k-label k-form-label");
                                template.AddContent(88, (string)_loc["DATE_ENROLLED"]);
                                template.CloseElement();
                                template.OpenComponent<TelerikDatePicker<DateTime?>>(89);
                                template.AddComponentParameter(90, "Id", "DateEnrolled");
                                template.AddComponentParameter(91, "Value", entity.DateEnrolled);
                                template.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { entity.DateEnrolled = value; }));
                                template.AddComponentParameter(93, "ValueExpression", (Expression<Func<DateTime?>>)(() => entity.DateEnrolled));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            // Major and Gpa have no Template, so the Telerik form generates a
                            // default editor from each property's type and labels it with
                            // LabelText.
                            group.OpenComponent<FormItem>(94);
                            group.AddComponentParameter(95, "Field", "Major");
                            group.AddComponentParameter(96, "LabelText", (string)_loc["MAJOR"]);
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(97);
                            group.AddComponentParameter(98, "Field", "Gpa");
                            group.AddComponentParameter(99, "LabelText", (string)_loc["GPA"]);
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(100);
                            group.AddComponentParameter(101, "Field", "Graduated");
                            group.AddAttribute(102, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(103, "label");
                                // The lowercase "graduated" must match the checkbox Id below for
                                // the label to target it.
                                template.AddAttribute(104, "for", "graduated");
                                template.AddAttribute(105, "class", "k-label k-form-label");
                                template.AddContent(106, (string)_loc["GRADUATED"]);
                                template.CloseElement();
                                template.OpenComponent<TelerikCheckBox<bool>>(107);
                                template.AddComponentParameter(108, "Id", "graduated");
                                template.AddComponentParameter(109, "Value", entity.Graduated);
                                template.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { entity.Graduated = value; }));
                                template.AddComponentParameter(111, "ValueExpression", (Expression<Func<bool>>)(() => entity.Graduated));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(112, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<TelerikButton>(113);
                        // A Submit-type button makes the form validate and then raise
                        // OnValidSubmit. The Cancel button is a plain Button, so it skips
                        // validation.
                        buttons.AddComponentParameter(114, "ButtonType", ButtonType.Submit);
                        buttons.AddComponentParameter(115, "ThemeColor", "primary");
                        buttons.AddAttribute(116, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(117, (string)_loc["SAVE"]);
                        }));
                        buttons.CloseComponent();

                        buttons.OpenComponent<TelerikButton>(118);
                        buttons.AddComponentParameter(119, "ButtonType", ButtonType.Button);
                        buttons.AddComponentParameter(120, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                        buttons.AddAttribute(121, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(122, (string)_loc["CANCEL"]);
                        }));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }
                else
                {
                    // The child handles creating a reference institution. Its two callbacks return
                    // control to this page through the handlers below.
                    body.OpenComponent<TransferInstitution>(123);
                    body.AddComponentParameter(124, "OnFormClosing", EventCallback.Factory.Create(this, HandleTransferInstitutionClose));
                    body.AddComponentParameter(125, "OnSaved", EventCallback.Factory.Create<int>(this, HandleTransferInstitutionSave));
                    body.CloseComponent();
                }
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The list loads before the entity, one after the other, so the combo box already holds its
    /// items when the loaded TransferInstitutionId is assigned and displayed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshInstitutionList();
       

        await ReloadEntity();
    }

    private async Task RefreshInstitutionList()
    {
        // The named client resolves the relative path below against its configured base address.
        // The using block disposes this client instance after the one request.
        var client = _httpClientFactory.CreateClient("AdmissionsAPI");
        using (client)
        {
            var transferInstitutionResult = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/TransferInstitutions");
            // Sorted by Name so the combo box lists institutions alphabetically, whatever order
            // the service returns.
            _transferInstitutionList
                   = transferInstitutionResult
                       .OrderBy(o => o.Name)
                       .ToArray();
        }

    }
    private async Task ReloadEntity()
    {
        // A new model carries only StudentId. Its Id keeps the default value, so SaveItem takes
        // the add branch.
        if(institutionId == 0)
        {
            entity = new ApplicantTransferInstitutionEditModel
            {
                StudentId = StudentId
            };
        }
        else
        {
            // The loaded model's own Id decides the save path. A record returned with Id 7 is
            // saved by an update call; one with Id 0 would be added.
            entity = await _applicantService.GetTransferInstitutionAsync(StudentId, institutionId);
        }
    }
 
    private void ReturnToList()
    {
        // Returns to the education list for the same student. Example: StudentId 42 navigates to
        // /students/42/education.
        _navigationManager.NavigateTo($"/students/{StudentId}/education");
    }

    private void AddNewTransferInstitution()
    {
        showTransferInstitutionDetails = true;
    }

    /// <summary>
    /// The model's Id chooses the call. Id 0 sends AddTransferInstitutionAsync(StudentId, entity).
    /// Id 5 on route institution 5 sends UpdateTransferInstitutionAsync(StudentId, 5, entity),
    /// using the route value as the record key.
    /// </summary>
    private async Task SaveItem()
    {
        HttpResponseMessage message;
        if (entity.Id>0)
        {
            message = await _applicantService.UpdateTransferInstitutionAsync(StudentId,institutionId, entity);
        }
        else
        {
           message = await _applicantService.AddTransferInstitutionAsync(StudentId, entity);
        }
        
        // Only 200 and 201 count as success. Any other status, such as 204 or 400, goes to the
        // error branch.
        if (message.StatusCode == System.Net.HttpStatusCode.OK ||
            message.StatusCode == System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["INSTITUTION_SAVED"]);
            // Awaited before navigating, so a parent's handler finishes before this page leaves.
            await OnSaved.InvokeAsync(StudentId);
            ReturnToList();
        }
        else
        {
            // The raw response body becomes the error detail, so the server's validation or error
            // text reaches the user.
            var content = await message.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", content);
        }
    }

    /// <summary>
    /// Called when the child closes without saving. The form reappears with entity unchanged and
    /// the list not reloaded.
    /// </summary>
    private void HandleTransferInstitutionClose()
    {
        showTransferInstitutionDetails = false;
        StateHasChanged();
    }

    /// <summary>
    /// Receives the id of the institution the child just saved. The list is reloaded first so the
    /// combo box contains that id before it is selected.
    /// </summary>
    private async void HandleTransferInstitutionSave(int id)
    {
        // Clearing first means any render during the fetch shows an empty list instead of the
        // stale one.
        _transferInstitutionList = Array.Empty<ReferenceItemModel>();
        await RefreshInstitutionList();

        showTransferInstitutionDetails = false;
        // Selects the newly created institution in the form, replacing whatever was picked before
        // Add New.
        entity.TransferInstitutionId = id;
        // Renders the reloaded list, the selection and the restored form after the awaited fetch
        // completes.
        StateHasChanged();
    }
}
