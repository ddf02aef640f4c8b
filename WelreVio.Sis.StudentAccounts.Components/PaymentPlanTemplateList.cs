/*
 * Renders payment plan templates by passing the injected template service into a generic CRUD list
 * component, using the template model for both its type arguments.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components
{
    public class PaymentPlanTemplateList : ComponentBase
    {
        [Inject]
        private IPaymentPlanTemplatesService _service { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Fixed sequence numbers let Blazor match frames between renders.
            builder.OpenComponent<CrudItemList<PaymentPlanTemplateModel, PaymentPlanTemplateModel>>(0);
            // The name must match a CrudItemList parameter exactly, or rendering throws.
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
