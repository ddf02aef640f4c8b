/*
 * One report call: the selections model goes in, and per-student detail rows come back as a list.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IFinancialAidReportsService
{
    Task<List<FinancialAidStudentDetails>> GetProjectedCashFlowbyFundDetails(FinancialAidCashFlowSelections projectedCashFlowSelections);
}
