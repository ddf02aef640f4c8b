// Stands in for the Telerik UI for Blazor product: draws a font or SVG icon as a visible text glyph.
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    internal static class IconRenderer
    {
        private static readonly Dictionary<string, string> Glyphs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Add"] = "+", ["Plus"] = "+", ["PlusCircle"] = "⊕", ["PlusSquare"] = "⊞", ["PlusOutline"] = "+", ["ControlsAdd"] = "+", ["New"] = "+", ["NoteAdd"] = "+", ["UserPlus"] = "+👤", ["AddTable"] = "+",
            ["Cancel"] = "✕", ["X"] = "✕", ["Close"] = "✕", ["Times"] = "✕", ["XCircle"] = "⊗", ["CancelCircle"] = "⊗", ["Xbox"] = "☒", ["FileCancel"] = "✕",
            ["Trash"] = "🗑", ["TrashCan"] = "🗑", ["Delete"] = "🗑", ["Eraser"] = "⌫",
            ["Save"] = "💾", ["SaveFloppy"] = "💾", ["SaveSolid"] = "💾",
            ["Check"] = "✓", ["CheckCircle"] = "✔", ["Checkbox"] = "☐", ["CheckboxChecked"] = "☑",
            ["Pencil"] = "✎", ["Edit"] = "✎",
            ["ArrowLeft"] = "←", ["LongArrowLeft"] = "⟵", ["ArrowRight"] = "→", ["ArrowUp"] = "↑", ["ChevronLeft"] = "‹", ["Backwards"] = "⏪", ["AngleDoubleDown"] = "⌄",
            ["ArrowRotateCw"] = "↻", ["Reload"] = "↻", ["Sync"] = "⟳", ["Reset"] = "↺", ["Undo"] = "↶", ["Return"] = "↩",
            ["Search"] = "🔍", ["Eye"] = "👁", ["EyeOpen"] = "👁", ["Visible"] = "👁", ["Preview"] = "👁", ["Hidden"] = "◌",
            ["InfoCircle"] = "ⓘ", ["AlertCircle"] = "!", ["ExclamationCircle"] = "!", ["ExclamationTriangle"] = "⚠", ["QuestionCircle"] = "?", ["Question"] = "?",
            ["Upload"] = "⤒", ["CloudUpload"] = "⤒", ["UploadTransmission"] = "⤒", ["UploadTransfer"] = "⤒", ["Download"] = "⤓",
            ["FilePdf"] = "PDF", ["FileTxt"] = "TXT", ["FileCsv"] = "CSV", ["Table"] = "▦", ["Print"] = "⎙", ["Copy"] = "⧉", ["Link"] = "🔗", ["HyperlinkOpen"] = "↗",
            ["Gear"] = "⚙", ["Clock"] = "🕒", ["Circle"] = "●", ["Pause"] = "⏸", ["Switch"] = "⇄", ["SubtractMinus"] = "−", ["Size"] = "⤢", ["FolderOpenFill"] = "📂", ["DocumentActivity"] = "📄"
        };

        public static void Render(RenderTreeBuilder builder, int sequence, object icon, string cssClass = null)
        {
            if (icon == null)
            {
                return;
            }

            string name = icon.ToString();
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", $"k-icon k-i-{name.ToLowerInvariant()} {cssClass}".Trim());
            builder.AddAttribute(sequence + 2, "aria-hidden", "true");
            // A name missing from the table is printed as its own text, so an unknown icon shows
            // as a word; the product draws every icon as an image from its icon font or SVG set
            // instead.
            builder.AddContent(sequence + 3, Glyphs.TryGetValue(name, out string glyph) ? glyph : name);
            builder.CloseElement();
        }
    }
}
