/*
 * Lists payments not yet deposited for one bank account and date range, lets the user tick some of
 * them and record them as one bank deposit, and on a second tab shows an account's earlier
 * deposits and the transactions inside each one. Startup loads the accounts, points both tabs at
 * the first one and loads both lists. Ledger transactions and misc receipts are merged into one
 * row type tagged "T" or "M". Complete Deposit splits the ticked rows back by that tag into one
 * deposit, posts it and reloads. The render method only reads fields that the handlers replace,
 * and static helpers build the generic Telerik controls with inferred type arguments.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.StudentAccounts.Components
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using System.Text.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared.Models.Configuration;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using Telerik.Blazor;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using Telerik.Blazor.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using Microsoft.Extensions.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Web.Shared.Framework;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
using WelreVio.Web.Shared.Common;

#line default
#line hidden
#nullable disable
    using static Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers;
    /// <summary>
    /// Routable page for listing payments that have not been banked, recording one deposit from a
    /// selection of them, and browsing earlier deposits.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/studentaccounts/deposits")]
    public class BankDeposits : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Runs on every render of this page and rebuilds the whole tree from the current field
        /// values. Whatever account, dates, lists, selection and details flag the handlers last
        /// stored is what appears. The integer passed with each frame is its sequence number, and
        /// the renderer compares old and new trees by these numbers. Each number must therefore
        /// stay fixed for its position in this method and must not be reused or computed.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Outer padded wrapper. It stays open until the tab strip is closed near the end, and
            // the style block is added after it as a sibling.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-4");
            // Header block that holds only the page title. It is closed again before the tab strip
            // starts.
            __builder.OpenElement(2, "div");
            __builder.OpenElement(3, "h5");
            // _loc returns a LocalizedString, which is written out as its text. With the default
            // resource-based localizer, a missing key shows the key name itself, such as
            // BANK_DEPOSITS.
            __builder.AddContent(4, 
#nullable restore
#line 3 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                          _loc["BANK_DEPOSITS"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            // Closes the h5 and then the div around it. Every Open call in this method needs a
            // matching Close in reverse order, or later frames end up nested under the wrong
            // parent.
            __builder.CloseElement();
            __builder.AddMarkupContent(5, "\n    ");
            // Holds the two tabs in this order: new deposits first, previous deposits second. No
            // active-tab value is bound, so the strip tracks the chosen tab itself and the page
            // never switches tabs in code.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikTabStrip>(6);
            // Child content is passed as a RenderFragment lambda with its own builder name. The
            // tab strip invokes it when it renders, so the fields read inside are read at that
            // moment.
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TabStripTab>(8);
                // Title expects a string, so the LocalizedString is cast to one before it is boxed
                // as the parameter value.
                __builder2.AddComponentParameter(9, "Title", (object)(string)(_loc["NEW"]));
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(11, "h4");
                    __builder3.AddContent(12, 
#nullable restore
#line 14 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                              _loc["NEW_DEPOSITS"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(13, "\n            ");
                    // Row that holds the account picker and both date pickers. w-full is one of
                    // the two classes defined in the style block at the end.
                    __builder3.OpenElement(14, "div");
                    __builder3.AddAttribute(15, "class", "pb-2 w-full");
                    __builder3.OpenComponent<WelreVio.Web.Shared.Common.SetupLabel>(16);
                    // For carries bankAccount, the same text that the combo box below receives
                    // through its Class parameter.
                    __builder3.AddComponentParameter(17, "For", "bankAccount");
                    // The {instid} placeholder is passed as literal text. Nothing in this
                    // component puts a value into it.
                    __builder3.AddComponentParameter(18, "Route", (string)("/settings/config/{instid}/studentaccounts/bankaccounts"));
                    // The label text is the localized account caption followed by a colon, built
                    // here by interpolation.
                    __builder3.AddComponentParameter(19, "Name", (string)($"{_loc["BANK_ACCOUNT"]}:"));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(20, "\n                ");
                    // The first tab's account is only stored when changed. The list reloads only
                    // when Get Deposits is clicked.
                    __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikComboBox_0(__builder3, 21, 22, 
#nullable restore
#line 17 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                       _bankAccountsData

#line default
#line hidden
#nullable disable
                    , 23, "300px", 24, "bankAccount", 25, "Name", 26, "Id", 27, 
#nullable restore
#line 18 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                              _firstTabBankAccountId

#line default
#line hidden
#nullable disable
                    , 28, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _firstTabBankAccountId = __value, _firstTabBankAccountId)), 29, () => _firstTabBankAccountId);
                    __builder3.AddMarkupContent(30, "\n\n\n                ");
                    // Caption for the low-date picker.
                    __builder3.OpenElement(31, "span");
                    __builder3.AddContent(32, 
#nullable restore
#line 23 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                  _loc["LOW_DATE"]

#line default
#line hidden
#nullable disable
                    );
                    // The colon is a separate text node after the caption, so the localized string
                    // itself carries no colon.
                    __builder3.AddContent(33, ": ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(34, "\n                ");
                    // Binds _lowDate two ways, with TValue inferred as DateTime. A change in the
                    // picker runs the inferred callback, which assigns the new date to the field,
                    // and a re-render follows because the callback targets this component. Nothing
                    // is queried on change: RefreshNewDepositsList reads the field on the next Get
                    // Deposits click.
                    __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikDatePicker_1(__builder3, 35, 36, "w-auto", 37, 
#nullable restore
#line 24 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                         _lowDate

#line default
#line hidden
#nullable disable
                    , 38, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _lowDate = __value, _lowDate)), 39, () => _lowDate);
                    __builder3.AddMarkupContent(40, "\n                            \n                ");
                    __builder3.OpenElement(41, "span");
                    __builder3.AddContent(42, 
#nullable restore
#line 26 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                  _loc["HIGH_DATE"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddContent(43, ": ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(44, "\n                ");
                    // Same two-way binding as the low-date picker, stored in _highDate. The two
                    // dates are never compared here, so any pair, including a low date later than
                    // the high date, reaches both services unchanged.
                    __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikDatePicker_2(__builder3, 45, 46, "w-auto", 47, 
#nullable restore
#line 27 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                           _highDate

#line default
#line hidden
#nullable disable
                    , 48, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _highDate = __value, _highDate)), 49, () => _highDate);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(50, "\n            ");
                    // Holds only the Get Deposits button, below the pickers.
                    __builder3.OpenElement(51, "div");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(52);
                    // The button's MouseEventArgs are dropped, because HandleGetDepositsClick
                    // takes none. The renderer awaits the returned task. Because the callback
                    // targets this component, the page re-renders both when the handler first
                    // yields and again after it completes.
                    __builder3.AddComponentParameter(53, "OnClick", (object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new global::System.Func<global::System.Threading.Tasks.Task>(HandleGetDepositsClick))));
                    __builder3.AddComponentParameter(54, "Class", (object)("m-2"));
                    __builder3.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(56, 
#nullable restore
#line 30 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                         _loc["GET_DEPOSITS"]

#line default
#line hidden
#nullable disable
                        );
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(57, "\n            ");
                    // Paged at 15 rows. It uses multiple selection with checkboxes, which feed
                    // _selectedNewDepositsData.
                    __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikGrid_3(__builder3, 58, 59, 
#nullable restore
#line 32 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                         true

#line default
#line hidden
#nullable disable
                    , 60, 
#nullable restore
#line 32 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                      15

#line default
#line hidden
#nullable disable
                    , 61, 
#nullable restore
#line 32 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                       true

#line default
#line hidden
#nullable disable
                    , 62, 
#nullable restore
#line 32 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                      true

#line default
#line hidden
#nullable disable
                    , 63, 
#nullable restore
#line 32 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                   true

#line default
#line hidden
#nullable disable
                    , 64, 
#nullable restore
#line 33 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                 _newDepositsData

#line default
#line hidden
#nullable disable
                    , 65, 
#nullable restore
#line 34 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                   GridSelectionMode.Multiple

#line default
#line hidden
#nullable disable
                    , 66, 
#nullable restore
#line 35 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                 GridFilterMode.FilterMenu

#line default
#line hidden
#nullable disable
                    , 67, 
#nullable restore
#line 36 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                          true

#line default
#line hidden
#nullable disable
                    , 68, 
#nullable restore
#line 37 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                     _selectedNewDepositsData

#line default
#line hidden
#nullable disable
                    , 69, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IEnumerable<WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankDepositTransactionsListModel>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _selectedNewDepositsData = __value, _selectedNewDepositsData)), 70, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Export settings for the new-deposits grid. The toolbar's ExcelExport
                        // command button starts the download with them.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(71);
                        // FileName is a fixed literal, so every export from this grid is offered
                        // under the same name, whatever account or dates are shown.
                        __builder4.AddComponentParameter(72, "FileName", (object)("studentfirst-newdeposits-list"));
                        // AllPages makes the export include every row, not just the current page.
                        __builder4.AddComponentParameter(73, "AllPages", (object)(true));
                        __builder4.CloseComponent();
                    }
                    ), 74, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        
#nullable restore
#line 44 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                     // In read-only mode the toolbar still offers export and search, but not
                     // Complete Deposit.
                     if (!isReadonly)
                    {

#line default
#line hidden
#nullable disable
                            // This button has no Command, so the grid runs no built-in action for
                            // it. The click goes only to OnClick.
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(75);
                            // The GridCommandEventArgs are ignored because
                            // HandleCompleteDepositClick takes no parameters. The handler works
                            // only from _selectedNewDepositsData and _firstTabBankAccountId.
                            __builder4.AddComponentParameter(76, "OnClick", (object)(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Telerik.Blazor.Components.GridCommandEventArgs>(this, new global::System.Func<global::System.Threading.Tasks.Task>(HandleCompleteDepositClick))));
                            // A null selection makes the comparison false, so the button stays
                            // disabled until at least one row is checked.
                            __builder4.AddComponentParameter(77, "Enabled", (object)(
#nullable restore
#line 46 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                     _selectedNewDepositsData?.Count() > 0

#line default
#line hidden
#nullable disable
                            ));
                            __builder4.AddAttribute(78, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(79, 
#nullable restore
#line 47 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                       _loc["COMPLETE_DEPOSIT"]

#line default
#line hidden
#nullable disable
                                );
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        // The k-toolbar-spacer span takes up the free width. It pushes the export
                        // button and the search box to the right end of the toolbar, while
                        // Complete Deposit stays on the left.
                        __builder4.AddMarkupContent(80, "<span class=\"k-toolbar-spacer\"></span>\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(81);
                        // The ExcelExport command starts the grid's built-in export, set up by the
                        // GridExcelExport settings above, so this button needs no OnClick.
                        __builder4.AddComponentParameter(82, "Command", (object)("ExcelExport"));
                        __builder4.AddAttribute(83, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The button shows only a green spreadsheet icon and no text.
                            __builder5.AddMarkupContent(84, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(85, "\n                        ");
                        // Search box that narrows the rows by the typed text. It works on the
                        // already loaded list and makes no service call.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(86);
                        __builder4.CloseComponent();
                    }
                    ), 87, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Checkbox column. With MultiSelectWithCheckbox set on the grid, it drives
                        // the selection that flows back into _selectedNewDepositsData through
                        // SelectedItemsChanged.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCheckboxColumn>(88);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(89, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(90);
                        // Sorting and filtering on this column act on the FullName field named
                        // here, not on the text the template displays.
                        __builder4.AddComponentParameter(91, "Field", (object)("FullName"));
                        __builder4.AddComponentParameter(92, "Title", (object)(string)(_loc["NAME"]));
                        __builder4.AddAttribute(93, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            // Each cell template receives its row as object. The cast matches the
                            // grid's item type, BankDepositTransactionsListModel, which is
                            // inferred from _newDepositsData.
                            var item = (BankDepositTransactionsListModel)context;
#nullable restore
#line 70 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                       
                            // A StudentId of 0 marks a misc receipt row, or a ledger row without a
                            // student. Such a row links to the receipt instead of the student.
                            if (item.StudentId > 0)
                            {

#line default
#line hidden
#nullable disable
                                // A button styled as a link, so it acts on click instead of
                                // following an href.
                                __builder5.OpenElement(94, "button");
                                __builder5.AddAttribute(95, "style", "white-space: nowrap;");
                                // The tooltip tells the user that the student opens in a new
                                // browser tab.
                                __builder5.AddAttribute(96, "title", (string)(_loc["SHOW_STUDENT_IN_NEW_TAB"]));
                                // The lambda captures this row's item, so each button opens its
                                // own student. StudentId is read at click time.
                                __builder5.AddAttribute(97, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 73 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                           () => HandleStudentNameClick(item.StudentId)

#line default
#line hidden
#nullable disable
                                ));
                                __builder5.AddAttribute(98, "class", "btn btn-link");
                                __builder5.AddMarkupContent(99, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                                __builder5.AddContent(100, 
#nullable restore
#line 75 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                                   item.FullName

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
                                // Same button markup as the student branch, but with the receipt
                                // tooltip and the receipt click handler.
                                __builder5.OpenElement(101, "button");
                                __builder5.AddAttribute(102, "style", "white-space: nowrap;");
                                __builder5.AddAttribute(103, "title", (string)(_loc["SHOW_RECEIPT_IN_NEW_TAB"]));
                                // item.Id is the Id copied from the source row in
                                // RefreshNewDepositsList. For an "M" row, it is the misc receipt
                                // transaction's own id.
                                __builder5.AddAttribute(104, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 79 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                             () => HandleReceiptDescriptionClick(item.Id)

#line default
#line hidden
#nullable disable
                                ));
                                __builder5.AddAttribute(105, "class", "btn btn-link");
                                __builder5.AddMarkupContent(106, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                                // Receipt rows show their Description as the link text.
                                __builder5.AddContent(107, 
#nullable restore
#line 81 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                                         item.Description

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                        
#line default
#line hidden
#nullable disable
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(108, "        \n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(109);
                        // Only ledger rows get a StudentIdentifier in RefreshNewDepositsList.
                        // Receipt rows leave it unset.
                        __builder4.AddComponentParameter(110, "Field", (object)("StudentIdentifier"));
                        __builder4.AddComponentParameter(111, "Title", (object)(string)(_loc["STUDENT_NUMBER"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(112, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(113);
                        // TransactionNumber is also filled only for ledger rows. Receipt rows
                        // carry a ReceiptNumber, which has no column in this grid.
                        __builder4.AddComponentParameter(114, "Field", (object)("TransactionNumber"));
                        __builder4.AddComponentParameter(115, "Title", (object)(string)(_loc["TRANSACTION_NUMBER"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(116, "                 \n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(117);
                        __builder4.AddComponentParameter(118, "Field", (object)("Description"));
                        __builder4.AddComponentParameter(119, "Title", (object)(string)(_loc["DESCRIPTION"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(120, "              \n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(121);
                        // Shows Reference, which RefreshNewDepositsList copies from each source
                        // row's ReferenceNumber for both kinds of row.
                        __builder4.AddComponentParameter(122, "Field", (object)("Reference"));
                        __builder4.AddComponentParameter(123, "Title", (object)(string)(_loc["REFERENCE_N"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(124, "              \n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(125);
                        // The template changes only the displayed text. Sorting and date filtering
                        // still use the TransactionDate value itself.
                        __builder4.AddComponentParameter(126, "Field", (object)("TransactionDate"));
                        __builder4.AddComponentParameter(127, "Title", (object)(string)(_loc["DATE"]));
                        __builder4.AddAttribute(128, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            // Same row cast as in the name column, here named e.
                            var e = (BankDepositTransactionsListModel)context;
                            __builder5.OpenElement(129, "span");
                            // Dates are shown in the current culture's short date format.
                            __builder5.AddContent(130, e.TransactionDate.ToShortDateString());
                            __builder5.CloseElement();
                        
#line default
#line hidden
#nullable disable
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(131, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(132);
                        // Amount is each row's own value. The deposit total is summed from the
                        // selected rows only when Complete Deposit is clicked. With en-US as the
                        // current culture, 125.5 shows as $125.50.
                        __builder4.AddComponentParameter(133, "Field", (object)("Amount"));
                        __builder4.AddComponentParameter(134, "Title", (object)(string)(_loc["TOTAL"]));
                        // Amounts are formatted as currency in the current culture.
                        __builder4.AddComponentParameter(135, "DisplayFormat", (object)("{0:c}"));
                        __builder4.CloseComponent();
                    }
                    ));
                    // Empty spacer div with vertical padding below the grid.
                    __builder3.AddMarkupContent(136, "\n            <div class=\"py-4\"></div>");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(137, "\n        ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TabStripTab>(138);
                // Second tab, for deposits already recorded.
                __builder2.AddComponentParameter(139, "Title", (object)(string)(_loc["PREVIOUS"]));
                __builder2.AddAttribute(140, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(141, "h4");
                    __builder3.AddContent(142, 
#nullable restore
#line 108 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                              _loc["PREVIOUS_DEPOSITS"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(143, "\n            ");
                    __builder3.OpenElement(144, "div");
                    __builder3.AddAttribute(145, "class", "pb-2");
                    __builder3.OpenComponent<WelreVio.Web.Shared.Common.SetupLabel>(146);
                    // For carries bankAccountPrev, the same text that the second tab's combo box
                    // below gets as its Class.
                    __builder3.AddComponentParameter(147, "For", "bankAccountPrev");
                    __builder3.AddComponentParameter(148, "Route", (string)("/settings/config/{instid}/studentaccounts/bankaccounts"));
                    // Same caption as on the first tab.
                    __builder3.AddComponentParameter(149, "Name", (string)($"{_loc["BANK_ACCOUNT"]}:"));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(150, "\n                ");
                    // Changing the account on the second tab reloads the previous deposits at once
                    // through OnChange.
                    __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikComboBox_4(__builder3, 151, 152, 
#nullable restore
#line 110 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                       _bankAccountsData

#line default
#line hidden
#nullable disable
                    , 153, "300px", 154, "bankAccountPrev", 155, "Name", 156, "Id", 157, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, 
#nullable restore
#line 111 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                      HandleGetPrevDeposits

#line default
#line hidden
#nullable disable
                    ), 158, 
#nullable restore
#line 111 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                               _secondTabBankAccountId

#line default
#line hidden
#nullable disable
                    , 159, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _secondTabBankAccountId = __value, _secondTabBankAccountId)), 160, () => _secondTabBankAccountId);
                    // Closes the account row. Either the deposits grid or the details card follows
                    // it.
                    __builder3.CloseElement();
                    
#nullable restore
#line 113 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                     // Shown only while no deposit's details are open.
                     if (_showTransactionDetails == false)
                    {

#line default
#line hidden
#nullable disable
                        // Deposits grid bound to _previousDepositsData, with single selection and
                        // no SelectedItems binding, so selecting a row only highlights it. A
                        // deposit is opened through the account link in its first column. The last
                        // argument captures the grid into previousDepositsGrid, so that
                        // RefreshPreviousDepositsList can rebind it.
                        __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikGrid_5(__builder3, 161, 162, 
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                         true

#line default
#line hidden
#nullable disable
                        , 163, 
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                          15

#line default
#line hidden
#nullable disable
                        , 164, 
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                           true

#line default
#line hidden
#nullable disable
                        , 165, 
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                          true

#line default
#line hidden
#nullable disable
                        , 166, 
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                       true

#line default
#line hidden
#nullable disable
                        , 167, 
#nullable restore
#line 116 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                 _previousDepositsData

#line default
#line hidden
#nullable disable
                        , 168, 
#nullable restore
#line 117 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                   GridSelectionMode.Single

#line default
#line hidden
#nullable disable
                        , 169, 
#nullable restore
#line 118 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                 GridFilterMode.FilterMenu

#line default
#line hidden
#nullable disable
                        , 170, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // Export settings for the deposits list, used by the ExcelExport
                            // command button in this grid's toolbar.
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(171);
                            __builder4.AddComponentParameter(172, "FileName", (object)("studentfirst-bankdeposits-list"));
                            // AllPages puts every deposit into the export, not only the 15 rows on
                            // the current page.
                            __builder4.AddComponentParameter(173, "AllPages", (object)(true));
                            __builder4.CloseComponent();
                        }
                        ), 174, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // This toolbar has no Complete Deposit button. The spacer pushes
                            // export and search to the right end.
                            __builder4.AddMarkupContent(175, "<span class=\"k-toolbar-spacer\"></span>\n                            ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(176);
                            __builder4.AddComponentParameter(177, "Command", (object)("ExcelExport"));
                            __builder4.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddMarkupContent(179, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(180, "\n                            ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(181);
                            __builder4.CloseComponent();
                        }
                        ), 182, (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(183);
                            __builder4.AddComponentParameter(184, "Field", (object)("BankAccountName"));
                            // The column's Field is BankAccountName, so sorting and filtering use
                            // the name while the template turns it into a link.
                            __builder4.AddComponentParameter(185, "Title", (object)(string)(_loc["BANK_ACCOUNT"]));
                            __builder4.AddAttribute(186, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                                // Rows here are BankDepositListModel, the same type that
                                // HandleCompleteDepositClick builds and posts.
                                var item = (BankDepositListModel)context;
                                // Clicking the account name opens that deposit's transactions in
                                // place of this grid.
                                __builder5.OpenElement(187, "button");
                                __builder5.AddAttribute(188, "style", "white-space: nowrap;");
                                __builder5.AddAttribute(189, "class", "btn btn-link");
                                // Passes the clicked row's Id as the deposit id. The lambda
                                // captures the row, so each link opens its own deposit.
                                __builder5.AddAttribute(190, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 130 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                             () => HandleOpenDetails(item.Id)

#line default
#line hidden
#nullable disable
                                ));
                                __builder5.AddContent(191, 
#nullable restore
#line 130 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                item.BankAccountName

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(192, "   \n                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(193);
                            __builder4.AddComponentParameter(194, "Field", (object)("DepositDate"));
                            __builder4.AddComponentParameter(195, "Title", (object)(string)(_loc["DEPOSIT_DATE"]));
                            __builder4.AddAttribute(196, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                                var e = (BankDepositListModel)context;
                                __builder5.OpenElement(197, "span");
                                __builder5.AddContent(198, e.DepositDate.ToShortDateString());
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(199, "\n                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(200);
                            __builder4.AddComponentParameter(201, "Field", (object)("CampusName"));
                            __builder4.AddComponentParameter(202, "Title", (object)(string)(_loc["CAMPUS"]));
                            // Campus is filtered by picking from a checkbox list of existing
                            // values.
                            __builder4.AddComponentParameter(203, "FilterMenuType", (object)((Telerik.Blazor.FilterMenuType?)(Telerik.Blazor.FilterMenuType.CheckBoxList)));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(204, "     \n                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(205);
                            // Total is the sum stored with each deposit, shown as currency like
                            // the amount columns in the other grids.
                            __builder4.AddComponentParameter(206, "Field", (object)("Total"));
                            __builder4.AddComponentParameter(207, "Title", (object)(string)(_loc["TOTAL"]));
                            __builder4.AddComponentParameter(208, "DisplayFormat", (object)("{0:c}"));
                            __builder4.CloseComponent();
                        }
                        ), 209, (global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Action<global::Telerik.Blazor.Components.TelerikGrid<global::WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankDepositListModel>>>(
#nullable restore
#line 115 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                                                                                                                       __value => previousDepositsGrid = __value

#line default
#line hidden
#nullable disable
                        )));
                    }
                    
#nullable restore
#line 210 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                     // When the card closes, this block drops out and the deposits-grid block
                     // above renders again as a new grid instance. That instance starts on its
                     // first page with no earlier sorting, filtering or search, and
                     // previousDepositsGrid is captured again.
                     if (_showTransactionDetails == true)
                    {

#line default
#line hidden
#nullable disable
                        __builder3.OpenElement(210, "div");
                        __builder3.AddAttribute(211, "class", "pt-2");
                        // The card wraps a header with the close control and a body that holds the
                        // transactions grid.
                        __builder3.OpenComponent<Telerik.Blazor.Components.TelerikCard>(212);
                        __builder3.AddAttribute(213, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<Telerik.Blazor.Components.CardHeader>(214);
                            __builder4.AddAttribute(215, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(216, "span");
                                // A plain Action lambda. The page still re-renders after it runs,
                                // because the callback targets this component, and that render
                                // swaps the card back for the deposits grid.
                                __builder5.AddAttribute(217, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (() =>
                                {
                                    // Closing the card only changes the flag. The deposits grid
                                    // returns without reloading its data.
                                    _showTransactionDetails = false;
                                }
                                )));
                                // The tooltip text is a fixed English literal, not looked up
                                // through _loc.
                                __builder5.AddAttribute(218, "title", "Close");
                                __builder5.AddAttribute(219, "style", "float: right; cursor: pointer;");
                                // Large close icon. The whole span, floated right in the header,
                                // is the click target.
                                __builder5.AddMarkupContent(220, "<i class=\"fal fa-2x fa-window-close\"></i>");
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(221, "\n                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.CardBody>(222);
                            __builder4.AddAttribute(223, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                // Details grid bound to _depositDetailsData, which is null until
                                // the first HandleOpenDetails call returns. It has no paging and
                                // no component reference, so it changes only when that field gets
                                // a new value and the page re-renders.
                                __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits.TypeInference.CreateTelerikGrid_6(__builder5, 224, 225, 
#nullable restore
#line 225 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                         _depositDetailsData

#line default
#line hidden
#nullable disable
                                , 226, 
#nullable restore
#line 226 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                     true

#line default
#line hidden
#nullable disable
                                , 227, 
#nullable restore
#line 226 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                      true

#line default
#line hidden
#nullable disable
                                , 228, 
#nullable restore
#line 226 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                     true

#line default
#line hidden
#nullable disable
                                , 229, 
#nullable restore
#line 226 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                  true

#line default
#line hidden
#nullable disable
                                , 230, 
#nullable restore
#line 227 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                   GridSelectionMode.Single

#line default
#line hidden
#nullable disable
                                , 231, 
#nullable restore
#line 228 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                 GridFilterMode.FilterMenu

#line default
#line hidden
#nullable disable
                                , 232, (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(233);
                                    // Fixed export name, used for the details of whichever deposit
                                    // is open.
                                    __builder6.AddComponentParameter(234, "FileName", (object)("studentfirst-bankdepositdetailss-list"));
                                    // This grid has no paging, so the export covers every detail
                                    // row that is loaded.
                                    __builder6.AddComponentParameter(235, "AllPages", (object)(true));
                                    __builder6.CloseComponent();
                                }
                                ), 236, (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    // Same toolbar layout as the other two grids: a spacer, the
                                    // export icon button, then the search box, with no other
                                    // commands.
                                    __builder6.AddMarkupContent(237, "<span class=\"k-toolbar-spacer\"></span>\n                                        ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(238);
                                    __builder6.AddComponentParameter(239, "Command", (object)("ExcelExport"));
                                    __builder6.AddAttribute(240, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddMarkupContent(241, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(242, "\n                                        ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(243);
                                    __builder6.CloseComponent();
                                }
                                ), 244, (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(245);
                                    // The template shows either the student link or the receipt
                                    // link, but sorting and filtering still use FullName.
                                    __builder6.AddComponentParameter(246, "Field", (object)("FullName"));
                                    __builder6.AddComponentParameter(247, "Title", (object)(string)(_loc["NAME"]));
                                    __builder6.AddAttribute(248, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder7) => {
                                        // Detail rows are AccountLedgerTransactionModel, so the
                                        // cast differs from the one in the new-deposits grid even
                                        // though the template markup is the same.
                                        var item = (AccountLedgerTransactionModel)context;
#nullable restore
#line 241 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                           
                                                // StudentId is nullable on ledger models, so it is
                                                // checked for null before .Value is read.
                                                if (item.StudentId != null &&
                                                    item.StudentId > 0)
                                                {

#line default
#line hidden
#nullable disable
                                                    // Same link button as in the new-deposits grid, here
                                                    // for detail rows that carry a student.
                                                    __builder7.OpenElement(249, "button");
                                                    __builder7.AddAttribute(250, "style", "white-space: nowrap;");
                                                    __builder7.AddAttribute(251, "title", (string)(_loc["SHOW_STUDENT_IN_NEW_TAB"]));
                                                    // The lambda reads .Value at click time, on the same
                                                    // captured item whose StudentId passed the check
                                                    // when this row rendered.
                                                    __builder7.AddAttribute(252, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 248 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                   () => HandleStudentNameClick(item.StudentId.Value)

#line default
#line hidden
#nullable disable
                                    ));
                                    __builder7.AddAttribute(253, "class", "btn btn-link");
                                    __builder7.AddMarkupContent(254, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                                    __builder7.AddContent(255, 
#nullable restore
#line 250 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                                           item.FullName

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.CloseElement();
                                }
                                else
                                {

#line default
#line hidden
#nullable disable
                                    // Fallback for detail rows whose StudentId is null or not
                                    // above 0.
                                    __builder7.OpenElement(256, "button");
                                    __builder7.AddAttribute(257, "style", "white-space: nowrap;");
                                    __builder7.AddAttribute(258, "title", (string)(_loc["SHOW_RECEIPT_IN_NEW_TAB"]));
                                    // Here item.Id is the detail row's Id as
                                    // GetBankDepositDetailsAsync returned it, and it goes into the
                                    // misc receipt path.
                                    __builder7.AddAttribute(259, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 254 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                     () => HandleReceiptDescriptionClick(item.Id)

#line default
#line hidden
#nullable disable
                                    ));
                                    __builder7.AddAttribute(260, "class", "btn btn-link");
                                    __builder7.AddMarkupContent(261, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                                    __builder7.AddContent(262, 
#nullable restore
#line 256 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
                                                                                                                             item.Description

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.CloseElement();
                                }
                            
#line default
#line hidden
#nullable disable
                                        }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(263, "        \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(264);
                                    __builder6.AddComponentParameter(265, "Field", (object)("StudentIdentifier"));
                                    __builder6.AddComponentParameter(266, "Title", (object)(string)(_loc["STUDENT_NUMBER"]));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(267, "   \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(268);
                                    __builder6.AddComponentParameter(269, "Field", (object)("TransactionNumber"));
                                    __builder6.AddComponentParameter(270, "Title", (object)(string)(_loc["TRANSACTION_NUMBER"]));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(271, "                 \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(272);
                                    __builder6.AddComponentParameter(273, "Field", (object)("Description"));
                                    __builder6.AddComponentParameter(274, "Title", (object)(string)(_loc["DESCRIPTION"]));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(275, "              \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(276);
                                    __builder6.AddComponentParameter(277, "Field", (object)("TransactionTypeName"));
                                    // Only this grid has a transaction type name. The new-deposits
                                    // rows carry just a TransactionTypeId.
                                    __builder6.AddComponentParameter(278, "Title", (object)(string)(_loc["TRANSACTION_TYPE"]));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(279, "              \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(280);
                                    // The field is named ReferenceNumber here, because this grid's
                                    // model keeps the name that the new-deposits rows shorten to
                                    // Reference.
                                    __builder6.AddComponentParameter(281, "Field", (object)("ReferenceNumber"));
                                    __builder6.AddComponentParameter(282, "Title", (object)(string)(_loc["REFERENCE_N"]));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(283, "              \n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(284);
                                    __builder6.AddComponentParameter(285, "Field", (object)("TransactionDate"));
                                    __builder6.AddComponentParameter(286, "Title", (object)(string)(_loc["DATE"]));
                                    __builder6.AddAttribute(287, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder7) => {
                                        var e = (AccountLedgerTransactionModel)context;
                                        __builder7.OpenElement(288, "span");
                                        __builder7.AddContent(289, e.TransactionDate.ToShortDateString());
                                        __builder7.CloseElement();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(290, "\n                                    ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.GridColumn>(291);
                                    __builder6.AddComponentParameter(292, "Field", (object)("Amount"));
                                    __builder6.AddComponentParameter(293, "Title", (object)(string)(_loc["TOTAL"]));
                                    // Amount per transaction, in the current culture's currency
                                    // format.
                                    __builder6.AddComponentParameter(294, "DisplayFormat", (object)("{0:c}"));
                                    __builder6.CloseComponent();
                                }
                                ));
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }
                    
#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // Closes the outer padded div, the first element this method opens.
            __builder.CloseElement();
            __builder.AddMarkupContent(295, "\n");
            // Helper classes used by the date pickers and the account row above.
            __builder.AddMarkupContent(296, "<style>\n    .w-auto {\n        width: auto;\n    }\n    .w-full {\n        width: 100%;\n    }\n</style>");
        }
        #pragma warning restore 1998

#nullable restore
#line 294 "/DATA/sis/webapp/WelreVio.Sis.WebApp.Student/BlazorServer/Pages/StudentAccounts/Components/BankDeposits.razor"
       
    /// <summary>
    /// Supplied by an ancestor component. The handlers call it directly to report results.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    /// <summary>
    /// Cascaded from an ancestor. When true, the Complete Deposit button is not rendered at all.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Used only by HandleDetailItemClick for navigation in the same tab. The new-tab links go
    /// through jsRuntime instead.
    /// </summary>
    [Inject] NavigationManager _navigationManager { get; set; }
    /// <summary>
    /// Supplies every caption and most notification texts. The exceptions are the success and error
    /// messages in HandleCompleteDepositClick and the close tooltip, which are literals.
    /// </summary>
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// Used to call window.open for the student and receipt links.
    /// </summary>
    [Inject] IJSRuntime jsRuntime { get; set; }
    [Inject] IHttpClientFactory _httpClientFactory { get; set; }
    /// <summary>
    /// Queried only for undeposited misc receipts, with the same account and dates as the ledger
    /// query.
    /// </summary>
    [Inject] IMiscReceiptTransactionsService _miscReceiptTrxService { get; set; }
    /// <summary>
    /// Queried only for undeposited ledger transactions.
    /// </summary>
    [Inject] ITransactionsService _transactionsService { get; set; }
    /// <summary>
    /// Provides the account list, an account's earlier deposits, one deposit's details, and the
    /// call that posts a new deposit.
    /// </summary>
    [Inject] IBankAccountsService _bankAccountService { get; set; }

    /// <summary>
    /// Data of the new-deposits grid. It is null until the first refresh begins, then replaced as a
    /// whole on each refresh rather than changed in place.
    /// </summary>
    List<BankDepositTransactionsListModel>? _newDepositsData { get; set; }
    /// <summary>
    /// Two-way bound to the grid's checkbox selection. It stays null until the user selects rows.
    /// </summary>
    IEnumerable<BankDepositTransactionsListModel>? _selectedNewDepositsData { get; set; }

    /// <summary>
    /// Transactions of the deposit opened on the second tab. The field is replaced on each
    /// HandleOpenDetails call and kept after the card is closed.
    /// </summary>
    IEnumerable<AccountLedgerTransactionModel>? _depositDetailsData { get; set; }

    /// <summary>
    /// Deposits of the account chosen on the second tab, replaced on each
    /// RefreshPreviousDepositsList call.
    /// </summary>
    IEnumerable<BankDepositListModel>? _previousDepositsData { get; set; }
    /// <summary>
    /// Holds the deposits grid instance captured during rendering. It is replaced each time the
    /// grid block renders as a new instance.
    /// </summary>
    TelerikGrid<BankDepositListModel> previousDepositsGrid { get; set; }

    /// <summary>
    /// Items of both combo boxes, shown by Name and valued by Id. HandleCompleteDepositClick also
    /// looks up the chosen account's name here.
    /// </summary>
    List<BankAccountListModel>? _bankAccountsData { get; set; }

    /// <summary>
    /// Account of the first tab, bound to its combo box. It feeds both undeposited queries and the
    /// posted deposit, and it stays 0 when no accounts exist.
    /// </summary>
    int _firstTabBankAccountId { get; set; }
    /// <summary>
    /// This is separate from _firstTabBankAccountId, so each tab can show a different account.
    /// </summary>
    int _secondTabBankAccountId { get; set; }
    int _selectedItemId { get; set; }

    /// <summary>
    /// Both dates start as DateTime.MinValue until the user picks a date, and the first-load query
    /// uses those values.
    /// </summary>
    DateTime _lowDate { get; set; }
    DateTime _highDate { get; set; }

    /// <summary>
    /// Switches the second tab between the deposits grid and the details card. Only one of the two
    /// is rendered at a time.
    /// </summary>
    bool _showTransactionDetails { get; set; }

    /// <summary>
    /// Loads the bank accounts first, because both lists are queried by the selected account id.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Awaited before anything else. The first render happens at this await, before any
        // accounts or rows are loaded.
        _bankAccountsData = await _bankAccountService.GetListAsync();

        // Both tabs start on the first account returned. With no accounts, both ids stay 0 and the
        // lists are still requested with 0.
        if (_bankAccountsData.Count() > 0)
        {
            // Takes the first account in the order the service returns them. For example, accounts
            // with ids 7 and 3, in that order, put both tabs on 7.
            _firstTabBankAccountId = _bankAccountsData.ElementAt(0).Id;
            _secondTabBankAccountId = _bankAccountsData.ElementAt(0).Id;
        }

        // The new-deposits list loads before the previous-deposits list.
        await RefreshNewDepositsList();
        // Starts only after the new-deposits refresh, with its notification, has finished. If that
        // refresh throws, this list is not loaded at all.
        await RefreshPreviousDepositsList();
    }

    /// <summary>
    /// Target of the Get Deposits button. It reloads with whatever account and dates are stored at
    /// click time.
    /// </summary>
    private async Task HandleGetDepositsClick()
    {
        await RefreshNewDepositsList();
    }

    /// <summary>
    /// OnChange target of the second tab's combo box. It ignores the value that OnChange passes and
    /// reads _secondTabBankAccountId instead, so it relies on the two-way binding having already
    /// stored the chosen id.
    /// </summary>
    private async Task HandleGetPrevDeposits()
    {
        await RefreshPreviousDepositsList();
    }

    /// <summary>
    /// Called at startup, by Get Deposits, and after a successful post. It reads
    /// _firstTabBankAccountId, _lowDate and _highDate at call time, so a change in the pickers
    /// takes effect only on the next call.
    /// </summary>
    private async Task RefreshNewDepositsList()
    {
        // The list is replaced before the awaits, so the grid shows an empty list while loading.
        // If a service call throws, the list stays empty. The selection goes with the old rows, so
        // Complete Deposit cannot post rows of another account or dates.
        _newDepositsData = new List<BankDepositTransactionsListModel>();
        _selectedNewDepositsData = null;

        // Ledger transactions and misc receipts are both queried with the same account and date
        // range. Their results are merged into one grid.
        var accLedgerData = (await _transactionsService.GetUndepositedTransactionsAsync(_firstTabBankAccountId, _lowDate, _highDate)).ToList();

        // Starts only after the ledger query has returned. The two queries run one after the
        // other, not in parallel, and the ledger rows come first in the merged list.
        var miscReceiptsData = (await _miscReceiptTrxService.GetUndepositedTransactionsAsync(_firstTabBankAccountId, _lowDate, _highDate)).ToList();

        // Rows are gathered in a separate local list. The field keeps the empty list set above
        // until the assignment after both loops.
        List<BankDepositTransactionsListModel> _depositTransactions = new List<BankDepositTransactionsListModel>();

        // Ledger rows are tagged "T". HandleCompleteDepositClick uses this tag to send them back
        // as AccountLedgerTransactionModel.
        foreach (var item in accLedgerData)
        {
            // A null StudentId becomes 0. In the name column, 0 shows a receipt link instead of a
            // student link.
            _depositTransactions.Add(new BankDepositTransactionsListModel()
            {
                AccountLedgerId = item.AccountLedgerId,
                Amount = item.Amount,
                BankAccountId = item.BankAccountId,
                Description = item.Description,
                FullName = item.FullName,
                Id = item.Id,
                Reference = item.ReferenceNumber,
                StudentIdentifier = item.StudentIdentifier,
                TermId = item.TermId,
                TransactionDate = item.TransactionDate,
                TransactionNumber = item.TransactionNumber,
                TransactionTypeId = item.TransactionTypeId,
                StudentId = item.StudentId ?? 0,
                BankDepositTransactionType = "T"
            });
        }

        // Misc receipts are tagged "M". StudentId is left at its default of 0, so the name column
        // links these rows to the receipt page.
        foreach (var item in miscReceiptsData)
        {
            // FullName is filled from Description, so that sorting, filtering and searching on the
            // name column also work for receipt rows.
            _depositTransactions.Add(new BankDepositTransactionsListModel()
            {
                Amount = item.Amount,
                BankAccountId = item.BankAccountId,
                CampusId = item.CampusId,
                Description = item.Description,
                Id = item.Id,
                Reference = item.ReferenceNumber,
                TermId = item.TermId,
                TransactionDate = item.TransactionDate,
                ReceiptNumber = item.ReceiptNumber,
                FullName = item.Description,
                BankDepositTransactionType = "M"
            });
        }

        // Assigning a new list object, instead of adding to the old one, gives the grid a new Data
        // reference to rebind on the next render.
        _newDepositsData = _depositTransactions;

        // Every refresh shows a notification, including the refresh on first load. An empty result
        // gives a warning instead of an error.
        if (_depositTransactions.Count == 0)
        {
            // Reached only when both queries returned no rows, for example for a date range with
            // no payments. The grid then shows the empty list.
            notifier.ShowWarning(_loc["NO_TRANSACTIONS_FOUND_FOR_DEPOSIT"]);
        }
        else
        {
            // Reached with one or more rows from either source. The message does not include the
            // count.
            notifier.ShowSuccess(_loc["DEPOSIT_TRANSACTIONS_FOUND"]);
        }
    }

    /// <summary>
    /// Called only at startup and by the second tab's OnChange. Completing a deposit on the first
    /// tab does not call it.
    /// </summary>
    private async Task RefreshPreviousDepositsList()
    {
        // Reads deposits for the account chosen on the second tab only. The date range on the
        // first tab has no effect here.
        _previousDepositsData = (await _bankAccountService.GetBankDepositsAsync(_secondTabBankAccountId)).ToList();

        // Rebind makes the grid re-read _previousDepositsData after the list is replaced; before
        // its tab is first shown the grid is not rendered yet and reads the list when it is.
        previousDepositsGrid?.Rebind();
    }

    /// <summary>
    /// Navigates in the current tab. The path has no leading slash, so NavigationManager resolves
    /// it against the app's base URI.
    /// </summary>
    private void HandleDetailItemClick(int id)
    {
        _navigationManager.NavigateTo($"students/{id}/account");
    }

    /// <summary>
    /// Opens the student's account page in a new browser tab through window.open, so the current
    /// page and its selection stay in place.
    /// </summary>
    private async Task HandleStudentNameClick(int studentId)
    {
        // The leading slash makes the path root-relative, so window.open resolves it against the
        // site origin, whatever the current page's path is.
        string url = $"/students/{studentId}/account";
        // The identifier open is looked up on window, and "_blank" asks for a new tab or window.
        // The returned window object is discarded.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// The id here is the misc receipt transaction id, used to open that receipt in a new browser
    /// tab.
    /// </summary>
    private async Task HandleReceiptDescriptionClick(int id)
    {
        // Root-relative path to the misc receipt page, built the same way as the student link.
        string url = $"/studentaccounts/misccash/{id}";
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// The flag is set before the await, so the details card replaces the deposits grid at once and
    /// is filled when the call returns.
    /// </summary>
    private async Task HandleOpenDetails(int depositId)
    {
        _showTransactionDetails = true;
        // Details are looked up with the account chosen on the second tab together with the
        // clicked deposit id.
        _depositDetailsData = await _bankAccountService.GetBankDepositDetailsAsync(_secondTabBankAccountId, depositId);

        // StateHasChanged triggers a new render once _depositDetailsData holds the loaded rows.
        StateHasChanged();
    }

    /// <summary>
    /// Builds one deposit from the checked rows, posts it for the first tab's account, and reloads
    /// the undeposited list on success. It reads _selectedNewDepositsData and
    /// _firstTabBankAccountId as they stand at click time.
    /// </summary>
    private async Task HandleCompleteDepositClick()
    {
        // The button that calls this handler is enabled only when at least one row is selected.
        // Given the rows 125.50 and 74.50, depositTotal is 200.00.
        var depositTotal = _selectedNewDepositsData.Sum(x => x.Amount);
        // FirstOrDefault returns null when no loaded account has this id, as with id 0 when the
        // account list came back empty. The name passed below is then null.
        var bankAccount = _bankAccountsData.FirstOrDefault(x => x.Id == _firstTabBankAccountId);
        
        // The deposit is dated with the server's local date at the moment of the click, not with
        // any transaction date. The last argument is always an empty string.
        BankDepositListModel bankDeposit = new BankDepositListModel(_firstTabBankAccountId, DateOnly.FromDateTime(DateTime.Now), depositTotal,
                                                                    bankAccount?.Name,
                                                                    string.Empty);
      
        // Each selected row goes into one of two lists, according to the source tag set in
        // RefreshNewDepositsList. "T" rows go to ledger transactions and "M" rows go to misc
        // receipts. A row with any other tag is not included in either list, but its amount is
        // still counted in depositTotal.
        foreach (var item in _selectedNewDepositsData)
        {
            // Plain string equality, so the tag must be exactly "T". Rows only ever get "T" or "M"
            // in RefreshNewDepositsList.
            if (item.BankDepositTransactionType == "T")
            {
                // Only the ledger fields are sent back. FullName, StudentId and StudentIdentifier,
                // which were added for display, are not copied.
                bankDeposit.AccountLedgerTransactions.Add(new AccountLedgerTransactionModel() {
                    Amount = item.Amount,
                    AccountLedgerId = item.AccountLedgerId,
                    BankAccountId = item.BankAccountId,
                    Description = item.Description,
                    Id = item.Id,
                    ReferenceNumber = item.Reference,
                    TermId = item.TermId,
                    TransactionNumber = item.TransactionNumber,
                    TransactionTypeId = item.TransactionTypeId,
                    TransactionDate = item.TransactionDate
                });

                // Skips the "M" check for a row already placed in the ledger list.
                continue;
            }

            if (item.BankDepositTransactionType == "M")
            {
                // Receipt rows go back as MiscReceiptTransactionEditModel, and ReceiptNumber and
                // FullName are not sent. TransactionTypeId is copied as well.
                // RefreshNewDepositsList does not set it on receipt rows, so whatever default the
                // list model gives it is sent.
                bankDeposit.MiscReceiptTransactions.Add(new MiscReceiptTransactionEditModel() {
                    Amount = item.Amount,
                    BankAccountId = item.BankAccountId,
                    CampusId = item.CampusId,
                    Description = item.Description,
                    Id = item.Id,
                    ReferenceNumber = item.Reference,
                    TermId = item.TermId,
                    TransactionTypeId = item.TransactionTypeId,
                    TransactionDate = item.TransactionDate
                });

                continue;
            }
        }

        // If the chosen id is not in _bankAccountsData, 0 is posted as the account id, while
        // bankDeposit still carries _firstTabBankAccountId.
        var ba = bankAccount?.Id ?? 0 ;

        // The account id is sent twice: as the first argument and inside bankDeposit. When the
        // chosen account is found, both carry the same id.
        var response = await _bankAccountService.PostBankDepositsAsync(ba, bankDeposit);

        // IsSuccessStatusCode is true for statuses 200 through 299. A 201 or 204 counts as
        // success, while a 400 or 409 takes the error branch.
        if (response.IsSuccessStatusCode)
        {
            // Success is reported before the reload, so the reload's own found or not-found
            // notification follows right after it.
            notifier.ShowSuccess("Deposits completed");
            // Reloading the list takes the payments just deposited out of the undeposited list.
            // Reloading also builds new row objects.
            await RefreshNewDepositsList();

            // The selection is cleared after the reload, because the old selected items no longer
            // match any row in the new list. Clearing it also disables Complete Deposit again.
            _selectedNewDepositsData = new List<BankDepositTransactionsListModel>();

            // Requests a render with the emptied selection. The event callback would also render
            // once this handler's task completes.
            StateHasChanged();
        }
        else
        {
            // On failure, the raw response body is shown to the user as the error detail, and the
            // list and the selection stay as they were.
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Assignment Failed", content);
        }
    }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.WelreVio.Sis.StudentAccounts.Components.BankDeposits
{
    #line hidden
    /// <summary>
    /// Helpers that build the generic Telerik components so that TItem and TValue are inferred from
    /// the data and bound values passed in, for example BankAccountListModel and int for the
    /// bank-account combo boxes.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens a TelerikComboBox whose TItem comes from Data and whose TValue comes from Value,
        /// so the two-way binding needs no type arguments where it is called. Each parameter has
        /// its own sequence number supplied by the caller, kept fixed for each place the helper is
        /// called from.
        /// </summary>
        public static void CreateTelerikComboBox_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String Width, int __seq2, global::System.String Class, int __seq3, global::System.String TextField, int __seq4, global::System.String ValueField, int __seq5, TValue Value, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq7, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        // Parameters are added in a fixed order. Each one pairs a name with the sequence number
        // given for that slot.
        __builder.AddComponentParameter(__seq0, "Data", Data);
        __builder.AddComponentParameter(__seq1, "Width", Width);
        __builder.AddComponentParameter(__seq2, "Class", Class);
        __builder.AddComponentParameter(__seq3, "TextField", TextField);
        __builder.AddComponentParameter(__seq4, "ValueField", ValueField);
        // Value, ValueChanged and ValueExpression together form the two-way binding. The combo box
        // shows Value, reports changes through ValueChanged, and uses ValueExpression to identify
        // the bound field.
        __builder.AddComponentParameter(__seq5, "Value", Value);
        __builder.AddComponentParameter(__seq6, "ValueChanged", ValueChanged);
        __builder.AddComponentParameter(__seq7, "ValueExpression", ValueExpression);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Opens a TelerikDatePicker with TValue inferred from the bound field, DateTime here. It
        /// is used for the low date.
        /// </summary>
        public static void CreateTelerikDatePicker_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String Class, int __seq1, TValue Value, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikDatePicker<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Class", Class);
        __builder.AddComponentParameter(__seq1, "Value", Value);
        __builder.AddComponentParameter(__seq2, "ValueChanged", ValueChanged);
        __builder.AddComponentParameter(__seq3, "ValueExpression", ValueExpression);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same body as CreateTelerikDatePicker_1, kept as a separate helper for the high-date
        /// picker.
        /// </summary>
        public static void CreateTelerikDatePicker_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String Class, int __seq1, TValue Value, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikDatePicker<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Class", Class);
        __builder.AddComponentParameter(__seq1, "Value", Value);
        __builder.AddComponentParameter(__seq2, "ValueChanged", ValueChanged);
        __builder.AddComponentParameter(__seq3, "ValueExpression", ValueExpression);
        __builder.CloseComponent();
        }

        /// <summary>
        /// Builds the new-deposits grid. Besides paging and sorting, it takes
        /// MultiSelectWithCheckbox and the SelectedItems and SelectedItemsChanged pair, which keeps
        /// _selectedNewDepositsData in step with the checkboxes.
        /// </summary>
        public static void CreateTelerikGrid_3<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Boolean Pageable, int __seq1, global::System.Int32 PageSize, int __seq2, global::System.Boolean Sortable, int __seq3, global::System.Boolean FilterMenuSetColumnFilterDescriptorOperatorsByDataType, int __seq4, global::System.Boolean Resizable, int __seq5, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq6, global::Telerik.Blazor.GridSelectionMode SelectionMode, int __seq7, global::Telerik.Blazor.GridFilterMode FilterMode, int __seq8, global::System.Boolean MultiSelectWithCheckbox, int __seq9, System.Collections.Generic.IEnumerable<TItem> SelectedItems, int __seq10, global::Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.IEnumerable<TItem>> SelectedItemsChanged, int __seq11, global::Microsoft.AspNetCore.Components.RenderFragment GridExport, int __seq12, global::Microsoft.AspNetCore.Components.RenderFragment GridToolBarTemplate, int __seq13, global::Microsoft.AspNetCore.Components.RenderFragment GridColumns)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Pageable", Pageable);
        __builder.AddComponentParameter(__seq1, "PageSize", PageSize);
        __builder.AddComponentParameter(__seq2, "Sortable", Sortable);
        __builder.AddComponentParameter(__seq3, "FilterMenuSetColumnFilterDescriptorOperatorsByDataType", FilterMenuSetColumnFilterDescriptorOperatorsByDataType);
        __builder.AddComponentParameter(__seq4, "Resizable", Resizable);
        __builder.AddComponentParameter(__seq5, "Data", Data);
        __builder.AddComponentParameter(__seq6, "SelectionMode", SelectionMode);
        __builder.AddComponentParameter(__seq7, "FilterMode", FilterMode);
        __builder.AddComponentParameter(__seq8, "MultiSelectWithCheckbox", MultiSelectWithCheckbox);
        // SelectedItems and SelectedItemsChanged are typed IEnumerable<TItem>, so the selection
        // always holds rows of the same type as Data.
        __builder.AddComponentParameter(__seq9, "SelectedItems", SelectedItems);
        __builder.AddComponentParameter(__seq10, "SelectedItemsChanged", SelectedItemsChanged);
        __builder.AddComponentParameter(__seq11, "GridExport", GridExport);
        __builder.AddComponentParameter(__seq12, "GridToolBarTemplate", GridToolBarTemplate);
        __builder.AddComponentParameter(__seq13, "GridColumns", GridColumns);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Like CreateTelerikComboBox_0, but with an OnChange callback typed
        /// EventCallback&lt;object&gt;, added before the binding triple. The second tab uses it to
        /// reload deposits.
        /// </summary>
        public static void CreateTelerikComboBox_4<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.String Width, int __seq2, global::System.String Class, int __seq3, global::System.String TextField, int __seq4, global::System.String ValueField, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> OnChange, int __seq6, TValue Value, int __seq7, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq8, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", Data);
        __builder.AddComponentParameter(__seq1, "Width", Width);
        __builder.AddComponentParameter(__seq2, "Class", Class);
        __builder.AddComponentParameter(__seq3, "TextField", TextField);
        __builder.AddComponentParameter(__seq4, "ValueField", ValueField);
        __builder.AddComponentParameter(__seq5, "OnChange", OnChange);
        __builder.AddComponentParameter(__seq6, "Value", Value);
        __builder.AddComponentParameter(__seq7, "ValueChanged", ValueChanged);
        __builder.AddComponentParameter(__seq8, "ValueExpression", ValueExpression);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Builds the previous-deposits grid. It has no selection binding, and the ComponentRef
        /// action is called with the grid instance once that instance exists.
        /// </summary>
        public static void CreateTelerikGrid_5<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Boolean Pageable, int __seq1, global::System.Int32 PageSize, int __seq2, global::System.Boolean Sortable, int __seq3, global::System.Boolean FilterMenuSetColumnFilterDescriptorOperatorsByDataType, int __seq4, global::System.Boolean Resizable, int __seq5, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq6, global::Telerik.Blazor.GridSelectionMode SelectionMode, int __seq7, global::Telerik.Blazor.GridFilterMode FilterMode, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment GridExport, int __seq9, global::Microsoft.AspNetCore.Components.RenderFragment GridToolBarTemplate, int __seq10, global::Microsoft.AspNetCore.Components.RenderFragment GridColumns, int __seq11, global::System.Action<Telerik.Blazor.Components.TelerikGrid<TItem>> ComponentRef)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Pageable", Pageable);
        __builder.AddComponentParameter(__seq1, "PageSize", PageSize);
        __builder.AddComponentParameter(__seq2, "Sortable", Sortable);
        __builder.AddComponentParameter(__seq3, "FilterMenuSetColumnFilterDescriptorOperatorsByDataType", FilterMenuSetColumnFilterDescriptorOperatorsByDataType);
        __builder.AddComponentParameter(__seq4, "Resizable", Resizable);
        __builder.AddComponentParameter(__seq5, "Data", Data);
        __builder.AddComponentParameter(__seq6, "SelectionMode", SelectionMode);
        __builder.AddComponentParameter(__seq7, "FilterMode", FilterMode);
        __builder.AddComponentParameter(__seq8, "GridExport", GridExport);
        __builder.AddComponentParameter(__seq9, "GridToolBarTemplate", GridToolBarTemplate);
        __builder.AddComponentParameter(__seq10, "GridColumns", GridColumns);
        // Stores the rendered grid instance through ComponentRef. Until the first render finishes,
        // the field it assigns has no value.
        __builder.AddComponentReferenceCapture(__seq11, (__value) => { ComponentRef((global::Telerik.Blazor.Components.TelerikGrid<TItem>)__value); });
        __builder.CloseComponent();
        }
        /// <summary>
        /// Builds the details grid. It takes no Pageable, no PageSize and no component reference,
        /// only data, sorting, filtering, resizing and virtual scrolling.
        /// </summary>
        public static void CreateTelerikGrid_6<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.Boolean Sortable, int __seq2, global::System.Boolean FilterMenuSetColumnFilterDescriptorOperatorsByDataType, int __seq3, global::System.Boolean Resizable, int __seq4, global::System.Boolean ScrollableVirtual, int __seq5, global::Telerik.Blazor.GridSelectionMode SelectionMode, int __seq6, global::Telerik.Blazor.GridFilterMode FilterMode, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment GridExport, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment GridToolBarTemplate, int __seq9, global::Microsoft.AspNetCore.Components.RenderFragment GridColumns)
        {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", Data);
        __builder.AddComponentParameter(__seq1, "Sortable", Sortable);
        __builder.AddComponentParameter(__seq2, "FilterMenuSetColumnFilterDescriptorOperatorsByDataType", FilterMenuSetColumnFilterDescriptorOperatorsByDataType);
        __builder.AddComponentParameter(__seq3, "Resizable", Resizable);
        // The details grid uses virtual scrolling rather than paging, so rows load as the user
        // scrolls.
        __builder.AddComponentParameter(__seq4, "ScrollableVirtual", ScrollableVirtual);
        __builder.AddComponentParameter(__seq5, "SelectionMode", SelectionMode);
        __builder.AddComponentParameter(__seq6, "FilterMode", FilterMode);
        __builder.AddComponentParameter(__seq7, "GridExport", GridExport);
        __builder.AddComponentParameter(__seq8, "GridToolBarTemplate", GridToolBarTemplate);
        __builder.AddComponentParameter(__seq9, "GridColumns", GridColumns);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
