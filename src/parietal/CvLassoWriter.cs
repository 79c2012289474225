/*
 * Turns a cross-validated lasso result from the engine into a new worksheet. The constructor
 * converts every part of the result into an object[,] block: the info header, a coefficient table,
 * fit statistics, fitted values, the MSE grid, the regularization path and the lambda path. Run
 * then opens a fresh sheet and writes those blocks in a fixed order. Nothing is written to a sheet
 * until Run is called, so the caller constructs the writer and then calls Run once.
 */
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using pn;
using System;

namespace parietal
{
    class CvLassoWriter
    {
        /* Members start */
        string SheetName;

        object[,] info_block;
        object[,] tblMain;
        object[,] tblStats;

        object[,] Yh;
        object[,] mse_grid;
        object[,] reg_path;
        object[,] lambda_path;

        Application xlApp = (Application)ExcelDnaUtil.Application;

        /* Members end */

        public CvLassoWriter(ref Response rMeta, ref PolyResult rBond, ref O_cvlasso rChld)
        {
            // The input to CreateSheetName is the Base64 text of a new GUID, so each writer starts
            // from a different string.
            SheetName = H_General.CreateSheetName(Convert.ToBase64String(Guid.NewGuid().ToByteArray()));

            info_block = CreateInfoBlock.Run(
                rChld.kind.ToString(),
                rChld.source,
                rChld.method,
                rMeta.profile.txn_id,
                rChld.engine_cpu_time.ToString(),
                rChld.warnings
            );

            // Both tables are built here, before any sheet exists, so any fault in the result data
            // shows up during construction.
            tblMain = CreateBlock_Main(ref rChld);
            tblStats = CreateBlock_Stats(ref rChld);

            Yh = H_Numeric.list_to_column_array(rChld.yh);
            mse_grid = H_Numeric.bond_matrix_to_array2d(rChld.mse_grid);
            // The path matrix is paired with x_labels, which are the same labels used for the
            // coefficient table.
            reg_path = H_Numeric.bond_matrix_to_array2d_xlabels<double>(rChld.reg_path, rChld.x_labels);
            lambda_path = H_Numeric.list_to_column_array(rChld.lambda_path);
        }

        public void Run ()
        {
            WriteToSheet();
        }

        private void WriteToSheet()
        {
            // Screen updating is switched off for the whole sequence of dumps and switched back on
            // only after the last dump returns.
            xlApp.ScreenUpdating = false;

            H_Parsing.OpenNewSheet(SheetName);

            // Write info to sheet
            H_Parsing.DumpArray2dToSheet(ref info_block, SheetName, "", 0);

            // The dumps run in this order and use the sheet name created in the constructor, so
            // the blocks appear on the sheet in this sequence.
            H_Parsing.DumpArray2dToSheet(ref tblMain, SheetName, "10-fold Lasso CV", 0);
            H_Parsing.DumpArray2dToSheet(ref tblStats, SheetName, "GoF", 0);
            H_Parsing.DumpArray2dToSheet(ref Yh, SheetName, "Yh", 0);
            H_Parsing.DumpArray2dToSheet(ref lambda_path, SheetName, "Lambda Path", 1);
            H_Parsing.DumpArray2dToSheet(ref reg_path, SheetName, "Regularization Path", 0);
            H_Parsing.DumpArray2dToSheet(ref mse_grid, SheetName, "MSE Grid", 1);

            xlApp.ScreenUpdating = true;
        }

        /// <summary>
        /// Builds a two-column table with a header row of "var" and "coef". Each later row holds a
        /// label from x_labels and the coefficient at the same position. For example, coeffs [0.5,
        /// -1.2] with labels [x1, x2] give the rows {var, coef}, {x1, 0.5}, {x2, -1.2}. The row
        /// count comes from coeffs, so extra labels overflow the array and fewer labels leave null
        /// cells.
        /// </summary>
        private object[,] CreateBlock_Main(ref O_cvlasso o)
        {
            // Main
            int numOfRows = o.coeffs.Count;
            int numOfCols = 1;

            object[,] coef_val = new object[numOfRows, numOfCols];

            for (int i = 0; i < numOfRows; i++)
            {
                coef_val[i, 0] = o.coeffs[i];
            }

            object[,] arr_xoutput = new object[numOfRows + 1, numOfCols + 1];

            int j = 1;
            foreach (var item in o.x_labels)
            {
                arr_xoutput[j++, 0] = item;
            }

            arr_xoutput[0, 0] = "var";
            arr_xoutput[0, 1] = "coef";

            // Values are copied from coef_val by index, so coefficient i always lands in row i+1,
            // next to label i.
            for (int i = 0; i < numOfRows; i++)
            {
                arr_xoutput[i + 1, 1] = coef_val[i, 0];
            }

            return arr_xoutput;
        }

        /// <summary>
        /// Three rows of name and value: the cross-validated mse together with the chosen alpha and
        /// lambda.
        /// </summary>
        private object[,] CreateBlock_Stats(ref O_cvlasso o)
        {
            return new object[,]  {
                { "mse", o.mse },
                { "alpha", o.alpha},
                { "lambda", o.lambda},
            };
        }
    }
}
