/*
 * Opens the page's generic Telerik components on a RenderTreeBuilder. Three public combo-box
 * helpers with identical signatures all forward to one private CreateTelerikComboBox, while the
 * grid helper opens TelerikGrid directly. Type arguments are inferred separately for each call
 * from the data and the bound value, so each combo box may use its own item and value types. Every
 * call opens exactly one component and closes it again, so calls can follow one another on the
 * same builder. Sequence numbers come from the caller and pass through unchanged.
 */
namespace __Blazor.WelreVio.Sis.StudentAccounts.Components.BatchPayments.AccountBatchPaymentDetail
{
    /// <summary>
    /// The type-inference helpers that AccountBatchPaymentDetail.razor.g.cs calls (the Razor
    /// compiler writes one per generic component in the markup): each opens the Telerik component
    /// with TItem and TValue taken from the data and bound value passed in.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Each combo box on the page has its own entry point, but the body forwards every argument
        /// unchanged, so a change to the shared method changes all three.
        /// </summary>
        public static void CreateTelerikComboBox_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String TextField, int __seq2, global::System.String ValueField, int __seq3, TValue Value, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
            => CreateTelerikComboBox(__builder, seq, __seq0, Data, __seq1, TextField, __seq2, ValueField, __seq3, Value, __seq4, ValueChanged, __seq5, ValueExpression);

        public static void CreateTelerikComboBox_1<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String TextField, int __seq2, global::System.String ValueField, int __seq3, TValue Value, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
            => CreateTelerikComboBox(__builder, seq, __seq0, Data, __seq1, TextField, __seq2, ValueField, __seq3, Value, __seq4, ValueChanged, __seq5, ValueExpression);

        public static void CreateTelerikComboBox_2<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String TextField, int __seq2, global::System.String ValueField, int __seq3, TValue Value, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
            => CreateTelerikComboBox(__builder, seq, __seq0, Data, __seq1, TextField, __seq2, ValueField, __seq3, Value, __seq4, ValueChanged, __seq5, ValueExpression);

        /// <summary>
        /// The payments grid: its data, one boolean grid option and its columns. The call site
        /// passes the option's value (true) but not its name; Sortable is taken for it.
        /// </summary>
        public static void CreateTelerikGrid_3<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.Boolean Sortable, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment GridColumns)
        {
            // Data fixes TItem, and the grid's column markup arrives as the GridColumns fragment
            // rather than as separate parameters.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", Data);
            __builder.AddComponentParameter(__seq1, "Sortable", Sortable);
            __builder.AddComponentParameter(__seq2, "GridColumns", GridColumns);
            __builder.CloseComponent();
        }

        private static void CreateTelerikComboBox<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String TextField, int __seq2, global::System.String ValueField, int __seq3, TValue Value, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
            // A misspelt parameter name here shows up only at runtime, when the component receives
            // a parameter it has no property for.
            __builder.AddComponentParameter(__seq0, "Data", Data);
            __builder.AddComponentParameter(__seq1, "TextField", TextField);
            __builder.AddComponentParameter(__seq2, "ValueField", ValueField);
            __builder.AddComponentParameter(__seq3, "Value", Value);
            __builder.AddComponentParameter(__seq4, "ValueChanged", ValueChanged);
            __builder.AddComponentParameter(__seq5, "ValueExpression", ValueExpression);
            __builder.CloseComponent();
        }
    }
}
