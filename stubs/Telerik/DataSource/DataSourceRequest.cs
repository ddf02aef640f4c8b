// Stands in for the Telerik UI for Blazor product: the page/sort/filter/group request a grid sends and its result.
using System.Collections;

namespace Telerik.DataSource
{
    public class DataSourceRequest
    {
        /// <summary>1-based page number.</summary>
        public int Page { get; set; } = 1;
        public int PageSize { get; set; }
        public int Skip { get; set; }
        public List<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
        public List<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();
        public List<GroupDescriptor> Groups { get; set; } = new List<GroupDescriptor>();
    }

    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }
}
