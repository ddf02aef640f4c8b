// The compiled page DocumentationRequests.razor.g.cs calls the type-inference helpers that the
// Razor compiler writes beside a page with generic components; the page came without
// these helpers. Each one opens its generic component, with the item/value types taken from
// the arguments, and passes the page's parameters on in the page's own order.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;

namespace __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests
{
    /// <summary>
    /// Holds no fields, so the helpers below share no state and each call touches only the builder
    /// it is given.
    /// </summary>
    internal static class DocumentationRequests
    {
        internal static class TypeInference
        {
            /// <summary>
            /// Opens a GridSettingsComponent whose TItem is inferred from the grid argument, so the
            /// settings component always has the grid's item type: a TelerikGrid&lt;R&gt; for some
            /// row type R gives GridSettingsComponent&lt;R&gt;.
            /// </summary>
            public static void CreateGridSettingsComponent_0<TItem>(RenderTreeBuilder __builder, int seq,
                int __seq0, string __arg0, int __seq1, string __arg1, int __seq2, TelerikGrid<TItem> __arg2,
                int __seq3, Action<GridSettingsComponent<TItem>> __arg3)
            {
                // The component frame opened here stays open until the CloseComponent at the end,
                // and every parameter and capture in between attaches to it.
                __builder.OpenComponent<GridSettingsComponent<TItem>>(seq);
                // nameof ties these names to the component's properties at compile time. The other
                // helpers use plain strings, where a misspelt name fails only when the component
                // receives its parameters.
                __builder.AddComponentParameter(__seq0, nameof(GridSettingsComponent<TItem>.SettingsName), __arg0);
                __builder.AddComponentParameter(__seq1, nameof(GridSettingsComponent<TItem>.Title), __arg1);
                __builder.AddComponentParameter(__seq2, nameof(GridSettingsComponent<TItem>.Grid), __arg2);
                // The reference capture has to come after all parameters, because the builder
                // rejects a parameter added after a frame that is not an attribute. The callback
                // receives the created instance, cast back to the closed generic type, so the page
                // can keep it in a typed field.
                __builder.AddComponentReferenceCapture(__seq3, __value => __arg3((GridSettingsComponent<TItem>)__value));
                __builder.CloseComponent();
            }

            /// <summary>
            /// Opens the TelerikGrid, with TItem taken from Data. The
            /// EventCallback&lt;GridStateEventArgs&lt;TItem&gt;&gt; passed for OnStateInit must
            /// name the same TItem, or inference fails at the call site.
            /// </summary>
            public static void CreateTelerikGrid_1<TItem>(RenderTreeBuilder __builder, int seq,
                int __seq0, IEnumerable<TItem> __arg0, int __seq1, GridSelectionMode __arg1, int __seq2, bool __arg2,
                int __seq3, bool __arg3, int __seq4, string __arg4, int __seq5, bool __arg5, int __seq6, bool __arg6,
                int __seq7, bool __arg7, int __seq8, EventCallback<GridStateEventArgs<TItem>> __arg8,
                int __seq9, EventCallback<GridCommandEventArgs> __arg9, int __seq10, int __arg10,
                int __seq11, EventCallback<int> __arg11, int __seq12, RenderFragment __arg12,
                int __seq13, RenderFragment __arg13, int __seq14, RenderFragment __arg14,
                int __seq15, RenderFragment __arg15, int __seq16, Action<TelerikGrid<TItem>> __arg16)
            {
                __builder.OpenComponent<TelerikGrid<TItem>>(seq);
                __builder.AddComponentParameter(__seq0, "Data", __arg0);
                __builder.AddComponentParameter(__seq1, "SelectionMode", __arg1);
                __builder.AddComponentParameter(__seq2, "Pageable", __arg2);
                __builder.AddComponentParameter(__seq3, "Sortable", __arg3);
                __builder.AddComponentParameter(__seq4, "Width", __arg4);
                __builder.AddComponentParameter(__seq5, "Resizable", __arg5);
                __builder.AddComponentParameter(__seq6, "Reorderable", __arg6);
                __builder.AddComponentParameter(__seq7, "Navigable", __arg7);
                __builder.AddComponentParameter(__seq8, "OnStateInit", __arg8);
                __builder.AddComponentParameter(__seq9, "OnUpdate", __arg9);
                // PageSize and PageSizeChanged are the value and callback pair of a two-way
                // binding on the page size. The grid reports a new size through the callback, and
                // the page passes it back in as __arg10 on its next render.
                __builder.AddComponentParameter(__seq10, "PageSize", __arg10);
                __builder.AddComponentParameter(__seq11, "PageSizeChanged", __arg11);
                // The four RenderFragment arguments are blocks of the page's markup that the grid
                // renders inside itself, not values it reads.
                __builder.AddComponentParameter(__seq12, "GridExport", __arg12);
                __builder.AddComponentParameter(__seq13, "GridSettings", __arg13);
                __builder.AddComponentParameter(__seq14, "GridToolBarTemplate", __arg14);
                __builder.AddComponentParameter(__seq15, "GridColumns", __arg15);
                // Reference captures are filled in only once the component exists. A field set by
                // this callback is therefore still unset during the render that first creates the
                // grid.
                __builder.AddComponentReferenceCapture(__seq16, __value => __arg16((TelerikGrid<TItem>)__value));
                __builder.CloseComponent();
            }

            public static void CreateTelerikComboBox_2<TItem, TValue>(RenderTreeBuilder __builder, int seq,
                int __seq0, bool __arg0, int __seq1, string __arg1, int __seq2, string __arg2,
                int __seq3, IEnumerable<TItem> __arg3, int __seq4, TValue __arg4, int __seq5, EventCallback<TValue> __arg5,
                int __seq6, Expression<Func<TValue>> __arg6)
            {
                __builder.OpenComponent<TelerikComboBox<TItem, TValue>>(seq);
                __builder.AddComponentParameter(__seq0, "Enabled", __arg0);
                __builder.AddComponentParameter(__seq1, "TextField", __arg1);
                __builder.AddComponentParameter(__seq2, "ValueField", __arg2);
                __builder.AddComponentParameter(__seq3, "Data", __arg3);
                __builder.AddComponentParameter(__seq4, "Value", __arg4);
                __builder.AddComponentParameter(__seq5, "ValueChanged", __arg5);
                __builder.AddComponentParameter(__seq6, "ValueExpression", __arg6);
                __builder.CloseComponent();
            }

            /// <summary>
            /// This helper differs from the previous one in its parameter set and order, which is
            /// why each call site gets its own numbered helper. OnChange carries its value as
            /// object, so its handler is not typed by TValue.
            /// </summary>
            public static void CreateTelerikComboBox_3<TItem, TValue>(RenderTreeBuilder __builder, int seq,
                int __seq0, string __arg0, int __seq1, IEnumerable<TItem> __arg1, int __seq2, string __arg2,
                int __seq3, string __arg3, int __seq4, EventCallback<object> __arg4, int __seq5, TValue __arg5,
                int __seq6, EventCallback<TValue> __arg6, int __seq7, Expression<Func<TValue>> __arg7)
            {
                __builder.OpenComponent<TelerikComboBox<TItem, TValue>>(seq);
                __builder.AddComponentParameter(__seq0, "Id", __arg0);
                __builder.AddComponentParameter(__seq1, "Data", __arg1);
                __builder.AddComponentParameter(__seq2, "TextField", __arg2);
                __builder.AddComponentParameter(__seq3, "ValueField", __arg3);
                __builder.AddComponentParameter(__seq4, "OnChange", __arg4);
                __builder.AddComponentParameter(__seq5, "Value", __arg5);
                __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
                __builder.AddComponentParameter(__seq7, "ValueExpression", __arg7);
                __builder.CloseComponent();
            }

            /// <summary>
            /// Works like the combo-box helpers but for the multi-column variant. The extra
            /// RenderFragment supplies its column definitions, and TItem and TValue are inferred as
            /// above.
            /// </summary>
            public static void CreateTelerikMultiColumnComboBox_4<TItem, TValue>(RenderTreeBuilder __builder, int seq,
                int __seq0, bool __arg0, int __seq1, string __arg1, int __seq2, IEnumerable<TItem> __arg2,
                int __seq3, string __arg3, int __seq4, string __arg4, int __seq5, TValue __arg5,
                int __seq6, EventCallback<TValue> __arg6, int __seq7, Expression<Func<TValue>> __arg7,
                int __seq8, RenderFragment __arg8)
            {
                __builder.OpenComponent<TelerikMultiColumnComboBox<TItem, TValue>>(seq);
                __builder.AddComponentParameter(__seq0, "Enabled", __arg0);
                __builder.AddComponentParameter(__seq1, "Id", __arg1);
                __builder.AddComponentParameter(__seq2, "Data", __arg2);
                __builder.AddComponentParameter(__seq3, "TextField", __arg3);
                __builder.AddComponentParameter(__seq4, "ValueField", __arg4);
                __builder.AddComponentParameter(__seq5, "Value", __arg5);
                __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
                __builder.AddComponentParameter(__seq7, "ValueExpression", __arg7);
                __builder.AddComponentParameter(__seq8, "MultiColumnComboBoxColumns", __arg8);
                __builder.CloseComponent();
            }
        }
    }
}
