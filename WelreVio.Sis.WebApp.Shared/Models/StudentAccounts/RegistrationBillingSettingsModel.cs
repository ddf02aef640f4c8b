/*
 * Holds the registration billing switches: when it runs, who is notified, and whether it is
 * enabled at all.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    public class RegistrationBillingSettingsModel
    {
        public bool RunDaily { get; set; }

        public bool RunRealTime { get; set; }

        public bool NotifyAdmins { get; set; }

        public bool NotifyOtherGroup { get; set; }

        /// <summary>
        /// A plain int, so it reads 0 when unset, whatever NotifyOtherGroup holds.
        /// </summary>
        public int OtherGroupId { get; set; }

        public bool IsEnabled { get; set; }
    }
}
