using Microsoft.AspNetCore.Components.Forms;

namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// A stored file: where it is kept and the name it was uploaded under.
    /// </summary>
    public class UploadFileModel
    {
        public int Id { get; set; }

        public string? StorageIdentifier { get; set; }

        public string? OriginalName { get; set; }

        /// <summary>
        /// The file picked in the browser, still to be uploaded.
        /// </summary>
        public IBrowserFile? Content { get; set; }

        public bool IsRemoved { get; set; }

        public bool IsUpdate { get; set; }

        /// <summary>
        /// The file is already stored, so it is not sent again.
        /// </summary>
        public bool IsAlreadyUploaded { get; set; }
    }
}
