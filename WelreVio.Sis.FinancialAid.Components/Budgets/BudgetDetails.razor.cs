namespace WelreVio.Sis.FinancialAid.Components.Budgets
{
    using System;
    using System.Threading.Tasks;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
    using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using NavigationManagerExtensions = WelreVio.Sis.WebApp.Shared.Extensions.NavigationManagerExtensions;
    using Telerik.Blazor.Components;
    using WelreVio.Sis.WebApp.Shared;
    using Microsoft.Extensions.Localization;
    using System.Net.Http;
    using Microsoft.AspNetCore.Components;

    /// <summary>
    /// A Blazor razor component BudgetDetails.razor.
    /// </summary>
    public partial class BudgetDetails
    {
        #region Properties

        /// <summary>
        /// Identity key.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// The notifier.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Is readonly.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        /// <summary>
        /// The new entity.
        /// </summary>
        private BudgetEditModel _entity { get; set; } = new();

        /// <summary>
        /// The form.
        /// </summary>
        private TelerikForm _form { get; set; } = new();

        /// <summary>
        /// Gets or sets the cost types service.
        /// </summary>
        /// <value>
        /// The cost types service.
        /// </value>
        [Inject]
        private ICostTypesService _service { get; set; }

        /// <summary>
        /// Gets or sets the user profile service.
        /// </summary>
        /// <value>
        /// The user profile service.
        /// </value>
        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        /// <summary>
        /// The Blazor string localizer.
        /// </summary>
        /// <value>
        /// The indexer.
        /// </value>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The http client factory.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// The save service.
        /// </summary>
        [Inject]
        private IBudgetsService _budgetService { get; set; }

        /// <summary>
        /// The navigation manager.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        private int _detailId { get; set; }
        private bool _userIsAdmin { get; set; } = false;
        private bool _showItemDetail { get; set; }
        private bool _showItemDetailDelete { get; set; }
        private int _selectedDetailId { get; set; }
        private CostItemEditModel _selectedDetailItem { get; set; }
        private CostItemEditModel _selectedDetailItemOriginal { get; set; }

        #endregion

        #region Code

        /// <summary>
        /// Handles the cancel and close actions. Navigates up one level.
        /// </summary>
        private void OnClear()
        {
            // Cancel and Close leave without saving, so in-memory cost item changes are dropped.
            NavigationManagerExtensions.NavigateUpOneLevel(_navigationManager);
        }

        /// <summary>
        /// Loads the user profile and the budget when the component is initialized.
        /// </summary>
        /// <returns>Task status.</returns>
        protected override async Task OnInitializedAsync()
        {
            // The admin flag decides whether the source record id field is rendered.
            _userIsAdmin = (await _userProfileService.GetProfileAsync()).IsSystemAdministrator;

            _entity = await _budgetService.GetAsync(id);
        }

        /// <summary>
        /// Saves the item.
        /// </summary>
        /// <returns>Task status.</returns>
        private async Task SaveItem()
        {
            var response = await _budgetService.SaveAsync(_entity);
            // The page navigates away only on a successful response. Otherwise the form stays open
            // with its current values.
            if (await notifier.IsOkResponse(response))
            {
                NavigationManagerExtensions.NavigateUpOneLevel(_navigationManager);
            }
        }

        /// <summary>
        /// Handles the grid item name click.
        /// </summary>
        /// <param name="item">The item.</param>
        private void HandleGridItemNameClick(CostItemEditModel item)
        {
            _showItemDetail = true;
            _selectedDetailId = item.Id;
            _selectedDetailItem = item;
            // A separate object that holds copies of the editable values, not a reference, so
            // later edits to the item leave it unchanged.
            _selectedDetailItemOriginal = new()
            {
                Amount = item.Amount,
                CostTypeId = item.CostTypeId,
                IsInstitutionalCost = item.IsInstitutionalCost,
                Name = item.Name,
            };
        }

        /// <summary>
        /// Handles the add new click.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void HandleAddNewClick(BudgetStudentLivesWithEditModel parent)
        {
            _showItemDetail = true;
            // A negative id hides the Delete button, which is shown only for ids of 0 or more.
            _selectedDetailId = -1;
            _selectedDetailItem = new();
        }

        /// <summary>
        /// Called when [form update].
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnFormUpdate(FormUpdateEventArgs args)
        {
            var costItem = (CostItemEditModel)args.Model;
            var value = typeof(CostItemEditModel).GetProperty(args.FieldName).GetValue(costItem);
        }

        /// <summary>
        /// Gets a value indicating whether [is valid cost item].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is valid cost item]; otherwise, <c>false</c>.
        /// </value>
        private bool IsValidCostItem
        {
            get
            {
                // An amount of zero is accepted, a blank or whitespace name is not, and the cost
                // type must have a positive id. This drives the Apply button's enabled state.
                return
                    !string.IsNullOrWhiteSpace(_selectedDetailItem.Name) &&
                    _selectedDetailItem.CostTypeId > 0 &&
                    _selectedDetailItem.Amount >= 0;
            }
        }

        /// <summary>
        /// Handles the save buget item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        private async Task HandleSaveBudgetItem(BudgetStudentLivesWithEditModel parent)
        {
            // -1 marks add mode. HandleAddNewClick sets it, and so does every close, while grid
            // clicks set the item's own id.
            if (_selectedDetailId == -1)
            {
                // A new item is saved with id 0 and is added to the tab's list before the cost
                // type is looked up.
                _selectedDetailItem.Id = 0;
                parent.CostItems.Add(_selectedDetailItem);
            }

            // The grid shows CostTypeName, not the id, so the name is fetched again whenever the
            // type may have changed.
            var costType = await _service.GetAsync(_selectedDetailItem.CostTypeId);
            _selectedDetailItem.CostTypeName = costType.Name;
            // Pointing the snapshot at the edited item itself makes the restore in
            // HandleCloseDetailClick copy the item onto itself, so the applied edits are kept.
            _selectedDetailItemOriginal = _selectedDetailItem;
            HandleCloseDetailClick();
        }

        /// <summary>
        /// Removes the buget item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void RemoveBudgetItem(BudgetStudentLivesWithEditModel parent)
        {
            // The first Delete click only switches the buttons to the confirmation view. Nothing
            // is removed yet.
            _showItemDetailDelete = true;
        }

        /// <summary>
        /// Confirms the remove buget item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void ConfirmRemoveBudgetItem(BudgetStudentLivesWithEditModel parent)
        {
            // Removes the object that was opened from the grid, and then closes the detail card.
            parent.CostItems.Remove(_selectedDetailItem);
            HandleCloseDetailClick();
        }

        /// <summary>
        /// Handles the close detail click.
        /// </summary>
        private void HandleCloseDetailClick()
        {
            // The detail form edits the grid's item by reference, so copying the snapshot back
            // undoes edits that were never applied. The snapshot is null until an item has been
            // opened from the grid.
            if (_selectedDetailItemOriginal != null)
            {
                _selectedDetailItem.IsInstitutionalCost = _selectedDetailItemOriginal.IsInstitutionalCost;
                _selectedDetailItem.CostTypeId = _selectedDetailItemOriginal.CostTypeId;
                _selectedDetailItem.Amount = _selectedDetailItemOriginal.Amount;
                _selectedDetailItem.Name = _selectedDetailItemOriginal.Name;
            }
            _selectedDetailId = -1;
            // Cleared only after the restore above, which still needs the reference to the edited
            // item.
            _selectedDetailItem = null;
            _showItemDetail = false;
            _showItemDetailDelete = false;
        }
        #endregion
    }
}
