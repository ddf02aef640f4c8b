// Stands in for the Telerik Document Processing libraries: an in-memory workbook (cells, styles, fills) as the app edits exported grids.
using Telerik.Documents.Media;
using Telerik.Windows.Documents.Spreadsheet.PropertySystem;

namespace Telerik.Windows.Documents.Spreadsheet.PropertySystem
{
    public enum CellStyleCategory
    {
        Custom
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public interface IFill
    {
    }

    public enum PatternType
    {
        Solid
    }

    public class PatternFill : IFill
    {
        public PatternFill(PatternType patternType, Color patternColor, Color backgroundColor)
        {
            PatternType = patternType;
            PatternColor = patternColor;
            BackgroundColor = backgroundColor;
        }

        public PatternType PatternType { get; }
        public Color PatternColor { get; }
        public Color BackgroundColor { get; }
    }

    public class CellStyle
    {
        internal CellStyle(string name, CellStyleCategory category)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; }
        public CellStyleCategory Category { get; }
        public bool IsBold { get; set; }
    }

    public class CellStyleCollection
    {
        private readonly Dictionary<string, CellStyle> _styles = new Dictionary<string, CellStyle>(StringComparer.Ordinal);

        public CellStyle Add(string name, CellStyleCategory category = CellStyleCategory.Custom)
        {
            var style = new CellStyle(name, category);
            _styles[name] = style;
            return style;
        }

        internal CellStyle Find(string name) => name != null && _styles.TryGetValue(name, out CellStyle style) ? style : null;
    }

    /// <summary>What one cell holds.</summary>
    internal class CellData
    {
        public object Value { get; set; }
        public string StyleName { get; set; }
        public IFill Fill { get; set; }
    }

    public class Workbook : IDisposable
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
        }

        public WorksheetCollection Worksheets { get; }
        public CellStyleCollection Styles { get; } = new CellStyleCollection();

        /// <summary>The workbook lives in memory only; nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    public class WorksheetCollection
    {
        private readonly Workbook _workbook;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public Worksheet this[int index] => _sheets[index];

        public int Count => _sheets.Count;

        public Worksheet Add()
        {
            var sheet = new Worksheet(_workbook, $"Sheet{_sheets.Count + 1}");
            _sheets.Add(sheet);
            return sheet;
        }

        internal IEnumerable<Worksheet> All => _sheets;
    }

    public class Worksheet : IDisposable
    {
        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            Cells = new Cells(this);
            Rows = new RowCollection(this);
            Columns = new ColumnCollection(this);
        }

        public Workbook Workbook { get; }
        public string Name { get; }
        public Cells Cells { get; }
        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }

        internal Dictionary<(int Row, int Column), CellData> Data { get; } = new Dictionary<(int Row, int Column), CellData>();

        /// <summary>Widths (in characters) set by AutoFitWidth.</summary>
        internal Dictionary<int, double> ColumnWidths { get; } = new Dictionary<int, double>();

        internal CellData Cell(int row, int column)
        {
            if (!Data.TryGetValue((row, column), out CellData cell))
            {
                cell = new CellData();
                Data[(row, column)] = cell;
            }

            return cell;
        }

        /// <summary>The workbook lives in memory only; nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    public class Cells
    {
        private readonly Worksheet _sheet;

        internal Cells(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public CellSelection this[int rowIndex, int columnIndex] => new CellSelection(_sheet, rowIndex, columnIndex, rowIndex, columnIndex);

        public CellSelection this[int fromRowIndex, int fromColumnIndex, int toRowIndex, int toColumnIndex] =>
            new CellSelection(_sheet, fromRowIndex, fromColumnIndex, toRowIndex, toColumnIndex);
    }

    public class CellSelection
    {
        private readonly Worksheet _sheet;
        private readonly int _fromRow;
        private readonly int _fromColumn;
        private readonly int _toRow;
        private readonly int _toColumn;

        internal CellSelection(Worksheet sheet, int fromRow, int fromColumn, int toRow, int toColumn)
        {
            _sheet = sheet;
            _fromRow = Math.Min(fromRow, toRow);
            _toRow = Math.Max(fromRow, toRow);
            _fromColumn = Math.Min(fromColumn, toColumn);
            _toColumn = Math.Max(fromColumn, toColumn);
        }

        private void Each(Action<CellData> action)
        {
            for (int r = _fromRow; r <= _toRow; r++)
            {
                for (int c = _fromColumn; c <= _toColumn; c++)
                {
                    action(_sheet.Cell(r, c));
                }
            }
        }

        /// <summary>
        /// The text is stored exactly as given, so "42" or "=A1" stays a string, while Telerik's
        /// SetValue(string) interprets such input as a number or a formula.
        /// </summary>
        public void SetValue(string value) => Each(cell => cell.Value = value);

        public void SetValue(double value) => Each(cell => cell.Value = value);

        public void SetStyleName(string styleName) => Each(cell => cell.StyleName = styleName);

        public void SetFill(IFill fill) => Each(cell => cell.Fill = fill);
    }

    public class RowCollection
    {
        private readonly Worksheet _sheet;

        internal RowCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>Inserts empty rows at <paramref name="index"/>, moving the rows below down.</summary>
        public void Insert(int index, int itemCount)
        {
            // Only cell entries move, and the row index has no upper bound here, whereas a Telerik
            // worksheet is limited to 1,048,576 rows and also shifts row properties such as
            // height.
            List<KeyValuePair<(int Row, int Column), CellData>> moved = _sheet.Data.Where(p => p.Key.Row >= index).ToList();
            foreach (KeyValuePair<(int Row, int Column), CellData> pair in moved)
            {
                _sheet.Data.Remove(pair.Key);
            }

            foreach (KeyValuePair<(int Row, int Column), CellData> pair in moved)
            {
                _sheet.Data[(pair.Key.Row + itemCount, pair.Key.Column)] = pair.Value;
            }
        }
    }

    public class ColumnCollection
    {
        private readonly Worksheet _sheet;

        internal ColumnCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public ColumnSelection this[int fromIndex, int toIndex] => new ColumnSelection(_sheet, Math.Min(fromIndex, toIndex), Math.Max(fromIndex, toIndex));
    }

    public class ColumnSelection
    {
        private readonly Worksheet _sheet;
        private readonly int _from;
        private readonly int _to;

        internal ColumnSelection(Worksheet sheet, int from, int to)
        {
            _sheet = sheet;
            _from = from;
            _to = to;
        }

        /// <summary>Sizes each column to its longest text.</summary>
        public void AutoFitWidth()
        {
            for (int c = _from; c <= _to; c++)
            {
                // Width is the character count of the longest value plus 2, at least 8, with no
                // regard to font or bold: a 12-character title gives 14 and a 3-character one
                // gives 8. Telerik measures the rendered text instead.
                int longest = _sheet.Data.Where(p => p.Key.Column == c)
                    .Select(p => Convert.ToString(p.Value.Value, System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0)
                    .DefaultIfEmpty(0)
                    .Max();
                _sheet.ColumnWidths[c] = Math.Max(8, longest + 2);
            }
        }
    }
}
