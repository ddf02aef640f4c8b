/*
 * Carries one flat row linking a transaction type, campus and program to debit, credit and
 * optional earnings ledger accounts, plus optional project and grant, each id paired with display
 * text; being private and nested, only GLAccountsMap code can use it.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BusinessProcesses;
using System.Reflection.Metadata.Ecma335;

namespace WelreVio.Sis.StudentAccounts.Components
{
    public partial class GLAccountsMap
    {
        private class TransactionTypeGLLinkModel
        {
            public int Id { get; set; }
            public int CampusId { get; set; }
            public int ProgramId { get; set; }
            public int TransactionTypeId { get; set; }
            public string TransactionTypeName { get; set; }

            public string ProgramName { get; set; }

            public string CampusName { get; set; }

            /// <summary>
            /// Debit and credit ids are non-nullable, so an unset account reads as 0, not null.
            /// </summary>
            public int DebitGeneralLedgerAccountId { get; set; }
            public string DebitGeneralLedgerAccountNumber { get; set; }
            public string DebitGeneralLedgerAccountName { get; set; }
            public int CreditGeneralLedgerAccountId { get; set; }
            public string CreditGeneralLedgerAccountNumber { get; set; }
            public string CreditGeneralLedgerAccountName { get; set; }
            /// <summary>
            /// Nullable, unlike debit and credit, so a link may carry no earnings account.
            /// </summary>
            public int? EarningsGeneralLedgerAccountId { get; set; }
            public string EarningsGeneralLedgerAccountNumber { get; set; }
            public string EarningsGeneralLedgerAccountName { get; set; }

            public int? ProjectId { get; set; }
            public string ProjectName { get; set; }

            public int? GrantId { get; set; }
            public string GrantName { get; set; }
        }
    }
}
