/*
 * Renders a Telerik multi-column combo box for picking an applicant by id, with name and student
 * identifier columns. The box fetches its own data through OnRead into ReadItems. ReadItems
 * chooses between a debounced text search, a top-N list and the single preselected applicant, and
 * stores the result in ApplicantList. Both reads and user selections report an id to the parent
 * through ApplicantIdChanged.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public class ApplicantComboBox : ComponentBase
    {
        [Inject] private IApplicantsService _applicantsService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Parameter] public bool IsEnabled { get; set; } = true;
        /// <summary>
        /// Shared across reads so that a newer keystroke can cancel the pending delay of an older
        /// one; ReadItems replaces it on every search that reaches the minimum length.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        [Parameter] public List<ApplicantListModel> ApplicantList { get; set; }
        [Parameter] public int StudentId { get; set; }
        [Parameter] public EventCallback<int> ApplicantIdChanged { get; set; }
        [Parameter] public int MinimumLetters { get; set; }
        [Parameter] public int ApplicantsToShow { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiColumnComboBox<ApplicantListModel, int>>(0);
            builder.AddAttribute(1, "Width", "540px");
            builder.AddAttribute(2, "Id", "applicantid");
            builder.AddAttribute(3, "OnRead", EventCallback.Factory.Create<MultiColumnComboBoxReadEventArgs>(this, ReadItems));
            builder.AddAttribute(4, "ListWidth", "400px");
            builder.AddAttribute(5, "Data", ApplicantList);
            // The cascaded read-only flag wins over IsEnabled: the box is enabled only when
            // isReadonly is false and IsEnabled is true.
            builder.AddAttribute(6, "Enabled", !isReadonly && IsEnabled);
            builder.AddAttribute(7, "Value", StudentId);
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<int>>)(() => StudentId));
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleApplicantChanged));
            builder.AddAttribute(10, "Filterable", true);
            builder.AddAttribute(11, "TextField", "FullName");
            builder.AddAttribute(12, "ValueField", "Id");
            // The localized text is a format string whose placeholder receives MinimumLetters, so
            // with MinimumLetters 3 the number 3 is inserted.
            builder.AddAttribute(13, "Placeholder", string.Format(_loc["ENTER_OR_MORE_LETTERS"].Value, MinimumLetters));
            builder.AddAttribute(14, "MultiColumnComboBoxColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<MultiColumnComboBoxColumn>(15);
                columns.AddAttribute(16, "Width", "220px");
                columns.AddAttribute(17, "Field", "FullName");
                columns.AddAttribute(18, "Title", _loc["NAME"].Value);
                columns.CloseComponent();
                columns.OpenComponent<MultiColumnComboBoxColumn>(20);
                columns.AddAttribute(21, "Width", "220px");
                columns.AddAttribute(22, "Field", "StudentIdentifier");
                columns.AddAttribute(23, "Title", _loc["STUDENT_IDENTIFIER"].Value);
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private async Task ReadItems(MultiColumnComboBoxReadEventArgs args)
        {
            // A filter is present once the user has typed; with no filter, the read comes from
            // opening the box or from the initial load.
            if (args.Request.Filters.Count > 0)
            {
                // Only the first filter is read, and its value is taken as the typed text.
                var searchFilter = args.Request.Filters[0] as Telerik.DataSource.FilterDescriptor;
                var userInput = searchFilter.Value.ToString();

                if (userInput.Length >= MinimumLetters)
                {
                    // Cancelling the previous source ends any read still waiting below, so typing
                    // "Sm" then "Smi" within 500 ms lets only the "Smi" read query the service.
                    tokenSource.Cancel();
                    tokenSource.Dispose();
                    tokenSource = new CancellationTokenSource();
                    CancellationToken token = tokenSource.Token;
                    try
                    {
                        await Task.Delay(500, token);
                    }
                    catch (OperationCanceledException)
                    {
                        // A superseded read returns here without setting args.Data or notifying
                        // the parent.
                        return;
                    }

                    //use the search service
                    ApplicantSearchRequest request = new(userInput, userInput, userInput, ApplicantsToShow);
                    // The same typed text fills all three search criteria, with ApplicantsToShow
                    // passed as the last argument.
                    ApplicantList = await _applicantsService.SearchAsync(request);
                }
                else {
                    // Input shorter than MinimumLetters skips the delay and falls back to the
                    // first ApplicantsToShow applicants instead of searching.
                    ApplicantList = await _applicantsService.GetTopAsync(ApplicantsToShow);
                }
            }
            else if (StudentId == 0)
            {
                ApplicantList = await _applicantsService.GetTopAsync(ApplicantsToShow);
            }
            else {
                //get the Applicant data and set it in the list so the prepopulate works
                ApplicantEditModel applicant = await _applicantsService.GetAsync(StudentId);
                // When an id is already set, the list becomes just that applicant so the box can
                // show its name for the current value; only FullName and Id are copied, so that
                // row's identifier column stays empty.
                ApplicantList = new();
                ApplicantList.Add(new ApplicantListModel { FullName = applicant.FullName, Id = applicant.Id });
            }

            args.Data = ApplicantList;

            // After each completed read, the parent receives the current StudentId, even when the
            // user picked nothing.
            await ApplicantIdChanged.InvokeAsync(StudentId);
        }

        private async Task HandleApplicantChanged(int value)
        {
            // StudentId is not assigned here, so it changes only when the parent sets the
            // parameter again.
            await ApplicantIdChanged.InvokeAsync(value);
        }

        public void Dispose()
        {
            try
            {
                tokenSource.Dispose();
            }
            catch
            {

            }
        }
    }
}
