/*
 * Shows a two-column edit form for one assignment and hands control back to the parent when the
 * form is submitted. The form binds to _model, which is created along with the component, so every
 * field edits that one object in place. After the form passes validation it calls HandleSave,
 * which raises OnCloseDetail. The parent uses that callback to leave the detail view and reload
 * its own data. Each label comes from the shared string localizer, so its text depends on a
 * resource key rather than a literal.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;



namespace WelreVio.Sis.Academics.Components.Scheduling
{
    public class SchedulingAssignmentDetail : ComponentBase
    {
        
        /// <summary>
        /// Set by the parent on each render. SchedulingAssignments passes 0 when its Add button
        /// opens this form.
        /// </summary>
        [Parameter]
        public int AssignmentId { get; set; }

        
        /// <summary>
        /// Raised after a valid submit. SchedulingAssignments binds a callback here that hides this
        /// form and refreshes its list. If nothing is bound, invoking the default EventCallback
        /// does nothing and the form stays on screen.
        /// </summary>
        [Parameter]
        public EventCallback OnCloseDetail { get; set; }

        /// <summary>
        /// Starts as a new, empty model, so each field opens blank or at its type default. The form
        /// and the date picker template both read and write this same instance.
        /// </summary>
        private TermCourseSectionAssignmentModel _model { get; set; } = new TermCourseSectionAssignmentModel();

        /// <summary>
        /// Runs only after TelerikForm has validated _model. It awaits the parent's OnCloseDetail
        /// callback, so whatever the parent does there finishes before this method returns.
        /// </summary>
        private async Task HandleSave()
        {
            await OnCloseDetail.InvokeAsync();
        }

        
        /// <summary>
        /// Every label below looks up a resource key such as "NAME". If a key is missing from the
        /// resources, the localizer returns the key name itself as the text.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }



        /// <summary>
        /// The integer passed with each builder call is a sequence number tied to that call's place
        /// in the code. Keeping these numbers fixed lets Blazor match old output with new output
        /// when it re-renders.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikForm>(0);
            __builder.AddComponentParameter(1, "Model", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)_model));
            // HandleSave takes no parameters, so the EditContext argument is dropped. Because the
            // factory creates the callback with this component as receiver, Blazor re-renders this
            // component after the callback completes.
            __builder.AddComponentParameter(2, "OnValidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>((object)this, new System.Func<System.Threading.Tasks.Task>(HandleSave))));
            __builder.AddComponentParameter(3, "Columns", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
            __builder.AddComponentParameter(4, "ColumnSpacing", (object)"20px");
            __builder.AddAttribute(5, "FormItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(6);
                // Form items are matched to model properties by their name string. If a property
                // on the model is renamed, this text must change too, or the item can no longer
                // find its value.
                __builder2.AddComponentParameter(7, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Name"));
                __builder2.AddComponentParameter(8, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["NAME"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(9, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(10);
                __builder2.AddComponentParameter(11, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Description"));
                __builder2.AddComponentParameter(12, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["DESCRIPTION"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(13, "\n            ");
                // The start date item replaces the default editor with its own template: a
                // localized label followed by a date-time picker for a nullable DateTimeOffset.
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(14);
                __builder2.AddComponentParameter(15, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("SubmissionStartDate"));
                __builder2.AddAttribute(16, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(17, "label");
                    __builder3.AddContent(18, _loc["SUBMISSION_START_DATE"]);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(19, "\n                    ");
                    // The picker receives four things: the "g" format (short date plus short
                    // time), the current value, a callback that writes the picked value back to
                    // _model.SubmissionStartDate, and an expression pointing at that same property
                    // so validation can attach to it.
                    __Blazor.WelreVio.Sis.Academics.Components.Scheduling.SchedulingAssignmentDetail.TypeInference.CreateTelerikDateTimePicker_0(__builder3, 20, 21, "g", 22, _model.SubmissionStartDate, 23, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTimeOffset>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, __value => _model.SubmissionStartDate = __value, _model.SubmissionStartDate)), 24, (System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTimeOffset>>>)(() => _model.SubmissionStartDate));
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(25, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(26);
                __builder2.AddComponentParameter(27, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("DueDate"));
                __builder2.AddComponentParameter(28, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["DUE_DATE"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(29, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(30);
                __builder2.AddComponentParameter(31, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("CutoffDate"));
                __builder2.AddComponentParameter(32, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["CUTOFF_DATE"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(33, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(34);
                __builder2.AddComponentParameter(35, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("GradingReminderDate"));
                __builder2.AddComponentParameter(36, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["GRADING_REMINDER_DATE"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(38);
                __builder2.AddComponentParameter(39, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("SubmissionType"));
                __builder2.AddComponentParameter(40, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["SUBMISSION_TYPE"]));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(41, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.FormItem>(42);
                __builder2.AddComponentParameter(43, "Field", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("MaxWords"));
                __builder2.AddComponentParameter(44, "LabelText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_loc["MAXIMUM_WORDS"]));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
