/*
 * Shows one student's membership in a student organization in a Telerik card, and lets the user
 * create, edit or delete it. The render tree is built by hand in code. The route supplies the
 * student id and the membership id: 0 means a new record, a positive id loads an existing one, and
 * a negative id loads only the organization list. ReloadEntity fills three things: the edited
 * entity, a JSON clone of it used to detect changes, and the organization choices.
 * OnInitializedAsync and OnParametersSetAsync both call ReloadEntity. The form buttons switch
 * between edit, delete-confirmation and read-only states. Saving or deleting goes through the
 * students service, reports through the cascaded notifier and then navigates away.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    /// <summary>
    /// The route binds both ints by name into StudentId and studentStudentOrganizationId. A second
    /// segment of 0 opens an empty record for a new membership.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/studentorganizations/{studentStudentOrganizationId:int}")]
    public class StudentOrganizationDetails : ComponentBase
    {
        #region Public Parameters

        [Parameter]
        public int StudentId { get; set; }

        /// <summary>
        /// The callback method for the notifying the component that the user has saved the record
        /// </summary>
        [Parameter]
        public EventCallback<int> OnSaved { get; set; }

        /// <summary>
        /// SaveItem and OnDelete call this without a null check, so an ancestor must cascade a
        /// NotificationComponent before the user saves or deletes.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// When an ancestor cascades true, the form fieldset is disabled. The Save and Delete
        /// buttons are then not rendered, and a separate Close button appears below the form.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// The default of -1 applies only when no route value is bound. ReloadEntity treats any
        /// value below 0 as "load the organization list only".
        /// </summary>
        [Parameter]
        public int studentStudentOrganizationId { get; set; } = -1;

        #endregion

        #region Private Properties

        /// <summary>
        /// The private copies hold the ids last used by ReloadEntity. OnParametersSetAsync compares
        /// them with the parameters to decide whether to reload. Their initial values (0 and -1)
        /// never match a routed pair such as 7 and 3, so the first parameter pass always reloads.
        /// </summary>
        private int _studentId { get; set; }

        private int _studentStudentOrganizationId { get; set; } = -1;

        /// <summary>
        /// Holds display text only. It is not part of entity, so it is neither saved nor counted by
        /// HasChanged. RefreshTypeName sets it from studentOrganizationsList.
        /// </summary>
        private string selectedOrganizationType { get; set; } = string.Empty;

        private bool IsSaving { get; set; } = false;

        private bool IsDeleting { get; set; } = false;

        /// <summary>
        /// While true, RenderFormButtons shows only the confirmation message with the Delete and
        /// Cancel buttons.
        /// </summary>
        private bool IsConfirmDelete { get; set; } = false;

        /// <summary>
        /// Feeds the organization combo box. ReloadEntity replaces it on every call. It usually
        /// holds active organizations, plus the entity's current one when an existing record points
        /// to an inactive organization.
        /// </summary>
        private List<StudentOrganizationModel> studentOrganizationsList { get; set; } = new();

        private StudentStudentOrganizationModel entity { get; set; } = new();

        /// <summary>
        /// A snapshot taken right after loading, kept as a separate object by CloneOrganization so
        /// that form edits to entity do not reach it.
        /// </summary>
        private StudentStudentOrganizationModel originalEntity { get; set; } = new();

        /// <summary>
        /// The check runs on every render of the form buttons, by serializing both objects to JSON
        /// and comparing the text. For example, if the user types "x" into an empty Comment, the
        /// Comment values in the two JSON strings differ, the result is true, and the last button
        /// reads CANCEL instead of CLOSE.
        /// </summary>
        private bool HasChanged
        {
            get
            {
                var entityJson = JsonSerializer.Serialize(entity);
                var originalEntityJson = JsonSerializer.Serialize(originalEntity);
                return !(originalEntityJson.Equals(entityJson));
            }
        }

        #endregion

        #region Injections

        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStudentOrganizationTypesService _studentOrganizationTypeService { get; set; }
        [Inject] private IStudentOrganizationsService _studentOrganizationService { get; set; }
        [Inject] private IStudentsService _studentService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        #endregion

        #region Rendering

        /// <summary>
        /// Blazor diffs render trees by these sequence numbers. Each builder call keeps a fixed
        /// literal that is unique within its method and lambda, and new calls need fresh literals
        /// rather than reused or computed ones. The card's header and body are delegated to
        /// separate methods through ChildContent fragments.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(4);
                cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(17);
                cardBuilder.AddAttribute(18, "ChildContent", (RenderFragment)RenderBody);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "title", "Close");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            builder.AddAttribute(9, "style", "float: right; cursor: pointer;");
            builder.AddMarkupContent(10, "<i class=\"fal fa-2x fa-window-close\"></i>");
            builder.CloseElement();
            builder.OpenElement(12, "span");
            // The organization name is prefixed only for an existing record (routed id above 0). A
            // new record shows just the localized title.
            builder.AddContent(13, studentStudentOrganizationId > 0 ? entity.StudentOrganizationName + " " : string.Empty);
            builder.AddContent(14, " ");
            builder.AddContent(15, (string)_loc["STUDENT_ORGANIZATION_DETAILS"]);
            builder.CloseElement();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(19, "fieldset");
            // A disabled fieldset disables the native controls and button elements rendered inside
            // it, so in read-only mode the form's own Close button is disabled as well.
            builder.AddAttribute(20, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(21);
            builder.AddComponentParameter(22, "Model", (object)entity);
            builder.AddComponentParameter(23, "Columns", 1);
            // The Telerik form runs validation on submit and calls SaveItem only when the
            // EditContext is valid. The Save button, a Submit-type button, is what triggers this.
            builder.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SaveItem)));
            builder.AddAttribute(25, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(109, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();

            // The read-only Close button is rendered after the fieldset closes, so the fieldset's
            // disabled attribute does not reach it and the user can still leave the page.
            if (isReadonly)
            {
                builder.OpenElement(158, "div");
                builder.AddAttribute(159, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(160);
                builder.AddComponentParameter(161, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(162, "Icon", (object)FontIcon.Cancel);
                builder.AddComponentParameter(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                builder.AddAttribute(164, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddContent(165, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(26);
            builder.AddComponentParameter(27, "LabelText", (string)_loc["STUDENT_ORGANIZATION_DETAILS"]);
            builder.AddComponentParameter(28, "Columns", 2);
            builder.AddComponentParameter(29, "ColumnSpacing", "20px");
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<FormItem>(31);
                groupBuilder.AddComponentParameter(32, "Field", "StudentOrganizationId");
                groupBuilder.AddAttribute(33, "Template", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(34, "label");
                    // The label's for attribute and the combo box Id below share the same string,
                    // which links the label to the input. Changing one means changing the other.
                    itemBuilder.AddAttribute(35, "for", "ExamStatusId");
                    itemBuilder.AddAttribute(36, "class", "k-label k-form-label");
                    itemBuilder.AddContent(37, $"{_loc["STUDENT_ORGANIZATION"]}:");
                    itemBuilder.CloseElement();
                    // The combo box is typed on the organization model and an int value, using
                    // Name as the display text and Id as the value, so the selected Id is written
                    // to entity.StudentOrganizationId.
                    itemBuilder.OpenComponent<TelerikComboBox<StudentOrganizationModel, int>>(39);
                    itemBuilder.AddComponentParameter(40, "Data", (IEnumerable<StudentOrganizationModel>)studentOrganizationsList);
                    itemBuilder.AddComponentParameter(41, "Id", "ExamStatusId");
                    itemBuilder.AddComponentParameter(42, "TextField", "Name");
                    itemBuilder.AddComponentParameter(43, "ValueField", "Id");
                    itemBuilder.AddComponentParameter(44, "Width", "100%");
                    // RefreshTypeName reads entity.StudentOrganizationId, so it relies on
                    // ValueChanged having already stored the newly picked id.
                    itemBuilder.AddComponentParameter(45, "OnChange", EventCallback.Factory.Create<object>(this, RefreshTypeName));
                    itemBuilder.AddComponentParameter(46, "Value", entity.StudentOrganizationId);
                    itemBuilder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { entity.StudentOrganizationId = value; }));
                    // The ValueExpression ties the field to the form's EditContext, which is what
                    // lets validation messages and change tracking find the entity property.
                    itemBuilder.AddComponentParameter(48, "ValueExpression", (Expression<Func<int>>)(() => entity.StudentOrganizationId));
                    itemBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();

                groupBuilder.OpenComponent<FormItem>(50);
                groupBuilder.AddComponentParameter(51, "Field", "StudentOrganizationTypeName");
                groupBuilder.AddAttribute(52, "Template", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(53, "label");
                    itemBuilder.AddAttribute(54, "for", "StudentOrganizationTypeName");
                    itemBuilder.AddAttribute(55, "class", "k-label k-form-label");
                    itemBuilder.AddContent(56, $"{_loc["STUDENT_ORGANIZATION_TYPE"]}:");
                    itemBuilder.CloseElement();
                    // The box is read-only, so its ValueChanged handler only keeps the binding
                    // complete. The shown text changes through RefreshTypeName.
                    itemBuilder.OpenComponent<TelerikTextBox>(58);
                    itemBuilder.AddComponentParameter(59, "Id", "StudentOrganizationTypeName");
                    itemBuilder.AddComponentParameter(60, "ReadOnly", true);
                    itemBuilder.AddComponentParameter(61, "Value", selectedOrganizationType);
                    itemBuilder.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { selectedOrganizationType = value; }));
                    itemBuilder.AddComponentParameter(63, "ValueExpression", (Expression<Func<string>>)(() => selectedOrganizationType));
                    itemBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();

                groupBuilder.OpenComponent<FormItem>(65);
                groupBuilder.AddComponentParameter(66, "Field", "StartDate");
                groupBuilder.AddAttribute(67, "Template", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(68, "label");
                    itemBuilder.AddAttribute(69, "for", "StartDate");
                    itemBuilder.AddAttribute(70, "class", "k-label k-form-label");
                    itemBuilder.AddContent(71, $"{_loc["EFFECTIVE_DATE"]}:");
                    itemBuilder.CloseElement();
                    // StartDate is bound as a non-nullable DateOnly and always has a value; a new
                    // record starts at today's date. EndDate below is nullable and may stay empty.
                    itemBuilder.OpenComponent<TelerikDatePicker<DateOnly>>(73);
                    itemBuilder.AddComponentParameter(74, "Format", "d");
                    itemBuilder.AddComponentParameter(75, "Id", "StartDate");
                    itemBuilder.AddComponentParameter(76, "Value", entity.StartDate);
                    itemBuilder.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<DateOnly>(this, value => { entity.StartDate = value; }));
                    itemBuilder.AddComponentParameter(78, "ValueExpression", (Expression<Func<DateOnly>>)(() => entity.StartDate));
                    itemBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();

                groupBuilder.OpenComponent<FormItem>(80);
                groupBuilder.AddComponentParameter(81, "Field", "EndDate");
                groupBuilder.AddAttribute(82, "Template", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(83, "label");
                    itemBuilder.AddAttribute(84, "for", "EndDate");
                    itemBuilder.AddAttribute(85, "class", "k-label k-form-label");
                    itemBuilder.AddContent(86, $"{_loc["END_DATE"]}:");
                    itemBuilder.CloseElement();
                    itemBuilder.OpenComponent<TelerikDatePicker<DateOnly?>>(88);
                    itemBuilder.AddComponentParameter(89, "Format", "d");
                    itemBuilder.AddComponentParameter(90, "Id", "EndDate");
                    itemBuilder.AddComponentParameter(91, "Value", entity.EndDate);
                    itemBuilder.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => { entity.EndDate = value; }));
                    itemBuilder.AddComponentParameter(93, "ValueExpression", (Expression<Func<DateOnly?>>)(() => entity.EndDate));
                    itemBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();

                groupBuilder.OpenComponent<FormItem>(95);
                groupBuilder.AddComponentParameter(96, "Field", "Comment");
                groupBuilder.AddAttribute(97, "Template", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(98, "label");
                    itemBuilder.AddAttribute(99, "for", "Comment");
                    itemBuilder.AddAttribute(100, "class", "k-label k-form-label");
                    itemBuilder.AddContent(101, $"{_loc["COMMENT"]}:");
                    itemBuilder.CloseElement();
                    itemBuilder.OpenComponent<TelerikTextArea>(103);
                    itemBuilder.AddComponentParameter(104, "Id", "Comment");
                    // The text area stops input beyond 1000 characters.
                    itemBuilder.AddComponentParameter(105, "MaxLength", (int?)1000);
                    itemBuilder.AddComponentParameter(106, "Value", entity.Comment);
                    itemBuilder.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { entity.Comment = value; }));
                    itemBuilder.AddComponentParameter(108, "ValueExpression", (Expression<Func<string>>)(() => entity.Comment));
                    itemBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Three states are produced. With a delete confirmation pending, only Delete and Cancel
        /// are shown. When editable, Save is shown, plus Delete for a stored record. In all cases
        /// except confirmation, a final Close or Cancel button ends the list.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            if (IsConfirmDelete)
            {
                builder.OpenElement(110, "div");
                builder.AddContent(111, (string)_loc["CONFIRM_DELETE_MESSAGE"]);
                builder.CloseElement();

                builder.OpenComponent<TelerikButton>(113);
                builder.AddComponentParameter(114, "Class", "mr-2");
                builder.AddComponentParameter(115, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(116, "Enabled", !IsDeleting);
                // The icon is dropped while deleting so that the loader inside the button takes
                // its place next to the DELETING text.
                builder.AddComponentParameter(117, "Icon", !IsDeleting ? (object)FontIcon.Trash : null);
                builder.AddComponentParameter(118, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnDelete)));
                builder.AddComponentParameter(119, "ThemeColor", "error");
                builder.AddAttribute(120, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<TelerikLoader>(121);
                    contentBuilder.AddComponentParameter(122, "Visible", IsDeleting);
                    contentBuilder.AddComponentParameter(123, "ThemeColor", "tertiary");
                    contentBuilder.CloseComponent();
                    if (IsDeleting)
                        contentBuilder.AddContent(124, (string)_loc["DELETING"]);
                    else
                        contentBuilder.AddContent(125, (string)_loc["DELETE"]);
                }));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(127);
                builder.AddComponentParameter(128, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(129, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelDelete));
                builder.AddAttribute(130, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddContent(131, (string)_loc["CANCEL"]);
                }));
                builder.CloseComponent();
                // The early return keeps the Save and Close buttons hidden while the user is
                // deciding on the delete.
                return;
            }

            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(132);
                builder.AddComponentParameter(133, "Class", "m-2");
                builder.AddComponentParameter(134, "Enabled", !IsSaving);
                // Being a Submit button, it goes through the form's validation and OnValidSubmit
                // rather than calling SaveItem directly. It is disabled while IsSaving is true to
                // block a second submit.
                builder.AddComponentParameter(135, "ButtonType", ButtonType.Submit);
                builder.AddComponentParameter(136, "Icon", !IsSaving ? (object)FontIcon.Save : null);
                builder.AddComponentParameter(137, "ThemeColor", "primary");
                builder.AddAttribute(138, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<TelerikLoader>(139);
                    contentBuilder.AddComponentParameter(140, "Visible", IsSaving);
                    contentBuilder.AddComponentParameter(141, "ThemeColor", "tertiary");
                    contentBuilder.CloseComponent();
                    if (IsSaving)
                        contentBuilder.AddContent(142, (string)_loc["SAVING"]);
                    else
                        contentBuilder.AddContent(143, (string)_loc["SAVE"]);
                }));
                builder.CloseComponent();

                // Delete is offered only for a record that has a stored id. New records (Id 0) get
                // no Delete button.
                if (entity.Id > 0)
                {
                    builder.OpenComponent<TelerikButton>(144);
                    builder.AddComponentParameter(145, "Class", "mr-2");
                    builder.AddComponentParameter(146, "ButtonType", ButtonType.Button);
                    builder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteConfirmation));
                    builder.AddComponentParameter(148, "Icon", (object)FontIcon.Trash);
                    builder.AddComponentParameter(149, "ThemeColor", "error");
                    builder.AddAttribute(150, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.AddContent(151, (string)_loc["DELETE"]);
                    }));
                    builder.CloseComponent();
                }
            }

            builder.OpenComponent<TelerikButton>(152);
            builder.AddComponentParameter(153, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(154, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            // HasChanged is read twice per render, once for the icon and once for the label, which
            // serializes both models each time.
            builder.AddComponentParameter(155, "Icon", (object)(HasChanged ? FontIcon.Cancel : FontIcon.X));
            builder.AddAttribute(156, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(157, (string)_loc[HasChanged ? "CANCEL" : "CLOSE"]);
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Initialization and loading

        /// <summary>
        /// Blazor runs this before OnParametersSetAsync. At this point the private ids still hold 0
        /// and -1, so ReloadEntity takes its list-only branch. The record itself is loaded by
        /// OnParametersSetAsync once it sees the routed ids differ.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // load the entity to display

            await ReloadEntity();
        }

        /// <summary>
        /// The same component instance can receive new route values without being recreated. A
        /// reload happens only when either id differs from the values last loaded. For example,
        /// moving from organization 3 to 4 of student 7 changes only the second id, and that alone
        /// triggers ReloadEntity.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // the page is likely being reused, thus this is a precautionary check to detect if we need to reset and reload

            bool reload = false;

            if (_studentId != StudentId)
            {
                _studentId = StudentId;
                reload = true;
            }

            if (_studentStudentOrganizationId != studentStudentOrganizationId)
            {
                _studentStudentOrganizationId = studentStudentOrganizationId;
                reload = true;
            }

            if (reload)
                await ReloadEntity();
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// This method updates the "selectedOrganizationType" variable when the state changes in the UI
        /// </summary>
        private void RefreshTypeName()
        {
            // Looks up the selected id in the loaded list and copies its type name, falling back
            // to an empty string. With the list holding Id 5 of type "Club" and
            // StudentOrganizationId 5, the result is "Club". With id 0 or an id not in the list,
            // the text box is cleared.
            selectedOrganizationType = studentOrganizationsList.Where(x => x.Id == entity.StudentOrganizationId).Select(x => x.StudentOrganizationTypeName).FirstOrDefault() ?? String.Empty;
        }

        private async Task ReloadEntity()
        {
            // A record is loaded only when the membership id is 0 or more and the student id is
            // positive. Any other pair leaves entity untouched and refreshes the combo box data.
            if (_studentStudentOrganizationId > -1 && _studentId > 0)
            {
                // if student organization id is 0 - then it is a new organization
                if (_studentStudentOrganizationId == 0)
                {
                    // new
                    entity = new StudentStudentOrganizationModel
                    {
                        StudentId = StudentId,
                        StartDate = DateOnly.FromDateTime(DateTime.Now),
                    };
                    // A new membership may only pick active organizations.
                    var studentOrganizationList = await _studentOrganizationService.GetListAsync();
                    studentOrganizationsList = studentOrganizationList
                                .Where(x => x.IsActive)
                                .ToList();
                    originalEntity = CloneOrganization(entity);
                }
                else
                {
                    // existing one
                    entity = await _studentService.GetStudentOrganizationAsync(StudentId, _studentStudentOrganizationId);
                    var studentOrganizationList = await _studentOrganizationService.GetListAsync();
                    // Inactive organizations are filtered out except the one already assigned.
                    // Without this, the combo box could not show the stored value of an older
                    // record.
                    studentOrganizationsList = studentOrganizationList
                        .Where(x => x.IsActive || x.Id == entity.StudentOrganizationId)
                        .ToList();

                    // The type text is filled before the snapshot is taken. Because it lives
                    // outside entity, this order does not affect HasChanged, but the snapshot must
                    // come after entity is replaced so that it matches what was loaded.
                    RefreshTypeName();
                    originalEntity = CloneOrganization(entity);
                }
            }
            else
            {
                // Reached on the first pass from OnInitializedAsync and whenever the ids are not
                // valid, so the combo box has active choices before any record is known.
                var studentOrganizationList = await _studentOrganizationService.GetListAsync();
                // this is new page, we need to just load the organizations first
                studentOrganizationsList = studentOrganizationList
                            .Where(x => x.IsActive)
                            .ToList();
            }
        }

        /// <summary>
        /// A JSON round trip builds an independent copy containing the properties System.Text.Json
        /// serializes. This is the same form HasChanged compares, so an untouched entity always
        /// equals its clone.
        /// </summary>
        private StudentStudentOrganizationModel CloneOrganization(StudentStudentOrganizationModel organization)
        {
            string organizationString = JsonSerializer.Serialize(organization);
            StudentStudentOrganizationModel? clone = JsonSerializer.Deserialize<StudentStudentOrganizationModel>(organizationString);

            // return the clone
            return clone;
        }

        /// <summary>
        /// Shared by the header close icon, the read-only Close button and the form's Close or
        /// Cancel button. No save is attempted, so unsaved edits are dropped.
        /// </summary>
        private void ReturnToList()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// This method saves the student organization. it only operates on entity
        /// </summary>
        /// <returns></returns>
        private async Task SaveItem()
        {
            // Setting IsSaving disables the Save button and swaps its icon for the loader and the
            // SAVING text until the call finishes.
            IsSaving = true;

            var response = await _studentService.SaveStudentOrganization(_studentId, entity);
            // Only 200 and 201 count as success. Any other status is treated as a failure and its
            // body is shown to the user.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_SAVED"]);

                if (studentStudentOrganizationId == 0)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    // Both success branches leave for the student's organization list with an
                    // explicit path. The existing-record branch first re-reads entity from the
                    // service.
                    _navigationManager.NavigateTo($"/students/{StudentId}/studentorganizations", false, false);
                }
                else
                {
                    //refresh the entity
                    entity = await _studentService.GetStudentOrganizationAsync(StudentId, _studentStudentOrganizationId);
                    _navigationManager.NavigateTo($"/students/{StudentId}/studentorganizations", false, false);
                }
                // Listeners receive the student id, not the membership id, and are called after
                // navigation has been requested.
                await OnSaved.InvokeAsync(StudentId);
            }
            else
            {
                // The raw response body is passed to the notifier as the error detail, so the user
                // sees whatever text the server returned.
                var jsonContent = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", jsonContent);
            }

            IsSaving = false;
        }

        /// <summary>
        /// This method sets the state of IsConfirmDelete to true making the UI show "Cancel" & "Confirm" buttons
        /// </summary>
        private void OnDeleteConfirmation()
        {
            IsConfirmDelete = true;
        }

        /// <summary>
        /// This method sets the state of IsConfirmDelete to false, so that the normal "Save" and "Delete" buttons show in the UI
        /// </summary>
        private void OnCancelDelete()
        {
            IsConfirmDelete = false;
        }

        /// <summary>
        /// This method deletes the student organization. it only operates on entity
        /// </summary>
        /// <returns></returns>
        private async Task OnDelete()
        {
            HttpResponseMessage response;

            // Setting IsDeleting disables the confirm Delete button and shows the loader and the
            // DELETING text while the request runs.
            IsDeleting = true;

            // delete the entity
            if (entity.Id > 0)
                response = await _studentService.DeleteStudentOrganization(_studentId, entity);
            else return;

            // Both flags are cleared before the result is checked, so the buttons return to their
            // normal state whether the delete succeeded or not.
            IsDeleting = false;
            IsConfirmDelete = false;

            // As in SaveItem, 200 and 201 are the success codes. Anything else shows the response
            // body under DELETE_FAILED and keeps the user on the page.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_DELETED"]);
                // After a successful delete, the page moves up one level instead of to the
                // explicit list path used by SaveItem.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                var jsonContent = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["DELETE_FAILED"], jsonContent);
            }
        }

        #endregion
    }
}
