/*
 * Renders a page for adding or editing one note of a student. The form shows a title, a
 * description and a status picked from a combo box. On initialization the component loads the
 * student through the applicants service, then the status list from the "AdmissionsAPI" client,
 * then the existing note when noteId is positive. The form, its buttons and the save handler all
 * share the entity, IsSubmitting and _noteStatusList state. A valid submit goes to SaveItem, which
 * adds or updates the note and navigates up a level on a 200 or 201 response.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions {
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;
    using WelreVio.Sis.WebApp.SPA;
    using WelreVio.Sis.WebApp.SPA.Layout;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Admissions;
    using WelreVio.Sis.WebApp.Shared.Models.Lookups;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Admissions;
    using WelreVio.Sis.WebApp.Shared.Services.Lookups;
    using WelreVio.Sis.WebApp.Shared.Security;
    using WelreVio.Web.Shared;
    using WelreVio.Web.Shared.Common;
    using WelreVio.Web.Shared.Framework;
    
    [Microsoft.AspNetCore.Components.RouteAttribute("/students/{StudentId:int}/notes/{noteId:int}")]
    [Microsoft.AspNetCore.Components.LayoutAttribute(typeof(StudentLayout))]
    public partial class ApplicantNotesDetails : Microsoft.AspNetCore.Components.ComponentBase {
        #pragma warning disable 1998
        /// <summary>
        /// Rebuilds the whole UI on every render from the current entity, IsSubmitting and CanSave
        /// values. Each frame has a fixed sequence number, so the renderer can match frames between
        /// renders and update only what changed.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
            __builder.AddMarkupContent(0, "<style>\n    .mt-32 {\n        margin-top: 32px;\n    }\n</style>\n");
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "pb-4");
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(3);
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(5);
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(7, "span");
                    __builder3.AddAttribute(8, "title", "Close");
                    // The close icon calls ReturnToList, the same handler as the Cancel button. It
                    // has no confirmation, so any unsaved edits are dropped.
                    __builder3.AddAttribute(9, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 159 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                         ReturnToList

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(10, "style", "float: right; cursor: pointer;");
                    __builder3.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
                    __builder3.CloseElement();
#nullable restore
#line 162 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                    // A noteId of 0 means the route asks for a new note, so the header reads
                    // ADD_NEW_NOTE. Any other value shows NOTE_DETAILS. OnInitializedAsync loads a
                    // note only for positive ids, so a negative id shows the details heading over
                    // an empty form.
                    if (noteId == 0)
                    {

#line default
#line hidden
#nullable disable
                        __builder3.OpenElement(12, "span");
                        __builder3.AddContent(13, 
#nullable restore
#line 163 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                   _loc["ADD_NEW_NOTE"]

#line default
#line hidden
#nullable disable
                        );
                        __builder3.CloseElement();
#nullable restore
#line 164 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                    }
                    else
                    {

#line default
#line hidden
#nullable disable
                        __builder3.OpenElement(14, "span");
                        __builder3.AddContent(15, 
#nullable restore
#line 165 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                   _loc["NOTE_DETAILS"]

#line default
#line hidden
#nullable disable
                        );
                        __builder3.CloseElement();
#nullable restore
#line 166 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                    }

#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(16, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(17);
                __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikForm>(19);
                    // The form is bound to the entity reference. OnInitializedAsync may replace
                    // entity with a loaded note, and the next render then passes the new object.
                    // OnValidSubmit runs SaveItem only after the form's validation passes.
                    __builder3.AddComponentParameter(20, "Model", (
#nullable restore
#line 170 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                   entity

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddComponentParameter(21, "Columns", (
#nullable restore
#line 170 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                          2

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddComponentParameter(22, "ColumnSpacing", (
#nullable restore
#line 170 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                     "10px"

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddComponentParameter(23, "OnValidSubmit", (
#nullable restore
#line 170 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                                 Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, 
#nullable restore
#line 170 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                                                                                                           SaveItem

#line default
#line hidden
#nullable disable
                    )));
                    // Title and Description are bound by property-name strings. Renaming those
                    // properties on ApplicantNoteModel means updating these literals too, or the
                    // fields stop binding.
                    __builder3.AddAttribute(24, "FormItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(25);
                        __builder4.AddComponentParameter(26, "Field", (
#nullable restore
#line 172 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                      "Title"

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.AddComponentParameter(27, "LabelText", (
#nullable restore
#line 172 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                 _loc["TITLE"].Value

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(28, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(29);
                        __builder4.AddComponentParameter(30, "Field", (
#nullable restore
#line 173 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                      "Description"

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.AddComponentParameter(31, "LabelText", (
#nullable restore
#line 173 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                           _loc["DESCRIPTION"].Value

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(32, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(33);
                        __builder4.AddComponentParameter(34, "Field", (
#nullable restore
#line 174 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                      "ApplicantNoteStatusId"

#line default
#line hidden
#nullable disable
                        ));
                        // The status item uses a custom template instead of the default editor. A
                        // SetupLabel, whose For value matches the combo box Name "statusId", links
                        // to the settings route where note statuses are kept. The combo box
                        // follows it.
                        __builder4.AddAttribute(35, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<WelreVio.Web.Shared.Common.SetupLabel>(36);
                            __builder5.AddComponentParameter(37, "For", (
#nullable restore
#line 176 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                       "statusId"

#line default
#line hidden
#nullable disable
                            ));
                            __builder5.AddComponentParameter(38, "Route", (
#nullable restore
#line 176 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                               "/settings/config/0/admissions/applicantnotestatuses"

#line default
#line hidden
#nullable disable
                            ));
                            __builder5.AddComponentParameter(39, "Name", (
#nullable restore
#line 176 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                                                             _loc["STATUS"].Value

#line default
#line hidden
#nullable disable
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(40, "\n                            ");
                            // Builds the status combo box. Data is _noteStatusList, shown by its
                            // "Name" and keyed by its "Id". Value and ValueExpression point at
                            // entity.ApplicantNoteStatusId, so validation can track the field.
                            // ValueChanged routes each pick to HandleNoteStatusChange. TItem is
                            // taken from the list type and TValue from the int expression.
                            __Blazor.WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions.ApplicantNotesDetails.TypeInference.CreateTelerikComboBox_0(__builder5, 41, 42, 
#nullable restore
#line 177 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                      _noteStatusList

#line default
#line hidden
#nullable disable
                            , 43, "statusId", 44, 
#nullable restore
#line 177 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                                              entity.ApplicantNoteStatusId

#line default
#line hidden
#nullable disable
                            , 45, () => entity.ApplicantNoteStatusId, 46, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (v) => {
    
#nullable restore
#line 177 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                                                                                            // Here v is the int the combo box reports. It is
                                                                                                                            // boxed to object when passed to
                                                                                                                            // HandleNoteStatusChange, which converts it back.
                                                                                                                            HandleNoteStatusChange(v);

#line default
#line hidden
#nullable disable
}), 47, "Name", 48, "Id", 49, "100%");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(50, "FormButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(51);
                        // Submit stays disabled until CanSave is true. While a save is running,
                        // the button shows the Circle icon and the localized "Saving..." text
                        // instead of "Save".
                        __builder4.AddComponentParameter(52, "ButtonType", Telerik.Blazor.ButtonType.Submit);
                        __builder4.AddComponentParameter(53, "ThemeColor", "primary");
                        __builder4.AddComponentParameter(54, "Enabled", (
#nullable restore
#line 186 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                         CanSave

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.AddComponentParameter(55, "Icon", 
#nullable restore
#line 187 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                              IsSubmitting ? FontIcon.Circle : null

#line default
#line hidden
#nullable disable
                        );
                        __builder4.AddAttribute(56, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(57, 
#nullable restore
#line 188 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                       _loc[IsSubmitting ? "Saving..." : "Save"]

#line default
#line hidden
#nullable disable
                            );
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(58, "\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(59);
                        __builder4.AddComponentParameter(60, "ButtonType", Telerik.Blazor.ButtonType.Button);
                        // Cancel navigates away like the close icon. It is disabled while
                        // IsSubmitting is true, so the user cannot leave through this button
                        // mid-save.
                        __builder4.AddComponentParameter(61, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 190 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                        ReturnToList

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.AddComponentParameter(62, "Enabled", 
#nullable restore
#line 191 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                !IsSubmitting

#line default
#line hidden
#nullable disable
                        );
                        __builder4.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(64, 
#nullable restore
#line 192 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
                                                            _loc["CANCEL"]

#line default
#line hidden
#nullable disable
                            );
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #pragma warning restore 1998
#nullable restore
#line 201 "Z:\Projects\obveno\sis-blazor-template\WelreVio.WebApp\WebApp.SPA\Pages\Students\Admissions\ApplicantNotesDetails.razor"
       
    /// <summary>
    /// Both values come from the route template. StudentId picks the student for every service
    /// call, and noteId selects the note to load and update.
    /// </summary>
    [Parameter] public int StudentId { get; set; }
    [Parameter] public int noteId { get; set; }

    /// <summary>
    /// The notifier comes from an ancestor component. SaveItem calls it on both success and
    /// failure, so this page expects such an ancestor to supply one.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IApplicantsService _service { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Starts as an empty list so the first render, which happens before the status request
    /// completes, shows an empty combo box rather than hitting null.
    /// </summary>
    private List<ReferenceItemModel> _noteStatusList { get; set; } = new List<ReferenceItemModel>();
    /// <summary>
    /// Starts as a blank model so the form and CanSave have an object before any load finishes. For
    /// a new note, this same instance is what SaveItem posts.
    /// </summary>
    private ApplicantNoteModel entity { get; set; } = new ApplicantNoteModel();

    /// <summary>
    /// True only while SaveItem is running. It disables both buttons and makes CanSave false.
    /// </summary>
    private bool IsSubmitting { get; set; }

    /// <summary>
    /// All three fields are required. A status id of 0, the int default, means no status has been
    /// chosen. For example, Title "Follow up", Description "   " and status 3 gives false, because
    /// the description is whitespace only.
    /// </summary>
    private bool CanSave
    {
        get
        {
            return !string.IsNullOrWhiteSpace(entity.Title) &&
                   !string.IsNullOrWhiteSpace(entity.Description) &&
                   entity.ApplicantNoteStatusId != default(int) && !IsSubmitting;
        }
    }

    /// <summary>
    /// Steps run in order and each await lets a render happen with the state so far. If any request
    /// throws, the later steps are skipped; for example, a failed status request means the note is
    /// never loaded.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Cleared so both buttons start enabled.
        IsSubmitting = false;

        // The return value is not used. The call is still awaited, so the status list is requested
        // only after it completes, and a failure here ends initialization.
        await _service.GetAsync(StudentId);

        // The client is disposed when the method returns, after both the status request and the
        // note request.
        using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
        var noteStatuses = await client.GetFromJsonAsync<ReferenceItemModel[]>(
            $"ReferenceTypes/ApplicantNoteStatuses");
        // The deserialized array is copied into a list for the combo box. A JSON null body would
        // leave noteStatuses null and make this line throw.
        _noteStatusList = noteStatuses.ToList();

        // Replaces the blank entity with the stored note, including its Id, which SaveItem later
        // uses to choose an update over an add.
        if (noteId > 0)
            entity = await _service.GetApplicantNote(StudentId, noteId);
    }

    /// <summary>
    /// Receives the picked id boxed as object, and Convert.ToInt32 unboxes it. For example, picking
    /// the status with Id 3 sets ApplicantNoteStatusId to 3. StateHasChanged asks for a render so
    /// CanSave and the Save button reflect the new status.
    /// </summary>
    private void HandleNoteStatusChange(object item)
    {
        entity.ApplicantNoteStatusId = Convert.ToInt32(item);
        StateHasChanged();
    }

    /// <summary>
    /// Shared by the close icon, the Cancel button and the success path of SaveItem. It leaves the
    /// page through the NavigateUpOneLevel extension.
    /// </summary>
    private void ReturnToList()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Chooses between add and update by entity.Id, not by the route id. A new note keeps the
    /// default Id 0 and is added for StudentId. A loaded note, say Id 7, is updated using the
    /// route's noteId together with the edited entity.
    /// </summary>
    private async Task SaveItem()
    {
        IsSubmitting = true;

        HttpResponseMessage response;

        if (entity.Id > 0)
        {  
            response = await _service.UpdateApplicantNoteAsync(StudentId, noteId, entity);
        }
        else
        {
            response = await _service.AddApplicantNoteAsync(StudentId, entity);
        }

        // Only 200 OK and 201 Created count as success. Any other status, including other 2xx
        // codes such as 204, takes the error branch.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            // On success, the page shows a localized confirmation and then leaves the page.
            notifier.ShowSuccess(_loc["APPLICANT_NOTE_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // The response body text is passed to the notifier as the error detail. If the body is
            // empty, the error is shown with an empty detail.
            var result = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", result);
        }

        // Runs after either branch and re-enables the buttons. After a success the page has
        // already started navigating away.
        IsSubmitting = false;
    }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions.ApplicantNotesDetails
{
    #line hidden
    internal static class TypeInference
    {
        /// <summary>
        /// Opens a TelerikComboBox with its TItem and TValue type arguments taken from the argument
        /// types. The Data sequence fixes TItem, and the ValueExpression and ValueChanged callback
        /// fix TValue. Value is passed as object. Each argument is written with its own sequence
        /// number, and the component is closed before returning.
        /// </summary>
        public static void CreateTelerikComboBox_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.String __arg5, int __seq6, global::System.String __arg6, int __seq7, global::System.String __arg7)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", __arg0);
        __builder.AddComponentParameter(__seq1, "Name", __arg1);
        __builder.AddComponentParameter(__seq2, "Value", __arg2);
        __builder.AddComponentParameter(__seq3, "ValueExpression", __arg3);
        __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
        __builder.AddComponentParameter(__seq5, "TextField", __arg5);
        __builder.AddComponentParameter(__seq6, "ValueField", __arg6);
        __builder.AddComponentParameter(__seq7, "Width", __arg7);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
