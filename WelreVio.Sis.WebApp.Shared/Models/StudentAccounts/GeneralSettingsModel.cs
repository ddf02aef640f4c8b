/*
 * Holds the general student account settings. AccountFormat starts as an empty string and the ints
 * start at 0 until loaded.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    public class GeneralSettingsModel
    {
        public int AccountingSystemId { get; set; }

        public string AccountFormat { get; set; } = string.Empty;

        public int RevenueEarningUnits { get; set; }

        public bool AutoCancelPaymentPlanOnDrop { get; set; }
    }
}
