using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.RuleEngine;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    [Route("/students/{StudentId:int}/account")]
    [Route("/studentaccount")]
    [Layout(typeof(StudentLayout))]
    public partial class StudentAccount : ComponentBase
    {
        private StudentModel _student;
        /// <summary>
        /// Only this field and _selectedRefund are declared, not initialized, so the lists and
        /// arrays stay null until assigned. Markup that reads them before the first load must
        /// handle null.
        /// </summary>
        private List<AccountTransactionModel> _data;
        private NewAccountChargeTransactionModel _newChargeTransaction;
        private NewAccountPaymentTransactionModel _newPaymentTransaction;
        private NewAccountRefundTransactionModel _newRefundTransaction;
        private List<TermListModel> _termsList;
        private List<BankAccountListModel> _bankAccountsList;
        private List<AccountLedgerTransactionAuditModel> _changeHistory;
        private List<TransactionTypeListModel> _chargeTypesList;
        private List<TransactionTypeListModel> _paymentTypesList;
        private List<TransactionTypeListModel> _filteredPaymentTypesList;
        private List<AccountTransactionModel> _refundData;
        private List<StudentProgramEnrollmentModel> _programsList;
        /// <summary>
        /// A compile-time string constant, so it cannot change at runtime and any comparison
        /// against it is case-sensitive.
        /// </summary>
        const string Payment = "P";
        private StudentScheduledDisbursementsModel[] _scheduledDisbursements;
        private StudentScheduledDisbursementsModel[] _paidDisbursements;
        /// <summary>
        /// This field has the same element type as _paidDisbursements, so a filtered subset can be
        /// stored without conversion.
        /// </summary>
        private StudentScheduledDisbursementsModel[] _paidDisbursementsFiltered;
        /// <summary>
        /// This field is nullable because no refund may be selected.
        /// </summary>
        private AccountTransactionModel? _selectedRefund;
    }
}
