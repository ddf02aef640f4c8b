// Stands in for the Telerik UI for Blazor product: the data-source descriptors (filter, sort, group) the app builds and reads.
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace Telerik.DataSource
{
    /// <summary>Any filter: a single <see cref="FilterDescriptor"/> or a <see cref="CompositeFilterDescriptor"/>; sent as JSON with its kind, so a grid read carries its filters.</summary>
    [JsonPolymorphic]
    [JsonDerivedType(typeof(FilterDescriptor), "filter")]
    [JsonDerivedType(typeof(CompositeFilterDescriptor), "composite")]
    public interface IFilterDescriptor
    {
    }

    public enum FilterOperator
    {
        IsEqualTo,
        Contains,
        IsContainedIn,
        IsNull
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public enum ListSortDirection
    {
        Ascending,
        Descending
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor()
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            Member = member;
            Operator = filterOperator;
            Value = filterValue;
        }

        public string Member { get; set; }
        // A Type cannot be written as JSON; the server takes the member's type from its own rows.
        [JsonIgnore] public Type MemberType { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class FilterDescriptorCollection : Collection<IFilterDescriptor>
    {
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
        public FilterDescriptorCollection FilterDescriptors { get; set; } = new FilterDescriptorCollection();
    }

    public class SortDescriptor
    {
        public SortDescriptor()
        {
        }

        public SortDescriptor(string member, ListSortDirection sortDirection)
        {
            Member = member;
            SortDirection = sortDirection;
        }

        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class GroupDescriptor : SortDescriptor
    {
        [JsonIgnore] public Type MemberType { get; set; }
    }

    /// <summary>One group of rows: its key, its rows (or subgroups) and their sums.</summary>
    public class AggregateFunctionsGroup
    {
        public string Member { get; set; }
        public object Key { get; set; }
        public IEnumerable<object> Items { get; set; } = Array.Empty<object>();
        public bool HasSubgroups { get; set; }
        public int ItemCount { get; set; }
        public Dictionary<string, object> AggregateFunctionsProjection { get; set; } = new Dictionary<string, object>();
    }
}
