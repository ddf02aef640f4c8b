/*
 * Edits one sponsor record in a Blazor form. On start it fetches sponsor-type and discount-type
 * reference lists over the "AdmissionsAPI" HTTP client, then loads the sponsor through the
 * sponsors service, or starts a blank one when the id parameter is 0. The markup is built by hand
 * in BuildRenderTree and a chain of private render methods, all reading the shared _entity and the
 * cascaded isReadonly flag. Contacts and discounts are edited in popup grids whose create, update
 * and delete handlers change _entity's lists in memory, keyed by a client-side ViewModelId drawn
 * from one counter. Nothing reaches the server until a valid submit calls SaveItem, which adds or
 * updates and then navigates up one level on success.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Academics.Catalogs;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Sponsors
{
    /// <summary>
    /// Renders without a template: every element comes from RenderTreeBuilder calls, so layout
    /// changes are made by editing those calls and their sequence numbers.
    /// </summary>
    public class SponsorDetails : ComponentBase
    {

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [Inject] private ISponsorsService _sponsorService { get; set; } = default!;


        /// <summary>
        /// Cascaded from an ancestor; SaveItem reports both success and failure through it, so the
        /// component expects a NotificationComponent above it in the tree.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        /// <summary>
        /// Drives read-only mode everywhere: it disables the outer fieldset and the sponsor-type
        /// combo box, hides the Add, delete and discount Edit buttons, adds a Close button under
        /// the form, and is forwarded to the form buttons.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; } = default!;
        /// <summary>
        /// Sponsor to load; 0 means a new sponsor. Any other value is fetched in OnInitializedAsync
        /// and is also passed to CatalogDetails as SponsorId.
        /// </summary>
        [Parameter] public int id { get; set; }

        [Inject] NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// The single model that the form, grids and active switch all bind to. It is replaced
        /// wholesale on load and whenever the active switch reports an item, so code must not keep
        /// an older reference across those events.
        /// </summary>
        private SponsorEditModel _entity = new SponsorEditModel();
        /// <summary>
        /// Filled in OnInitializedAsync; feeds the sponsor-type combo box.
        /// </summary>
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _sponsorTypeList = new();
        /// <summary>
        /// Used three ways by the discounts grid: the type combo box in the popup editor, the
        /// type-name cell, and the choice between percent and currency formatting for amounts.
        /// </summary>
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _discountTypeList = new();
        /// <summary>
        /// Next ViewModelId to hand out. Contacts and discounts draw from this one counter, so ids
        /// are unique across both lists. With 2 loaded contacts and 3 discounts, contacts get 0 and
        /// 1, discounts get 2 to 4, and the next row added to either grid gets 5.
        /// </summary>
        int _detailId = 0;
        /// <summary>
        /// Overwritten by the reference capture in BuildRenderTree with the TelerikForm instance
        /// that is actually rendered.
        /// </summary>
        TelerikForm _form = new TelerikForm();

        /// <summary>
        /// When true, BuildRenderTree renders CatalogDetails in place of the form; set by
        /// ShowCatalogEdit.
        /// </summary>
        private bool showCatalog = false;

        /// <summary>
        /// Catalog id handed to CatalogDetails; the catalogs grid's Add New button passes 0.
        /// </summary>
        public int selectedCatalogId { get; set; }

        /// <summary>
        /// Sequence numbers here and in the helper methods are literals so Blazor's diff can match
        /// frames between renders. Keep them constant and increasing within each builder rather
        /// than computing them, and give any new frame an unused number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            // Catalog mode replaces the form entirely; _entity keeps its unsaved edits in the
            // field but none of them are shown while CatalogDetails is displayed.
            if (showCatalog)
            {
                builder.OpenComponent<CatalogDetails>(2);
                builder.AddComponentParameter(3, "id", selectedCatalogId);
                // SponsorId ties the catalog view back to this sponsor, while selectedCatalogId
                // picks which catalog it shows.
                builder.AddComponentParameter(4, "SponsorId", (int?)id);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(5, "fieldset");
                // A disabled fieldset disables the native inputs inside it, which is how read-only
                // mode blocks most field edits without per-field settings.
                builder.AddAttribute(6, "disabled", isReadonly);
                builder.OpenComponent<TelerikForm>(7);
                builder.AddComponentParameter(8, "Model", _entity);
                builder.AddComponentParameter(9, "Columns", 1);
                builder.AddComponentParameter(10, "ColumnSpacing", "20px");
                // SaveItem runs only after the form's validation passes; the
                // DataAnnotationsValidator added in RenderFormValidation supplies those rules from
                // the model's attributes.
                builder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                // The form sections are passed as RenderFragment delegates. They are rebuilt each
                // time the form re-renders, so they always read the current _entity and
                // isReadonly.
                builder.AddAttribute(12, "FormValidation", (RenderFragment)RenderFormValidation);
                builder.AddAttribute(16, "FormItems", (RenderFragment)RenderFormItems);
                builder.AddAttribute(315, "FormButtons", (RenderFragment)RenderFormButtons);
                // Keeps _form pointing at the live component instance after each render.
                builder.AddComponentReferenceCapture(319, value => _form = (TelerikForm)value);
                builder.CloseComponent();
                builder.CloseElement();

                // The extra Close button is added below the form only in read-only mode; it
                // navigates up one level just like the form's cancel event.
                if (isReadonly)
                {
                    builder.OpenElement(320, "div");
                    builder.AddAttribute(321, "class", "pt-2");
                    builder.OpenComponent<TelerikButton>(322);
                    builder.AddComponentParameter(323, "ButtonType", ButtonType.Button);
                    builder.AddComponentParameter(324, "Icon", FontIcon.X);
                    builder.AddComponentParameter(325, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                    builder.AddAttribute(326, "ChildContent", (RenderFragment)(content => content.AddContent(327, _loc["CLOSE"].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Shared by the Close button and the form buttons' OnCancelEvent; it leaves the page
        /// without calling SaveItem.
        /// </summary>
        void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }


        /// <summary>
        /// Requests run one after another, each awaited before the next starts: both reference
        /// lists first, then the sponsor.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // "AdmissionsAPI" must be registered as a named client with IHttpClientFactory; the
            // relative paths below are resolved against its base address.
            var client = _httpClientFactory.CreateClient("AdmissionsAPI");
            _sponsorTypeList = await client.GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel>>("ReferenceTypes/SponsorTypes");
            _discountTypeList = await client.GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel>>("ReferenceTypes/DiscountTypes");

            // Zero selects create mode. SaveItem later chooses AddAsync as long as the new
            // entity's Id stays at or below 0.
            if (id == 0)
            {
                _entity = new();
            }
            else
            {
                // Each loaded contact and discount is given a ViewModelId here so the grid
                // handlers can match rows by that key.
                _entity = await _sponsorService.GetAsync(id);

                // Contacts are numbered first, then discounts continue the same counter.
                foreach (var item in _entity.SponsorContacts)
                {
                    item.ViewModelId = _detailId++;
                }

                foreach (var item in _entity.SponsorDiscounts)
                {
                    item.ViewModelId = _detailId++;
                }
            }
        }

        /// <summary>
        /// Runs when the contacts popup editor saves. The edited object is matched to the stored
        /// row by ViewModelId rather than by reference, and its fields are copied onto that row one
        /// by one. A field added to SponsorContactEditModel must also be copied here, or its edits
        /// may not reach the stored row. When no row matches, nothing changes.
        /// </summary>
        private void UpdateDetailItem(GridCommandEventArgs args)
        {
            var item = args.Item as SponsorContactEditModel;
            var existingItem = _entity.SponsorContacts.FirstOrDefault(w => w.ViewModelId == item.ViewModelId);
            if (existingItem != null)
            {
                existingItem.FullName = item.FullName;
                existingItem.FirstName = item.FirstName;
                existingItem.LastName = item.LastName;
                existingItem.EmailAddress = item.EmailAddress;
                existingItem.PhoneNumber = item.PhoneNumber;
                existingItem.Title = item.Title;
                existingItem.IsPrimaryContact = item.IsPrimaryContact;
                existingItem.AllowLoginToPortal = item.AllowLoginToPortal;
            }
        }

        /// <summary>
        /// Copies the list, appends the new row with the next ViewModelId, and stores a fresh List
        /// so the contacts grid's Data parameter receives a new collection reference.
        /// </summary>
        private void AddDetailItem(GridCommandEventArgs args)
        {
            var contacts = _entity.SponsorContacts.ToList();

            var newItem = args.Item as SponsorContactEditModel;
            newItem.ViewModelId = _detailId++;
            contacts.Add(newItem);

            _entity.SponsorContacts = contacts.ToArray().ToList();
        }

        /// <summary>
        /// Bound to the trash icon in each contacts row. The row is located by ViewModelId,
        /// removed, and the list is re-created so the grid gets a new reference. The removal
        /// happens only in memory until SaveItem sends the entity.
        /// </summary>
        private void RemoveContactRange(SponsorContactEditModel item)
        {
            var exItem = _entity.SponsorContacts.FirstOrDefault(w => w.ViewModelId== item.ViewModelId);
            _entity.SponsorContacts.Remove(exItem);
            _entity.SponsorContacts = _entity.SponsorContacts.ToArray().ToList();
        }


        /// <summary>
        /// Switches the component into catalog mode on the next render. catalogId 0 comes from the
        /// catalogs grid's Add New button, and any other value comes from a catalog name link.
        /// </summary>
        private void ShowCatalogEdit(int catalogId)
        {
            selectedCatalogId = catalogId;
            showCatalog = true;
        }

        /// <summary>
        /// Same pattern as AddDetailItem, applied to discounts: the new row takes the next shared
        /// ViewModelId and the list is replaced with a new instance.
        /// </summary>
        private void AddDiscountDetailItem(GridCommandEventArgs args)
        {
            var discounts = _entity.SponsorDiscounts.ToList();

            var newItem = args.Item as SponsorDiscountEditModel;
            newItem.ViewModelId = _detailId++;
            discounts.Add(newItem);

            _entity.SponsorDiscounts = discounts.ToArray().ToList();
        }

        /// <summary>
        /// Copies name, amount and type from the edited discount onto the stored row with the same
        /// ViewModelId; if no row matches, nothing is changed.
        /// </summary>
        private void UpdateDiscountDetailItem(GridCommandEventArgs args)
        {
            var item = args.Item as SponsorDiscountEditModel;
            var existingItem = _entity.SponsorDiscounts.FirstOrDefault(w => w.ViewModelId == item.ViewModelId);
            if (existingItem != null)
            {
                existingItem.Name = item.Name;
                existingItem.DiscountAmount = item.DiscountAmount;
                existingItem.DiscountTypeId = item.DiscountTypeId;
            }
        }

        /// <summary>
        /// Mirrors RemoveContactRange for discounts, removing by ViewModelId and re-creating the
        /// list.
        /// </summary>
        private void RemoveDiscountRange(SponsorDiscountEditModel item)
        {
            var exItem = _entity.SponsorDiscounts.FirstOrDefault(w => w.ViewModelId == item.ViewModelId);
            _entity.SponsorDiscounts.Remove(exItem);
            _entity.SponsorDiscounts = _entity.SponsorDiscounts.ToArray().ToList();
        }

        /// <summary>
        /// Sends the whole entity, contacts and discounts included, in one call: UpdateAsync when
        /// Id is positive, otherwise AddAsync.
        /// </summary>
        private async Task SaveItem()
        {
            HttpResponseMessage? response = null;
            if (_entity.Id > 0)
                response = await _sponsorService.UpdateAsync(_entity);
            else
                response = await _sponsorService.AddAsync(_entity);

            // Only 200 and 201 count as success. Any other status, including other 2xx codes such
            // as 204, shows the failure message with the raw response body as detail and keeps the
            // user on the form.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["SPONSOR_SAVED"]);
                // Navigation happens only after the success notification has been raised.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                var result = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", result);
            }
        }

        /// <summary>
        /// DataAnnotationsValidator supplies validation from the model's attributes, and
        /// TelerikValidationSummary lists the resulting messages at the top of the form.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(13);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(15);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the form body in this order: configuration fields, contacts grid, catalogs grid
        /// when allowed, discounts grid, then the active switch.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(17);
            builder.AddComponentParameter(18, "LabelText", _loc["SPONSOR_CONFIGURATION"].Value);
            builder.AddComponentParameter(19, "Columns", 2);
            builder.AddComponentParameter(20, "ColumnSpacing", "20px");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)RenderConfigurationItems);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(68);
            builder.AddComponentParameter(69, "LabelText", _loc["SPONSOR_CONTACTS"].Value);
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(71);
                group.AddAttribute(72, "Template", (RenderFragment)RenderContactsGrid);
                group.CloseComponent();
            }));
            builder.CloseComponent();

            // The catalogs group is rendered only when the current URI contains the text
            // "firstlook". This is a plain, case-sensitive substring test on the whole absolute
            // URI, query string included.
            if (_navigationManager.Uri.Contains("firstlook"))
            {
                builder.OpenComponent<FormGroup>(158);
                builder.AddComponentParameter(159, "LabelText", _loc["SPONSOR_CATALOGS"].Value);
                builder.AddAttribute(160, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(161);
                    group.AddAttribute(162, "Template", (RenderFragment)RenderCatalogsGrid);
                    group.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<FormGroup>(217);
            builder.AddComponentParameter(218, "LabelText", _loc["DISCOUNTS"].Value);
            builder.AddAttribute(219, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(220);
                group.AddAttribute(221, "Template", (RenderFragment)RenderDiscountsGrid);
                group.CloseComponent();
            }));
            builder.CloseComponent();

            // IsActive uses a custom template, so its label and switch come from
            // RenderActiveSwitch rather than from the form's default editor.
            builder.OpenComponent<FormItem>(305);
            builder.AddComponentParameter(306, "Field", "IsActive");
            builder.AddComponentParameter(307, "LabelText", _loc["ENABLED"].Value);
            builder.AddAttribute(308, "Template", (RenderFragment)RenderActiveSwitch);
            builder.CloseComponent();
        }

        /// <summary>
        /// Most items name only a Field, which leaves the TelerikForm to choose an editor from the
        /// property type. Sponsor type needs a template because its value is an id chosen from
        /// _sponsorTypeList.
        /// </summary>
        private void RenderConfigurationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(22);
            builder.AddComponentParameter(23, "Field", "Name");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(25);
            builder.AddComponentParameter(26, "Field", "SponsorTypeId");
            builder.AddAttribute(27, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(28, "label");
                template.AddAttribute(29, "for", "SponsorTypeId");
                template.AddAttribute(30, "class", "k-label k-form-label");
                // The label's for attribute matches the combo box Id, which ties the two together.
                template.AddContent(31, $"{_loc["SPONSOR_TYPE"]}:");
                template.CloseElement();

                template.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(33);
                template.AddComponentParameter(34, "Data", _sponsorTypeList);
                template.AddComponentParameter(35, "Id", "SponsorTypeId");
                template.AddComponentParameter(36, "TextField", "Name");
                template.AddComponentParameter(37, "ValueField", "Id");
                template.AddComponentParameter(38, "Width", "100%");
                // Disabled explicitly from isReadonly, in addition to the disabled fieldset around
                // the form.
                template.AddComponentParameter(39, "Enabled", !isReadonly);
                template.AddComponentParameter(40, "Value", _entity.SponsorTypeId);
                // Value and ValueChanged form a manual two-way binding to SponsorTypeId, and
                // ValueExpression tells the validation system which model property the combo box
                // edits.
                template.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.SponsorTypeId = value));
                template.AddComponentParameter(42, "ValueExpression", (Expression<Func<int>>)(() => _entity.SponsorTypeId));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(44);
            builder.AddComponentParameter(45, "Field", "Address");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(47);
            builder.AddComponentParameter(48, "Field", "Address2");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(50);
            builder.AddComponentParameter(51, "Field", "City");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(53);
            builder.AddComponentParameter(54, "Field", "State");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(56);
            builder.AddComponentParameter(57, "Field", "Zip");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(59);
            builder.AddComponentParameter(60, "Field", "WebSiteUrl");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(62);
            builder.AddComponentParameter(63, "Field", "DomainName");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(65);
            builder.AddComponentParameter(66, "Field", "AllowSelfRegistration");
            builder.CloseComponent();
        }

        /// <summary>
        /// Contacts grid bound directly to _entity.SponsorContacts. Add opens the popup editor and
        /// then calls AddDetailItem, and Edit opens the same popup and then calls UpdateDetailItem.
        /// Deletion bypasses the grid's commands and calls RemoveContactRange instead.
        /// </summary>
        private void RenderContactsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SponsorContactEditModel>>(73);
            builder.AddComponentParameter(74, "Data", _entity.SponsorContacts);
            builder.AddComponentParameter(75, "Pageable", true);
            builder.AddComponentParameter(76, "Sortable", true);
            builder.AddComponentParameter(77, "Resizable", true);
            builder.AddComponentParameter(78, "Reorderable", true);
            builder.AddComponentParameter(79, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(80, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
            builder.AddComponentParameter(81, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddDetailItem));
            builder.AddComponentParameter(82, "EditMode", GridEditMode.Popup);
            builder.AddComponentParameter(83, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(84, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(85);
                export.AddComponentParameter(86, "FileName", "sponsor-contacts-export");
                // AllPages exports every row of the bound data, not only the current page.
                export.AddComponentParameter(87, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(88, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                // Add is hidden in read-only mode, while the Excel export button and the search
                // box always appear.
                if (!isReadonly)
                {
                    toolbar.OpenComponent<GridCommandButton>(89);
                    toolbar.AddComponentParameter(90, "Command", "Add");
                    toolbar.AddComponentParameter(91, "Icon", FontIcon.Plus);
                    toolbar.AddAttribute(92, "ChildContent", (RenderFragment)(content => content.AddContent(93, _loc["ADDNEW"].Value)));
                    toolbar.CloseComponent();
                }
                // The spacer pushes the export button and search box to the far side of the
                // toolbar.
                toolbar.AddMarkupContent(94, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(95);
                toolbar.AddComponentParameter(96, "Command", "ExcelExport");
                toolbar.AddAttribute(97, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(98, "i");
                    content.AddAttribute(99, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    content.AddAttribute(100, "style", "color: green;");
                    content.AddAttribute(101, "class", "far fa-file-excel");
                    content.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(103);
                toolbar.CloseComponent();
            }));
            builder.AddComponentParameter(104, "GridSettings", (RenderFragment)(settings =>
            {
                // Layout of the popup editor that both Add and Edit use.
                settings.OpenComponent<GridPopupEditFormSettings>(105);
                settings.AddComponentParameter(106, "Orientation", FormOrientation.Vertical);
                settings.AddComponentParameter(107, "Columns", 2);
                settings.AddComponentParameter(108, "ColumnSpacing", "20px");
                settings.CloseComponent();
            }));
            builder.AddComponentParameter(109, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(110);
                columns.AddComponentParameter(111, "Field", "FirstName");
                columns.AddComponentParameter(112, "Title", _loc["FIRST_NAME"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(114);
                columns.AddComponentParameter(115, "Field", "LastName");
                columns.AddComponentParameter(116, "Title", _loc["LAST_NAME"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(118);
                columns.AddComponentParameter(119, "Field", "FullName");
                columns.AddComponentParameter(120, "Title", _loc["FULL_NAME"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(122);
                columns.AddComponentParameter(123, "Field", "Title");
                columns.AddComponentParameter(124, "Title", _loc["TITLE"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(126);
                columns.AddComponentParameter(127, "Field", "EmailAddress");
                columns.AddComponentParameter(128, "Title", _loc["EMAIL"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(130);
                columns.AddComponentParameter(131, "Field", "PhoneNumber");
                columns.AddComponentParameter(132, "Title", _loc["PHONE"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(134);
                columns.AddComponentParameter(135, "Field", "IsPrimaryContact");
                columns.AddComponentParameter(136, "Title", _loc["IS_PRIMARY_CONTACT"].Value);
                // Gives this boolean column a checkbox-list filter in place of the default filter
                // menu.
                columns.AddComponentParameter(137, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(139);
                columns.AddComponentParameter(140, "Field", "AllowLoginToPortal");
                columns.AddComponentParameter(141, "Title", _loc["ALLOW_PORTAL_LOGIN"].Value);
                columns.CloseComponent();

                // The Edit command is rendered whether or not the component is read-only.
                columns.OpenComponent<GridCommandColumn>(143);
                columns.AddComponentParameter(144, "Width", "100px");
                columns.AddAttribute(145, "ChildContent", (RenderFragment<object>)(context => commands =>
                {
                    commands.OpenComponent<GridCommandButton>(146);
                    commands.AddComponentParameter(147, "Command", "Edit");
                    commands.AddComponentParameter(148, "Icon", FontIcon.Pencil);
                    commands.AddAttribute(149, "ChildContent", (RenderFragment)(content => content.AddContent(150, _loc["EDIT"].Value)));
                    commands.CloseComponent();
                }));
                columns.CloseComponent();

                // The delete column exists only outside read-only mode, so a read-only grid has
                // one column fewer.
                if (!isReadonly)
                {
                    columns.OpenComponent<GridColumn>(151);
                    columns.AddComponentParameter(152, "Width", "50px");
                    // The row context arrives as object and is cast before use; a row that is not
                    // a SponsorContactEditModel gets an empty cell.
                    columns.AddAttribute(153, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as SponsorContactEditModel;
                        if (item != null)
                        {
                            cell.OpenElement(154, "span");
                            cell.AddAttribute(155, "style", "cursor: pointer;");
                            cell.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveContactRange(item)));
                            cell.AddMarkupContent(157, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Catalog rows are display-only here: the grid has no OnCreate or OnUpdate handlers, and
        /// its links and Add New button switch to CatalogDetails rather than editing in place.
        /// </summary>
        private void RenderCatalogsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SponsorCatalogEditModel>>(163);
            builder.AddComponentParameter(164, "Data", _entity.SponsorCatalogs);
            builder.AddComponentParameter(165, "Pageable", true);
            builder.AddComponentParameter(166, "Sortable", true);
            builder.AddComponentParameter(167, "Resizable", true);
            builder.AddComponentParameter(168, "Reorderable", true);
            builder.AddComponentParameter(169, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(170, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(171, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(172);
                export.AddComponentParameter(173, "FileName", "sponsor-catalogs-export");
                export.AddComponentParameter(174, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(175, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                if (!isReadonly)
                {
                    toolbar.OpenComponent<TelerikButton>(176);
                    toolbar.AddComponentParameter(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCatalogEdit(0)));
                    // Add New stays disabled until the sponsor has been saved and has a positive
                    // Id.
                    toolbar.AddComponentParameter(178, "Enabled", _entity.Id > 0);
                    toolbar.AddComponentParameter(179, "Icon", FontIcon.Plus);
                    toolbar.AddAttribute(180, "ChildContent", (RenderFragment)(content => content.AddContent(181, _loc["ADDNEW"].Value)));
                    toolbar.CloseComponent();
                }
                toolbar.AddMarkupContent(182, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(183);
                toolbar.AddComponentParameter(184, "Command", "ExcelExport");
                toolbar.AddAttribute(185, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(186, "i");
                    content.AddAttribute(187, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    content.AddAttribute(188, "style", "color: green;");
                    content.AddAttribute(189, "class", "far fa-file-excel");
                    content.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(191);
                toolbar.CloseComponent();
            }));
            builder.AddComponentParameter(192, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(193);
                columns.AddComponentParameter(194, "Field", "CatalogName");
                columns.AddComponentParameter(195, "Title", _loc["CATALOG_NAME"].Value);
                columns.AddAttribute(196, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var item = context as SponsorCatalogEditModel;
                    if (item != null)
                    {
                        cell.OpenElement(197, "button");
                        cell.AddAttribute(198, "class", "btn btn-link");
                        cell.AddAttribute(199, "style", "white-space: nowrap; cursor: pointer;");
                        // Clicking a catalog name opens CatalogDetails for that row's CatalogId.
                        cell.AddAttribute(200, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCatalogEdit(item.CatalogId)));
                        cell.AddContent(201, item.CatalogName);
                        cell.CloseElement();
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(203);
                columns.AddComponentParameter(204, "Field", "CatalogCode");
                columns.AddComponentParameter(205, "Title", _loc["CATALOG_CODE"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(207);
                columns.AddComponentParameter(208, "Field", "CatalogYearName");
                columns.AddComponentParameter(209, "Title", _loc["CATALOG_YEAR"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(211);
                columns.AddComponentParameter(212, "Field", "DateEffective");
                columns.AddComponentParameter(213, "Title", _loc["DATE_EFFECTIVE"].Value);
                columns.AddAttribute(214, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var item = context as SponsorCatalogEditModel;
                    if (item != null)
                    {
                        cell.OpenElement(215, "span");
                        // Shows only the date portion, formatted with the current culture's short
                        // date pattern.
                        cell.AddContent(216, item.DateEffective.DateTime.ToShortDateString());
                        cell.CloseElement();
                    }
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Discounts grid with the same add, update and delete flow as the contacts grid, plus a
        /// custom type editor and amount formatting driven by _discountTypeList.
        /// </summary>
        private void RenderDiscountsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SponsorDiscountEditModel>>(222);
            builder.AddComponentParameter(223, "Data", _entity.SponsorDiscounts);
            builder.AddComponentParameter(224, "Pageable", true);
            builder.AddComponentParameter(225, "Sortable", true);
            builder.AddComponentParameter(226, "Resizable", true);
            builder.AddComponentParameter(227, "Reorderable", true);
            builder.AddComponentParameter(228, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(229, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDiscountDetailItem));
            builder.AddComponentParameter(230, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddDiscountDetailItem));
            builder.AddComponentParameter(231, "EditMode", GridEditMode.Popup);
            builder.AddComponentParameter(232, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(233, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(234);
                export.AddComponentParameter(235, "FileName", "discounts-export");
                export.AddComponentParameter(236, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(237, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                if (!isReadonly)
                {
                    toolbar.OpenComponent<GridCommandButton>(238);
                    toolbar.AddComponentParameter(239, "Command", "Add");
                    toolbar.AddComponentParameter(240, "Icon", FontIcon.Plus);
                    toolbar.AddAttribute(241, "ChildContent", (RenderFragment)(content => content.AddContent(242, _loc["ADDNEW"].Value)));
                    toolbar.CloseComponent();
                }
                toolbar.AddMarkupContent(243, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(244);
                toolbar.AddComponentParameter(245, "Command", "ExcelExport");
                toolbar.AddAttribute(246, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(247, "i");
                    content.AddAttribute(248, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    content.AddAttribute(249, "style", "color: green;");
                    content.AddAttribute(250, "class", "far fa-file-excel");
                    content.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(252);
                toolbar.CloseComponent();
            }));
            builder.AddComponentParameter(253, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPopupEditFormSettings>(254);
                settings.AddComponentParameter(255, "Orientation", FormOrientation.Vertical);
                settings.AddComponentParameter(256, "Columns", 2);
                settings.AddComponentParameter(257, "ColumnSpacing", "20px");
                settings.CloseComponent();
            }));
            builder.AddComponentParameter(258, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(259);
                columns.AddComponentParameter(260, "Field", "Name");
                columns.AddComponentParameter(261, "Title", _loc["DISCOUNT_NAME"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(263);
                columns.AddComponentParameter(264, "Field", "DiscountTypeId");
                columns.AddComponentParameter(265, "Title", _loc["DISCOUNT_TYPE"].Value);
                columns.AddAttribute(266, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var item = context as SponsorDiscountEditModel;
                    // An id missing from _discountTypeList leaves the cell empty, because the null
                    // Name adds no content.
                    var discountType = _discountTypeList.FirstOrDefault(w => w.Id == item.DiscountTypeId);
                    cell.OpenElement(267, "span");
                    cell.AddContent(268, discountType?.Name);
                    cell.CloseElement();
                }));
                // The popup editor writes the chosen type id straight onto the object being
                // edited; UpdateDiscountDetailItem or AddDiscountDetailItem then carries that
                // value into _entity.
                columns.AddAttribute(269, "EditorTemplate", (RenderFragment<object>)(context => editor =>
                {
                    var item = context as SponsorDiscountEditModel;
                    editor.OpenElement(270, "span");
                    editor.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(271);
                    editor.AddComponentParameter(272, "Data", _discountTypeList);
                    editor.AddComponentParameter(273, "TextField", "Name");
                    editor.AddComponentParameter(274, "ValueField", "Id");
                    editor.AddComponentParameter(275, "Value", item.DiscountTypeId);
                    editor.AddComponentParameter(276, "ValueChanged", EventCallback.Factory.Create<int>(this, value => item.DiscountTypeId = value));
                    editor.AddComponentParameter(277, "ValueExpression", (Expression<Func<int>>)(() => item.DiscountTypeId));
                    editor.CloseComponent();
                    editor.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(279);
                columns.AddComponentParameter(280, "Field", "DiscountAmount");
                columns.AddComponentParameter(281, "Title", _loc["AMOUNT"].Value);
                columns.AddAttribute(282, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var item = context as SponsorDiscountEditModel;
                    // A type whose Code is "PCT" shows the amount as a percentage, so 12.5 becomes
                    // "12.50%" and 0.5 becomes "0.50%". Every other type, and any unknown one,
                    // uses the current culture's currency format "c", so 25 shows as "$25.00"
                    // under en-US.
                    if (_discountTypeList.FirstOrDefault(w => w.Id == item.DiscountTypeId)?.Code == "PCT")
                    {
                        cell.OpenElement(283, "span");
                        cell.AddContent(284, item.DiscountAmount.ToString("##0.00"));
                        cell.AddContent(285, "%");
                        cell.CloseElement();
                        // Returning here skips the currency span, so each cell gets exactly one
                        // span.
                        return;
                    }
                    cell.OpenElement(286, "span");
                    cell.AddContent(287, item.DiscountAmount.ToString("c"));
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridCommandColumn>(289);
                columns.AddComponentParameter(290, "Width", "100px");
                columns.AddAttribute(291, "ChildContent", (RenderFragment<object>)(context => commands =>
                {
                    // Unlike the contacts grid, the discount Edit button is hidden in read-only
                    // mode.
                    if (!isReadonly)
                    {
                        commands.OpenComponent<GridCommandButton>(292);
                        commands.AddComponentParameter(293, "Command", "Edit");
                        commands.AddComponentParameter(294, "Icon", FontIcon.Pencil);
                        commands.AddAttribute(295, "ChildContent", (RenderFragment)(content => content.AddContent(296, _loc["EDIT"].Value)));
                        commands.CloseComponent();
                    }
                }));
                columns.CloseComponent();

                if (!isReadonly)
                {
                    columns.OpenComponent<GridColumn>(297);
                    columns.AddComponentParameter(298, "Width", "50px");
                    columns.AddAttribute(299, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as SponsorDiscountEditModel;
                        if (item != null)
                        {
                            cell.OpenElement(300, "span");
                            cell.AddAttribute(301, "style", "cursor: pointer;");
                            cell.AddAttribute(302, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveDiscountRange(item)));
                            cell.AddMarkupContent(303, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The label and the ActiveItemSwitch together fill the IsActive form item.
        /// </summary>
        private void RenderActiveSwitch(RenderTreeBuilder builder)
        {
            builder.OpenElement(309, "label");
            builder.AddContent(310, _loc["IS_THIS_ITEM_ACTIVE"].Value);
            builder.CloseElement();
            builder.OpenComponent<ActiveItemSwitch<SponsorEditModel>>(312);
            builder.AddComponentParameter(313, "Item", _entity);
            // The switch hands back a SponsorEditModel that replaces _entity. Whatever instance it
            // returns becomes the one every grid and field binds to on the next render.
            builder.AddComponentParameter(314, "ItemChanged", EventCallback.Factory.Create<SponsorEditModel>(this, value => _entity = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// FormButtonsComponent receives the read-only flag, and for its cancel event the same
        /// OnClear handler that the Close button uses.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(316);
            builder.AddComponentParameter(317, "isReadonly", isReadonly);
            builder.AddComponentParameter(318, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

    }
}
