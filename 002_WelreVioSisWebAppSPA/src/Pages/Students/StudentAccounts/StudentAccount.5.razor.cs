using WelreVio.Sis.Web.Shared.Models.Constants;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Components.Common;
using WelreVio.Sis.WebApp.Shared.Utility;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.JSInterop;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/account")]
    [Route("/studentaccount")]
    public partial class StudentAccount
    {
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Enum names stand as given; only the numeric values are fixed here. Changing the 0 and 1
        /// values would alter any value already cast to int or stored.
        /// </summary>
        private enum PaymentType
        {
            SchedulePaymentName = 0,
            UnschedulePaymentName = 1,
        }

        /// <summary>
        /// Kept separate from PaymentType, so a payment or refund can be either scheduled or
        /// unscheduled.
        /// </summary>
        private enum PostType
        {
            Payment = 0,
            Refund = 1,
        }
    }
}
