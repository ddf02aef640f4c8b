using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One page of a grid read served by the API: the rows of the page, or its groups when the
/// request groups, and the number of rows in all pages.
/// </summary>
public class DataEnvelope<T>
{
    public List<T> CurrentPageData { get; set; } = new();

    public List<AggregateFunctionsGroup>? GroupedData { get; set; }

    public int TotalItemCount { get; set; }
}
