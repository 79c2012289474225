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
        var columns = new List<int> { 2, 1 };

        var m = H_Parsing.SelectionToMatrix(ref selection, ref columns);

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
        Assert.Equal(2.0, outSheet.Get(4, 2));
        Assert.Equal("second", outSheet.Get(1, 3));
        Assert.Contains((1, 3), outSheet.Bold);
        Assert.Equal("NaN", outSheet.Get(4, 3));
    }
}
