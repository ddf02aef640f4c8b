using System.Reflection;
using System.Text;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.Shared.BasePages
{
    /// <summary>
    /// The localized title of a grid column named by a property: the property name as a resource
    /// key (Price -> PRICE, StudentCount -> STUDENT_COUNT).
    /// </summary>
    internal static class ColumnTitles
    {
        public static string Of(IStringLocalizer localizer, PropertyInfo property)
        {
            var key = new StringBuilder();
            foreach (var c in property.Name)
            {
                if (char.IsUpper(c) && key.Length > 0)
                {
                    key.Append('_');
                }

                key.Append(char.ToUpperInvariant(c));
            }

            return localizer[key.ToString()];
        }
    }
}
