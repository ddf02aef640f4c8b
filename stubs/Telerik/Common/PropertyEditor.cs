// Stands in for the Telerik UI for Blazor product: a native input bound to one property of an object, fitting its type.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    internal static class PropertyEditor
    {
        public static PropertyInfo Find(object target, string field, out object owner)
        {
            owner = target;
            if (target == null || string.IsNullOrEmpty(field))
            {
                return null;
            }

            string[] parts = field.Split('.');
            for (int i = 0; i < parts.Length - 1 && owner != null; i++)
            {
                owner = owner.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(owner);
            }

            return owner?.GetType().GetProperty(parts[^1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        public static void Render(RenderTreeBuilder b, int sequence, object target, string field, bool enabled, Func<Task> onChanged, string id, bool textArea = false)
        {
            PropertyInfo property = Find(target, field, out object owner);
            b.OpenRegion(sequence);
            if (property == null)
            {
                b.CloseRegion();
                return;
            }

            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object value = property.GetValue(owner);
            bool canWrite = enabled && property.CanWrite;
            object receiver = new object();

            if (type == typeof(bool))
            {
                b.OpenElement(0, "input");
                b.AddAttribute(1, "type", "checkbox");
                b.AddAttribute(2, "id", id);
                b.AddAttribute(3, "class", "k-checkbox");
                b.AddAttribute(4, "checked", value is true);
                b.AddAttribute(5, "disabled", !canWrite);
                b.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(receiver, async e =>
                {
                    property.SetValue(owner, e.Value is bool v && v);
                    if (onChanged != null)
                    {
                        await onChanged();
                    }
                }));
                b.CloseElement();
                b.CloseRegion();
                return;
            }

            if (type.IsEnum)
            {
                b.OpenElement(10, "select");
                b.AddAttribute(11, "id", id);
                b.AddAttribute(12, "class", "k-dropdownlist");
                b.AddAttribute(13, "disabled", !canWrite);
                b.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(receiver, async e =>
                {
                    property.SetValue(owner, Enum.Parse(type, e.Value?.ToString() ?? string.Empty));
                    if (onChanged != null)
                    {
                        await onChanged();
                    }
                }));
                foreach (object option in Enum.GetValues(type))
                {
                    b.OpenElement(15, "option");
                    b.AddAttribute(16, "value", option.ToString());
                    b.AddAttribute(17, "selected", Equals(option, value));
                    b.AddContent(18, option.ToString());
                    b.CloseElement();
                }

                b.CloseElement();
                b.CloseRegion();
                return;
            }

            string inputType = "text";
            string text = value switch
            {
                null => string.Empty,
                DateTime d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                DateTimeOffset o => o.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                DateOnly d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                TimeOnly t => t.ToString("HH:mm", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(DateOnly))
            {
                inputType = "date";
            }
            else if (type == typeof(TimeOnly))
            {
                inputType = "time";
            }
            else if (type.IsPrimitive || type == typeof(decimal))
            {
                inputType = "number";
            }

            b.OpenElement(20, textArea ? "textarea" : "input");
            if (!textArea)
            {
                b.AddAttribute(21, "type", inputType);
            }

            if (inputType == "number")
            {
                b.AddAttribute(22, "step", "any");
            }

            b.AddAttribute(23, "id", id);
            b.AddAttribute(24, "class", textArea ? "k-textarea" : "k-textbox");
            b.AddAttribute(25, "value", text);
            b.AddAttribute(26, "disabled", !canWrite);
            b.AddAttribute(27, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(receiver, async e =>
            {
                if (TryConvert(e.Value?.ToString(), property.PropertyType, out object converted))
                {
                    property.SetValue(owner, converted);
                    if (onChanged != null)
                    {
                        await onChanged();
                    }
                }
            }));
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>Turns what a native input holds into a value of <paramref name="type"/>.</summary>
        public static bool TryConvert(string text, Type type, out object result)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            bool nullable = !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            result = null;
            if (string.IsNullOrEmpty(text))
            {
                if (target == typeof(string))
                {
                    result = text ?? string.Empty;
                    return true;
                }

                if (nullable)
                {
                    return true;
                }

                result = Activator.CreateInstance(target);
                return true;
            }

            try
            {
                if (target == typeof(string))
                {
                    result = text;
                }
                else if (target == typeof(Guid))
                {
                    result = Guid.Parse(text);
                }
                else if (target.IsEnum)
                {
                    result = Enum.Parse(target, text);
                }
                else if (target == typeof(DateTime))
                {
                    result = DateTime.Parse(text, CultureInfo.InvariantCulture);
                }
                else if (target == typeof(DateTimeOffset))
                {
                    result = new DateTimeOffset(DateTime.Parse(text, CultureInfo.InvariantCulture));
                }
                else if (target == typeof(DateOnly))
                {
                    result = DateOnly.FromDateTime(DateTime.Parse(text, CultureInfo.InvariantCulture));
                }
                else if (target == typeof(TimeOnly))
                {
                    result = TimeOnly.Parse(text, CultureInfo.InvariantCulture);
                }
                else
                {
                    result = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                }

                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
