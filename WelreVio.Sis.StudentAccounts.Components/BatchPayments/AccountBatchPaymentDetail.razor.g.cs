#pragma warning disable 1591
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments
{
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/studentaccounts/transactions/batchpayment/{batchId:int}/{id:int}")]
    public class AccountBatchPaymentDetail : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-4");
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikCard>(2);
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Telerik.Blazor.Components.CardHeader>(4);
                __builder2.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(6, "div");
                    __builder3.AddAttribute(7, "style", "float: right;");
                    __builder3.OpenElement(8, "button");
                    __builder3.AddAttribute(9, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleReturnButtonClick));
                    __builder3.AddAttribute(10, "class", "btn btn-link");
                    __builder3.AddAttribute(11, "title", (string)(_loc["CLOSE"]));
                    __builder3.AddMarkupContent(12, "<i class=\"fa fa-close\"></i>");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(13, "\n            ");
                    __builder3.OpenElement(14, "span");
                    __builder3.AddAttribute(15, "class", "h5");
                    __builder3.AddContent(16, (string)(_loc["EDIT_PAYMENT_DETAIL"]));
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(17, "\n        ");
                __builder2.OpenComponent<global::Telerik.Blazor.Components.CardBody>(18);
                __builder2.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikForm>(20);
                    __builder3.AddComponentParameter(21, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(Model));
                    __builder3.AddComponentParameter(22, "OnValidSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Forms.EditContext>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandlePaymentFormSubmit)));
                    __builder3.AddAttribute(23, "FormValidation", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationSummary>(24);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(25, "\n                    ");
                        __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(26);
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(27, "FormItems", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.FormGroup>(28);
                        __builder4.AddComponentParameter(29, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["DETAIL_TRANSACTION"]));
                        __builder4.AddComponentParameter(30, "Columns", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                        __builder4.AddComponentParameter(31, "ColumnSpacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("15px"));
                        __builder4.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(33);
                            __builder5.AddComponentParameter(34, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("StudentId"));
                            __builder5.AddAttribute(35, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(36, "label");
                                __builder6.AddContent(37, (string)(_loc["STUDENT_NUMBER"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(38, "\n                                ");
                                __builder6.OpenComponent<global::Telerik.Blazor.Components.TelerikTextBox>(39);
                                __builder6.AddComponentParameter(40, "OnBlur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, HandleStudentNumberSearch)));
                                __builder6.AddComponentParameter(41, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Model.StudentIdentifier));
                                __builder6.AddComponentParameter(42, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.StudentIdentifier = __value, Model.StudentIdentifier))));
                                __builder6.AddComponentParameter(43, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => Model.StudentIdentifier));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(44, "\n                        \n\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(45);
                            __builder5.AddAttribute(46, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(47, "div");
                                __builder6.OpenElement(48, "label");
                                __builder6.AddContent(49, (string)(_loc["NAME"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(50, "\n                                    ");
                                __builder6.OpenElement(51, "span");
                                __builder6.OpenElement(52, "b");
                                __builder6.AddContent(53, Model.FullName);
                                __builder6.CloseElement();
                                __builder6.CloseElement();
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(54, "\n                                ");
                                __builder6.OpenElement(55, "div");
                                __builder6.OpenElement(56, "label");
                                __builder6.AddContent(57, (string)(_loc["STATUS"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(58, "\n                                    ");
                                __builder6.OpenElement(59, "span");
                                __builder6.OpenElement(60, "b");
                                __builder6.AddContent(61, Model.StatusName);
                                __builder6.CloseElement();
                                __builder6.CloseElement();
                                __builder6.CloseElement();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(62, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(63);
                            __builder5.AddComponentParameter(64, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("TransactionDate"));
                            __builder5.AddComponentParameter(65, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["TRANSACTION_DATE"]));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(66, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(67);
                            __builder5.AddComponentParameter(68, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("TermId"));
                            __builder5.AddAttribute(69, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(70, "label");
                                __builder6.AddContent(71, (string)(_loc["TERM"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(72, "\n                                ");
                                __Blazor.WelreVio.Sis.StudentAccounts.Components.BatchPayments.AccountBatchPaymentDetail.TypeInference.CreateTelerikComboBox_0(__builder6, 73, 74, termsList, 75, "Name", 76, "Id", 77, Model.TermId, 78, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.TermId = __value, Model.TermId)), 79, () => Model.TermId);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(80, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(81);
                            __builder5.AddComponentParameter(82, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("PaymentTypeId"));
                            __builder5.AddAttribute(83, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(84, "label");
                                __builder6.AddContent(85, (string)(_loc["PAYMENT_TYPE"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(86, "\n                                ");
                                __Blazor.WelreVio.Sis.StudentAccounts.Components.BatchPayments.AccountBatchPaymentDetail.TypeInference.CreateTelerikComboBox_1(__builder6, 87, 88, paymentTypesList, 89, "Name", 90, "Id", 91, Model.PaymentTypeId, 92, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.PaymentTypeId = __value, Model.PaymentTypeId)), 93, () => Model.PaymentTypeId);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(94, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(95);
                            __builder5.AddComponentParameter(96, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("BankAccountId"));
                            __builder5.AddAttribute(97, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(98, "label");
                                __builder6.AddContent(99, (string)(_loc["BANK_ACCOUNT"]));
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(100, "\n                                ");
                                __Blazor.WelreVio.Sis.StudentAccounts.Components.BatchPayments.AccountBatchPaymentDetail.TypeInference.CreateTelerikComboBox_2(__builder6, 101, 102, bankAccountsList, 103, "Name", 104, "Id", 105, Model.BankAccountId, 106, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.BankAccountId = __value, Model.BankAccountId)), 107, () => Model.BankAccountId);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(108, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(109);
                            __builder5.AddComponentParameter(110, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Description"));
                            __builder5.AddComponentParameter(111, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["DESCRIPTION"]));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(112, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(113);
                            __builder5.AddComponentParameter(114, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("ReferenceNumber"));
                            __builder5.AddComponentParameter(115, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["REF"]));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(116, "\n                        ");
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(117);
                            __builder5.AddComponentParameter(118, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Amount"));
                            __builder5.AddComponentParameter(119, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["AMOUNT"]));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(120, "\n                    ");
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.FormGroup>(121);
                        __builder4.AddComponentParameter(122, "LabelText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["RECENT_PAYMENTS"]));
                        __builder4.AddAttribute(123, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Telerik.Blazor.Components.FormItem>(124);
                            __builder5.AddAttribute(125, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                if (Model.PersonId > 0)
                                {
                                    __builder6.OpenComponent<global::Telerik.Blazor.Components.TelerikCard>(126);
                                    __builder6.AddAttribute(127, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Telerik.Blazor.Components.CardHeader>(128);
                                        __builder7.AddAttribute(129, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenElement(130, "span");
                                            __builder8.AddContent(131, (string)(_loc["OTHER_RECENT_PAYMENTS"]));
                                            __builder8.CloseElement();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(132, "\n                                        ");
                                        __builder7.OpenComponent<global::Telerik.Blazor.Components.CardBody>(133);
                                        __builder7.AddAttribute(134, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __Blazor.WelreVio.Sis.StudentAccounts.Components.BatchPayments.AccountBatchPaymentDetail.TypeInference.CreateTelerikGrid_3(__builder8, 135, 136, paymentData, 137, true, 138, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(139);
                                                    __builder9.AddComponentParameter(140, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("TransactionDate"));
                                                    __builder9.AddComponentParameter(141, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["DATE"]));
                                                    __builder9.AddAttribute(142, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder10) => {
                                                        var e = context as AccountLedgerTransactionModel;
                                                        __builder10.OpenElement(143, "span");
                                                        __builder10.AddContent(144, e.TransactionDate.ToShortDateString());
                                                        __builder10.CloseElement();
                                                    }
                                                    )
                                                    );
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(145, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(146);
                                                    __builder9.AddComponentParameter(147, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Description"));
                                                    __builder9.AddComponentParameter(148, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["DESCRIPTION"]));
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(149, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(150);
                                                    __builder9.AddComponentParameter(151, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("ReferenceNumber"));
                                                    __builder9.AddComponentParameter(152, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["REF"]));
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(153, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(154);
                                                    __builder9.AddComponentParameter(155, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("TransactionTypeName"));
                                                    __builder9.AddComponentParameter(156, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["TRX_TYPE"]));
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(157, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(158);
                                                    __builder9.AddComponentParameter(159, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("TermName"));
                                                    __builder9.AddComponentParameter(160, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["TERM"]));
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(161, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(162);
                                                    __builder9.AddComponentParameter(163, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("CampusName"));
                                                    __builder9.AddComponentParameter(164, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["CAMPUS"]));
                                                    __builder9.CloseComponent();
                                                    __builder9.AddMarkupContent(165, "\n                                                    ");
                                                    __builder9.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(166);
                                                    __builder9.AddComponentParameter(167, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("PaymentAmount"));
                                                    __builder9.AddComponentParameter(168, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["AMOUNT"]));
                                                    __builder9.AddComponentParameter(169, "TextAlign", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Telerik.Blazor.ColumnTextAlign>>(ColumnTextAlign.Right));
                                                    __builder9.AddAttribute(170, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder10) => {
                                                        var e = context as AccountLedgerTransactionModel;
                                                        __builder10.OpenElement(171, "span");
                                                        __builder10.AddContent(172, e.PaymentAmount.GetValueOrDefault().ToString("c"));
                                                        __builder10.CloseElement();
                                                    }
                                                    )
                                                    );
                                                    __builder9.CloseComponent();
                                                }
                                                )
                                            );
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(173, "FormButtons", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::WelreVio.Web.Shared.Framework.FormButtonsComponent>(174);
                        __builder4.AddComponentParameter(175, "OnCancelEvent", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleReturnButtonClick)));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #pragma warning restore 1998

    [Parameter]
    public int batchId { get; set; }
    [Parameter]
    public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    
    public BatchPaymentSummaryModel batchInfo { get; set; } = new BatchPaymentSummaryModel();
    private BatchPaymentDetailModel Model { get; set; } = new BatchPaymentDetailModel();
    List<WebApp.Shared.Models.Academics.TermListModel> termsList { get; set; } = new List<WebApp.Shared.Models.Academics.TermListModel>();
    List<WebApp.Shared.Models.StudentAccounts.TransactionTypeListModel> paymentTypesList { get; set; } = new List<WebApp.Shared.Models.StudentAccounts.TransactionTypeListModel>();
    List<WebApp.Shared.Models.StudentAccounts.BankAccountListModel> bankAccountsList { get; set; } = new List<WebApp.Shared.Models.StudentAccounts.BankAccountListModel>();
    private List<AccountLedgerTransactionModel> paymentData { get; set; } = new List<AccountLedgerTransactionModel>();
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    private async Task RefreshData()
    {
        if(id > 0) 
        {
            Model = await _paymentBatchService.GetBatchPaymentDetailAsync(batchId, id);
            await GetPreviousPayments();
        } else
        {
            batchInfo = await _paymentBatchService.GetBatchPaymentSummaryDetailsAsync(batchId);
            Model = new BatchPaymentDetailModel()
            {
                Description = batchInfo.Description,
                ReferenceNumber = batchInfo.ReferenceNumber,
                BankAccountId = batchInfo.DefaultBankAccountId.GetValueOrDefault(),
                TermId = batchInfo.DefaultTermId.GetValueOrDefault(),
                PaymentTypeId = batchInfo.DefaultPaymentTypeId.GetValueOrDefault(),
                Amount = batchInfo.DefaultAmount.GetValueOrDefault(),
                TransactionDate = batchInfo.TransactionDate
            };
        }
        termsList = await _termService.GetListAsync(true, Model.TermId);
        var types = await _transactionTypeService.GetListAsync(true, Model.PaymentTypeId);
        paymentTypesList = types.Where(w=>w.ChargeOrPayment == "P").OrderBy(o=>o.Name).ToList();
        var accounts = await _bankAccountService.GetListAsync(true, Model.BankAccountId);
        bankAccountsList = accounts.OrderBy(o => o.Name).ToList();
    }

    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private async Task HandleStudentNumberSearch()
    {
        paymentData = new List<AccountLedgerTransactionModel>();
        var response = await _applicantService.FindByStudentIdentifier(Model.StudentIdentifier);
        if(response == null)
        {
            Model.PersonId = 0;
            notifier.ShowError(_loc["STUDENT_NOT_FOUND"]);
            return;
        }
        
        Model.FullName = response.FullName;
        Model.StudentId = response.StudentId;
        Model.PersonId = response.PersonId;
        Model.StatusName = response.StudentStatusName ?? response.ApplicantStatusName;

        await GetPreviousPayments();
    }
    private async Task GetPreviousPayments()
    {
        HttpClient httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

        var data = await httpClient.GetFromJsonAsync<List<AccountLedgerTransactionModel>>($"People/{Model.PersonId}/AccountLedger/PaymentTransactions");
        paymentData = data.OrderByDescending(o=>o.TransactionDate).Take(10).ToList();
    }
    private async Task HandlePaymentFormSubmit()
    {
        var response = await _paymentBatchService.UpdateBatchPayment(batchId, Model);
        if(response.IsSuccess)
        {
            _navigationManager.NavigateUpOneLevel();
        } else
        {
            notifier.ShowError(_loc["PAYMENT_UPDATE_FAILED"]);
        }
    }

    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IApplicantsService _applicantService { get; set; }
    [Inject] private ITransactionTypesService _transactionTypeService { get; set; }
    [Inject] private IBankAccountsService _bankAccountService { get; set; }
    [Inject] private ITermsService _termService { get; set; }
    [Inject] private IPaymentBatchesService _paymentBatchService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    }
}
#pragma warning restore 1591
