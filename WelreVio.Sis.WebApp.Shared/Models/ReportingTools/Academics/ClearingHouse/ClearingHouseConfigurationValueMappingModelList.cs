/*
 * One value mapping of a clearing house configuration, linked by ClearingHouseConfigurationId,
 * with an optional int Key and a Value for an ExcelColumn.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearingHouseConfigurationValueMappingModelList
{
    public int Id { get; set; }

    public int ClearingHouseConfigurationId { get; set; }

    public string? ExcelColumn { get; set; }

    public int? Key { get; set; }

    public string? Value { get; set; }
}
