// Stands in for the Telerik UI for Blazor product: the SVG icons the app uses.
namespace Telerik.SvgIcons
{
    public class SvgIcon
    {
        public static readonly SvgIcon Cancel = new SvgIcon("Cancel");
        public static readonly SvgIcon Pencil = new SvgIcon("Pencil");
        public static readonly SvgIcon Save = new SvgIcon("Save");
        public static readonly SvgIcon Trash = new SvgIcon("Trash");

        private SvgIcon(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
