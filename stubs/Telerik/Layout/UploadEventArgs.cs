// Stands in for the Telerik UI for Blazor product: the upload event arguments the app's handlers take.
namespace Telerik.Blazor.Components
{
    public class UploadFileInfo
    {
        public string Name { get; set; }
    }

    public class UploadEventArgs
    {
        /// <summary>Headers added to the upload request.</summary>
        public Dictionary<string, object> RequestHeaders { get; set; } = new Dictionary<string, object>();
    }

    public class UploadSuccessEventArgs
    {
        public List<UploadFileInfo> Files { get; set; } = new List<UploadFileInfo>();
    }
}
