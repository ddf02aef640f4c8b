/*
 * A Blazor component, built in code rather than markup, that shows a student's international
 * information in a Telerik form, saves it, and lists the student's dependents in a grid. On first
 * load it fetches countries, the stored record and a student summary from the academics API, then
 * the person's addresses. The summary's international flag overrides the record's flag and also
 * decides whether the dependents grid appears. Saving merges JSON from a nested country-specific
 * component into the record, posts it and reloads everything. Adding or editing a dependent
 * navigates to a separate route; deleting calls the service and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Academics.Components.International
{
    public class StudentInternationalDetails : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }
        [Parameter]
        public int PersonId { get; set; }

        /// <summary>
        /// Bound as the form's Model and replaced wholesale by RefreshData, so form fields and the
        /// dependents grid always reflect the last server response. Its Id is 0 until the record
        /// has been saved.
        /// </summary>
        public WelreVio.Sis.WebApp.Shared.Models.Academics.International.StudentInternationalInformationModel _entity { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.Academics.International.StudentInternationalInformationModel();

        [Inject]
        NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Received from an ancestor and used after save and delete to report the outcome.
        /// </summary>
        [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.Admissions.ICountriesService _countriesService { get; set; }

        /// <summary>
        /// Loaded once during initialization and shared as the data source by all four country
        /// combo boxes.
        /// </summary>
        List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CountryModel> _countries { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CountryModel>();

        List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.PersonAddressModel> _addresses { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.PersonAddressModel>();
        private WelreVio.Sis.WebApp.Shared.Models.StudentQueryResponseModel _studentSummary { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.StudentQueryResponseModel();
        /// <summary>
        /// Starts as an unrendered instance and is replaced by the rendered child through the
        /// reference capture in RenderFormItems. HandleSaveItem reads the country-specific JSON
        /// from it.
        /// </summary>
        USStudentInternationalDetails usDetailsRef { get; set; } = new USStudentInternationalDetails();
        /// <summary>
        /// Cascaded from an ancestor. It disables the fieldset, the switch and the general text
        /// items, and it hides the save button and the dependents grid.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }
        [Inject]
        private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }


        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentInternationalInformationsService _service { get; set; }


        [Inject] Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Blazor omits a boolean attribute whose value is false, so the fieldset only carries
            // disabled, and blocks native input, when isReadonly is true.
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h6");
                    header.AddContent(2, _loc["INTERNATIONAL_STUDENT_INFORMATION"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                // The body is passed as a method group so form and grid rendering stay in their
                // own methods with their own sequence numbering.
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder body)
        {
            body.OpenComponent<TelerikForm>(0);
            body.AddAttribute(1, "Model", _entity);
            // Fires only after DataAnnotationsValidator finds no errors on _entity.
            body.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveItem));
            body.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            body.AddAttribute(4, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(5, "FormButtons", (RenderFragment)(buttons =>
            {
                if (!isReadonly)
                {
                    buttons.OpenComponent<TelerikButton>(0);
                    buttons.AddAttribute(1, "Class", "m-2");
                    buttons.AddAttribute(2, "ButtonType", ButtonType.Submit);
                    buttons.AddAttribute(3, "Icon", Telerik.FontIcons.FontIcon.CloudUpload);
                    buttons.AddAttribute(4, "ThemeColor", "primary");
                    buttons.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, _loc["SAVE"].Value)));
                    buttons.CloseComponent();
                }
            }));
            body.CloseComponent();

            // The grid needs a saved record, because dependent routes and the delete call use
            // _entity.Id. For example, a record with Id 0 always shows the message below instead.
            // The test reads the server summary's flag, not the switch, so turning the switch on
            // has no effect here until the record is saved and reloaded.
            if (!isReadonly && _entity.Id != 0 && _studentSummary.IsInternationalStudent)
            {
                body.OpenElement(6, "div");
                body.OpenComponent<TelerikGrid<StudentDependentModel>>(7);
                // The grid lists whatever dependents came back with the last load of _entity.
                body.AddAttribute(8, "Data", _entity.StudentDependents);
                body.AddAttribute(9, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDependentItem));
                body.AddAttribute(10, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, DeleteDependentItem));
                body.AddAttribute(11, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                {
                    toolbar.OpenComponent<GridCommandButton>(0);
                    toolbar.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, CreateDependentItem));
                    toolbar.AddAttribute(2, "Icon", Telerik.FontIcons.FontIcon.UserPlus);
                    toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, _loc["ADD_DEPENDENT"].Value)));
                    toolbar.CloseComponent();
                }));
                // Command column buttons route edit clicks to navigation and delete clicks to the
                // grid's OnDelete.
                body.AddAttribute(12, "GridColumns", (RenderFragment)RenderDependentColumns);
                body.CloseComponent();
                body.CloseElement();
            }
            else
            {
                body.OpenElement(13, "span");
                body.AddContent(14, _loc["SAVE_THIS_STUDENT_AS_INTERNATIONAL_BEFORE_ADDING_DEPENDENTS"].Value);
                body.CloseElement();
            }
        }

        private void RenderFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormGroup>(0);
            items.AddAttribute(1, "LabelText", _loc["GENERAL"].Value);
            items.AddAttribute(2, "Columns", 3);
            items.AddAttribute(3, "ColumnSpacing", "20px");
            items.AddAttribute(4, "ChildContent", (RenderFragment)RenderGeneralGroup);
            items.CloseComponent();

            items.OpenComponent<FormGroup>(5);
            items.AddAttribute(6, "LabelText", _loc["IMMIGRATION_INFO"].Value);
            items.AddAttribute(7, "Columns", 3);
            items.AddAttribute(8, "ColumnSpacing", "20px");
            items.AddAttribute(9, "ChildContent", (RenderFragment)RenderImmigrationGroup);
            items.CloseComponent();

            items.OpenComponent<FormItem>(10);
            items.AddAttribute(11, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<USStudentInternationalDetails>(0);
                // The child receives the stored JSON string as rendered at this moment and is read
                // back only on save.
                template.AddAttribute(1, "Details", _entity.CountryDefinedExtraDetailsJson);
                // Keeps usDetailsRef pointing at the rendered child so HandleSaveItem can ask it
                // for the current JSON.
                template.AddComponentReferenceCapture(2, reference => usDetailsRef = (USStudentInternationalDetails)reference);
                template.CloseComponent();
            }));
            items.CloseComponent();
        }

        private void RenderGeneralGroup(RenderTreeBuilder group)
        {
            group.OpenComponent<FormItem>(0);
            // Field ties the item to the model property for validation. The template below
            // supplies the actual editor.
            group.AddAttribute(1, "Field", "IsInternationalStudent");
            group.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "for", "intflag");
                template.AddAttribute(2, "class", "k-label k-form-label");
                template.AddContent(3, _loc["INTERNATIONAL_STUDENT_Q"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikSwitch<bool>>(4);
                template.AddAttribute(5, "Id", "intflag");
                template.AddAttribute(6, "Enabled", !isReadonly);
                template.AddAttribute(7, "Value", _entity.IsInternationalStudent);
                // Writes straight into _entity. RefreshData later overwrites this flag with the
                // summary's value.
                template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsInternationalStudent = value));
                // Supplies the model property to the switch so form validation can find it.
                template.AddAttribute(9, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsInternationalStudent));
                template.CloseComponent();
            }));
            group.CloseComponent();

            // General-group items pass true, so their Enabled follows isReadonly as well as the
            // fieldset.
            RenderTextItem(group, 3, "ForeignTelephoneNumber", "FOREIGN_TELEPHONE_NUMBER", true);
            RenderTextItem(group, 4, "ForeignTelephoneCode", "FOREIGN_TELEPHONE_CODE", true);
            RenderTextItem(group, 5, "HealthInsurance", "HEALTH_INSURANCE", true);
            RenderTextItem(group, 6, "InsuranceProvider", "INSURANCE_PROVIDER", true);
            RenderTextItem(group, 7, "InsuranceThroughDate", "INSURANCE_UNTIL_DATE", true);
            RenderCountryItem(group, 8, "CountryOfBirthId", "COUNTRY_OF_BIRTH", _entity.CountryOfBirthId,
                value => _entity.CountryOfBirthId = value, () => _entity.CountryOfBirthId);
            RenderTextItem(group, 9, "CityOfBirth", "CITY_OF_BIRTH", true);
            RenderCountryItem(group, 10, "CountryOfCitizenshipId", "COUNTRY_OF_CITIZENSHIP", _entity.CountryOfCitizenshipId,
                value => _entity.CountryOfCitizenshipId = value, () => _entity.CountryOfCitizenshipId);
        }

        private void RenderImmigrationGroup(RenderTreeBuilder group)
        {
            // Immigration items pass false, so they get no Enabled attribute and are disabled only
            // through the fieldset.
            RenderTextItem(group, 0, "VisaNumber", "VISA_NUMBER", false);
            RenderCountryItem(group, 1, "VisaIssuingCountryId", "VISA_ISSUING_COUNTRY", _entity.VisaIssuingCountryId,
                value => _entity.VisaIssuingCountryId = value, () => _entity.VisaIssuingCountryId);
            RenderTextItem(group, 2, "PassportNumber", "PASSPORT_NUMBER", false);
            RenderTextItem(group, 3, "PassportName", "PASSPORT_NAME", false);
            RenderTextItem(group, 4, "PassportExpDate", "PASSPORT_EXPIRATION_DATE", false);
            RenderCountryItem(group, 5, "PassportIssuingCountryId", "PASSPORT_ISSUING_COUNTRY", _entity.PassportIssuingCountryId,
                value => _entity.PassportIssuingCountryId = value, () => _entity.PassportIssuingCountryId);
            RenderTextItem(group, 6, "DateOfEntry", "DATE_OF_ENTRY", false);
        }

        /// <summary>
        /// Wraps each item in a region so every call can reuse sequence numbers 0 to 3. The
        /// caller's sequence argument must still differ per call within one group, or Blazor's
        /// diffing would confuse the items.
        /// </summary>
        private void RenderTextItem(RenderTreeBuilder group, int sequence, string field, string labelKey, bool followsReadonly)
        {
            group.OpenRegion(sequence);
            group.OpenComponent<FormItem>(0);
            if (followsReadonly)
            {
                // Only set when followsReadonly is true. Otherwise the attribute is left off
                // entirely.
                group.AddAttribute(1, "Enabled", !isReadonly);
            }
            group.AddAttribute(2, "Field", field);
            group.AddAttribute(3, "LabelText", _loc[labelKey].Value);
            group.CloseComponent();
            group.CloseRegion();
        }

        /// <summary>
        /// currentValue is captured at render time. setValue writes the chosen id back into
        /// _entity, and valueExpression names the same property for validation. A cleared selection
        /// yields null, which the int? value type allows.
        /// </summary>
        private void RenderCountryItem(RenderTreeBuilder group, int sequence, string field, string labelKey, int? currentValue, Action<int?> setValue, Expression<Func<int?>> valueExpression)
        {
            group.OpenRegion(sequence);
            group.OpenComponent<FormItem>(0);
            group.AddAttribute(1, "Field", field);
            group.AddAttribute(2, "LabelText", _loc[labelKey].Value);
            group.AddAttribute(3, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                // The label's for attribute matches the combo box Id set below, using the field
                // name as the shared identifier.
                template.AddAttribute(1, "for", field);
                template.AddAttribute(2, "class", "k-label k-form-label");
                template.AddContent(3, _loc[labelKey].Value);
                template.CloseElement();
                template.OpenComponent<TelerikComboBox<CountryModel, int?>>(4);
                template.AddAttribute(5, "Data", _countries);
                // Combo entries show CountryModel.Name and store CountryModel.Id into the bound
                // property.
                template.AddAttribute(6, "TextField", "Name");
                template.AddAttribute(7, "ValueField", "Id");
                template.AddAttribute(8, "Id", field);
                template.AddAttribute(9, "Value", currentValue);
                template.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
                template.AddAttribute(11, "ValueExpression", valueExpression);
                template.CloseComponent();
            }));
            group.CloseComponent();
            group.CloseRegion();
        }

        private void RenderDependentColumns(RenderTreeBuilder columns)
        {
            RenderDependentColumn(columns, 0, "FirstName", "FIRST_NAME", r => r.DependentPerson.FirstName);
            RenderDependentColumn(columns, 1, "LastName", "LAST_NAME", r => r.DependentPerson.LastName);
            // With no birth date the null-conditional yields null, so the cell renders empty
            // rather than failing.
            RenderDependentColumn(columns, 2, "BirthDate", "BIRTHDATE", r => r.DependentPerson.BirthDate?.ToShortDateString());
            RenderDependentColumn(columns, 3, "RelationshipToStudent", "RELATIONSHIP_TO_STUDENT", r => r.RelationshipToStudent);

            columns.OpenComponent<GridCommandColumn>(4);
            columns.AddAttribute(5, "ChildContent", (RenderFragment<object>)(row => commands =>
            {
                commands.OpenComponent<GridCommandButton>(0);
                // Edit uses a plain click handler that navigates to the dependent page, not the
                // grid's inline edit mode.
                commands.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDependentItem));
                commands.AddAttribute(2, "Icon", Telerik.FontIcons.FontIcon.Edit);
                commands.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Edit")));
                commands.CloseComponent();
                commands.OpenComponent<GridCommandButton>(4);
                // The Delete command makes the grid raise its OnDelete event, which is wired to
                // DeleteDependentItem.
                commands.AddAttribute(5, "Command", "Delete");
                commands.AddAttribute(6, "Icon", Telerik.FontIcons.FontIcon.TrashCan);
                commands.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Delete")));
                commands.CloseComponent();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Like RenderTextItem, a region isolates the column's sequence numbers. cellValue maps a
        /// row to the text shown in its cell.
        /// </summary>
        private void RenderDependentColumn(RenderTreeBuilder columns, int sequence, string field, string titleKey, Func<StudentDependentModel, object> cellValue)
        {
            columns.OpenRegion(sequence);
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", field);
            columns.AddAttribute(2, "Title", _loc[titleKey].Value);
            columns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The grid passes each row as object, so it is cast back before being handed to
                // cellValue.
                var r = context as StudentDependentModel;
                cell.OpenElement(0, "span");
                cell.AddContent(1, cellValue(r));
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.CloseRegion();
        }

        /// <summary>
        /// The order matters: HandleAddressListRefreshClick builds its URL from
        /// _studentSummary.PersonId, which is only set once RefreshData has run.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _countries = await _countriesService.GetCountriesListAsync();
            await RefreshData();
            await HandleAddressListRefreshClick();
        }

        /// <summary>
        /// Reloads the record and the summary together. The form, the switch and the grid condition
        /// all depend on both.
        /// </summary>
        async Task RefreshData()
        {
            _entity = await _service.GetByStudentIdAsync(StudentId);
            using (var client = _httpClientFactory.CreateClient("AcademicsAPI"))
            {

                // Uses the named AcademicsAPI client. The using block disposes this client
                // instance after the call.
                _studentSummary = await client.GetFromJsonAsync<WelreVio.Sis.WebApp.Shared.Models.StudentQueryResponseModel>($"Students/{StudentId}/summary");
                // The summary is treated as the source of the international flag, so a value left
                // on the switch but never saved is discarded here.
                _entity.IsInternationalStudent = _studentSummary.IsInternationalStudent;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Runs only for a valid form. It reloads after both success and failure, so the form shows
        /// what the server holds, not what was typed.
        /// </summary>
        private async Task HandleSaveItem()
        {

            // A new record (Id 0) has no student link yet, so it is stamped with the component's
            // StudentId before posting.
            if (_entity.Id == 0)
            {
                _entity.StudentId = StudentId;
            }
            // The nested component's current state is serialized into the record just before
            // posting.
            _entity.CountryDefinedExtraDetailsJson = usDetailsRef.HandleSave();
            // The service receives the current Id together with the entity; a new record still has
            // Id 0 here.
            var response = await _service.PostOrPutAsync(_entity.Id, _entity);

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["INTERNATIONAL_INFORMATION_SAVED"]);
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }

            await RefreshData();

        }



        async Task HandleAddressListRefreshClick()
        {


            // Uses the PersonId from the loaded student summary rather than the PersonId
            // parameter. The resulting list is kept in _addresses.
            _addresses = await _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.PersonAddressModel>>($"People/{_studentSummary.PersonId}/Addresses");
            StateHasChanged();
        }

        /// <summary>
        /// Id 0 in the route marks a new dependent. For example, student 42 with record 7 goes to
        /// /students/42/international/7/dependents/0. Passing false as the second argument keeps
        /// navigation client-side without a full page reload.
        /// </summary>
        public void CreateDependentItem()
        {
            _navigationManager.NavigateTo($"/students/{StudentId}/international/{_entity.Id}/dependents/0", false);
        }


        public async Task DeleteDependentItem(Telerik.Blazor.Components.GridCommandEventArgs args)
        {
            var item = args.Item as WelreVio.Sis.WebApp.Shared.Models.Academics.International.StudentDependentModel;
            // Deletion is scoped by both the parent record Id and the dependent Id.
            var response = await _service.DeleteDependentAsync(_entity.Id, item.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["STUDENT_DEPENDENT_DELETED"]);

            }
            else
            {
                notifier.ShowError(_loc["STUDENT_DEPENDENT_FAILED_TO_DELETED"]);
            }
            // Reloads after either outcome so the grid reflects the server's current list.
            await RefreshData();

        }

        /// <summary>
        /// Reached from both the grid's OnUpdate event and the Edit command button. It opens the
        /// dependent page for the clicked row using the same route shape as CreateDependentItem,
        /// with the row's Id in place of 0.
        /// </summary>
        public void UpdateDependentItem(Telerik.Blazor.Components.GridCommandEventArgs args)
        {
            var item = args.Item as WelreVio.Sis.WebApp.Shared.Models.Academics.International.StudentDependentModel;



            _navigationManager.NavigateTo($"/students/{StudentId}/international/{_entity.Id}/dependents/{item.Id}", false);
        }

    }
}
