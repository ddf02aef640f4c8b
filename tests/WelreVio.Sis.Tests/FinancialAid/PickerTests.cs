/*
 * Runs one theory over the financial aid combo boxes: each one, rendered on its own, must offer
 * the item its service answers. The table pairs each component type with the exact path, query
 * included, that the component reads.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.FinancialAid.Components.Advisors;
using WelreVio.Sis.FinancialAid.Components.AidYears;
using WelreVio.Sis.FinancialAid.Components.AwardingMethods;
using WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;
using WelreVio.Sis.FinancialAid.Components.AwardingStatusTypes;
using WelreVio.Sis.FinancialAid.Components.Campuses;
using WelreVio.Sis.FinancialAid.Components.CostTypes;
using WelreVio.Sis.FinancialAid.Components.GradeLevels;
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;
using WelreVio.Sis.FinancialAid.Components.StudentLivesWithTypes;

namespace WelreVio.Sis.Tests.FinancialAid;

/// <summary>The pickers the settings forms open: each offers what its service returns.</summary>
public class PickerTests : FinancialAidTestContext
{
    /// <summary>
    /// A new table is built on each read. Only the grade levels path carries a query,
    /// activeOnly=True, so its answer is registered under that query.
    /// </summary>
    public static TheoryData<Type, string> Pickers => new()
    {
        { typeof(AwardingMethodComboBox), "/api/FinancialAidAPI/AwardingMethods" },
        { typeof(AwardingPropertyTypeComboBox), "/api/FinancialAidAPI/AwardingPropertyTypes" },
        { typeof(AwardingStatusTypeComboBox), "/api/FinancialAidAPI/AwardingStatusTypes" },
        { typeof(CostTypeComboBox), "/api/FinancialAidAPI/CostTypes" },
        { typeof(GradeLevelComboBox), "/api/FinancialAidAPI/GradeLevels?activeOnly=True" },
        { typeof(AdvisorComboBox), "/api/FinancialAidAPI/Advisors" },
        { typeof(AidYearComboBox), "/api/FinancialAidAPI/AidYears" },
        { typeof(StudentLivesWithTypeComboBox), "/api/FinancialAidAPI/StudentLivesWithTypes" },
        { typeof(StudentAcademicYearComboBox), "/api/FinancialAidAPI/StudentAcademicYears" },
        { typeof(CampusComboBox), "/api/FinancialAidAPI/Campuses" },
    };

    [Theory]
    [MemberData(nameof(Pickers))]
    public void Picker_offers_the_items_of_its_service(Type picker, string path)
    {
        // Every picker gets the same one-item answer and must show its Name, Listed item, as an
        // option.
        Api.Respond(path, new[] { new { Id = 7, Name = "Listed item" } });

        // The component type is known only at run time, so it is rendered through a builder rather
        // than a generic call; sequence 0 is its only frame.
        var cut = Render(b => { b.OpenComponent(0, picker); b.CloseComponent(); });

        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("option"), o => o.TextContent == "Listed item"));
    }
}
