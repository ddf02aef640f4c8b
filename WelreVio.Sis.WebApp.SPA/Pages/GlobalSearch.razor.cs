/*
 * A Blazor page at /search that looks up students by a single text value and lists the matches,
 * one card per person, each with the enrollments returned for that person. The search text lives
 * on the cascaded multi-tenant state. OnParametersSetAsync turns a new SearchString into
 * LastSearchString and runs PerformSearch, and OnAfterRenderAsync runs the stored LastSearchString
 * on first render. PerformSearch posts the text to the Students/Search endpoint, groups the
 * returned rows by PersonId, sorts them by name and re-renders. The cts field doubles as the
 * "search running" flag that the render tree reads to swap the Search button for a loader and
 * Cancel button, and to hide the footer.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.OAuth;
using WelreVio.Sis.SystemConfiguration.Components.Login;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using Telerik.FontIcons;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Http.Connections.Client;
using static System.Collections.Specialized.BitVector32;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages
{
    /// <summary>
    /// The page answers the /search route; the render tree is written in C# rather than markup.
    /// </summary>
    [Route("/search")]
    public class GlobalSearch : ComponentBase
    {
        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Holds both SearchString (a pending request) and LastSearchString (the text the box shows
        /// and searches use). It is supplied by an enclosing component, and this page reads and
        /// writes both properties.
        /// </summary>
        [CascadingParameter]
        public MultiTenantComponent multiTenantState { get; set; }

        /// <summary>
        /// Non-null only while a search request is pending. The render tree checks it to choose
        /// between the Search button and the Searching/Cancel controls, and the footer is hidden
        /// while it is set.
        /// </summary>
        private CancellationTokenSource? cts;

        /// <summary>
        /// Replaced with a new empty list at the start of every search and with a sorted copy at
        /// the end, so the list view receives a new reference each time.
        /// </summary>
        private List<StudentPersonSearchResponseModel> _items { get; set; } = new List<StudentPersonSearchResponseModel>();

        private List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();

        private bool _showResults { get; set; } = false;

        private string _resultsGridHeight { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to diff renders, so each call site
        /// keeps its own number. New output needs new unique literals rather than computed or
        /// renumbered ones. Numbers inside the foreach repeat per iteration, which Blazor allows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only signed-in users get the card with the search form and results; everyone else
            // gets the short message added at 253.
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => page =>
            {
                page.OpenElement(2, "div");
                page.OpenComponent<TelerikCard>(3);
                page.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(5);
                    card.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenElement(7, "span");
                        header.AddAttribute(8, "style", "float: right;");
                        header.OpenComponent<TelerikButton>(9);
                        header.AddComponentParameter(10, "Icon", FontIcon.Cancel);
                        // The Close button leaves the page through HandleCloseClick, which
                        // navigates to the site root.
                        header.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
                        header.AddComponentParameter(12, "FillMode", "flat");
                        header.AddAttribute(13, "ChildContent", (RenderFragment)(closeContent =>
                        {
                            closeContent.OpenElement(14, "span");
                            closeContent.AddContent(15, "\u00A0 ");
                            closeContent.AddContent(16, _loc["CLOSE"].Value);
                            closeContent.CloseElement();
                        }));
                        header.CloseComponent();
                        header.CloseElement();
                        header.OpenElement(18, "h5");
                        header.AddContent(19, _loc["SEARCH_RESULTS"].Value);
                        header.CloseElement();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<CardBody>(21);
                    card.AddAttribute(22, "ChildContent", (RenderFragment)(body =>
                    {
                        body.OpenComponent<TelerikListView<StudentPersonSearchResponseModel>>(23);
                        // The list view is bound to whatever list _items points to at render time,
                        // so the swaps done in PerformSearch show up on the next render.
                        body.AddComponentParameter(24, "Data", _items);

                        body.AddAttribute(25, "HeaderTemplate", (RenderFragment)(listHeader =>
                        {
                            listHeader.OpenComponent<TelerikForm>(26);
                            // The form's model is the shared tenant state, so the text box edits
                            // multiTenantState.LastSearchString directly.
                            listHeader.AddComponentParameter(27, "Model", multiTenantState);
                            listHeader.AddAttribute(28, "FormItems", (RenderFragment)(formItems =>
                            {
                                formItems.OpenComponent<FormItem>(29);
                                formItems.AddAttribute(30, "Template", (RenderFragment)(template =>
                                {
                                    template.OpenElement(31, "div");
                                    template.OpenComponent<TelerikTextBox>(32);
                                    template.AddComponentParameter(33, "Width", "70%");
                                    template.AddComponentParameter(34, "Placeholder", _loc["SEARCH"].Value);
                                    template.AddComponentParameter(35, "ShowPrefixSeparator", false);
                                    template.AddComponentParameter(36, "ShowSuffixSeparator", false);
                                    // Value, ValueChanged and ValueExpression together form the
                                    // manual equivalent of @bind-Value. Each keystroke commit
                                    // writes into LastSearchString, and the expression tells the
                                    // form which property the box edits.
                                    template.AddComponentParameter(37, "Value", multiTenantState.LastSearchString);
                                    template.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => multiTenantState.LastSearchString = value));
                                    template.AddComponentParameter(39, "ValueExpression", (Expression<Func<string>>)(() => multiTenantState.LastSearchString));
                                    template.AddAttribute(40, "TextBoxSuffixTemplate", (RenderFragment)(suffix =>
                                    {
                                        suffix.OpenElement(41, "span");
                                        suffix.AddAttribute(42, "style", "cursor: pointer;");
                                        suffix.AddAttribute(43, "title", _loc["CLEAR_SEARCH_TEXT"].Value);
                                        // The clear icon only empties the text. It does not start
                                        // a search or clear the results already shown.
                                        suffix.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => multiTenantState.LastSearchString = ""));
                                        suffix.OpenComponent<TelerikFontIcon>(45);
                                        suffix.AddComponentParameter(46, "Icon", FontIcon.Cancel);
                                        suffix.CloseComponent();
                                        suffix.CloseElement();
                                    }));
                                    template.CloseComponent();

                                    template.AddMarkupContent(48, "<span>&nbsp;  &nbsp;</span>");

                                    // While a search is running, a Searching label, a loader and a
                                    // Cancel button replace the Search button.
                                    if (cts != null)
                                    {
                                        template.OpenElement(49, "span");
                                        template.AddContent(50, _loc["SEARCHING"].Value);
                                        template.AddContent(51, " \u00A0");
                                        template.CloseElement();
                                        template.OpenComponent<TelerikLoader>(53);
                                        template.CloseComponent();
                                        template.OpenComponent<TelerikButton>(55);
                                        template.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                                        template.AddAttribute(57, "ChildContent", (RenderFragment)(cancelContent =>
                                        {
                                            cancelContent.AddMarkupContent(58, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                                            cancelContent.AddContent(59, _loc["CANCEL"].Value);
                                        }));
                                        template.CloseComponent();
                                    }
                                    else
                                    {
                                        template.OpenComponent<TelerikButton>(60);
                                        template.AddComponentParameter(61, "ButtonType", ButtonType.Submit);
                                        // Clicking Search runs PerformSearch with whatever text
                                        // LastSearchString holds at that moment.
                                        template.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PerformSearch));
                                        template.AddAttribute(63, "ChildContent", (RenderFragment)(searchContent =>
                                        {
                                            searchContent.AddMarkupContent(64, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-search\"></i>&nbsp; ");
                                            searchContent.AddContent(65, _loc["SEARCH"].Value);
                                        }));
                                        template.CloseComponent();
                                    }

                                    template.CloseElement();
                                }));
                                formItems.CloseComponent();
                            }));
                            // An empty FormButtons fragment keeps the form from rendering its own
                            // default buttons, so the Search and Cancel buttons above are the only
                            // ones.
                            listHeader.AddAttribute(66, "FormButtons", (RenderFragment)(formButtons => { }));
                            listHeader.CloseComponent();
                        }));

                        // One horizontal card per person, titled "Name  -  StudentIdentifier".
                        body.AddAttribute(67, "Template", (RenderFragment<StudentPersonSearchResponseModel>)(listContext => item =>
                        {
                            item.OpenElement(68, "div");
                            item.AddAttribute(69, "class", "k-card k-card-horizontal");
                            item.OpenElement(70, "div");
                            item.AddAttribute(71, "class", "k-vbox k-flex-grow");
                            item.OpenElement(72, "div");
                            item.AddAttribute(73, "class", "k-card-body");

                            item.OpenElement(74, "h4");
                            item.AddAttribute(75, "class", "k-card-title");
                            item.AddContent(76, listContext.Name);
                            item.AddContent(77, "  -  ");
                            item.AddContent(78, listContext.StudentIdentifier);
                            item.CloseElement();

                            // The extra heading appears only for people with two or more
                            // enrollments. With exactly one enrollment, only that enrollment's
                            // line is shown.
                            if (listContext.Enrollments.Count > 1)
                            {
                                item.OpenElement(79, "h5");
                                item.AddAttribute(80, "class", "k-card-title");
                                item.OpenComponent<TelerikFontIcon>(81);
                                item.AddComponentParameter(82, "Icon", FontIcon.Copy);
                                item.AddComponentParameter(83, "Size", "lg");
                                item.CloseComponent();
                                item.AddContent(84, " \u00A0 ");
                                item.AddContent(85, _loc["MULTIPLE_ENROLLMENT_RECORDS"].Value);
                                item.CloseElement();
                            }

                            // Each enrollment becomes a line whose status name is a link-styled
                            // button, followed by program, institution, campus and start term
                            // separated by bars.
                            foreach (var enrollment in listContext.Enrollments)
                            {
                                item.OpenElement(86, "div");
                                item.AddAttribute(87, "class", "k-card-subtitle");
                                item.OpenElement(88, "button");
                                item.AddAttribute(89, "title", _loc["VIEW_STUDENT_ENROLLMENT"].Value);
                                // The lambda captures the foreach variable. Since C# 5, each
                                // iteration gets its own copy, so every button opens its own
                                // enrollment.
                                item.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleViewStudentItemEditClick(enrollment)));
                                item.AddAttribute(91, "style", "white-space: nowrap;");
                                item.AddAttribute(92, "class", "btn btn-link");
                                item.AddContent(93, enrollment.StatusName);
                                item.CloseElement();
                                item.AddContent(94, "  | ");
                                item.AddContent(95, enrollment.ProgramName);
                                item.AddContent(96, " | ");
                                item.AddContent(97, enrollment.InstitutionName);
                                item.AddContent(98, " | ");
                                item.AddContent(99, enrollment.CampusName);
                                item.AddContent(100, " | ");
                                item.AddContent(101, enrollment.StartTermName);
                                item.CloseElement();
                            }

                            item.CloseElement();
                            item.CloseElement();
                            item.CloseElement();
                        }));

                        // Nothing shows while cts is set. Otherwise the footer shows either the
                        // count, e.g. "… 3 …" for three people, or the no-students message. The
                        // no-students message also appears before any search has been run, since
                        // _items starts empty.
                        body.AddAttribute(102, "FooterTemplate", (RenderFragment)(footer =>
                        {
                            if (cts == null)
                            {
                                if (_items.Any())
                                {
                                    footer.OpenElement(103, "span");
                                    footer.AddContent(104, _loc["SHOWING_A_TOTAL_OF"].Value);
                                    footer.AddContent(105, " ");
                                    footer.AddContent(106, _items.Count);
                                    footer.AddContent(107, " ");
                                    footer.AddContent(108, _loc["STUDENTS"].Value);
                                    footer.AddContent(109, ".");
                                    footer.CloseElement();
                                }
                                else
                                {
                                    footer.OpenElement(110, "span");
                                    footer.AddContent(111, _loc["SEARCH_RETURNED_NO_STUDENTS"].Value);
                                    footer.AddContent(112, ".");
                                    footer.CloseElement();
                                }
                            }
                        }));

                        body.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                page.CloseComponent();
                page.CloseElement();
            }));
            builder.AddAttribute(113, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
                // This message is hard-coded markup and is not passed through the localizer.
                notAuthorized.AddMarkupContent(114, "<span>Please login first</span>");
            }));
            builder.CloseComponent();

            // The style block sits outside the AuthorizeView, so it is emitted for signed-in and
            // signed-out users alike.
            builder.AddMarkupContent(116, "<style>\n    .k-listview-header {\n        padding: 20px 28px;\n        text-transform: uppercase;\n    }\n\n    .k-card {\n        padding: 20px;\n        border-width: 0 0 1px 0;\n        border-radius: 0;\n        box-shadow: none;\n    }\n\n        .k-card .k-card-body,\n        .k-card .k-card-actions {\n            padding: 0 8px;\n        }\n\n        .k-card .k-card-image {\n            max-width: unset;\n        }\n\n    .k-card-horizontal > .k-card-image:last-child {\n        border-radius: 0;\n    }\n\n    .k-card .k-card-title {\n        padding: 0;\n        font-size: 1.285em;\n        font-weight: bold;\n        line-height: normal;\n    }\n\n    .k-card-subtitle {\n        font-size: 1em;\n    }\n\n    .card-date {\n        font-size: 0.85em;\n        color: #bababa;\n    }\n</style>");
        }

        /// <summary>
        /// Replays the stored search once, on the component's first render, and only if
        /// LastSearchString has non-blank text.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender && !string.IsNullOrWhiteSpace(multiTenantState.LastSearchString))
            {
                await PerformSearch();
            }
        }

        /// <summary>
        /// Runs whenever parameters, including the cascaded state, are set. A non-blank
        /// SearchString that differs from LastSearchString is promoted and then cleared. For
        /// example, SearchString "smith" with LastSearchString "jones" becomes LastSearchString
        /// "smith" with SearchString "", and a search runs. If SearchString equals LastSearchString
        /// or is blank, nothing happens.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (multiTenantState.SearchString != multiTenantState.LastSearchString && !string.IsNullOrWhiteSpace(multiTenantState.SearchString))
            {
                multiTenantState.LastSearchString = multiTenantState.SearchString;
                multiTenantState.SearchString = string.Empty;
                await PerformSearch();
            }
        }

        /// <summary>
        /// Cancels the token handed to the pending POST and clears cts, so the next render shows
        /// the Search button and footer again.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
            _showResults = false;
        }

        /// <summary>
        /// Resets the results, sends one request built from LastSearchString, folds the returned
        /// rows into per-person entries, sorts them, clears the running flag and re-renders.
        /// </summary>
        private async Task PerformSearch()
        {
            // is there an active search?
            if (cts != null)
            {
                // Cancelling the previous source abandons the older request. The field is then
                // overwritten with a new source further down.
                cts.Cancel();
            }

            // The list is emptied before the blank-text check, so a blank search still clears any
            // earlier results.
            _items = new List<StudentPersonSearchResponseModel>();
            _showResults = true;

            // Blank or whitespace-only text ends the search here, and no request is sent.
            if (string.IsNullOrWhiteSpace(multiTenantState.LastSearchString))
            {
                return;
            }

            // A fresh source is created for each search because a cancelled one cannot be reused.
            cts = new CancellationTokenSource();

            // The named "AcademicsAPI" client comes from the factory, and the using declaration
            // disposes it when the method returns.
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");

            // The single text value is copied into all five fields of the request, so one box
            // covers first name, last name, identifier, SSN and email.
            var request = new StudentSearchRequest()
            {
                FirstName = multiTenantState.LastSearchString,
                LastName = multiTenantState.LastSearchString,
                StudentIdentifier = multiTenantState.LastSearchString,
                SSN = multiTenantState.LastSearchString,
                EmailAddress = multiTenantState.LastSearchString,
            };

            // The cancellation token is passed only to the POST. The body read at 320 is not given
            // it.
            var response = await client.PostAsJsonAsync("Students/Search", request, cts.Token);

            // On a non-success status, _items stays empty and control falls through to the sort,
            // cts reset and render, so the footer shows the no-students message.
            if (response.IsSuccessStatusCode)
            {
                var students = await response.Content.ReadFromJsonAsync<List<StudentQueryResponseModel>>();

                // group by personId to group all the students together
                foreach (var group in students.GroupBy(s => s.PersonId))
                {
                    // The first row of each group supplies the person-level fields (name,
                    // identifier, visa status, pending requests) for the whole entry.
                    var person = group.First();

                    // Enrollments are rebuilt by filtering the full result by this PersonId, which
                    // yields the same rows as the group: one enrollment per returned row. For
                    // example, rows for PersonId 7, 7 and 9 produce two entries, with two
                    // enrollments and one enrollment.
                    _items.Add(new StudentPersonSearchResponseModel
                    {
                        FirstName = person.FirstName,
                        LastName = person.LastName,
                        Name = person.Name,
                        StudentIdentifier = person.StudentIdentifier,
                        PersonId = person.PersonId,
                        VisaStatusId = person.VisaStatusId,
                        VisaStatusName = person.VisaStatusName,
                        HasPendingRequests = person.HasPendingRequests,
                        Enrollments = students.Where(w => w.PersonId == person.PersonId).Select(s => new StudentEnrollmentSearchResponseModel()
                        {
                            Id = s.Id,
                            CampusCode = s.CampusCode,
                            CampusId = s.CampusId,
                            CampusName = s.CampusName,
                            CatalogCode = s.CatalogCode,
                            CatalogName = s.CatalogName,
                            CipCode = s.CipCode,
                            CipName = s.CipName,
                            CreditsComplete = s.CreditsComplete,
                            CreditsTaking = s.CreditsTaking,
                            InstitutionId = s.InstitutionId,
                            InstitutionName = s.InstitutionName,
                            OverallGpa = s.OverallGpa,
                            ProgramCode = s.ProgramCode,
                            ProgramName = s.ProgramName,
                            SapStatusCode = s.SapStatusCode,
                            SapStatusName = s.SapStatusName,
                            ShiftCode = s.ShiftCode,
                            ShiftName = s.ShiftName,
                            StartTermCode = s.StartTermCode,
                            StartTermName = s.StartTermName,
                            StatusCode = s.StatusCode,
                            StatusName = s.StatusName,
                            StatusStyle = s.StatusStyle,
                            StatusTypeId = s.StatusTypeId,
                            StudentId = s.StudentId
                        }).ToList()
                    });
                }
            }

            // Sorts people by Name in ascending order. OrderBy is stable, so people with equal
            // names keep the order the server returned.
            _items = _items.ToArray().OrderBy(o => o.Name).ToList();

            // Clearing cts marks the search as finished. The explicit StateHasChanged then redraws
            // the results, the footer and the Search button.
            cts = null;

            StateHasChanged();
        }

        private void HandleCloseClick()
        {
            // Navigates to the site root without forcing a full page reload and adds a normal
            // history entry.
            _navigationManager.NavigateTo("/", false, false);
        }

        private void HandleViewStudentItemEditClick(StudentEnrollmentSearchResponseModel item)
        {
            // The route uses the enrollment's Id (not StudentId), so each enrollment line opens
            // its own home page.
            _navigationManager.NavigateTo($"/students/{item.Id}/home", false, false);
        }

    }
}
