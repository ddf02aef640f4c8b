// Stands in for the Telerik UI for Blazor product: in-memory filtering, sorting, grouping and paging of a data source.
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Telerik.DataSource
{
    /// <summary>Applies descriptors to objects through reflection; shared by ToDataSourceResult and the grid.</summary>
    internal static class DataSourceEngine
    {
        public static object GetValue(object item, string member)
        {
            if (item == null || string.IsNullOrEmpty(member))
            {
                return null;
            }

            object current = item;
            foreach (string part in member.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                if (current is IDictionary dictionary)
                {
                    current = dictionary.Contains(part) ? dictionary[part] : null;
                    continue;
                }

                PropertyInfo property = current.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    return null;
                }

                current = property.GetValue(current);
            }

            return current;
        }

        public static bool Matches(object item, IFilterDescriptor filter)
        {
            switch (filter)
            {
                case CompositeFilterDescriptor composite:
                    if (composite.FilterDescriptors.Count == 0)
                    {
                        return true;
                    }

                    return composite.LogicalOperator == FilterCompositionLogicalOperator.Or
                        ? composite.FilterDescriptors.Any(f => Matches(item, f))
                        : composite.FilterDescriptors.All(f => Matches(item, f));
                case FilterDescriptor single:
                    return Matches(GetValue(item, single.Member), single.Operator, single.Value);
                default:
                    return true;
            }
        }

        private static bool Matches(object left, FilterOperator op, object right)
        {
            switch (op)
            {
                case FilterOperator.IsNull:
                    return left == null;
                case FilterOperator.Contains:
                    return left != null && right != null
                        && ToText(left).Contains(ToText(right), StringComparison.OrdinalIgnoreCase);
                case FilterOperator.IsContainedIn:
                    if (left == null || right == null)
                    {
                        return false;
                    }

                    if (right is IEnumerable list && right is not string)
                    {
                        return list.Cast<object>().Any(v => AreEqual(left, v));
                    }

                    return ToText(right).Contains(ToText(left), StringComparison.OrdinalIgnoreCase);
                // Every operator but IsNull, Contains and IsContainedIn is tested as equality
                // here, so a filter such as IsGreaterThan, IsNotEqualTo or StartsWith matches only
                // equal values; the product compares as each operator names.
                default:
                    return AreEqual(left, right);
            }
        }

        public static bool AreEqual(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null && right == null;
            }

            if (left.Equals(right))
            {
                return true;
            }

            if (left is string || right is string || left.GetType().IsEnum || right.GetType().IsEnum)
            {
                return string.Equals(ToText(left), ToText(right), StringComparison.OrdinalIgnoreCase)
                    || (left.GetType().IsEnum && string.Equals(Convert.ToInt64(left, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture), ToText(right)))
                    || (right.GetType().IsEnum && string.Equals(Convert.ToInt64(right, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture), ToText(left)));
            }

            if (left is IConvertible && right is IConvertible && IsNumber(left) && IsNumber(right))
            {
                return Convert.ToDecimal(left, CultureInfo.InvariantCulture) == Convert.ToDecimal(right, CultureInfo.InvariantCulture);
            }

            if (left is DateTime || left is DateTimeOffset || right is DateTime || right is DateTimeOffset)
            {
                // Dates match on their day alone, so 10:00 and 18:30 on the same day count as
                // equal; the product's equality filter compares the full date and time.
                return ToDate(left)?.Date == ToDate(right)?.Date;
            }

            return false;
        }

        private static bool IsNumber(object value) =>
            value is byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal;

        private static DateTime? ToDate(object value) => value switch
        {
            DateTime d => d,
            DateTimeOffset o => o.DateTime,
            DateOnly d => d.ToDateTime(TimeOnly.MinValue),
            string s when DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed) => parsed,
            _ => null
        };

        public static string ToText(object value) => value switch
        {
            null => string.Empty,
            IFormattable formattable => formattable.ToString(null, CultureInfo.CurrentCulture),
            _ => value.ToString()
        };

        public static int Compare(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }

            if (left is IComparable comparable && left.GetType() == right.GetType())
            {
                return comparable.CompareTo(right);
            }

            return string.Compare(ToText(left), ToText(right), StringComparison.CurrentCultureIgnoreCase);
        }

        public static IEnumerable<object> Filter(IEnumerable<object> items, IEnumerable<IFilterDescriptor> filters)
        {
            if (filters == null)
            {
                return items;
            }

            List<IFilterDescriptor> list = filters.ToList();
            return list.Count == 0 ? items : items.Where(item => list.All(f => Matches(item, f)));
        }

        public static IEnumerable<object> Sort(IEnumerable<object> items, IEnumerable<SortDescriptor> sorts)
        {
            List<SortDescriptor> list = sorts?.Where(s => s != null && !string.IsNullOrEmpty(s.Member)).ToList() ?? new List<SortDescriptor>();
            if (list.Count == 0)
            {
                return items;
            }

            var comparer = Comparer<object>.Create(Compare);
            IOrderedEnumerable<object> ordered = null;
            foreach (SortDescriptor sort in list)
            {
                string member = sort.Member;
                if (ordered == null)
                {
                    ordered = sort.SortDirection == ListSortDirection.Descending
                        ? items.OrderByDescending(i => GetValue(i, member), comparer)
                        : items.OrderBy(i => GetValue(i, member), comparer);
                }
                else
                {
                    ordered = sort.SortDirection == ListSortDirection.Descending
                        ? ordered.ThenByDescending(i => GetValue(i, member), comparer)
                        : ordered.ThenBy(i => GetValue(i, member), comparer);
                }
            }

            return ordered;
        }

        public static List<AggregateFunctionsGroup> Group(IEnumerable<object> items, IList<GroupDescriptor> groups, int level = 0)
        {
            GroupDescriptor group = groups[level];
            var comparer = Comparer<object>.Create(Compare);
            IEnumerable<IGrouping<string, object>> grouped = items
                .GroupBy(i => ToText(GetValue(i, group.Member)));
            var result = new List<AggregateFunctionsGroup>();
            foreach (IGrouping<string, object> g in grouped)
            {
                List<object> rows = g.ToList();
                bool deeper = level + 1 < groups.Count;
                // No aggregate results are worked out for a group here, only ItemCount; the
                // product also fills each group with the results of the aggregate functions asked
                // for.
                result.Add(new AggregateFunctionsGroup
                {
                    Member = group.Member,
                    Key = GetValue(rows[0], group.Member),
                    HasSubgroups = deeper,
                    ItemCount = rows.Count,
                    Items = deeper ? Group(rows, groups, level + 1).Cast<object>().ToList() : rows
                });
            }

            return group.SortDirection == ListSortDirection.Descending
                ? result.OrderByDescending(r => r.Key, comparer).ToList()
                : result.OrderBy(r => r.Key, comparer).ToList();
        }
    }
}
