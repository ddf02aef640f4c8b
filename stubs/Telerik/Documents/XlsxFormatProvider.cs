// Stands in for the Telerik Document Processing libraries: reads and writes workbooks as .xlsx (Office Open XML) files.
using System.Globalization;
using System.IO.Compression;
using System.Security;
using System.Text;
using System.Xml.Linq;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
{
    public class XlsxFormatProvider
    {
        private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        /// <summary>Reads the cell values of every sheet of an .xlsx file.</summary>
        public Workbook Import(Stream input)
        {
            var workbook = new Workbook();
            using var zip = new ZipArchive(input, ZipArchiveMode.Read, leaveOpen: true);
            List<string> shared = new List<string>();
            ZipArchiveEntry sharedEntry = zip.GetEntry("xl/sharedStrings.xml");
            if (sharedEntry != null)
            {
                using Stream s = sharedEntry.Open();
                shared = XDocument.Load(s).Root.Elements(Main + "si")
                    .Select(si => string.Concat(si.Descendants(Main + "t").Select(t => t.Value))).ToList();
            }

            // Sheets are taken in part-name order and named Sheet1, Sheet2 and so on, and
            // xl/workbook.xml is never read, so the file's own sheet names and order are lost;
            // Telerik keeps them.
            foreach (ZipArchiveEntry entry in zip.Entries
                .Where(e => e.FullName.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal) && e.FullName.EndsWith(".xml", StringComparison.Ordinal))
                .OrderBy(e => e.FullName.Length).ThenBy(e => e.FullName, StringComparer.Ordinal))
            {
                Worksheet sheet = workbook.Worksheets.Add();
                using Stream s = entry.Open();
                foreach (XElement c in XDocument.Load(s).Descendants(Main + "c"))
                {
                    (int row, int column) = ParseReference((string)c.Attribute("r"));
                    string type = (string)c.Attribute("t");
                    // Booleans (t="b") come through the default branch as the numbers 0 or 1,
                    // error cells parse to null and are dropped, and a formula yields only its
                    // cached value; Telerik imports booleans, errors and formulas as such.
                    object value = type switch
                    {
                        "inlineStr" => string.Concat(c.Descendants(Main + "t").Select(t => t.Value)),
                        "s" => int.TryParse(c.Element(Main + "v")?.Value, out int i) && i < shared.Count ? shared[i] : null,
                        "str" => c.Element(Main + "v")?.Value,
                        _ => double.TryParse(c.Element(Main + "v")?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : null
                    };
                    if (value is string text)
                    {
                        sheet.Cells[row, column].SetValue(text);
                    }
                    else if (value is double number)
                    {
                        sheet.Cells[row, column].SetValue(number);
                    }
                }
            }

            if (workbook.Worksheets.Count == 0)
            {
                workbook.Worksheets.Add();
            }

            return workbook;
        }

        /// <summary>Writes the workbook: values, bold styles, solid fills and fitted column widths.</summary>
        public void Export(Workbook workbook, Stream output)
        {
            using var zip = new ZipArchive(output, ZipArchiveMode.Create, leaveOpen: true);
            List<Worksheet> sheets = workbook.Worksheets.All.ToList();

            // Styles: index 0 is the default; each distinct (bold, fill colour) pair gets an index.
            var fills = new List<string>();
            var formats = new List<(bool Bold, int Fill)> { (false, 0) };
            int StyleIndex(CellData cell)
            {
                bool bold = workbook.Styles.Find(cell.StyleName)?.IsBold == true;
                int fill = 0;
                if (cell.Fill is PatternFill pattern)
                {
                    // Only PatternColor is written, and PatternType and BackgroundColor are
                    // ignored, so every PatternFill leaves as a solid fill; Telerik writes the
                    // given pattern and both colours.
                    string argb = pattern.PatternColor.ToArgbHex();
                    int found = fills.IndexOf(argb);
                    if (found < 0)
                    {
                        fills.Add(argb);
                        found = fills.Count - 1;
                    }

                    fill = found + 2;
                }

                int index = formats.IndexOf((bold, fill));
                if (index < 0)
                {
                    formats.Add((bold, fill));
                    index = formats.Count - 1;
                }

                return index;
            }

            for (int i = 0; i < sheets.Count; i++)
            {
                Worksheet sheet = sheets[i];
                var xml = new StringBuilder();
                xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                xml.Append("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">");
                if (sheet.ColumnWidths.Count > 0)
                {
                    xml.Append("<cols>");
                    foreach (KeyValuePair<int, double> width in sheet.ColumnWidths.OrderBy(w => w.Key))
                    {
                        xml.Append(CultureInfo.InvariantCulture, $"<col min=\"{width.Key + 1}\" max=\"{width.Key + 1}\" width=\"{width.Value}\" customWidth=\"1\"/>");
                    }

                    xml.Append("</cols>");
                }

                xml.Append("<sheetData>");
                foreach (IGrouping<int, KeyValuePair<(int Row, int Column), CellData>> row in sheet.Data.GroupBy(p => p.Key.Row).OrderBy(g => g.Key))
                {
                    xml.Append(CultureInfo.InvariantCulture, $"<row r=\"{row.Key + 1}\">");
                    foreach (KeyValuePair<(int Row, int Column), CellData> cell in row.OrderBy(p => p.Key.Column))
                    {
                        string reference = ColumnName(cell.Key.Column) + (cell.Key.Row + 1).ToString(CultureInfo.InvariantCulture);
                        int style = StyleIndex(cell.Value);
                        string s = style > 0 ? $" s=\"{style}\"" : string.Empty;
                        switch (cell.Value.Value)
                        {
                            case null:
                                xml.Append(CultureInfo.InvariantCulture, $"<c r=\"{reference}\"{s}/>");
                                break;
                            case double number:
                                xml.Append(CultureInfo.InvariantCulture, $"<c r=\"{reference}\"{s}><v>{number.ToString("R", CultureInfo.InvariantCulture)}</v></c>");
                                break;
                            default:
                                xml.Append(CultureInfo.InvariantCulture, $"<c r=\"{reference}\"{s} t=\"inlineStr\"><is><t xml:space=\"preserve\">{SecurityElement.Escape(Convert.ToString(cell.Value.Value, CultureInfo.CurrentCulture))}</t></is></c>");
                                break;
                        }
                    }

                    xml.Append("</row>");
                }

                xml.Append("</sheetData></worksheet>");
                Write(zip, $"xl/worksheets/sheet{i + 1}.xml", xml.ToString());
            }

            var styles = new StringBuilder();
            styles.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            styles.Append("<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">");
            styles.Append("<fonts count=\"2\"><font><sz val=\"11\"/><name val=\"Calibri\"/></font><font><b/><sz val=\"11\"/><name val=\"Calibri\"/></font></fonts>");
            styles.Append(CultureInfo.InvariantCulture, $"<fills count=\"{fills.Count + 2}\"><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill>");
            foreach (string argb in fills)
            {
                styles.Append(CultureInfo.InvariantCulture, $"<fill><patternFill patternType=\"solid\"><fgColor rgb=\"{argb}\"/><bgColor indexed=\"64\"/></patternFill></fill>");
            }

            styles.Append("</fills><borders count=\"1\"><border><left/><right/><top/><bottom/><diagonal/></border></borders>");
            styles.Append("<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></cellStyleXfs>");
            styles.Append(CultureInfo.InvariantCulture, $"<cellXfs count=\"{formats.Count}\">");
            foreach ((bool bold, int fill) in formats)
            {
                styles.Append(CultureInfo.InvariantCulture, $"<xf numFmtId=\"0\" fontId=\"{(bold ? 1 : 0)}\" fillId=\"{fill}\" borderId=\"0\" xfId=\"0\"{(bold ? " applyFont=\"1\"" : null)}{(fill > 0 ? " applyFill=\"1\"" : null)}/>");
            }

            styles.Append("</cellXfs></styleSheet>");
            Write(zip, "xl/styles.xml", styles.ToString());

            var workbookXml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>");
            var rels = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
            var types = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/>");
            for (int i = 0; i < sheets.Count; i++)
            {
                workbookXml.Append(CultureInfo.InvariantCulture, $"<sheet name=\"{SecurityElement.Escape(sheets[i].Name)}\" sheetId=\"{i + 1}\" r:id=\"rId{i + 1}\"/>");
                rels.Append(CultureInfo.InvariantCulture, $"<Relationship Id=\"rId{i + 1}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet{i + 1}.xml\"/>");
                types.Append(CultureInfo.InvariantCulture, $"<Override PartName=\"/xl/worksheets/sheet{i + 1}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>");
            }

            rels.Append(CultureInfo.InvariantCulture, $"<Relationship Id=\"rId{sheets.Count + 1}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/></Relationships>");
            workbookXml.Append("</sheets></workbook>");
            types.Append("</Types>");
            Write(zip, "xl/workbook.xml", workbookXml.ToString());
            Write(zip, "xl/_rels/workbook.xml.rels", rels.ToString());
            Write(zip, "[Content_Types].xml", types.ToString());
            Write(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
        }

        private static void Write(ZipArchive zip, string name, string content)
        {
            using Stream stream = zip.CreateEntry(name).Open();
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string ColumnName(int index)
        {
            string name = string.Empty;
            for (int n = index + 1; n > 0; n = (n - 1) / 26)
            {
                name = (char)('A' + ((n - 1) % 26)) + name;
            }

            return name;
        }

        private static (int Row, int Column) ParseReference(string reference)
        {
            int column = 0;
            int i = 0;
            for (; i < reference.Length && char.IsLetter(reference[i]); i++)
            {
                column = (column * 26) + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
            }

            int row = int.Parse(reference.AsSpan(i), NumberStyles.Integer, CultureInfo.InvariantCulture);
            return (row - 1, column - 1);
        }
    }
}
