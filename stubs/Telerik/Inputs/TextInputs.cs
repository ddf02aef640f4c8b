// Stands in for the Telerik UI for Blazor product: text, text area, masked, numeric, date/time, check box, switch and color inputs as native inputs.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikTextBox : TelerikInputBase<string>
    {
        [Parameter] public bool Password { get; set; }
        [Parameter] public int? MaxLength { get; set; }
        [Parameter] public string InputMode { get; set; }
        [Parameter] public bool ShowPrefixSeparator { get; set; } = true;
        [Parameter] public bool ShowSuffixSeparator { get; set; } = true;
        [Parameter] public RenderFragment TextBoxPrefixTemplate { get; set; }
        [Parameter] public RenderFragment TextBoxSuffixTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-textbox-wrap");
            b.AddAttribute(2, "style", $"display:inline-flex;align-items:center;{Style}");
            // ShowPrefixSeparator and ShowSuffixSeparator are never read here, so no separator
            // line is drawn between the templates and the input. Telerik's text box draws one when
            // these are true.
            b.AddContent(3, TextBoxPrefixTemplate);
            b.OpenElement(4, "input");
            AddCommonAttributes(b, 5, "k-textbox form-control");
            b.AddAttribute(13, "style", "width:100%");
            b.AddAttribute(14, "type", Password ? "password" : "text");
            b.AddAttribute(15, "maxlength", MaxLength);
            b.AddAttribute(16, "inputmode", string.IsNullOrEmpty(InputMode) ? null : InputMode);
            b.AddAttribute(17, "placeholder", Placeholder);
            b.AddAttribute(18, "value", Value);
            b.AddAttribute(19, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                Value = e.Value?.ToString();
                await ValueChanged.InvokeAsync(Value);
            }));
            b.AddAttribute(20, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            b.CloseElement();
            b.AddContent(21, TextBoxSuffixTemplate);
            b.CloseElement();
        }
    }

    public class TelerikTextArea : TelerikInputBase<string>
    {
        [Parameter] public int? MaxLength { get; set; }
        [Parameter] public TextAreaResizeMode ResizeMode { get; set; } = TextAreaResizeMode.Vertical;
        [Parameter] public int? Rows { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "textarea");
            AddCommonAttributes(b, 1, "k-textarea form-control");
            b.AddAttribute(9, "style", $"{Style};resize:{(ResizeMode == TextAreaResizeMode.Both ? "both" : "vertical")}");
            b.AddAttribute(10, "maxlength", MaxLength);
            b.AddAttribute(11, "rows", Rows ?? 3);
            b.AddAttribute(12, "placeholder", Placeholder);
            b.AddAttribute(13, "value", Value);
            b.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            b.CloseElement();
        }
    }

    public class TelerikMaskedTextBox : TelerikInputBase<string>
    {
        [Parameter] public string Mask { get; set; }
        [Parameter] public bool IncludeLiterals { get; set; }
        [Parameter] public char Prompt { get; set; } = '_';
        [Parameter] public string InputMode { get; set; }

        private static bool IsSlot(char c) => c is '0' or '9' or '#' or 'L' or '?' or 'A' or 'a' or '&' or 'C';

        /// <summary>
        /// In this stub, 9 and # take only digits, ? only letters, and a only letters or digits.
        /// Telerik's mask rules also let 9, #, ? and a take a space, and let # take a plus or minus
        /// sign, so input that Telerik would keep can be dropped here.
        /// </summary>
        private static bool Fits(char slot, char c) => slot switch
        {
            '0' or '9' or '#' => char.IsDigit(c),
            'L' or '?' => char.IsLetter(c),
            'A' or 'a' => char.IsLetterOrDigit(c),
            _ => true
        };

        /// <summary>Puts what the user typed into the mask; returns the shown text and the value.</summary>
        private (string Shown, string Value) ApplyMask(string input)
        {
            if (string.IsNullOrEmpty(Mask))
            {
                return (input, input);
            }

            var typed = new Queue<char>((input ?? string.Empty).Where(ch => ch != Prompt));
            var shown = new StringBuilder();
            var raw = new StringBuilder();
            foreach (char m in Mask)
            {
                if (!IsSlot(m))
                {
                    shown.Append(m);
                    raw.Append(m);
                    if (typed.Count > 0 && typed.Peek() == m)
                    {
                        typed.Dequeue();
                    }

                    continue;
                }

                while (typed.Count > 0 && !Fits(m, typed.Peek()))
                {
                    typed.Dequeue();
                }

                char next = typed.Count > 0 ? typed.Dequeue() : Prompt;
                shown.Append(next);
                if (next != Prompt)
                {
                    raw.Append(next);
                }
            }

            string value = IncludeLiterals ? shown.ToString() : new string(raw.ToString().Where((ch, i) => true).ToArray());
            if (!IncludeLiterals)
            {
                var slotsOnly = new StringBuilder();
                int k = 0;
                foreach (char m in Mask)
                {
                    if (k >= shown.Length)
                    {
                        break;
                    }

                    if (IsSlot(m) && shown[k] != Prompt)
                    {
                        slotsOnly.Append(shown[k]);
                    }

                    k++;
                }

                value = slotsOnly.ToString();
            }

            return (shown.ToString(), value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            string shown = string.IsNullOrEmpty(Value) ? null : ApplyMask(Value).Shown;
            b.OpenElement(0, "input");
            AddCommonAttributes(b, 1, "k-maskedtextbox form-control");
            b.AddAttribute(9, "type", "text");
            b.AddAttribute(10, "inputmode", InputMode);
            b.AddAttribute(11, "placeholder", Placeholder ?? Mask);
            b.AddAttribute(12, "value", shown);
            b.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(ApplyMask(e.Value?.ToString()).Value)));
            b.CloseElement();
        }
    }

    public class TelerikNumericTextBox<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Max { get; set; }
        [Parameter] public TValue Step { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public int? Decimals { get; set; }

        private bool _hasMin;
        private bool _hasMax;
        private bool _hasStep;

        public override Task SetParametersAsync(ParameterView parameters)
        {
            _hasMin |= parameters.TryGetValue<object>(nameof(Min), out _);
            _hasMax |= parameters.TryGetValue<object>(nameof(Max), out _);
            _hasStep |= parameters.TryGetValue<object>(nameof(Step), out _);
            return base.SetParametersAsync(parameters);
        }

        private static string Text(object value) => value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value?.ToString();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            AddCommonAttributes(b, 1, "k-numerictextbox form-control");
            b.AddAttribute(9, "type", "number");
            b.AddAttribute(10, "min", _hasMin ? Text(Min) : null);
            b.AddAttribute(11, "max", _hasMax ? Text(Max) : null);
            b.AddAttribute(12, "step", _hasStep ? Text(Step) : "any");
            b.AddAttribute(13, "placeholder", Placeholder);
            b.AddAttribute(14, "value", Text(Value));
            // The typed number becomes the value as it is, with no clamping or rounding. Telerik's
            // numeric text box keeps the value within Min and Max, rounds it to Decimals and shows
            // it through Format; this stub does none of that and never reads Format or Decimals.
            b.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(Convert(e.Value?.ToString(), Value))));
            b.CloseElement();
        }
    }

    /// <summary>Date, date-time and time pickers: a native input of the given type.</summary>
    public abstract class TelerikDateInputBase<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public DateTime? Min { get; set; }
        [Parameter] public DateTime? Max { get; set; }
        [Parameter] public string Format { get; set; }

        protected abstract string InputType { get; }
        protected abstract string Pattern { get; }

        private string Text(object value) => value switch
        {
            DateTime d when d == default => null,
            DateTime d => d.ToString(Pattern, CultureInfo.InvariantCulture),
            DateTimeOffset o => o.DateTime.ToString(Pattern, CultureInfo.InvariantCulture),
            DateOnly d => d.ToDateTime(TimeOnly.MinValue).ToString(Pattern, CultureInfo.InvariantCulture),
            TimeOnly t => t.ToString("HH:mm", CultureInfo.InvariantCulture),
            _ => null
        };

        protected virtual TValue Parse(string text)
        {
            if (typeof(TValue) == typeof(DateTime) || typeof(TValue) == typeof(DateTime?))
            {
                if (InputType == "time" && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
                {
                    DateTime day = Value is DateTime current ? current.Date : DateTime.Today;
                    return (TValue)(object)day.Add(time.TimeOfDay);
                }
            }

            return Convert(text, Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            AddCommonAttributes(b, 1, "k-datepicker form-control");
            b.AddAttribute(9, "type", InputType);
            b.AddAttribute(10, "min", Text(Min));
            b.AddAttribute(11, "max", Text(Max));
            // The value is always written in the fixed Pattern the native input needs, and Format
            // is never read. Telerik's pickers show the date formatted with Format.
            b.AddAttribute(12, "value", Text(Value));
            b.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(Parse(e.Value?.ToString()))));
            b.CloseElement();
        }
    }

    public class TelerikDatePicker<TValue> : TelerikDateInputBase<TValue>
    {
        protected override string InputType => "date";
        protected override string Pattern => "yyyy-MM-dd";
    }

    /// <summary>A date typed in place (no popup calendar in the product either).</summary>
    public class TelerikDateInput<TValue> : TelerikDateInputBase<TValue>
    {
        protected override string InputType => "date";
        protected override string Pattern => "yyyy-MM-dd";
    }

    public class TelerikDateTimePicker<TValue> : TelerikDateInputBase<TValue>
    {
        /// <summary>The value the picker starts from when Value is empty.</summary>
        [Parameter] public DateTime? DefaultValue { get; set; }

        protected override string InputType => "datetime-local";
        protected override string Pattern => "yyyy-MM-ddTHH:mm";
    }

    public class TelerikTimePicker<TValue> : TelerikDateInputBase<TValue>
    {
        protected override string InputType => "time";
        protected override string Pattern => "HH:mm";
    }

    public class TelerikCheckBox<TValue> : TelerikInputBase<TValue>
    {
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            AddCommonAttributes(b, 1, "k-checkbox");
            b.AddAttribute(9, "type", "checkbox");
            b.AddAttribute(10, "checked", Value is true);
            b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync((TValue)(object)(e.Value is bool v && v))));
            b.CloseElement();
        }
    }

    public class TelerikSwitch<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public string OnLabel { get; set; }
        [Parameter] public string OffLabel { get; set; }
        [Parameter] public bool Visible { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible)
            {
                return;
            }

            bool on = Value is true;
            b.OpenElement(0, "label");
            b.AddAttribute(1, "class", "k-switch");
            b.AddAttribute(2, "style", "display:inline-flex;gap:.25rem;align-items:center");
            b.OpenElement(3, "input");
            AddCommonAttributes(b, 4, "k-switch-input");
            b.AddAttribute(12, "type", "checkbox");
            b.AddAttribute(13, "role", "switch");
            b.AddAttribute(14, "checked", on);
            b.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync((TValue)(object)(e.Value is bool v && v))));
            b.CloseElement();
            b.OpenElement(16, "span");
            b.AddContent(17, on ? OnLabel ?? "On" : OffLabel ?? "Off");
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TelerikColorPicker : TelerikInputBase<string>
    {
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            AddCommonAttributes(b, 1, "k-colorpicker");
            b.AddAttribute(9, "type", "color");
            b.AddAttribute(10, "value", string.IsNullOrEmpty(Value) ? "#000000" : Value);
            b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            b.CloseElement();
        }
    }
}
