using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Processing
{
    /// <summary>
    /// Page route that opens slip processing with TaxType fixed to "T2202".
    /// </summary>
    [Route("/studentaccounts/t2202")]
    public class T2202Processing : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TaxStudentProcessing>(0);
            builder.AddComponentParameter(1, "TaxType", "T2202");
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Same as the T2202 page but with TaxType "T4A"; both render only TaxStudentProcessing.
    /// </summary>
    [Route("/studentaccounts/t4a")]
    public class T4AProcessing : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TaxStudentProcessing>(0);
            builder.AddComponentParameter(1, "TaxType", "T4A");
            builder.CloseComponent();
        }
    }
}
