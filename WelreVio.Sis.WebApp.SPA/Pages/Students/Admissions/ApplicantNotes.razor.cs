/*
 * Shows one student's admission notes as a Telerik panel bar, with a button to add a note and a
 * button to reload the list. RefreshData fetches the notes through the injected applicants service
 * and turns each note into a header item holding the title and one child item holding the
 * description, all starting expanded. Clicking a header's text opens that note's page, and
 * clicking its trash icon opens a DeleteItem dialog for that note. The shared _deleteClicked flag
 * lets the expand and collapse handlers cancel the toggle that the same trash click would cause,
 * and the dialog's save event reloads the list.
 */
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Interfaces.Admissions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Admissions;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Admissions;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    /// <summary>
    /// Routed page inside StudentLayout whose render tree is built by hand in BuildRenderTree, so
    /// markup changes are made in C# here rather than in a template.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/notes")]
    public class ApplicantNotes : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree each time the panel bar renders, and
        /// null before the first render.
        /// </summary>
        private TelerikPanelBar PanelBarRef;

        [Parameter]
        public int StudentId { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; }

        [Inject] private IApplicantsService _service { get; set; }

        /// <summary>
        /// The raw notes from the last RefreshData call, kept alongside the panel items built from
        /// them.
        /// </summary>
        private List<ApplicantNoteModel> _notesList { get; set; } = new List<ApplicantNoteModel>();

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Top-level panel items, one per note; it is replaced as a whole on each reload rather
        /// than edited in place.
        /// </summary>
        private List<PanelBarItem> _panelItems { get; set; } = new List<PanelBarItem>();
        /// <summary>
        /// Controls whether the DeleteItem dialog is in the render tree at all. The dialog also
        /// writes it back through IsVisibleChanged when it closes.
        /// </summary>
        private bool _deleteItemVisible { get; set; }
        /// <summary>
        /// Set by a trash-icon click so the panel bar's next expand or collapse event is cancelled,
        /// then cleared by that event's handler.
        /// </summary>
        private bool _deleteClicked { get; set; }
        /// <summary>
        /// Id of the note chosen for deletion, passed to the dialog as SubItemId.
        /// </summary>
        private int _selectedItemId { get; set; }

        /// <summary>
        /// Items the panel bar shows open. RefreshData resets it to every header item, and the
        /// panel bar reports user toggles back through ExpandedItemsChanged.
        /// </summary>
        public IEnumerable<object> ExpandedItems { get; set; }

        /// <summary>
        /// Each frame carries a fixed sequence number that Blazor's diffing relies on, so any new
        /// frame needs its own unused number, and existing numbers should not be shifted.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "py-4");

            builder.OpenComponent<TelerikButton>(2);
            builder.AddComponentParameter(3, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(4, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(5, "Class", "mb-3");
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(8, _loc["ADD_NEW"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n    ");

            builder.OpenComponent<TelerikButton>(10);
            builder.AddComponentParameter(11, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(12, "Class", "mb-3");
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, _loc["REFRESH"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(16, "\n\n    ");

            builder.OpenComponent<TelerikPanelBar>(17);
            builder.AddComponentParameter(18, "Data", (IEnumerable<object>)_panelItems);
            builder.AddComponentParameter(19, "OnExpand", EventCallback.Factory.Create<PanelBarExpandEventArgs>(this, OnPanelBarExpand));
            builder.AddComponentParameter(20, "OnCollapse", EventCallback.Factory.Create<PanelBarCollapseEventArgs>(this, OnPanelBarCollapse));
            builder.AddComponentParameter(21, "ExpandedItems", ExpandedItems);
            builder.AddComponentParameter(22, "ExpandedItemsChanged", EventCallback.Factory.Create<IEnumerable<object>>(this, value => ExpandedItems = value));
            builder.AddAttribute(23, "PanelBarBindings", (RenderFragment)(bindings =>
            {
                bindings.OpenComponent<PanelBarBinding>(24);
                bindings.AddComponentParameter(25, "ItemsField", "Items");
                // The header template is registered with no level, so child items use it as well.
                // The styles at the end hide the trash icon and underline inside child rows, and a
                // child row's button opens the same note because it shares its parent's Id.
                bindings.AddAttribute(26, "HeaderTemplate", (RenderFragment<object>)(context => header =>
                {
                    var item = context as PanelBarItem;

                    header.OpenElement(27, "div");

                    header.OpenElement(28, "span");
                    header.AddAttribute(29, "style", "cursor: pointer;");
                    header.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    header.AddMarkupContent(31, "<i title=\"Delete\" class=\"fas fa-trash\" style=\"color: black; padding-top: 13px;\"></i>");
                    header.CloseElement();
                    header.AddMarkupContent(32, "\n                            ");

                    header.OpenElement(33, "button");
                    header.AddAttribute(34, "style", "color: black; text-decoration: underline");
                    header.AddAttribute(35, "class", "btn btn-link float-right");
                    header.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleTitleClick(item)));
                    // Shows the note title for a header item and the description for its child
                    // item.
                    header.AddContent(37, item.Text);
                    header.CloseElement();

                    header.CloseElement();
                }));
                bindings.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(38, value => PanelBarRef = (TelerikPanelBar)value);
            builder.CloseComponent();

            // The dialog is only added while visible, so a fresh instance with the current
            // _selectedItemId is created each time it opens.
            if (_deleteItemVisible)
            {
                builder.OpenComponent<DeleteItem>(39);
                builder.AddComponentParameter(40, "ItemId", StudentId);
                builder.AddComponentParameter(41, "ItemType", "Notes");
                builder.AddComponentParameter(42, "SubItemId", _selectedItemId);
                builder.AddComponentParameter(43, "ModuleName", "Admissions");
                builder.AddComponentParameter(44, "ControllerName", "Applicants");
                // After a deletion the list reloads through the same path as the Refresh button.
                builder.AddComponentParameter(45, "OnSaveEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshClick));
                builder.AddComponentParameter(46, "IsVisible", _deleteItemVisible);
                builder.AddComponentParameter(47, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => _deleteItemVisible = value));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(48, "\n");
            // Global styles for the panel bar: grey headers, white selected child rows, spacing
            // between notes, and the child-row rules that hide the icon and link underline.
            builder.AddMarkupContent(49,
                "<style>\n" +
                "    .k-panelbar > .k-panelbar-header > .k-link.k-selected,\n" +
                "    .k-panelbar > .k-panelbar-header > .k-link.k-selected:hover,\n" +
                "    .k-panelbar > .k-panelbar-header > .k-link,\n" +
                "    .k-panelbar > .k-panelbar-header > .k-link:hover {\n" +
                "        background-color: lightgray;\n" +
                "    }\n" +
                "\n" +
                "    .k-panelbar .k-panelbar-group > .k-panelbar-item > .k-link.k-selected,\n" +
                "    .k-panelbar .k-panelbar-group > .k-panelbar-item > .k-link.k-selected:hover {\n" +
                "        background-color: white;\n" +
                "    }\n" +
                "\n" +
                "    .k-panelbar {\n" +
                "        border-style: none;\n" +
                "    }\n" +
                "\n" +
                "    .k-animation-container {\n" +
                "        position: relative;\n" +
                "        border: solid lightgray;\n" +
                "        border-radius: 0px;\n" +
                "    }\n" +
                "\n" +
                "    .k-panelbar > .k-panelbar-header > .k-link.k-focus {\n" +
                "        box-shadow: none;\n" +
                "        background-color: darkgray !important;\n" +
                "    }\n" +
                "\n" +
                "    .k-panelbar > .k-panelbar-header + .k-panelbar-header {\n" +
                "        padding-top: 10px;\n" +
                "    }\n" +
                "\n" +
                "    div ul.k-panelbar-group.k-panel.k-group li span.k-link div button {\n" +
                "        text-decoration: none !important;\n" +
                "    }\n" +
                "\n" +
                "    div ul.k-panelbar-group.k-panel.k-group li span.k-link div span i {\n" +
                "        display: none !important;\n" +
                "    }\n" +
                "</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // Runs once per component instance. A later change to StudentId is handled in
            // OnParametersSetAsync.
            _loadedStudentId = StudentId;
            // Also records the loaded student before OnParametersSetAsync first runs, so that
            // method sees no change and does not fetch the same notes a second time.
            _panelItems = await RefreshData();
        }

        /// <summary>
        /// Student whose notes are currently shown. It is null only before initialization.
        /// </summary>
        private int? _loadedStudentId;

        /// <summary>
        /// Runs after every parameter update. A route change to another student on the same page
        /// instance reloads the notes and closes any open delete dialog meant for the previous
        /// student.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_loadedStudentId != StudentId)
            {
                _loadedStudentId = StudentId;
                _deleteItemVisible = false;
                _panelItems = await RefreshData();
            }
        }

        private void HandleAddNewClick()
        {
            // Opens the note page with 0 as the note id, for example "/students/5/notes/0", in
            // place of an existing note's id.
            this._navigationManager.NavigateTo($"/students/{StudentId}/notes/{0}");
        }

        private async Task HandleRefreshClick()
        {
            this._panelItems = await RefreshData();
            // Re-renders with the new items that replaced _panelItems.
            StateHasChanged();
        }

        private void HandleTitleClick(PanelBarItem item)
        {

            // Opens the page of the clicked note, for example "/students/5/notes/12" for note 12.
            this._navigationManager.NavigateTo($"/students/{StudentId}/notes/{item.Id}");
        }

        /// <summary>
        /// Fetches the student's notes and builds a fresh two-level item list, for example note 12
        /// "Interview" becomes a header "Interview" with one child showing its description, both
        /// with Id 12. An empty result gives an empty list and no expanded items.
        /// </summary>
        private async Task<List<PanelBarItem>> RefreshData()
        {
            List<PanelBarItem> panelItems = new List<PanelBarItem>();

            _notesList = (await _service.GetApplicantNotes(StudentId)).ToList();

            foreach (var notes in _notesList)
            {
                var panelItem = new PanelBarItem
                {
                    Id = notes.Id,
                    Text = notes.Title,
                    Items = new List<PanelBarItem>()
                {
                    new PanelBarItem()
                    {
                        Id = notes.Id,
                        Text = notes.Description,
                    }
                }
                };

                panelItems.Add(panelItem);
            }

            // Copies the new items so that every note is shown expanded after each load, including
            // after a refresh.
            ExpandedItems = new List<object>(panelItems);

            return panelItems;
        }

        #region Event Handlers
        /// <summary>
        /// A trash click sets _deleteClicked, and the same click also reaches the panel bar as a
        /// toggle. Cancelling here keeps the note open while the delete dialog appears. The flag is
        /// cleared either way, so only one toggle is cancelled.
        /// </summary>
        private void OnPanelBarExpand(PanelBarExpandEventArgs args)
        {
            if (this._deleteClicked)
            {
                args.IsCancelled = true;
            }

            this._deleteClicked = false;
        }

        /// <summary>
        /// Same rule as OnPanelBarExpand, for a header that is currently open.
        /// </summary>
        private void OnPanelBarCollapse(PanelBarCollapseEventArgs args)
        {
            if (this._deleteClicked)
            {
                args.IsCancelled = true;
            }

            this._deleteClicked = false;
        }

        /// <summary>
        /// Handles a trash-icon click: shows the delete dialog for this note and marks the click so
        /// the panel bar's toggle from the same click is cancelled.
        /// </summary>
        private void RemoveRange(PanelBarItem item)
        {
            this._deleteItemVisible = true;
            this._deleteClicked = true;
            this._selectedItemId = item.Id;
        }

        /// <summary>
        /// Item shape the panel bar binds to. Only Id, Text and Items are filled in by RefreshData.
        /// </summary>
        public class PanelBarItem : BaseCrudModel, ICrudModel
        {
            public int Id { get; set; }
            public string Code { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public bool Disabled { get; set; }
            public string Url { get; set; }
            /// <summary>
            /// Child items, read by the panel bar through the "Items" field binding. Child items
            /// built here have none of their own.
            /// </summary>
            public List<PanelBarItem> Items { get; set; }
        }

        #endregion Event Handlers
    }
}
