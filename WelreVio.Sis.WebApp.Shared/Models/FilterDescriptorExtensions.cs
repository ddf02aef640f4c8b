using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// Reads the column a grid filter menu filters on from the filter it holds.
/// </summary>
public static class FilterDescriptorExtensions
{
    /// <summary>
    /// The member of the first plain filter in the composite (looking into nested composites);
    /// null when the composite holds none yet.
    /// </summary>
    public static string? GetFilterMember(this CompositeFilterDescriptor descriptor)
    {
        foreach (IFilterDescriptor item in descriptor.FilterDescriptors)
        {
            string? member = item switch
            {
                FilterDescriptor filter => filter.Member,
                CompositeFilterDescriptor composite => composite.GetFilterMember(),
                _ => null
            };
            if (!string.IsNullOrEmpty(member))
            {
                return member;
            }
        }

        return null;
    }
}
