// Stands in for the Telerik UI for Blazor product: the form (items, groups, buttons, validation) over an EditForm.
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class FormUpdateEventArgs
    {
        public object Model { get; set; }
        public string FieldName { get; set; }
    }

    public class TelerikForm : ComponentBase
    {
        private EditContext _ownContext;
        private object _ownModel;

        [Parameter] public object Model { get; set; }
        private EditContext _givenContext;

        /// <summary>The edit context in use: the one given, or the one made for Model (pages read it back through @ref).</summary>
#pragma warning disable BL0007 // The getter falls back to the context made for Model.
        [Parameter]
        public EditContext EditContext
        {
            get => _givenContext ?? _ownContext;
            set => _givenContext = value;
        }
#pragma warning restore BL0007
        [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }
        [Parameter] public EventCallback<EditContext> OnSubmit { get; set; }
        [Parameter] public EventCallback<FormUpdateEventArgs> OnUpdate { get; set; }
        [Parameter] public int Columns { get; set; } = 1;
        [Parameter] public string ColumnSpacing { get; set; }
        /// <summary>
        /// Orientation and ButtonsLayout are accepted but never read in this stub; in Telerik they
        /// place labels beside or above the editors and align the buttons.
        /// </summary>
        [Parameter] public FormOrientation Orientation { get; set; }
        [Parameter] public FormButtonsLayout ButtonsLayout { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment FormItems { get; set; }
        [Parameter] public RenderFragment FormButtons { get; set; }
        [Parameter] public RenderFragment FormValidation { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        internal EditContext CurrentContext => EditContext;

        internal object CurrentModel => _givenContext?.Model ?? Model;

        public bool IsValid() => CurrentContext?.Validate() ?? true;

        public void Refresh() => StateHasChanged();

        protected override void OnParametersSet()
        {
            if (_givenContext == null && Model != null && !ReferenceEquals(Model, _ownModel))
            {
                _ownModel = Model;
                _ownContext = new EditContext(Model);
            }
        }

        internal async Task FieldChangedAsync(object owner, string fieldName)
        {
            CurrentContext?.NotifyFieldChanged(new FieldIdentifier(owner, fieldName));
            await OnUpdate.InvokeAsync(new FormUpdateEventArgs { Model = CurrentModel, FieldName = fieldName });
        }

        private async Task SubmitAsync(EditContext context)
        {
            if (OnSubmit.HasDelegate)
            {
                await OnSubmit.InvokeAsync(context);
                return;
            }

            if (context.Validate())
            {
                await OnValidSubmit.InvokeAsync(context);
            }
        }

        internal string GridStyle(int columns) =>
            $"display:grid;grid-template-columns:repeat({Math.Max(columns, 1)},minmax(0,1fr));gap:{ColumnSpacing ?? "1rem"}";

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (CurrentContext == null)
            {
                return;
            }

            b.OpenComponent<EditForm>(0);
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "EditContext", CurrentContext);
            b.AddAttribute(3, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            b.AddAttribute(4, "class", $"k-form {Class}".Trim());
            b.AddAttribute(5, "style", Width != null ? $"width:{Width}" : null);
            b.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => inner =>
            {
                inner.OpenComponent<CascadingValue<TelerikForm>>(0);
                inner.AddAttribute(1, "Value", this);
                inner.AddAttribute(2, "IsFixed", true);
                inner.AddAttribute(3, "ChildContent", (RenderFragment)RenderBody);
                inner.CloseComponent();
            }));
            b.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder b)
        {
            b.AddContent(0, FormValidation);
            b.OpenElement(1, "div");
            b.AddAttribute(2, "class", "k-form-layout");
            b.AddAttribute(3, "style", GridStyle(Columns));
            if (FormItems != null)
            {
                b.AddContent(4, FormItems);
            }
            else
            {
                foreach (PropertyInfo property in CurrentModel?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0) ?? Enumerable.Empty<PropertyInfo>())
                {
                    b.OpenComponent<FormItem>(5);
                    b.AddAttribute(6, "Field", property.Name);
                    b.CloseComponent();
                }
            }

            b.CloseElement();
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-form-buttons");
            b.AddAttribute(12, "style", "margin-top:1rem;display:flex;gap:.5rem");
            if (FormButtons != null)
            {
                b.AddContent(13, FormButtons);
            }
            else
            {
                b.OpenElement(14, "button");
                b.AddAttribute(15, "type", "submit");
                b.AddAttribute(16, "class", "k-button k-button-primary btn btn-primary");
                b.AddContent(17, "Submit");
                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    public class FormGroup : ComponentBase
    {
        [CascadingParameter] private TelerikForm Form { get; set; }

        [Parameter] public string LabelText { get; set; }
        [Parameter] public int Columns { get; set; } = 1;
        [Parameter] public string ColumnSpacing { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "fieldset");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", $"k-form-fieldset {Class}".Trim());
            if (!string.IsNullOrEmpty(LabelText))
            {
                b.OpenElement(4, "legend");
                b.AddAttribute(5, "class", "k-form-legend");
                b.AddContent(6, LabelText);
                b.CloseElement();
            }

            b.OpenElement(7, "div");
            b.AddAttribute(8, "style", $"display:grid;grid-template-columns:repeat({Math.Max(Columns, 1)},minmax(0,1fr));gap:{ColumnSpacing ?? Form?.ColumnSpacing ?? "1rem"}");
            b.AddContent(9, ChildContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class FormItem : ComponentBase
    {
        [CascadingParameter] private TelerikForm Form { get; set; }
        [CascadingParameter] private EditContext EditContext { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string LabelText { get; set; }
        [Parameter] public string Hint { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public int? ColSpan { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Id { get; set; }
        /// <summary>
        /// Only TextArea changes the rendered editor here; Telerik renders the matching editor,
        /// such as a date picker or a switch, for the other EditorType values.
        /// </summary>
        [Parameter] public FormEditorType? EditorType { get; set; }
        [Parameter] public RenderFragment Template { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", $"k-form-field {Class}".Trim());
            b.AddAttribute(3, "style", ColSpan > 1 ? $"grid-column:span {ColSpan}" : null);
            if (Template != null || ChildContent != null)
            {
                b.AddContent(4, Template);
                b.AddContent(5, ChildContent);
            }
            else if (!string.IsNullOrEmpty(Field) && Form?.CurrentModel != null)
            {
                string id = Id ?? Field;
                b.OpenElement(6, "label");
                b.AddAttribute(7, "class", "k-label k-form-label");
                b.AddAttribute(8, "for", id);
                b.AddContent(9, LabelText ?? Field);
                b.CloseElement();
                b.OpenElement(10, "div");
                b.AddAttribute(11, "class", "k-form-field-wrap");
                PropertyInfo property = PropertyEditor.Find(Form.CurrentModel, Field, out object owner);
                PropertyEditor.Render(b, 12, Form.CurrentModel, Field, Enabled, () => Form.FieldChangedAsync(owner, property?.Name), id, EditorType == FormEditorType.TextArea);
                if (!string.IsNullOrEmpty(Hint))
                {
                    b.OpenElement(13, "div");
                    b.AddAttribute(14, "class", "k-form-hint form-text");
                    b.AddContent(15, Hint);
                    b.CloseElement();
                }

                if (EditContext != null && owner != null && property != null)
                {
                    foreach (string message in EditContext.GetValidationMessages(new FieldIdentifier(owner, property.Name)))
                    {
                        b.OpenElement(16, "div");
                        b.AddAttribute(17, "class", "k-form-error validation-message");
                        b.AddContent(18, message);
                        b.CloseElement();
                    }
                }

                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    public class TelerikValidationSummary : ComponentBase, IDisposable
    {
        private EditContext _subscribed;

        [CascadingParameter] private EditContext EditContext { get; set; }

        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(_subscribed, EditContext))
            {
                Dispose();
                _subscribed = EditContext;
                if (_subscribed != null)
                {
                    _subscribed.OnValidationStateChanged += Changed;
                }
            }
        }

        private void Changed(object sender, ValidationStateChangedEventArgs e) => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            List<string> messages = EditContext?.GetValidationMessages().ToList() ?? new List<string>();
            if (messages.Count == 0)
            {
                return;
            }

            b.OpenElement(0, "ul");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            b.AddAttribute(2, "class", "k-validation-summary validation-errors text-danger");
            foreach (string message in messages)
            {
                b.OpenElement(3, "li");
                b.AddContent(4, message);
                b.CloseElement();
            }

            b.CloseElement();
        }

        public void Dispose()
        {
            if (_subscribed != null)
            {
                _subscribed.OnValidationStateChanged -= Changed;
            }
        }
    }

    public class TelerikValidationMessage<TValue> : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [CascadingParameter] private EditContext EditContext { get; set; }

        [Parameter] public System.Linq.Expressions.Expression<Func<TValue>> For { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (EditContext == null || For == null)
            {
                return;
            }

            foreach (string message in EditContext.GetValidationMessages(FieldIdentifier.Create(For)))
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "k-form-error validation-message");
                b.AddContent(2, message);
                b.CloseElement();
            }
        }
    }
}
