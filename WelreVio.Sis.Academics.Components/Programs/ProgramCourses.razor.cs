/*
 * Blazor component code-behind that, on first initialization, fetches the program's edit model
 * through _programService by ProgramId and keeps it for display.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Academics.Components.Programs
{
    public partial class ProgramCourses : ComponentBase
    {
        [Parameter]
        public int CatalogId { get; set; }

        [Parameter]
        public int ProgramId { get; set; }

        [Parameter]
        public int InstitutionId { get; set; }

        /// <summary>
        /// Starts as an empty model so it is non-null before the load finishes.
        /// </summary>
        private ProgramEditModel _program { get; set; } = new ProgramEditModel();

        protected override async Task OnInitializedAsync()
        {
            // OnInitializedAsync runs once per instance, so a later ProgramId change does not
            // reload.
            _program = await _programService.GetAsync(ProgramId);
        }
    }
}
