// Stands in for the Telerik UI for Blazor product: ToDataSourceResult over an in-memory collection.
using System.Collections;

namespace Telerik.DataSource.Extensions
{
    public static class QueryableExtensions
    {
        private static Type ElementType(IEnumerable source) =>
            source?.GetType().GetInterfaces().Concat(new[] { source.GetType() })
                .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(t => t.GetGenericArguments()[0])
                .FirstOrDefault() ?? typeof(object);

        /// <summary>A List of the source's element type, so callers can cast Data back to IEnumerable of their model.</summary>
        private static IList ToTypedList(IEnumerable<object> items, Type elementType)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (object item in items)
            {
                list.Add(item);
            }

            return list;
        }

        /// <summary>Filters, sorts, groups and pages <paramref name="source"/> as <paramref name="request"/> says.</summary>
        public static DataSourceResult ToDataSourceResult(this IEnumerable source, DataSourceRequest request)
        {
            request ??= new DataSourceRequest();
            IEnumerable<object> items = (source ?? Array.Empty<object>()).Cast<object>();
            items = DataSourceEngine.Filter(items, request.Filters);
            List<object> sorted = DataSourceEngine.Sort(items, request.Sorts).ToList();
            int total = sorted.Count;
            IEnumerable<object> page = sorted;
            int skip = request.Skip > 0 ? request.Skip : (request.PageSize > 0 ? Math.Max(request.Page - 1, 0) * request.PageSize : 0);
            if (skip > 0)
            {
                page = page.Skip(skip);
            }

            if (request.PageSize > 0)
            {
                page = page.Take(request.PageSize);
            }

            IEnumerable data = request.Groups != null && request.Groups.Count > 0
                ? DataSourceEngine.Group(page, request.Groups)
                : ToTypedList(page, ElementType(source));
            return new DataSourceResult { Data = data, Total = total };
        }
    }
}
