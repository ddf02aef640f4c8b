/*
 * Shows one fund record in an editable card form and saves it back through IFundsService.
 * OnInitializedAsync loads the record for id into _entity and reads whether the user is a system
 * administrator. The render tree is built by hand: BuildRenderTree draws the card, RenderBody
 * draws the form and buttons, and RenderFormItems lays out groups and items through the
 * RenderGroup and RenderItem helpers. Each editor reads from and writes to _entity through
 * closures or callbacks. A valid submit goes through SaveItem, while cancel and close leave the
 * page. The cascaded isReadonly flag disables the inputs and adds a Close button.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.FinancialAid.Components.Campuses;
using WelreVio.Sis.FinancialAid.Components.FundTypes;
using WelreVio.Sis.FinancialAid.Components.StudentAccounts;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.FinancialAid.Components.Funds
{
    public class FundDetails : ComponentBase
    {
        /// <summary>
        /// Emitted ahead of the card. RenderGroup callers pass no-headers-form to hide a group's
        /// legend, and no-fieldset to drop the border on the nested group.
        /// </summary>
        private const string StyleMarkup =
            "<style>\n" +
            "    .no-headers-form .k-form-legend {\n" +
            "        display: none;\n" +
            "    }\n\n" +
            "    .no-fieldset {\n" +
            "        border: 0 none !important;\n" +
            "    }\n" +
            "</style>\n";

        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IFundsService _fundService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Read only once, in OnInitializedAsync, to load the record. No parameter-set override
        /// exists, so a later change of id on the same instance does not reload the record.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// Must be supplied by an ancestor, because SaveItem calls it on every submit to judge the
        /// save response.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Disables the fieldset around the form, is passed on to FormButtonsComponent, and adds a
        /// separate Close button below the form.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        private int _detailId { get; set; }
        private bool _userIsAdmin { get; set; }
        private bool _showItemDetail { get; set; }
        private int _selectedDetailId { get; set; }
        /// <summary>
        /// The Code values N and L are what the overpayment radio group writes into
        /// _entity.OverpaymentOrder.
        /// </summary>
        private List<SelectOptionModel> _overpaymentOrderOptions { get; set; }

        /// <summary>
        /// Serves as both the form's cancel handler and the read-only Close button. It navigates
        /// away without saving, so unsaved edits in _entity are dropped.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Starts as an empty model so the first render, which Blazor performs when
        /// OnInitializedAsync first awaits, has a non-null Model for the form.
        /// </summary>
        private FundEditModel _entity { get; set; } = new FundEditModel();
        /// <summary>
        /// Replaced by the reference capture in RenderBody once the form renders.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        protected override async Task OnInitializedAsync()
        {
            // Built before the first await, so the options already exist on the first render.
            _overpaymentOrderOptions = new List<SelectOptionModel>
            {
                new() { Name = _loc["NEXT_PAYMENT"], Code = "N" },
                new() { Name = _loc["LAST_PAYMENT"], Code = "L" }
            };
            // The two awaits run in order. The admin flag, and so the visibility of
            // SourceSystemRecordId, is known before the record arrives, and the render after
            // completion shows both.
            _userIsAdmin = (await _userProfileService.GetProfileAsync()).IsSystemAdministrator;
            _entity = await _fundService.GetAsync(id);
        }
        
        /// <summary>
        /// Runs only through OnValidSubmit, after DataAnnotationsValidator passes. If the notifier
        /// does not accept the response, the page stays open with the edits still in _entity.
        /// </summary>
        private async Task SaveItem()
        {
            var response = await _fundService.SaveAsync(_entity);
            if (await notifier.IsOkResponse(response))
            {
                _navigationManager.NavigateUpOneLevel();
            }
        }

        /// <summary>
        /// Indexes the localizer and relies on LocalizedString converting to string.
        /// </summary>
        private string L(string key) => _loc[key];

        /// <summary>
        /// Sequence numbers are literal constants, so the diff can match frames between renders.
        /// Each RenderFragment lambda gets its own frame range, which is why numbering restarts at
        /// 0 inside every lambda.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, StyleMarkup);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "p-4");
            builder.OpenComponent<TelerikCard>(3);
            // The card's child content holds the header at sequence 0 and the body at sequence 2
            // inside the card's own frame range.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.AddContent(2, L("FUND_CONFIGURATION"));
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                // The method group RenderBody is converted to a RenderFragment, so the body is
                // built each time the card renders its content.
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenElement(0, "fieldset");
            // A boolean value makes Blazor emit the disabled attribute only when true. The browser
            // then disables every native input inside the fieldset.
            body.AddAttribute(1, "disabled", isReadonly);
            body.OpenComponent<TelerikForm>(2);
            body.AddComponentParameter(3, "Model", _entity);
            body.AddComponentParameter(4, "Columns", 1);
            body.AddComponentParameter(5, "ColumnSpacing", "10px");
            // The callback is created with this as receiver, so the component re-renders after
            // SaveItem completes.
            body.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            // Fills the form's validation slot with the data-annotation validator and a summary of
            // its messages.
            body.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            // The items fragment is a method group, like the body, and is rebuilt on every render
            // of the form.
            body.AddAttribute(8, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(9, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddComponentParameter(1, "isReadonly", isReadonly);
                buttons.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // Stores the live TelerikForm instance after it renders, replacing the placeholder
            // created at field initialization.
            body.AddComponentReferenceCapture(10, form => _form = (TelerikForm)form);
            body.CloseComponent();
            body.CloseElement();

            // Shown only in read-only mode. Sequences 11 to 17 continue those of the fieldset
            // because both are built on the same builder.
            if (isReadonly)
            {
                body.OpenElement(11, "div");
                body.AddAttribute(12, "class", "pt-2");
                body.OpenComponent<TelerikButton>(13);
                body.AddComponentParameter(14, "ButtonType", ButtonType.Button);
                body.AddComponentParameter(15, "Icon", FontIcon.ArrowUp);
                body.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                body.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, L("CLOSE"))));
                body.CloseComponent();
                body.CloseElement();
            }
        }

        /// <summary>
        /// Builds four groups and a final IsActive item at top-level sequences 0 to 4. Items that
        /// give only a Field, such as Name and Code, have their editor generated by the form from
        /// that model property.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder items)
        {
            RenderGroup(items, 0, null, "no-headers-form", "18px", group =>
            {
                RenderItem(group, 0, "Name", L("NAME"), null, enabled: true);
                RenderItem(group, 1, "Code", L("CODE"), null, enabled: true);
            });

            // This group label is literal text and is not localized. Some items here pass a Field
            // together with a template; the template supplies the editor in each case.
            RenderGroup(items, 1, "Fund Source Properties", null, "18px", group =>
            {
                RenderItem(group, 0, "TitleIV", null,
                    CheckBoxTemplate("chkTitleIV", () => _entity.TitleIV, value => _entity.TitleIV = value, () => _entity.TitleIV, "lblTitleIV", "TITLEIV"));
                RenderItem(group, 1, "IsNeedBased", null,
                    CheckBoxTemplate("chkNeedBased", () => _entity.IsNeedBased, value => _entity.IsNeedBased = value, () => _entity.IsNeedBased, "lblNeedBased", "ISNEEDBASED"));
                RenderItem(group, 2, "IncludeIn1098t", null,
                    CheckBoxTemplate("chkIncludeIn1098t", () => _entity.IncludeIn1098t, value => _entity.IncludeIn1098t = value, () => _entity.IncludeIn1098t, "lblIncludeIn1098t", "INCLUDEIN_T"));
                RenderItem(group, 3, null, null,
                    CheckBoxTemplate("chkInstitutional", () => _entity.Institutional, value => _entity.Institutional = value, () => _entity.Institutional, "lblInstitutional", "INSTITUTIONAL"));
                RenderItem(group, 4, null, null,
                    CheckBoxTemplate("chkMeritBased", () => _entity.MeritBased, value => _entity.MeritBased = value, () => _entity.MeritBased, "lblMeritBased", "MERITBASED"));
                // Unlike the checkboxes, the numeric template puts its label before the input. The
                // caller chooses the label class, here k-textbox-label.
                RenderItem(group, 5, null, null,
                    NumericTemplate("txtSeogMatch", () => _entity.SeogMatch, value => _entity.SeogMatch = value, () => _entity.SeogMatch, "lblSeogMatch", "k-textbox-label", "SEOGMATCH"));
                RenderItem(group, 6, null, null,
                    CheckBoxTemplate("chkDisplayAwardOnStudentPortal", () => _entity.DisplayAwardOnStudentPortal, value => _entity.DisplayAwardOnStudentPortal = value, () => _entity.DisplayAwardOnStudentPortal, "lblDisplayAwardOnStudentPortal", "DISPLAYAWARDONSTUDENTPORTAL"));
                RenderItem(group, 7, null, null,
                    CheckBoxTemplate("chkOtherNonFederalResource", () => _entity.OtherNonFederalResource, value => _entity.OtherNonFederalResource = value, () => _entity.OtherNonFederalResource, "lblOtherNonFederalResource", "OTHERNONFEDERALRESOURCE"));
            });

            RenderGroup(items, 2, "90/10 Report Configuration", null, "18px", group =>
            {
                RenderItem(group, 0, null, null,
                    CheckBoxTemplate("chkExclude9010", () => _entity.Exclude9010, value => _entity.Exclude9010 = value, () => _entity.Exclude9010, "lblExclude9010", "EXCLUDE"));
                RenderItem(group, 1, null, null,
                    CheckBoxTemplate("chkRestrictDisbursed", () => _entity.RestrictDisbursed, value => _entity.RestrictDisbursed = value, () => _entity.RestrictDisbursed, "lblRestrictDisbursed", "RESTRICTDISBURSED"));
                // Spans both columns of the two-column group, so the nested group that follows
                // starts on a new row.
                RenderItem(group, 2, null, null,
                    CheckBoxTemplate("chkNonTitleIVFedEducationFund", () => _entity.NonTitleIVFedEducationFund, value => _entity.NonTitleIVFedEducationFund = value, () => _entity.NonTitleIVFedEducationFund, "lblNonTitleIVFedEducationFund", "NONTITLEIVFEDEDUCATIONFUND"),
                    colSpan: 2);
                // A group nested inside a group. Its classes hide both the legend and the border,
                // and with no column spacing given, FormGroup keeps its default spacing.
                RenderGroup(group, 3, null, "no-headers-form no-fieldset", null, inner =>
                {
                    RenderItem(inner, 0, null, null,
                        CheckBoxTemplate("chkCommingledFund", () => _entity.CommingledFund, value => _entity.CommingledFund = value, () => _entity.CommingledFund, "lblCommingledFund", "COMMINGLEDFUND"));
                    RenderItem(inner, 1, null, null,
                        NumericTemplate("txtNonFederalPercentage", () => _entity.NonFederalPercentage, value => _entity.NonFederalPercentage = value, () => _entity.NonFederalPercentage, "lblNonFederalPercentage", "k-checkbox-label", "NONFEDERALPERCENTAGE"));
                });
            });

            RenderGroup(items, 3, null, null, "18px", group =>
            {
                RenderItem(group, 0, "CampusList", L("CAMPUSLIST"), campus =>
                {
                    campus.OpenElement(0, "label");
                    campus.AddAttribute(1, "class", "k-label k-form-label");
                    campus.AddContent(2, L("CAMPUSES"));
                    campus.CloseElement();
                    campus.OpenComponent<CampusMultiSelect>(3);
                    // The multi-select gets the current list, and its callback replaces the list
                    // reference on _entity rather than changing the existing list.
                    campus.AddComponentParameter(4, "SelectedValues", _entity.SelectedCampuses);
                    campus.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => { _entity.SelectedCampuses = value; }));
                    campus.CloseComponent();
                });
                RenderItem(group, 1, "FundTypeId", L("FUNDTYPEID"), fundType =>
                {
                    fundType.OpenElement(0, "label");
                    fundType.AddAttribute(1, "class", "k-label k-form-label");
                    // The asterisk is appended after localization, so it appears in every
                    // language.
                    fundType.AddContent(2, $"{L("FUNDTYPE")}*");
                    fundType.CloseElement();
                    fundType.OpenComponent<FundTypeComboBox>(3);
                    fundType.AddComponentParameter(4, "SelectedValue", _entity.FundTypeId);
                    fundType.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => { _entity.FundTypeId = value; }));
                    fundType.CloseComponent();
                });
                RenderItem(group, 2, "TransactionTypeId", L("FUNDTYPEID"), transaction =>
                {
                    // The label is fixed markup text and is not localized.
                    transaction.AddMarkupContent(0, "<label class=\"k-label k-form-label\">Transaction Code</label>");
                    transaction.OpenComponent<TransactionCodeComboBox>(1);
                    transaction.AddComponentParameter(2, "SelectedValue", _entity.TransactionTypeId);
                    transaction.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => { _entity.TransactionTypeId = value; }));
                    transaction.CloseComponent();
                });
                // Only system administrators see SourceSystemRecordId, which has a form-generated
                // editor. The region sequence 3 stays fixed whether the item is emitted or not,
                // which keeps the diff aligned.
                if (_userIsAdmin)
                {
                    RenderItem(group, 3, "SourceSystemRecordId", L("SOURCESYSTEMRECORDID"), null);
                }
                // Rendering reads FundTypeId, and the combo box callback re-renders the component.
                // Picking a fund type therefore adds or removes the overpayment item at once. For
                // example, choosing type 8 shows it, and any other value hides it.
                if (_entity.FundTypeId == 8)
                {
                    RenderItem(group, 4, null, null, overpayment =>
                    {
                        overpayment.OpenElement(0, "label");
                        overpayment.AddAttribute(1, "for", "overpaymentOrder");
                        overpayment.AddContent(2, L("OVERPAYMENT_CONFIGURATION"));
                        overpayment.CloseElement();
                        overpayment.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(3);
                        overpayment.AddComponentParameter(4, "Id", "overpaymentOrder");
                        overpayment.AddComponentParameter(5, "Data", _overpaymentOrderOptions);
                        overpayment.AddComponentParameter(6, "Layout", RadioGroupLayout.Horizontal);
                        overpayment.AddComponentParameter(7, "TextField", "Name");
                        overpayment.AddComponentParameter(8, "ValueField", "Code");
                        overpayment.AddComponentParameter(9, "Enabled", _entity.FundTypeId == 8);
                        overpayment.AddComponentParameter(10, "Value", _entity.OverpaymentOrder);
                        overpayment.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _entity.OverpaymentOrder = value; }));
                        // ValueExpression tells the form's EditContext which field this input
                        // edits, so validation messages attach to OverpaymentOrder.
                        overpayment.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => _entity.OverpaymentOrder));
                        overpayment.CloseComponent();
                    });
                }
            });

            // Sits outside the groups, at top-level sequence 4. The switch receives the whole
            // model rather than a single property.
            RenderItem(items, 4, "IsActive", L("ENABLED"), active =>
            {
                active.OpenElement(0, "label");
                active.AddContent(1, L("IS_THIS_ITEM_ACTIVE"));
                active.CloseElement();
                active.OpenComponent<ActiveItemSwitch<FundEditModel>>(2);
                active.AddComponentParameter(3, "Item", _entity);
                // Replaces _entity with the model the switch hands back. The form then receives
                // that reference as Model on the next render.
                active.AddComponentParameter(4, "ItemChanged", EventCallback.Factory.Create<FundEditModel>(this, value => { _entity = value; }));
                active.CloseComponent();
            });
        }

        /// <summary>
        /// The region scopes the inner sequence numbers 0 to 5, so one helper can be called many
        /// times on the same builder without clashing sequences. Columns is always 2. A null label,
        /// class or spacing leaves out that parameter, so FormGroup uses its default for it.
        /// </summary>
        private static void RenderGroup(RenderTreeBuilder builder, int sequence, string labelText, string cssClass, string columnSpacing, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Columns", 2);
            if (labelText != null)
            {
                builder.AddComponentParameter(2, "LabelText", labelText);
            }
            if (cssClass != null)
            {
                builder.AddComponentParameter(3, "Class", cssClass);
            }
            if (columnSpacing != null)
            {
                builder.AddComponentParameter(4, "ColumnSpacing", columnSpacing);
            }
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses the same region technique as RenderGroup. Each optional argument is emitted only
        /// when supplied. The nullable enabled lets callers leave Enabled unset instead of forcing
        /// it to false.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int sequence, string field, string labelText, RenderFragment template, bool? enabled = null, int? colSpan = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            if (enabled.HasValue)
            {
                builder.AddComponentParameter(1, "Enabled", enabled.Value);
            }
            if (field != null)
            {
                builder.AddComponentParameter(2, "Field", field);
            }
            if (labelText != null)
            {
                builder.AddComponentParameter(3, "LabelText", labelText);
            }
            if (colSpan.HasValue)
            {
                builder.AddComponentParameter(4, "ColSpan", colSpan.Value);
            }
            if (template != null)
            {
                builder.AddAttribute(5, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The returned fragment calls getValue when it renders, not when it is created, so each
        /// render shows the current _entity value. setValue is wrapped in an EventCallback on this,
        /// so a change re-renders the component and can alter conditional items.
        /// </summary>
        private RenderFragment CheckBoxTemplate(string id, Func<bool> getValue, Action<bool> setValue, Expression<Func<bool>> expression, string labelFor, string labelKey) => builder =>
        {
            builder.OpenComponent<TelerikCheckBox<bool>>(0);
            builder.AddComponentParameter(1, "Id", id);
            builder.AddComponentParameter(2, "Value", getValue());
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            // The expression identifies the bound property for the form's validation, separately
            // from the getter used to read the value.
            builder.AddComponentParameter(4, "ValueExpression", expression);
            builder.CloseComponent();
            builder.OpenElement(5, "label");
            // The label's for attribute is set from the labelFor argument, and its text is
            // localized from labelKey.
            builder.AddAttribute(6, "for", labelFor);
            builder.AddAttribute(7, "class", "k-checkbox-label");
            builder.AddContent(8, L(labelKey));
            builder.CloseElement();
        };

        /// <summary>
        /// Reads and writes the value the same way as CheckBoxTemplate, but for decimal values. The
        /// label comes first with a class chosen by the caller, and the box uses the col-sm-4 width
        /// class.
        /// </summary>
        private RenderFragment NumericTemplate(string id, Func<decimal> getValue, Action<decimal> setValue, Expression<Func<decimal>> expression, string labelFor, string labelClass, string labelKey) => builder =>
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", labelFor);
            builder.AddAttribute(2, "class", labelClass);
            builder.AddContent(3, L(labelKey));
            builder.CloseElement();
            builder.OpenComponent<TelerikNumericTextBox<decimal>>(4);
            builder.AddComponentParameter(5, "Id", id);
            builder.AddComponentParameter(6, "Class", "col-sm-4");
            // Evaluated at render time, so the box always reflects the current decimal on _entity.
            builder.AddComponentParameter(7, "Value", getValue());
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddComponentParameter(9, "ValueExpression", expression);
            builder.CloseComponent();
        };
    }
}
