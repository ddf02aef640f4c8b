/*
 * Offers a fixed set of four comparison operators in a Telerik combo box whose value is the
 * operator's display name. OnInitializedAsync builds the options in memory without calling any
 * service. HandleValueChanged stores the user's choice in SelectedValue and raises
 * SelectedValueChanged so a parent can bind to it.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;

public class MatchingOperatorComboBox : ComponentBase
{
    [Parameter]
    public string SelectedValue { get; set; }

    [Parameter]
    public EventCallback<string> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    List<SelectOptionModel> Data { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        // Name is both the text and the value, so choosing "Not Equals" sets SelectedValue to the
        // string "Not Equals". A parent that compares operators must use these exact strings.
        builder.AddComponentParameter(4, "ValueField", "Name");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => SelectedValue));
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleValueChanged));
        builder.AddComponentParameter(8, "Width", "100%");
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The options are created in code, so this order is the order the user sees. Changing a
        // Name here changes the value written to the parent.
        Data = new()
            {
                new SelectOptionModel { Name = "Equals" },
                new SelectOptionModel { Name = "Not Equals" },
                new SelectOptionModel { Name = "Greater Than" },
                new SelectOptionModel { Name = "Less Than" }
            };

    }

    /// <summary>
    /// The argument is the chosen operator's Name, not an Id.
    /// </summary>
    private async Task HandleValueChanged(string id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }

}
