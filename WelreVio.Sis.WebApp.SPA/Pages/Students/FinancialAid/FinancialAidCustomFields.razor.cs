/*
 * Renders the financial aid custom fields for a student's person record as a form inside a card,
 * and saves them on submit. When the route id changes, OnParametersSetAsync loads the student
 * detail and keeps its institution and person ids. The render passes those ids to a custom field
 * component as InstitutionId and RecordId, and captures a reference to that component. On a valid
 * submit, the page calls that reference to save, and shows a success notice only when the save
 * reports true. The cascading read-only flag disables the fields and hides the save button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.Academics.Components.Shared;
using WelreVio.Sis.Academics.Components.Students;
using Microsoft.AspNetCore.Components.Forms;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.FinancialAid
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{id:int}/facustom")]
    public class FinancialAidCustomFields : ComponentBase
    {
        [Inject]
        protected IStudentsService _studentService { get; set; }

        [Inject]
        protected IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        protected NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter] public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter] bool isReadonly { get; set; }
        /// <summary>
        /// Starts as an empty model so the form has a non-null Model before the first load
        /// finishes. It is replaced each time a new id is loaded.
        /// </summary>
        StudentDetailModel _entity = new StudentDetailModel();
        int institutionId { get; set; }
        int personId { get; set; }
        /// <summary>
        /// Holds the id last loaded. It starts at 0, so a route id of 0 never matches a change and
        /// never triggers a load.
        /// </summary>
        int _id { get; set; }

        /// <summary>
        /// Set by the reference capture while the form template renders. It is null until the child
        /// component has rendered once, and the save handler depends on it.
        /// </summary>
        CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "py-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h6");
                    header.AddContent(8, _loc["FINANCIAL_AID_CUSTOM_FIELDS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.AddMarkupContent(9, "\n        ");
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(12);
                    body.AddComponentParameter(13, "Model", (object)_entity);
                    // The form validates _entity before this handler runs, so the save only
                    // happens on a valid submit.
                    body.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveCustomFieldsClick));
                    body.AddAttribute(15, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(16);
                        items.AddAttribute(17, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<CustomFieldEntityValuesComponent>(18);
                            // Values are keyed to the Person entity by the person id, not by the
                            // student id from the route.
                            template.AddComponentParameter(19, "EntityName", "Person");
                            template.AddComponentParameter(20, "RecordId", personId);
                            template.AddComponentParameter(21, "InstitutionId", institutionId);
                            template.AddComponentParameter(22, "ModuleName", "Financial Aid");
                            template.AddComponentParameter(23, "Enabled", !isReadonly);
                            template.AddComponentReferenceCapture(24, value => customFieldValuesRef = (CustomFieldEntityValuesComponent)value);
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(25, "FormButtons", (RenderFragment)(buttons =>
                    {
                        // In read-only mode no button is added, so the form has no submit control
                        // and the save handler cannot be reached.
                        if (!isReadonly)
                        {
                            buttons.OpenComponent<TelerikButton>(26);
                            buttons.AddComponentParameter(27, "ButtonType", ButtonType.Submit);
                            buttons.AddComponentParameter(28, "ThemeColor", "primary");
                            buttons.AddAttribute(29, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(30, _loc["SAVE"].Value);
                            }));
                            buttons.CloseComponent();
                        }
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Reloads only when the route id differs from the last loaded one, so re-renders caused by
        /// cascading changes do not refetch. For example, moving from /students/5/facustom to
        /// /students/7/facustom loads student 7 and then stores 7 in _id.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (id != _id)
            {
                _entity = await _studentService.GetAsync(id);
                institutionId = _entity.InstitutionId;
                personId = _entity.PersonId;
                // Set only after the await returns. If GetAsync throws, _id keeps its old value
                // and the next parameter set tries the load again.
                _id = id;
            }
        }

        /// <summary>
        /// Leaves persistence to the child component. A success notice appears only when
        /// SaveCustomFieldValues returns true; when it returns false, this method does nothing
        /// further.
        /// </summary>
        async Task HandleSaveCustomFieldsClick()
        {
            if (await customFieldValuesRef.SaveCustomFieldValues())
            {
                notifier.ShowSuccess(_loc["CUSTOM_VALUES_SAVED"]);
            }

        }
    }
}
