namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BatchProcessJsonModels;

/// <summary>
/// The fields of one imported row of a batch type. Every public property is a column of the batch
/// detail grid, titled by its DisplayName; the property name is the key in the row's JSON.
/// </summary>
public interface IBatchDetailJson
{
    /// <summary>What is wrong with the row, when the import found it invalid.</summary>
    List<string>? Errors { get; set; }
}
