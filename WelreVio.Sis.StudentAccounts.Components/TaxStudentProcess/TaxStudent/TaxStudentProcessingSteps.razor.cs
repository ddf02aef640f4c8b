/*
 * Holds the step and panel state behind a tax student processing wizard, with the process id, tax
 * type, read-only flag and progress reference supplied by the parent component. On first
 * initialization a read-only process is moved straight to step 3; otherwise the wizard starts at
 * step 0. A toggle method shows or hides the explanation panel and asks Blazor to re-render.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent
{
    public partial class TaxStudentProcessingSteps : ComponentBase
    {
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] ITaxStudentService _service { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter]
        public string TaxType { get; set; }

        [Parameter]
        public int TaxStudentProcessId { get; set; }

        [Parameter]
        public bool IsReadOnly { get; set; }

        [Parameter]
        public TaxStudentProcessProgress ProgressRef { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Current wizard step, bound by the markup; starts at 0 unless the component opens
        /// read-only.
        /// </summary>
        public int WizardValue { get; set; } = 0;
        public bool IsExplanationVisible { get; set; } = true;

        protected override void OnInitialized()
        {
            // OnInitialized runs once per component instance, so a later change to IsReadOnly does
            // not move the wizard.
            if (IsReadOnly)
            {
                WizardValue = 3;
            }

            StateHasChanged();
        }

        public void HandleChangeExplanationVisibility()
        {
            // Each call flips the flag, so two calls restore the original visibility.
            IsExplanationVisible = !IsExplanationVisible;
            StateHasChanged();
        }
    }
}
