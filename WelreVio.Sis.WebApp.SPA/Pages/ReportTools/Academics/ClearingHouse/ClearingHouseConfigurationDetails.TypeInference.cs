/*
 * Opens TelerikSwitch and TelerikComboBox frames on a RenderTreeBuilder for the details page,
 * adding each named parameter under the caller's sequence number before closing the frame. The
 * helpers keep no state. Each call produces one complete component frame, so the page can call
 * them in whatever order its markup needs.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

// The compiled form of ClearingHouseConfigurationDetails opens its generic switch and combo box
// through these helpers, which infer the component type arguments from the bound values.
namespace __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationDetails
{
    internal static class TypeInference
    {
        /// <summary>
        /// TValue is fixed jointly by the bound value, its ValueChanged callback and
        /// ValueExpression. For example, a bool field gives TelerikSwitch&lt;bool&gt;, and a
        /// mismatch among the three stops compilation at the call site.
        /// </summary>
        public static void CreateTelerikSwitch_0<TValue>(RenderTreeBuilder __builder, int seq,
            int __seq0, string __arg0, int __seq1, bool __arg1, int __seq2, TValue __arg2,
            int __seq3, EventCallback<TValue> __arg3, int __seq4, Expression<Func<TValue>> __arg4)
        {
            __builder.OpenComponent<TelerikSwitch<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "Id", __arg0);
            __builder.AddComponentParameter(__seq1, "Enabled", __arg1);
            __builder.AddComponentParameter(__seq2, "Value", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueExpression", __arg4);
            __builder.CloseComponent();
        }

        /// <summary>
        /// TItem comes from Data and TValue from the bound value. TextField and ValueField are
        /// TItem property names passed as strings.
        /// </summary>
        public static void CreateTelerikComboBox_1<TItem, TValue>(RenderTreeBuilder __builder, int seq,
            int __seq0, IEnumerable<TItem> __arg0, int __seq1, string __arg1, int __seq2, string __arg2,
            int __seq3, string __arg3, int __seq4, string __arg4, int __seq5, TValue __arg5,
            int __seq6, EventCallback<TValue> __arg6, int __seq7, Expression<Func<TValue>> __arg7)
        {
            __builder.OpenComponent<TelerikComboBox<TItem, TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", __arg0);
            __builder.AddComponentParameter(__seq1, "Id", __arg1);
            __builder.AddComponentParameter(__seq2, "Placeholder", __arg2);
            __builder.AddComponentParameter(__seq3, "TextField", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueField", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            __builder.AddComponentParameter(__seq7, "ValueExpression", __arg7);
            __builder.CloseComponent();
        }
    }
}
