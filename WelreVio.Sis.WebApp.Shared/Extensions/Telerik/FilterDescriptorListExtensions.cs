/*
 * Flattens nested Telerik filter descriptors, recursing into composite groups, and yields each
 * plain filter on one member name.
 */
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.Shared.Extensions.Telerik;

public static class FilterDescriptorListExtensions
{
    /// <summary>
    /// Every plain filter on <paramref name="member"/> in the list, looking into composite filters.
    /// </summary>
    public static IEnumerable<FilterDescriptor> GetFiltersForMember(this IEnumerable<IFilterDescriptor> filters, string member)
    {
        // A lazy iterator: nothing runs until the result is enumerated. Results keep the list's
        // order, with a composite's contents yielded in its place, depth first.
        foreach (var filter in filters)
        {
            if (filter is CompositeFilterDescriptor composite)
            {
                foreach (var inner in composite.FilterDescriptors.GetFiltersForMember(member))
                {
                    yield return inner;
                }
            }
            else if (filter is FilterDescriptor descriptor && descriptor.Member == member)
            {
                yield return descriptor;
            }
        }
    }
}
