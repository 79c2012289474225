using ExcelDna.Integration;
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
}
