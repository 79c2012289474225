using ExcelDna.Integration;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Xunit;

// The add-in's sockets and Excel's application are one per process, as in Excel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh workbook whose first sheet holds the rows given, and the selection over them.</summary>
static class Sheets
{
    public static Application App => (Application)ExcelDnaUtil.Application;

    public static Worksheet Fill(object[,] rows)
    {
        var app = App;
        app.ActiveWorkbook = new Workbook(app);
        var sheet = (Worksheet)app.ActiveWorkbook.ActiveSheet;
        var block = sheet.Range[sheet.Cells[1, 1], sheet.Cells[rows.GetLength(0), rows.GetLength(1)]];
        block.Value2 = rows;
        app.Selection = block;
        return sheet;
    }

    /// <summary>Rows for Fill: a header row, then the columns side by side.</summary>
    public static object[,] Columns(string[] headers, params double[][] columns)
    {
        var rows = new object[columns.Max(c => c.Length) + 1, columns.Length];
        for (int j = 0; j < columns.Length; j++)
        {
            rows[0, j] = headers[j];
            for (int i = 0; i < columns[j].Length; i++) rows[i + 1, j] = columns[j][i];
        }
        return rows;
    }
}
