// Stands in for the Telerik UI for Blazor product: the event arguments and state objects of the grid.
using System.Collections;
using Microsoft.AspNetCore.Components.Web;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    public class GridCommandEventArgs
    {
        public object Item { get; set; }
        public bool IsNew { get; set; }
        public bool IsCancelled { get; set; }
        public string Field { get; set; }
        public object Value { get; set; }
    }

    public class GridReadEventArgs
    {
        public GridReadEventArgs(DataSourceRequest request)
        {
            Request = request;
        }

        public DataSourceRequest Request { get; }
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }

    public class GridRowClickEventArgs
    {
        public object Item { get; set; }
        public MouseEventArgs EventArgs { get; set; }
    }

    public class GridRowRenderEventArgs
    {
        public object Item { get; set; }
        public string Class { get; set; }
    }

    public class GridState<TItem>
    {
        public ICollection<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
        public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();
        public ICollection<GroupDescriptor> GroupDescriptors { get; set; } = new List<GroupDescriptor>();
        public IFilterDescriptor SearchFilter { get; set; }
        public int? Page { get; set; }
        public int? Skip { get; set; }
        public int? PageSize { get; set; }
        public ICollection<TItem> SelectedItems { get; set; } = new List<TItem>();
        public ICollection<TItem> ExpandedItems { get; set; } = new List<TItem>();
        public TItem EditItem { get; set; }
        public TItem OriginalEditItem { get; set; }
        public TItem InsertedItem { get; set; }
    }

    public class GridStateContainer
    {
        public List<SortDescriptor> SortDescriptors { get; set; }
        public List<IFilterDescriptor> FilterDescriptors { get; set; }
        public IFilterDescriptor SearchFilter { get; set; }
    }

    public class GridStateEventArgs<TItem>
    {
        public GridState<TItem> GridState { get; set; }

        /// <summary>Which part of the state changed: Page, PageSize, SortDescriptors, FilterDescriptors, SearchFilter, GroupDescriptors, SelectedItems.</summary>
        public string PropertyName { get; set; }
    }

    public class FilterMenuTemplateContext
    {
        public CompositeFilterDescriptor FilterDescriptor { get; set; }

        /// <summary>
        /// The column's filter as one value and operator that a template may edit instead of
        /// FilterDescriptor: Filter applies it to the column when the template changed it.
        /// </summary>
        public object FilterModel { get; set; }

        /// <summary>The column whose filter menu is open.</summary>
        public GridColumn Column { get; set; }
        internal Func<Task> Apply { get; set; }
        internal Func<Task> Clear { get; set; }

        public Task FilterAsync() => Apply?.Invoke() ?? Task.CompletedTask;
        public Task ClearFilterAsync() => Clear?.Invoke() ?? Task.CompletedTask;
    }

    /// <summary>A text filter of one column: the value looked for and how it is matched.</summary>
    public class StringFilter
    {
        public string Value { get; set; }
        public StringFilterOperator Operator { get; set; }
    }

    public class FooterTemplateContext
    {
        public decimal? Sum { get; set; }
    }

    public class GridGroupTemplateContext
    {
        public decimal? Sum { get; set; }
        public object Value { get; set; }
        public string Field { get; set; }
    }

    public class GridPopupEditFormTemplateContext
    {
        public object Item { get; set; }
    }

    public class GridExcelExportColumn
    {
        public string Field { get; set; }
        public string Title { get; set; }
        public string Width { get; set; }
    }

    public class GridBeforeExcelExportEventArgs
    {
        public List<GridExcelExportColumn> Columns { get; set; } = new List<GridExcelExportColumn>();
        public bool IsCancelled { get; set; }
    }

    public class GridAfterExcelExportEventArgs
    {
        public MemoryStream Stream { get; set; }
    }

    /// <summary>The row a command button sits in (null in the toolbar).</summary>
    internal class GridRowContext
    {
        public object Item { get; set; }
        public bool IsEditing { get; set; }
    }
}
