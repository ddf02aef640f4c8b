/*
 * Renders a collection of schedule entries, one FacultyScheduleTime child per item in Model, or a
 * placeholder line when the collection is empty. Each child's reference is captured under a key
 * built from its position, and IsValid walks those keys to ask each child to validate. Adding and
 * removing change the Model collection in place and then re-render. The add button, like each
 * child's remove icon, is hidden when the cascaded read-only flag is true.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;

namespace WelreVio.Sis.Academics.Components.Faculties
{
    public class FacultyScheduleTimes : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Parameter] public ICollection<FacultyScheduleModel> Model { get; set; } = new List<FacultyScheduleModel>();
        [Parameter] public FacultyEditModel FacultyModel { get; set; } = new FacultyEditModel();
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Maps position keys to rendered children; for example, the third entry is stored under
        /// "form:2".
        /// </summary>
        private Dictionary<string, FacultyScheduleTime> _forms = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Model.Any())
            {
                int i = 0;
                // Every item reuses sequences 0 to 5 and no key is set, so the diff matches
                // children to items by position.
                foreach (var schedule in Model)
                {
                    var formKey = $"form:{i}";
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "pb-1");
                    builder.OpenComponent<FacultyScheduleTime>(2);
                    builder.AddComponentParameter(3, "Model", schedule);
                    // The Id passed by the child is ignored; the schedule captured from this loop
                    // iteration decides what is removed.
                    builder.AddComponentParameter(4, "OnRemove", EventCallback.Factory.Create<int>(this, _ => HandleRemoveScheduleTime(schedule)));
                    builder.AddComponentReferenceCapture(5, value => _forms[formKey] = (FacultyScheduleTime)value);
                    builder.CloseComponent();
                    builder.CloseElement();
                    i++;
                }
            }
            else
            {
                builder.AddMarkupContent(6, "<div>No scheduled times</div>");
            }
            if (!isReadonly)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "pt-2");
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddScheduleTimeClick));
                builder.AddAttribute(11, "Class", "btn btn-secondary");
                builder.AddAttribute(12, "style", "cursor: pointer;");
                builder.AddContent(13, _loc["ADD_MEETING_TIME"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Appends a model with default values, which shows up as a new empty FacultyScheduleTime
        /// on the re-render.
        /// </summary>
        private void HandleAddScheduleTimeClick()
        {
            var rType = new FacultyScheduleModel
            {

            };
            Model.Add(rType);
            StateHasChanged();
        }

        protected override void OnParametersSet()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Checks the keys form:0 through form:(Count-1). A position with no captured child is
        /// skipped, not counted as invalid, and the first failing child ends the check: with three
        /// entries where form:1 fails, form:2 is never asked.
        /// </summary>
        public bool IsValid()
        {
            if (_forms == null)
            {
                return true;
            }
            for (int i = 0; i < Model.Count; i++)
            {
                if (_forms.TryGetValue($"form:{i}", out var form) && !form.IsValid())
                {
                    return false;
                }
            }

            return true;
        }

        private void HandleRemoveScheduleTime(FacultyScheduleModel toRemove)
        {
            // An empty collection has nothing to remove, so the method returns without
            // re-rendering.
            if (!Model.Any())
            {
                return;
            }

            // The clicked schedule itself is removed, so new schedules that share an Id of 0 are
            // told apart; the list is re-rendered either way.
            Model.Remove(toRemove);
            StateHasChanged();
        }
    }
}
