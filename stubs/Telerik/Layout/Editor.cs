// Stands in for the Telerik UI for Blazor product: the HTML editor as a text area, with its tool sets and custom tools.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components.Editor;

namespace Telerik.Blazor.Components.Editor
{
    public interface IEditorTool
    {
        string Name { get; }
    }

    /// <summary>A built-in tool of the given name.</summary>
    public class EditorTool : IEditorTool
    {
        public EditorTool(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>A tool the page draws itself through an EditorCustomTool of the same name.</summary>
    public class CustomTool : IEditorTool
    {
        public CustomTool(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override bool Equals(object obj) => obj is CustomTool other && other.Name == Name;

        public override int GetHashCode() => Name?.GetHashCode(StringComparison.Ordinal) ?? 0;
    }

    public static class EditorToolSets
    {
        private static readonly string[] DefaultNames = { "Bold", "Italic", "Underline", "Undo", "Redo", "CreateLink", "Unlink", "BulletedList", "NumberedList" };
        private static readonly string[] MoreNames = { "Strikethrough", "AlignLeft", "AlignCenter", "AlignRight", "InsertImage", "InsertTable", "ViewHtml" };

        /// <summary>A fresh list on each read, so a page may add to or clear it.</summary>
        public static List<IEditorTool> Default => DefaultNames.Select(n => (IEditorTool)new EditorTool(n)).ToList();

        public static List<IEditorTool> All => DefaultNames.Concat(MoreNames).Select(n => (IEditorTool)new EditorTool(n)).ToList();
    }

    public class HtmlCommandArgs
    {
        public HtmlCommandArgs(string commandName, string value, bool inline = false)
        {
            CommandName = commandName;
            Value = value;
            Inline = inline;
        }

        public string CommandName { get; }
        public string Value { get; }
        public bool Inline { get; }
    }
}

namespace Telerik.Blazor.Components
{
    public class TelerikEditor : TelerikInputBase<string>
    {
        [Parameter] public ICollection<IEditorTool> Tools { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment EditorCustomTools { get; set; }

        /// <summary>Runs an editor command; "insertHtml" appends the given HTML to the content.</summary>
        public async Task ExecuteAsync(HtmlCommandArgs args)
        {
            // Only "insertHtml" is acted on here, and it appends the HTML to the end of the text;
            // any other command does nothing, whereas the Telerik editor runs each command and
            // inserts HTML where the cursor is.
            if (args?.CommandName == "insertHtml")
            {
                await SetValueAsync((Value ?? string.Empty) + args.Value);
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", CssClass("k-editor"));
            // Tools is never read in this stub, so no built-in tool buttons appear and only the
            // page's custom tools are drawn, unlike Telerik, whose toolbar shows the tools listed
            // in Tools.
            if (EditorCustomTools != null && Enabled)
            {
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "k-editor-toolbar k-toolbar");
                b.AddContent(4, EditorCustomTools);
                b.CloseElement();
            }

            // The content is a plain text area that holds the raw HTML as text, unlike the Telerik
            // editor, which shows the HTML formatted and editable.
            b.OpenElement(5, "textarea");
            b.AddAttribute(6, "id", Id);
            b.AddAttribute(7, "class", "k-editor-content form-control");
            b.AddAttribute(8, "style", $"width:100%;height:{Height ?? "250px"}");
            b.AddAttribute(9, "disabled", !Enabled);
            b.AddAttribute(10, "value", Value);
            b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class EditorCustomTool : ComponentBase
    {
        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter] public string Name { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-editor-custom-tool");
            b.AddAttribute(2, "data-tool", Name);
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }
}
