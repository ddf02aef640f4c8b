using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.Shared.Extensions.Telerik;

public static class DataSourceRequestExtensions
{
    /// <summary>
    /// Returns the request with every filter value on a member that <paramref name="modelType"/>
    /// declares as DateTimeOffset turned from the DateTime a grid filter holds into a
    /// DateTimeOffset (in the local offset), so the API compares like with like.
    /// </summary>
    public static DataSourceRequest GetDataSourceRequestWithDateTimeOffset(this DataSourceRequest request, Type modelType)
    {
        foreach (var filter in request.Filters)
        {
            ConvertFilter(filter, modelType);
        }
        return request;
    }

    private static void ConvertFilter(IFilterDescriptor filter, Type modelType)
    {
        if (filter is CompositeFilterDescriptor composite)
        {
            foreach (var inner in composite.FilterDescriptors)
            {
                ConvertFilter(inner, modelType);
            }
        }
        else if (filter is FilterDescriptor descriptor && descriptor.Member is not null)
        {
            var propertyType = modelType.GetProperty(descriptor.Member)?.PropertyType;
            if (propertyType is null || (Nullable.GetUnderlyingType(propertyType) ?? propertyType) != typeof(DateTimeOffset))
            {
                return;
            }
            descriptor.MemberType = typeof(DateTimeOffset);
            if (descriptor.Value is DateTime dateTime)
            {
                descriptor.Value = new DateTimeOffset(dateTime);
            }
        }
    }
}
