/*
 * These tests exercise the sheet helpers directly. The first reads a selection into a matrix in a
 * chosen column order. The second writes titled blocks to named sheets and checks where each block
 * lands, its bold title and NaN shown as text.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Xunit;

public class ParsingTests
{
    [Fact]
    public void SelectionToMatrixSkipsHeaderAndReadsBlankAndTextAsNaN()
    {
        var sheet = Sheets.Fill(new object[,] { { "a", "b" }, { 1.0, 2.0 }, { null, "x" }, { 4.0, 5.0 } });
        Range selection = sheet.Application.Selection;
        // The matrix columns follow this list, so b comes before a.
        var columns = new List<int> { 2, 1 };

        var m = H_Parsing.SelectionToMatrix(ref selection, ref columns);

        // The header row is skipped, and both the blank cell and the text "x" become NaN.
        Assert.Equal(new double[,] { { 2, 1 }, { double.NaN, double.NaN }, { 5, 4 } }, m);
    }

    [Fact]
    public void DumpArray2dToSheetPlacesEachBlockBesideThePrevious()
    {
        var sheet = Sheets.Fill(new object[,] { { null } });
        H_Parsing.OpenNewSheet("out");
        object[,] first = { { "k", 1.0 }, { "l", 2.0 } }, second = { { double.NaN } };

        H_Parsing.DumpArray2dToSheet(ref first, "out", "first", 0);
        H_Parsing.DumpArray2dToSheet(ref second, "out", "second", 1);

        var outSheet = sheet.Application.ActiveWorkbook.Sheets["out"];
        Assert.Equal("first", outSheet.Get(1, 1));
        // Row 1 holds the title, and data starts at row 3, so row 4, column 2 is the second row of
        // the two-column block.
        Assert.Equal(2.0, outSheet.Get(4, 2));
        // The second block starts in column 3, just right of the two-column first block.
        Assert.Equal("second", outSheet.Get(1, 3));
        Assert.Contains((1, 3), outSheet.Bold);
        Assert.Equal("NaN", outSheet.Get(4, 3));

        // A sheet whose only data is in column 1 takes the next block in column 2, whichever dump comes first.
        object[,] column = { { 1.0 }, { 2.0 } };
        var list = new List<double> { 3.0 };
        H_Parsing.OpenNewSheet("array first");
        H_Parsing.DumpArray2dToSheet(ref column, "array first", "column", 0);
        H_Parsing.DumpListToSheet(ref list, "array first", "list", 0);
        H_Parsing.OpenNewSheet("list first");
        H_Parsing.DumpListToSheet(ref list, "list first", "list", 0);
        H_Parsing.DumpArray2dToSheet(ref column, "list first", "column", 0);

        var arrayFirst = sheet.Application.ActiveWorkbook.Sheets["array first"];
        var listFirst = sheet.Application.ActiveWorkbook.Sheets["list first"];
        // In both orders the first block fills column 1 and the next goes to column 2, with the
        // first data value in row 3.
        Assert.Equal(new object[] { "column", 2.0, "list", 3.0 }, new[] { arrayFirst.Get(1, 1), arrayFirst.Get(4, 1), arrayFirst.Get(1, 2), arrayFirst.Get(3, 2) });
        Assert.Equal(new object[] { "list", 3.0, "column", 2.0 }, new[] { listFirst.Get(1, 1), listFirst.Get(3, 1), listFirst.Get(1, 2), listFirst.Get(4, 2) });
    }
}
