/*
 * Code-behind for a Blazor component that edits the list of versions in the bound fee schedule
 * Model. On start it sorts the versions by effective date and loads the billing method through the
 * injected service. Adding a version builds an unsaved draft with a negative temporary id and
 * shows the add form. Finishing appends the draft, can deep-copy transaction types and rates from
 * an existing version, and re-sorts the list. Cancelling hides the form and reports true to the
 * parent through OnComponentCanSave.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Telerik.FontIcons;



namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules
{
    public partial class FeeScheduleVersionList
    {
        [Parameter] public FeeScheduleEditModel Model { get; set; } = new FeeScheduleEditModel();
        [Parameter] public int FeeScheduleId { get; set; }
        [Parameter] public EventCallback<bool> OnComponentCanSave { get; set; }

        [CascadingParameter] bool isReadonly { get; set; } // this is passed down from higher control. 

        [Inject] private IStringLocalizer<SharedResourceStrings>? _loc { get; set; }
        [Inject] private IBillingMethodsService? billingMethodService { get; set; }

        private FeeScheduleVersionModel selectedVersion { get; set; } = new FeeScheduleVersionModel();
        private int selectedVersionId { get; set; } = -1;

        /// <summary>
        /// Shared counter for versions, transaction types and rates. Each use decrements it, so
        /// temporary ids stay negative and unique within this component instance.
        /// </summary>
        private int nextId = -100; // temporary ids for new versions. This allows us to tell the comparison to add

        private BillingMethodEditModel? billingMethod { get; set; } = new BillingMethodEditModel();

        private bool showAdd { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {
            // Ascending by DateEffective. The result is a new list assigned back to Model,
            // replacing the parent's list reference.
            Model.FeeScheduleVersions = Model.FeeScheduleVersions.ToArray().OrderBy(o => o.DateEffective).ToList();
            // The service is asserted non-null, and the lookup uses Model.BillingMethodId.
            billingMethod = await billingMethodService!.GetAsync(Model.BillingMethodId);
        }

        //--------------
        // Versions

        private void HandleVersionItemClick(int id)
        {
            // FirstOrDefault returns null when no version has this id, yet selectedVersionId still
            // records the id.
            selectedVersion = Model.FeeScheduleVersions.FirstOrDefault(w => w.Id == id);
            selectedVersionId = id;

        }
        private async Task HandleCancelNewClick()
        {
            showAdd = false;
            await OnComponentCanSave.InvokeAsync(true);

        }
        private void HandleAddNewVersionClick()
        {
            // The draft is not in Model.FeeScheduleVersions until HandleDoneNewClick adds it, so
            // cancelling just drops it.
            selectedVersion = new FeeScheduleVersionModel
            {
                Id = nextId--, // temporary ids for new versions. This allows us to tell the comparison to add
                DateEffective = DateOnly.FromDateTime(DateTime.Now) // we only care about the date, no time comparisons at this time
                , IsActive = true
            };
            showAdd = true;
        }

        private void RemoveVersion(FeeScheduleVersionModel item)
        {
            // Removal relies on the list's equality check for the item; an item not in the list
            // leaves it unchanged.
            if (Model.FeeScheduleVersions.Contains(item))
                Model.FeeScheduleVersions.Remove(item);

            // Assigns a new list object holding the same items.
            Model.FeeScheduleVersions = Model.FeeScheduleVersions.ToArray().ToList();
        }

        // if they copy an existing version, copy all the elements duly
        private void HandleDoneNewClick()
        {
            var copyversion = selectedVersion;
            // The draft is appended before the lookup below, so that search runs over the list
            // including the new version.
            Model.FeeScheduleVersions.Add(copyversion);
            if (copyversion.CopyExisting)
            {
                var otherversion = Model.FeeScheduleVersions.FirstOrDefault(w => w.Id == copyversion.ExistingVersionId);
                if (otherversion != null)
                {
                    // Each copied type gets a fresh negative id and the new version's name.
                    // Example: starting at nextId -100, the version took -100, two types take -101
                    // and -102, and three rates then take -103 to -105.
                    foreach (var fetype in otherversion.FeeScheduleTransactionTypes)
                    {
                        copyversion.FeeScheduleTransactionTypes.Add(new FeeScheduleTransactionTypeModel
                        {
                            TransactionTypeId = fetype.TransactionTypeId,
                            TransactionTypeName = fetype.TransactionTypeName,
                            FeeScheduledName = copyversion.Name,
                            Id = nextId--

                        });
                    }
                    // Rates come from the first source type with the same TransactionTypeId. A
                    // type with no match gets no rates.
                    foreach (var tt in copyversion.FeeScheduleTransactionTypes)
                    {
                        var otheritem = otherversion.FeeScheduleTransactionTypes.FirstOrDefault(w => w.TransactionTypeId == tt.TransactionTypeId);
                        if (otheritem != null)
                        {
                            foreach (var o in otheritem.Rates)
                            {
                                tt.Rates.Add(new FeeScheduleTransactionTypeRateModel
                                {

                                    FeeScheduleTransactionTypeId = o.FeeScheduleTransactionTypeId,
                                    FlatAmount = o.FlatAmount,
                                    High = o.High,
                                    Id = nextId--,
                                    Low = o.Low,
                                    Over = o.Over,
                                    Per = o.Per,
                                    Rate = o.Rate,
                                    TransactionTypeName = o.TransactionTypeName
                                });
                            }
                        }
                    }
                }

            }
            // Re-sorts so the new version sits in effective-date order.
            Model.FeeScheduleVersions = Model.FeeScheduleVersions.ToArray().OrderBy(o => o.DateEffective).ToList();
            showAdd = false;
        }

        private void HandleRemoveItemClick(int id)
        {
            selectedVersion.FeeScheduleTransactionTypes = selectedVersion.FeeScheduleTransactionTypes.ToArray().ToList();
        }
    }

}
