/*
 * Loads the reference items for the collection named by EntityCollection when the component
 * initializes. It also supports two-way binding of a nullable selected id: HandleValueChanged
 * stores the new id and then raises SelectedValueChanged so the parent's bound value follows.
 */
using Microsoft.AspNetCore.Components;

using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.StudentAccounts.Components.ReferenceTypes;

public partial class ReferenceTypeComboBox : ComponentBase
{
    [Parameter] public string EntityCollection { get; set; }
    [Parameter] public int? SelectedValue { get; set; }
    [Parameter] public EventCallback<int?> SelectedValueChanged { get; set; }
    [Parameter] public string Id { get; set; }

    [Inject] private IReferenceTypesService _service { get; set; }

    List<ReferenceItemModel> Data { get; set; } = new List<ReferenceItemModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        Data = await _service.GetListAsync(EntityCollection);
    }

    private async Task HandleValueChanged(int? id)
    {
        // The local copy is set first so the component keeps the new value even when the parent
        // does not bind back through SelectedValueChanged.
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
