using ExcelDna.Integration;

namespace udfs
{
  /// <summary>
  /// Lets a worksheet function return an array of any size: when the calling cell's block has
  /// another size, Excel is asked to re-enter the formula over a block of the array's size.
  /// </summary>
  public static class ArrayResizer
  {
    public static object Resize(object[,] array)
    {
      var caller = XlCall.Excel(XlCall.xlfCaller) as ExcelReference;
      if (caller == null) return array;

      int rows = array.GetLength(0), columns = array.GetLength(1);
      if (caller.RowLast - caller.RowFirst + 1 == rows && caller.ColumnLast - caller.ColumnFirst + 1 == columns)
        return array;

      var target = new ExcelReference(caller.RowFirst, caller.RowFirst + rows - 1,
        caller.ColumnFirst, caller.ColumnFirst + columns - 1, caller.SheetId);

      // Excel takes no command while it calculates, so the formula is re-entered as a macro.
      ExcelAsyncUtil.QueueAsMacro(() =>
      {
        using (new ExcelEchoOffHelper())
        using (new ExcelCalculationManualHelper())
        {
          var formula = XlCall.Excel(XlCall.xlfGetFormula, caller);
          XlCall.Excel(XlCall.xlcFormulaArray, formula, target);
        }
      });

      return array;
    }
  }
}
