/*
 * Converts between a Telerik GridState and a small serializable shape: From copies sorts, groups,
 * filters and page size out of a state, and ApplyTo writes them back into one. Filter values are
 * stored as JsonElements and read back as date, string, int, decimal or bool. A filter's member
 * type is recovered from the row type's property of that name.
 */
using System.Text.Json;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Web.Shared.Framework
{
    /// <summary>
    /// The part of a grid's state a saved view keeps: sorting, grouping, filters and page size,
    /// in a form that is stored as JSON.
    /// </summary>
    internal sealed class GridViewState
    {
        public List<SortEntry> Sorts { get; set; } = new();

        /// <summary>
        /// Groups reuse SortEntry because a group keeps only its member and sort direction.
        /// </summary>
        public List<SortEntry> Groups { get; set; } = new();

        public List<FilterGroup> Filters { get; set; } = new();

        /// <summary>
        /// Null when the state had none, and ApplyTo then leaves the target's page size alone.
        /// </summary>
        public int? PageSize { get; set; }

        public sealed class SortEntry
        {
            public string Member { get; set; } = string.Empty;

            public ListSortDirection Direction { get; set; }
        }

        /// <summary>The filters of one column (or a single filter), joined by the logic.</summary>
        public sealed class FilterGroup
        {
            public FilterCompositionLogicalOperator Logic { get; set; }

            public List<FilterEntry> Filters { get; set; } = new();
        }

        public sealed class FilterEntry
        {
            public string Member { get; set; } = string.Empty;

            public FilterOperator Operator { get; set; }

            /// <summary>
            /// Kept as raw JSON and turned back into a value by ReadValue; null for a filter
            /// without a value.
            /// </summary>
            public JsonElement? Value { get; set; }
        }

        public static GridViewState From<T>(GridState<T> state)
        {
            var view = new GridViewState { PageSize = state.PageSize };
            // Null descriptor lists from the grid count as empty.
            view.Sorts.AddRange((state.SortDescriptors ?? new List<SortDescriptor>())
                .Select(s => new SortEntry { Member = s.Member, Direction = s.SortDirection }));
            view.Groups.AddRange((state.GroupDescriptors ?? new List<GroupDescriptor>())
                .Select(g => new SortEntry { Member = g.Member, Direction = g.SortDirection }));

            foreach (var descriptor in state.FilterDescriptors ?? new List<IFilterDescriptor>())
            {
                var group = new FilterGroup();
                if (descriptor is CompositeFilterDescriptor composite)
                {
                    group.Logic = composite.LogicalOperator;
                    // OfType keeps only plain filters one level down; composites nested inside a
                    // composite are dropped.
                    group.Filters.AddRange(composite.FilterDescriptors.OfType<FilterDescriptor>().Select(ToEntry));
                }
                else if (descriptor is FilterDescriptor single)
                {
                    // A lone filter becomes a group whose Logic is the enum's default value.
                    group.Filters.Add(ToEntry(single));
                }

                // A group left empty, such as a composite that held only nested composites, is not
                // saved.
                if (group.Filters.Count > 0)
                {
                    view.Filters.Add(group);
                }
            }

            return view;
        }

        /// <summary>Writes the view into a grid state; the rest of that state stays as it is.</summary>
        public void ApplyTo<T>(GridState<T> state)
        {
            // Each group is written back as a composite, so a lone filter saved from a plain
            // descriptor comes back wrapped in one.
            state.SortDescriptors = Sorts.Select(s => new SortDescriptor(s.Member, s.Direction)).ToList();
            state.GroupDescriptors = Groups.Select(g => new GroupDescriptor { Member = g.Member, SortDirection = g.Direction }).ToList();
            state.FilterDescriptors = Filters.Select(group =>
            {
                var composite = new CompositeFilterDescriptor { LogicalOperator = group.Logic };
                foreach (var filter in group.Filters)
                {
                    // MemberType is the row type's public property type for that name, and null
                    // when no property matches, as with a dotted path such as "Address.City".
                    composite.FilterDescriptors.Add(new FilterDescriptor(filter.Member, filter.Operator, ReadValue(filter.Value))
                    {
                        MemberType = typeof(T).GetProperty(filter.Member)?.PropertyType
                    });
                }

                return (IFilterDescriptor)composite;
            }).ToList();
            if (PageSize.HasValue)
            {
                state.PageSize = PageSize;
            }

            // The first page is forced because the new filters can leave fewer pages than the old
            // position.
            state.Page = 1;
            state.Skip = 0;
        }

        private static FilterEntry ToEntry(FilterDescriptor filter)
        {
            // The value is serialized with its runtime type, so a DateTime becomes a JSON string
            // and a decimal a JSON number.
            return new FilterEntry
            {
                Member = filter.Member,
                Operator = filter.Operator,
                Value = filter.Value == null ? null : JsonSerializer.SerializeToElement(filter.Value, filter.Value.GetType())
            };
        }

        private static object? ReadValue(JsonElement? value)
        {
            if (value == null)
            {
                return null;
            }

            var element = value.Value;
            // A string in a date form that TryGetDateTime accepts returns as a DateTime, even for
            // a text filter; 3 returns an int, while 3.5 or a number beyond int range returns a
            // decimal; arrays, objects and null give null.
            return element.ValueKind switch
            {
                JsonValueKind.String when element.TryGetDateTime(out var date) => date,
                JsonValueKind.String => element.GetString(),
                JsonValueKind.Number when element.TryGetInt32(out var number) => number,
                JsonValueKind.Number => element.GetDecimal(),
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                _ => null
            };
        }
    }
}
