// Stands in for the Telerik UI for Blazor product: what every input shares (Value/ValueChanged/ValueExpression, Enabled, validation).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public abstract class TelerikInputBase<TValue> : ComponentBase
    {
        [CascadingParameter] private EditContext CascadedEditContext { get; set; }

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public EventCallback OnBlur { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool ReadOnly { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected bool IsInvalid
        {
            get
            {
                if (CascadedEditContext == null || ValueExpression == null)
                {
                    return false;
                }

                try
                {
                    return CascadedEditContext.GetValidationMessages(FieldIdentifier.Create(ValueExpression)).Any();
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }

        protected string CssClass(string kind) => $"{kind} {Class}{(IsInvalid ? " k-invalid invalid" : null)}".Trim();

        protected string Style => Width != null ? $"width:{Width}" : null;

        /// <summary>Takes a new value from the user: updates the binding, tells the form, raises OnChange.</summary>
        protected async Task SetValueAsync(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (CascadedEditContext != null && ValueExpression != null)
            {
                try
                {
                    CascadedEditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
                }
                catch (ArgumentException)
                {
                }
            }

            // OnChange is raised here on every value the stub takes, right after ValueChanged. In
            // Telerik UI for Blazor, a textbox-style input raises OnChange only when the user
            // confirms the value, by pressing Enter or leaving the input, while ValueChanged fires
            // as they type.
            await OnChange.InvokeAsync(value);
        }

        protected void AddCommonAttributes(RenderTreeBuilder b, int sequence, string kind)
        {
            b.AddMultipleAttributes(sequence, AdditionalAttributes);
            b.AddAttribute(sequence + 1, "id", Id);
            b.AddAttribute(sequence + 2, "class", CssClass(kind));
            b.AddAttribute(sequence + 3, "style", Style);
            b.AddAttribute(sequence + 4, "title", Title);
            b.AddAttribute(sequence + 5, "disabled", !Enabled);
            b.AddAttribute(sequence + 6, "readonly", ReadOnly);
            b.AddAttribute(sequence + 7, "onblur", EventCallback.Factory.Create(this, () => OnBlur.InvokeAsync()));
        }

        protected static TValue Convert(string text, TValue fallback)
        {
            return PropertyEditor.TryConvert(text, typeof(TValue), out object result) ? (TValue)result : fallback;
        }
    }
}
