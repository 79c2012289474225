/*
 * Moves tabular data between Excel ranges and .NET arrays. The first row of a selection holds
 * headers, SelectionIndex turns requested header names into 1-based column positions, and
 * SelectionToMatrix or its string variant copies the rows under the header for those columns. The
 * Dump methods write results into a named sheet of the active workbook, each in the column after
 * the last used one, with a bold title in row 1 and data from row 3 on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using ExcelDna.Integration;
using System.Reflection;
using System.Windows.Forms;

public static class H_Parsing
{

    /// <summary>
    /// Returns true at the first repeated header text. The comparison is ordinal and
    /// case-sensitive, so "Age" and "age" differ. Every first-row cell must hold a value, because
    /// Value2 is converted with ToString.
    /// </summary>
    public static bool CheckForDuplicateHeaders(ref Range rng) 

    {
        int cols = rng.Columns.Count;

        List<string> strList = new List<string>();


        for (int i = 1; i <= cols; i++)

        {
            strList.Add(
                rng.Cells[1, i].Value2.ToString()
                );

        }

        var checkList = new HashSet<string>();

        foreach (string s in strList)
        {
            if (!checkList.Add(s)) return true;
        }


        return false;
    }


    public static List<string> GetHeaders(ref Range rng) 

    {

        int cols = rng.Columns.Count;

        List<string> strList = new List<string>();


        for (int i=1; i<=cols; i++)

        {
            strList.Add( 
                rng.Cells[1, i].Value2.ToString()
                );

        }


        return strList;
    }



    /// <summary>
    /// Positions follow the order of variables, not of the sheet: headers A,B,C with variables C,A
    /// give 3,1. An unmatched name adds nothing and a name matching two headers adds both, so the
    /// count can differ from variables.Count.
    /// </summary>
    public static List<int> SelectionIndex(ref Range selected, ref List<String> variables)

    {
        if (variables == null) return null;

        if (variables.Count == 0) return null;

        int noCols = selected.Columns.Count;

        Range headers = selected.Rows[1];

        List<int> ixList = new List<int>();

        foreach (string variable in variables)
        {

            for (int i = 1; i <= noCols; i++)

            {

                if (headers.Cells[1, i].Value2.ToString() == variable)

                {
                    ixList.Add(i);

                }
            }
        }

        return ixList;

    }





    /// <summary>
    /// Skips the header row, so a 5-row range with ixList 2,4 gives a 4×2 matrix. Any other error
    /// is shown in a message box and yields null.
    /// </summary>
    public static double[,] SelectionToMatrix(ref Range rng, ref List<int> ixList)

    {

        try

        {

            
            if (ixList == null || ixList.Count == 0) return null;

            // Value2 of a multi-cell range is a 1-based array, which the i - 2 offset relies on:
            // sheet row 2 lands in matrix row 0.
            object[,] data = rng.Value2;

            int rows = data.GetLength(0);
            int cols = data.GetLength(1);

            int rowsLo = data.GetLowerBound(0);

            double[,] mm = new double[rows - 1, ixList.Count];
            


            int j = 0;

            foreach (int ix in ixList)
            {

                for (int i = rowsLo + 1; i < rows + 1; i++)

                {
                    for (int ii = 0; ii < cols; ii++)

                    {

                        try
                        {
                            // Numeric cells arrive boxed as double. Text, empty or boolean cells
                            // make the cast throw and become NaN, so the matrix shape stays fixed.
                            mm[i - 2, j] = (double)data[i, ix];
                        }
                        catch 
                        {
                            mm[i - 2, j] = Double.NaN;
                        }

                    }


                }

                j++;

            }

            return mm;

        }

        catch (Exception er)

        {

            MessageBox.Show(er.Message);

            return null;

        }
    }



    public static string[,] SelectionToMatrix_string(ref Range rng, ref List<int> ixList)

    {

        try

        {


            if (ixList == null || ixList.Count == 0) return null;

            object[,] data = rng.Value2;

            int rows = data.GetLength(0);
            int cols = data.GetLength(1);

            int rowsLo = data.GetLowerBound(0);

            string[,] mm = new string[rows - 1, ixList.Count];



            int j = 0;

            foreach (int ix in ixList)
            {

                for (int i = rowsLo + 1; i < rows + 1; i++)

                {
                    for (int ii = 0; ii < cols; ii++)

                    {

                        try
                        {
                            // Empty cells come back as null, so ToString throws and the entry
                            // becomes an empty string.
                            mm[i - 2, j] = data[i, ix].ToString();
                        }
                        catch
                        {
                            mm[i - 2, j] = "";
                        }

                    }


                }

                j++;

            }

            return mm;

        }

        catch (Exception er)

        {

            MessageBox.Show(er.Message);

            return null;

        }
    }




    /// <summary>
    /// Checks every cell of every row. One numeric cell anywhere makes the result false. A null or
    /// zero-row array is false, and rows with no columns give true.
    /// </summary>
    public static bool IsHeaderRowValid(ref object[,] data)

    {

        if (data == null) return false;

        if (data.GetLength(0) == 0) return false;

        int rows = data.GetLength(0);

        int cols = data.GetLength(1);

        for ( int i=0; i<rows; i++)
        {

            for (int j=0; j<cols; j++)
            {
                if ( H_Numeric.IsNumericType( data[i,j] ) )
                {
                    return false;
                }

            }

        }

        return true;

    }



    public static void DumpListToSheet(ref List<double> l, string sheetName, string topicName, int shift_down = 0)

    {

        Workbook workingWorkbook = ((Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application).ActiveWorkbook;

        Worksheet sheet = workingWorkbook.Sheets[sheetName];

        Range lastCell = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
        int freeCol = lastCell.Column;
        // SpecialCells gives the bottom-right used cell. If that is D10 the list goes to column E,
        // while an untouched sheet, whose last cell is an empty A1, gets column A.
        if(freeCol != 1 || lastCell.Value2 != null) freeCol += 1;


        Range topicRng = sheet.Cells[1, freeCol];
        topicRng.Value2  = topicName;

        topicRng.Font.Bold = true;


        for (int i=0; i<l.Count; i++)

        {

            double tmp;

            // Finite values are written as numbers, and NaN and infinities become text. If the
            // ToString text fails to parse, tmp is zero, no branch matches and the cell stays
            // empty.
            if (double.TryParse(l[i].ToString() ,out tmp ) && !double.IsNaN(tmp) && !double.IsInfinity(tmp)) 
             sheet.Cells[3 + shift_down + i, freeCol] =  l[i];
            else if (double.IsNaN(tmp))
                sheet.Cells[3+shift_down + i, freeCol] = "NaN";
            else if (double.IsNegativeInfinity(tmp))
                sheet.Cells[3+shift_down + i, freeCol] = "-Inf";
            else if (double.IsInfinity(tmp))
                sheet.Cells[3+shift_down + i, freeCol] = "Inf";



        }



    }




    /// <summary>
    /// Expects a zero-based array. A 4×2 array with free column C and shift_down 0 fills C3:D6.
    /// </summary>
    public static void DumpArray2dToSheet(ref object[,] arr, string sheetName, string topicName, int shift_down = 0)

    {

        if (arr == null) return;

        Workbook workingWorkbook = ((Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application).ActiveWorkbook;

        Worksheet sheet = workingWorkbook.Sheets[sheetName];

        // Column 1 is reused only when the sheet is empty, i.e. its last cell is an empty A1.
        Range lastCell = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
        int freeCol = lastCell.Column;

        if (freeCol != 1 || lastCell.Value2 != null) freeCol += 1;


        Range topicRng = sheet.Cells[1, freeCol];
        topicRng.Value2 = topicName;
        topicRng.Font.Bold = true;



        int cols = arr.GetLength(1);
        int rows = arr.GetLength(0);

        Range headerRng = sheet.Cells[3 + shift_down, freeCol];

        Range wholeRng = sheet.Cells[headerRng.Row + rows - 1, headerRng.Column + cols - 1];


        // One bulk write uses a single COM call. The loop below then replaces only the non-finite
        // entries with text.
        sheet.Range[headerRng, wholeRng].Value2 = arr;


        for (int i=0; i<rows; i++)

        {
            for (int j=0; j<cols; j++)

            {

                double val;

                if (arr[i,j] != null && double.TryParse(arr[i, j].ToString(), out val) ){


                    // Cells is relative to the written block and 1-based, hence i + 1 and j + 1.
                    if (double.IsNaN(val))
                        sheet.Range[headerRng, wholeRng].Cells[i + 1, j + 1] = "NaN";
                    else if (double.IsNegativeInfinity(val))
                        sheet.Range[headerRng, wholeRng].Cells[i + 1, j + 1] = "-Inf";
                    else if (double.IsInfinity(val))
                        sheet.Range[headerRng, wholeRng].Cells[i + 1, j + 1] = "Inf";


                }





            }
        }



    }



    /// <summary>
    /// Returns without an active workbook. Without Before or After, Excel inserts the sheet before
    /// the active one, and the rename fails if the name is already taken.
    /// </summary>
    public static void OpenNewSheet(string sheetName)

    {


        Workbook workingWorkbook = ((Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application).ActiveWorkbook;

        if (workingWorkbook == null) return;

        Worksheet newSheet = workingWorkbook.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, XlSheetType.xlWorksheet);

        newSheet.Name = sheetName;


    }


    /// <summary>
    /// Truncates toward zero instead of rounding and always prints four decimals with a dot:
    /// 2.71828 gives 27182.8, then 27182, then "2.7182".
    /// </summary>
    public static string TruncateAndFormat(double d)

    {

        double dd = Math.Truncate(d * 10000) / 10000;

        return string.Format(new System.Globalization.CultureInfo("en-US"), "{0:0.0000}", dd);

    }


}
