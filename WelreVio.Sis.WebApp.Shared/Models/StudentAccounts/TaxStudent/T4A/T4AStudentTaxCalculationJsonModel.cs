namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T4A
{
    /// <summary>
    /// The amount of a T4A slip, stored as TaxStudentModel.StudentTaxCalculationJson.
    /// </summary>
    public class T4AStudentTaxCalculationJsonModel
    {
        public decimal AmountBox105 { get; set; }
    }
}
