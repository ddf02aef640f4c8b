#pragma warning disable 1591

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts
{
    #line hidden
    #nullable restore
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
    using global::System.Net.Http;
    using global::System.Net.Http.Json;
    using global::WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
#nullable restore
#line 1 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.SPA;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.SPA.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Blazor.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Documents;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Documents.Spreadsheet;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Documents.Spreadsheet.FormatProviders.OpenXml;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Blazor;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Telerik.Blazor.Components.ScrollView;

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Blazored.LocalStorage;

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Web.Shared.Framework;

#line default
#line hidden
#nullable disable
#nullable restore
#line 19 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Web.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 20 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using System.Security.Claims;

#line default
#line hidden
#nullable disable
#nullable restore
#line 21 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using System.Net.Mail;

#line default
#line hidden
#nullable disable
#nullable restore
#line 22 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using System.Text.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 23 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.AspNetCore.SignalR.Client;

#line default
#line hidden
#nullable disable
#nullable restore
#line 24 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.Shared.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 25 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.Shared.Models.Common;

#line default
#line hidden
#nullable disable
#nullable restore
#line 26 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.SPA.Shared.Dialog;

#line default
#line hidden
#nullable disable
#nullable restore
#line 27 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.Shared.Framework;

#line default
#line hidden
#nullable disable
#nullable restore
#line 28 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.Communication.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 29 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using Microsoft.Extensions.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 30 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.WebApp.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 31 "WelreVio.Sis.WebApp.SPA/_Imports.razor"
using WelreVio.Sis.Communication.Services;

#line default
#line hidden
#nullable disable
    public class AccountBalanceTransactonsGrid : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.AccountBalanceTransactonsGrid.TypeInference.CreateTelerikGrid_0(__builder, 0, 1, 
#nullable restore
#line 87 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                _data

#line default
#line hidden
#nullable disable
            , 2, 
#nullable restore
#line 88 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
         true

#line default
#line hidden
#nullable disable
            , 3, 
#nullable restore
#line 88 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                   Id

#line default
#line hidden
#nullable disable
            , 4, 
#nullable restore
#line 88 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                        "100%"

#line default
#line hidden
#nullable disable
            , 5, 
#nullable restore
#line 88 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                         "calc(100vw - 40rem)"

#line default
#line hidden
#nullable disable
            , 6, 
#nullable restore
#line 88 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                 true

#line default
#line hidden
#nullable disable
            , 7, 
#nullable restore
#line 90 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               Telerik.Blazor.GridSelectionMode.Single

#line default
#line hidden
#nullable disable
            , 8, 
#nullable restore
#line 91 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                Telerik.Blazor.GridScrollMode.Scrollable

#line default
#line hidden
#nullable disable
            , 9, new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.GridAggregate>(10);
                __builder2.AddComponentParameter(11, "Field",
#nullable restore
#line 98 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                      "ChargeAmount"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(12, "Aggregate",
#nullable restore
#line 98 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                         GridAggregateType.Sum

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(13, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridAggregate>(14);
                __builder2.AddComponentParameter(15, "Field",
#nullable restore
#line 99 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                       "PaymentAmount"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(16, "Aggregate",
#nullable restore
#line 99 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                             GridAggregateType.Sum

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
            }
            ), 17, new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(18);
                __builder2.AddComponentParameter(19, "Groupable",
#nullable restore
#line 103 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                               false

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(20, "Field",
#nullable restore
#line 103 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                           "TransactionNumber"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(21, "Width",
#nullable restore
#line 103 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                         "40px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(22, "Title",
#nullable restore
#line 103 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                    _loc["SEQ"]

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(23, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(24);
                __builder2.AddComponentParameter(25, "Width",
#nullable restore
#line 104 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                               "120px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(26, "Field",
#nullable restore
#line 104 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "TermName"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(27, "Title",
#nullable restore
#line 104 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                  _loc["TERM"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(28, "FilterMenuType",
#nullable restore
#line 104 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                              (FilterMenuType?)FilterMenuType.CheckBoxList

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(29, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(30);
                __builder2.AddComponentParameter(31, "Width",
#nullable restore
#line 105 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                               "100px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(32, "Field",
#nullable restore
#line 105 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "TransactionDate"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(33, "Title",
#nullable restore
#line 105 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                      _loc["TRX_DATE"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(34, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder3) => {
#nullable restore
#line 107 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
var item = context as AccountTransactionModel;

#line default
#line hidden
#nullable disable
                    __builder3.OpenElement(35, "span");
                    __builder3.AddContent(36, 
#nullable restore
#line 109 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                item.TransactionDate.ToShortDateString()

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(38);
                __builder2.AddComponentParameter(39, "Width",
#nullable restore
#line 112 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "120px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(40, "Field",
#nullable restore
#line 112 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "TransactionTypeName"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(41, "Title",
#nullable restore
#line 112 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                            _loc["TYPE"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(42, "FilterMenuType",
#nullable restore
#line 112 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                                            (FilterMenuType?)FilterMenuType.CheckBoxList

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(43, "\n\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(44);
                __builder2.AddComponentParameter(45, "Width",
#nullable restore
#line 115 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "100px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(46, "Field",
#nullable restore
#line 115 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "ReferenceNumber"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(47, "Title",
#nullable restore
#line 115 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                 _loc["REF"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(48, "FilterMenuType",
#nullable restore
#line 115 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                             (FilterMenuType?)FilterMenuType.Menu

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(49, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(50);
                __builder2.AddComponentParameter(51, "Width",
#nullable restore
#line 116 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "220px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(52, "Field",
#nullable restore
#line 116 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "Description"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(53, "Title",
#nullable restore
#line 116 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                 _loc["DESCRIPTION"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(54, "GroupFooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<GridGroupTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(55, "span");
                    __builder3.AddAttribute(56, "style", "float: left;");
                    __builder3.AddContent(57, 
#nullable restore
#line 120 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                         _loc["SUB_TOTAL"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(58, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<FooterTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(59, "span");
                    __builder3.AddAttribute(60, "style", "float: left;");
                    __builder3.AddContent(61, 
#nullable restore
#line 121 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                         _loc["TOTAL"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(62, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(63);
                __builder2.AddComponentParameter(64, "Width",
#nullable restore
#line 124 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "100px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(65, "Groupable",
#nullable restore
#line 124 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                       false

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(66, "Field",
#nullable restore
#line 124 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                               "ChargeAmount"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(67, "Title",
#nullable restore
#line 124 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                               _loc["CHARGE_AMOUNT"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(68, "TextAlign",
#nullable restore
#line 124 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                                                                   (ColumnTextAlign?)ColumnTextAlign.Right

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(69, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder3) => {
#nullable restore
#line 126 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
var item = context as AccountTransactionModel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 127 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
if (item.ChargeOrPayment == "C")
{

#line default
#line hidden
#nullable disable
                    __builder3.OpenElement(70, "span");
                    __builder3.AddAttribute(71, "style", "float: right;");
                    __builder3.AddContent(72, 
#nullable restore
#line 128 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                            item.ChargeAmount.ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
#nullable restore
#line 129 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
}

#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.AddAttribute(73, "GroupFooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<GridGroupTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(74, "span");
                    __builder3.AddAttribute(75, "style", "float: right;");
                    __builder3.AddContent(76, 
#nullable restore
#line 133 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           context.Sum.GetValueOrDefault().ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(77, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<FooterTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(78, "span");
                    __builder3.AddAttribute(79, "style", "float: right;");
                    __builder3.AddContent(80, 
#nullable restore
#line 136 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           context.Sum.GetValueOrDefault().ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(81, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(82);
                __builder2.AddComponentParameter(83, "Width",
#nullable restore
#line 139 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "100px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(84, "Groupable",
#nullable restore
#line 139 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                       false

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(85, "Field",
#nullable restore
#line 139 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                              "PaymentAmount"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(86, "Title",
#nullable restore
#line 139 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                                _loc["PAYMENT_AMOUNT"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(87, "TextAlign",
#nullable restore
#line 139 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                                                                                                                                    (ColumnTextAlign?)ColumnTextAlign.Right

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(88, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder3) => {
#nullable restore
#line 141 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
var item = context as AccountTransactionModel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 142 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
if (item.ChargeOrPayment == "P")
{

#line default
#line hidden
#nullable disable
                    __builder3.OpenElement(89, "span");
                    __builder3.AddAttribute(90, "style", "float: right;");
                    __builder3.AddContent(91, 
#nullable restore
#line 143 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                            item.PaymentAmount.ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
#nullable restore
#line 144 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
}

#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.AddAttribute(92, "GroupFooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<GridGroupTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(93, "span");
                    __builder3.AddAttribute(94, "style", "float: right;");
                    __builder3.AddContent(95, 
#nullable restore
#line 148 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           context.Sum.GetValueOrDefault().ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(96, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<FooterTemplateContext>)((context) => (__builder3) => {
                    __builder3.OpenElement(97, "span");
                    __builder3.AddAttribute(98, "style", "float: right;");
                    __builder3.AddContent(99, 
#nullable restore
#line 151 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           context.Sum.GetValueOrDefault().ToString("C")

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(100, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.GridColumn>(101);
                __builder2.AddComponentParameter(102, "Width",
#nullable restore
#line 154 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
               "100px"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(103, "Field",
#nullable restore
#line 154 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                                                      "Balance"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(104, "DisplayFormat",
#nullable restore
#line 155 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           "{0:c}"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(105, "Title",
#nullable restore
#line 156 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                           _loc["BALANCE"]

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
            }
            ), 106, (__value) => {
#nullable restore
#line 90 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
                        gridRef = __value;

#line default
#line hidden
#nullable disable
            }
            );
        }
        #pragma warning restore 1998
#nullable restore
#line 160 "WelreVio.Sis.WebApp.SPA/Pages/ReportTools/StudentAccounts/AccountBalanceTransactonsGrid.razor"
  
    [Parameter]
    public int StudentId { get; set; }

    public int _studentId { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public List<int> termIds { get; set; } = new List<int>();

    TelerikGrid<AccountTransactionModel> gridRef { get; set; }

    List<AccountTransactionModel> _data = new List<AccountTransactionModel>();

    List<int> _termIds = new List<int>();

    protected override async Task OnParametersSetAsync()
    {
        await RefreshData();
    }

    public async Task RefreshData()
    {
        try
        {
            if (StudentId == _studentId && (termIds ?? new List<int>()).SequenceEqual(_termIds))
            {
                return;
            }

            _studentId = StudentId;
            _termIds = termIds == null ? new List<int>() : new List<int>(termIds);

            using (var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI"))
            {
                if (termIds == null || termIds.Count == 0)
                {
                    _data = await httpClient.GetFromJsonAsync<List<AccountTransactionModel>>($"Students/{_studentId}/AccountLedger/Transactions/Enrollment");
                }
                else
                {
                    _data = await httpClient.GetFromJsonAsync<List<AccountTransactionModel>>($"Students/{_studentId}/AccountLedger/Transactions/Enrollment?termIds={JsonSerializer.Serialize(termIds)}");
                }

                gridRef.Rebind();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            notifier.ShowError(_loc["AN_ERROR_OCCURED_WHILE_LOADING_THE_DATA"]);
        }

        StateHasChanged();
    }

#line default
#line hidden
#nullable disable
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IHttpClientFactory _httpClientFactory { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    }
}
namespace __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.AccountBalanceTransactonsGrid
{
    #line hidden
    internal static class TypeInference
    {
        public static void CreateTelerikGrid_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.List<TItem> __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.String __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::Telerik.Blazor.GridSelectionMode __arg6, int __seq7, global::Telerik.Blazor.GridScrollMode __arg7, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment __arg8, int __seq9, global::Microsoft.AspNetCore.Components.RenderFragment __arg9, int __seq10, global::System.Action<global::Telerik.Blazor.Components.TelerikGrid<TItem>> __arg10)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Data", __arg0);
        __builder.AddComponentParameter(__seq1, "Sortable", __arg1);
        __builder.AddComponentParameter(__seq2, "Id", __arg2);
        __builder.AddComponentParameter(__seq3, "Height", __arg3);
        __builder.AddComponentParameter(__seq4, "Width", __arg4);
        __builder.AddComponentParameter(__seq5, "Resizable", __arg5);
        __builder.AddComponentParameter(__seq6, "SelectionMode", __arg6);
        __builder.AddComponentParameter(__seq7, "ScrollMode", __arg7);
        __builder.AddComponentParameter(__seq8, "Aggregates", __arg8);
        __builder.AddComponentParameter(__seq9, "GridColumns", __arg9);
        __builder.AddComponentReferenceCapture(__seq10, __value => { __arg10((global::Telerik.Blazor.Components.TelerikGrid<TItem>)__value); });
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
