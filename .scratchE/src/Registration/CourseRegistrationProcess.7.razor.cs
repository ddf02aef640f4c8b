using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Web;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Registration
{
    public partial class CourseRegistrationProcess : ComponentBase
    {
        string _buildPath = null;
        string _studentDetailPath = null;

        /// <summary>
        /// Passed to both planning report tabs as their TermId; stays 0 until a term is selected.
        /// </summary>
        int _selectedTermId { get; set; } = 0;

        /// <summary>
        /// Enables both Save buttons, on the waiting-list grid and the students-to-be-registered
        /// grid; starts false so neither can register anything.
        /// </summary>
        bool _registerEnabled { get; set; } = false;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    }
}
