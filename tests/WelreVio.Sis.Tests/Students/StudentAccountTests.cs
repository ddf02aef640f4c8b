/*
 * Covers the ledger page for student 5. The constructor sets the en-US culture and answers for the
 * student, its enrollments and transaction 9. Ledger sets the rows of the enrollment ledger and is
 * called again mid-test to give the page's reload new rows. Charge and Payment build rows whose
 * TransactionNumber equals their id. Tests check amounts in the markup and the requests recorded
 * by Sent.
 */
using System.Globalization;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The student account ledger: its transactions, running balance and postings.</summary>
public class StudentAccountTests : StudentRecordPagesTestContext
{
    public StudentAccountTests()
    {
        // Both current cultures are set to en-US, so amounts render with a dollar sign and two
        // decimals, as in "$500.00".
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Api.Respond("/api/StudentAccountsAPI/Students/5", new StudentModel { Id = 5, Name = "Ada Lovelace", CampusId = 2, AccountBalance = 300m });
        Api.Respond("/api/AcademicsAPI/Students/5/Enrollments", new[] { new StudentProgramEnrollmentModel { Id = 5, ProgramName = "Nursing" } });
        Api.Respond("/api/StudentAccountsAPI/Transactions/9", new AccountTransactionModel { Id = 9, TransactionNumber = 3, Description = "Tuition" });
    }

    /// <summary>
    /// Called again mid-test to give the page's next ledger read a new set of rows.
    /// </summary>
    private void Ledger(params AccountTransactionModel[] rows) =>
        Api.Respond("/api/StudentAccountsAPI/Students/5/AccountLedger/Transactions/Enrollment", rows);

    /// <summary>
    /// A charge is "C" with its amount in ChargeAmount, and can be flagged as voided.
    /// </summary>
    private static AccountTransactionModel Charge(int id, decimal amount, bool voided = false) =>
        new() { Id = id, TransactionNumber = id, ChargeOrPayment = "C", ChargeAmount = amount, TransactionTypeName = "Tuition", IsVoided = voided };

    /// <summary>
    /// A payment is "P" with its amount in PaymentAmount.
    /// </summary>
    private static AccountTransactionModel Payment(int id, decimal amount) =>
        new() { Id = id, TransactionNumber = id, ChargeOrPayment = "P", PaymentAmount = amount, TransactionTypeName = "Cash" };

    [Fact]
    public void Ledger_shows_a_charge_and_a_payment_with_the_running_balance()
    {
        // The running balance after both rows is 500 − 200 = 300, shown as $300.00.
        Ledger(Charge(1, 500m), Payment(2, 200m));

        var cut = RenderPage<StudentAccount>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("$500.00", cut.Markup);
            Assert.Contains("$300.00", cut.Markup);
        });
    }

    [Fact]
    public void Posting_a_charge_sends_it_to_the_student_ledger_and_reloads_it()
    {
        Ledger(Charge(1, 500m));
        var cut = RenderPage<StudentAccount>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("$500.00", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_A_CHARGE")).Click();
        cut.WaitForAssertion(() => Assert.Contains("ADD_NEW_TRANSACTION", cut.Markup));
        // Registered before the submit, so the ledger read after the post returns the new 150
        // charge.
        Ledger(Charge(1, 500m), Charge(3, 150m));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("$150.00", cut.Markup));
        // Exactly one POST was sent, to student 5's ChargeTransactions route.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/StudentAccountsAPI/Students/5/AccountLedger/ChargeTransactions", post.Path);
    }

    [Fact]
    public void Voided_transactions_are_left_out_of_the_totals()
    {
        Ledger(Charge(1, 500m), Charge(2, 200m, voided: true), Payment(3, 100m));

        var cut = RenderPage<StudentAccount>(p => p.Add(x => x.StudentId, 5));

        // Total charges 500 (the voided 200 left out), total payments 100.
        cut.WaitForAssertion(() =>
        {
            // Joins the text of footer cells from both the plain table footer and the grid footer
            // template, so the totals are found whichever markup holds them.
            var footer = string.Join("|", cut.FindAll("tfoot td, .k-footer-template td, tfoot span").Select(e => e.TextContent.Trim()));
            Assert.Contains("$500.00", footer);
            Assert.Contains("$100.00", footer);
            Assert.DoesNotContain("$700.00", footer);
        });
    }

    [Fact]
    public void Editing_a_transaction_loads_it_and_saves_it_back()
    {
        Ledger(Charge(9, 500m));
        var cut = RenderPage<StudentAccount>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("$500.00", cut.Markup));

        // The edit icon sits inside the clickable element, so its parent is clicked.
        cut.Find("i.fa-edit").ParentElement!.Click();
        // editTrxDescription appears once transaction 9 is loaded into the edit form.
        cut.WaitForAssertion(() => Assert.Contains("editTrxDescription", cut.Markup));
        cut.Find("form").Submit();

        // The PUT to transaction 9 must carry the Tuition description that was loaded.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/StudentAccountsAPI/Transactions/9" && r.Body!.Contains("Tuition")));
    }

    [Fact]
    public void A_payment_for_the_next_student_offers_the_bank_accounts_of_that_students_campus()
    {
        Ledger(Charge(1, 500m));
        // Student 6 is on campus 3 while student 5 is on campus 2; each campus has its own active
        // bank account.
        Api.Respond("/api/StudentAccountsAPI/Students/6", new StudentModel { Id = 6, Name = "Alan Turing", CampusId = 3 });
        Api.Respond("/api/AcademicsAPI/Terms", new[] { new TermListModel { Id = 1, Name = "Fall" } });
        Api.Respond("/api/StudentAccountsAPI/BankAccounts?campusId=2&activeOnly=true", new[] { new BankAccountListModel { Id = 1, Name = "North", AccountNumber = "11111111" } });
        Api.Respond("/api/StudentAccountsAPI/BankAccounts?campusId=3&activeOnly=true", new[] { new BankAccountListModel { Id = 2, Name = "South", AccountNumber = "22222222" } });
        var cut = RenderPage<StudentAccount>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("$500.00", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("POST_A_PAYMENT")).Click();
        // Student 5's campus 2 yields the North account.
        cut.WaitForAssertion(() => Assert.Contains("North - 1111", cut.Markup));

        // The same page goes on to a student of another campus.
        cut.Render(p => p.Add(x => x.StudentId, 6));
        // No ledger is answered for student 6, so $500.00 leaving the markup shows that the page
        // has switched students.
        cut.WaitForAssertion(() => Assert.DoesNotContain("$500.00", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("POST_A_PAYMENT")).Click();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("South - 2222", cut.Markup);
            // North must be gone: the bank accounts are read again for campus 3 rather than kept
            // from the first student.
            Assert.DoesNotContain("North - 1111", cut.Markup);
        });
    }
}
