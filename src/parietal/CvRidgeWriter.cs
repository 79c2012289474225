/*
 * Turns a cross-validated ridge result from the engine into a new worksheet. The constructor
 * converts the result into object[,] blocks: the info header, a coefficient table, fit statistics,
 * fitted values, the MSE grid, the regularization path and the alpha path. Run opens a new sheet
 * and writes those blocks in a fixed order. The caller must construct the writer first and then
 * call Run, and no sheet is touched before Run.
 */
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using pn;
using System;

namespace parietal
{
    class CvRidgeWriter
    {
        /* Members start */
        string SheetName;

        object[,] info_block;
        object[,] tblMain;
        object[,] tblStats;

        object[,] Yh;
        object[,] mse_grid;
        object[,] reg_path;
        object[,] alpha_path;

        Application xlApp = (Application)ExcelDnaUtil.Application;

        /* Members end */

        public CvRidgeWriter(ref Response rMeta, ref PolyResult rBond, ref O_cvridge rChld)
        {
            // The sheet name is built from the Base64 text of a new GUID, so each writer starts
            // from a distinct string.
            SheetName = H_General.CreateSheetName(Convert.ToBase64String(Guid.NewGuid().ToByteArray()));

            info_block = CreateInfoBlock.Run(
                rChld.kind.ToString(),
                rChld.source,
                rChld.method,
                rMeta.profile.txn_id,
                rChld.engine_cpu_time.ToString(),
                rChld.warnings
            );

            tblMain = CreateBlock_Main(ref rChld);
            tblStats = CreateBlock_Stats(ref rChld);

            // Fitted values and the alpha path are lists, each laid out as a single column.
            Yh = H_Numeric.list_to_column_array(rChld.yh);
            mse_grid = H_Numeric.bond_matrix_to_array2d(rChld.mse_grid);
            // The regularization path is paired with the same x_labels that the coefficient table
            // uses.
            reg_path = H_Numeric.bond_matrix_to_array2d_xlabels<double>(rChld.reg_path, rChld.x_labels);
            alpha_path = H_Numeric.list_to_column_array(rChld.alpha_path);
        }

        public void Run()
        {
            WriteToSheet();
        }

        private void WriteToSheet()
        {
            // Screen updating stays off across all the dumps below and comes back on only after
            // the last one returns.
            xlApp.ScreenUpdating = false;

            H_Parsing.OpenNewSheet(SheetName);

            // Write info to sheet
            H_Parsing.DumpArray2dToSheet(ref info_block, SheetName, "", 0);

            H_Parsing.DumpArray2dToSheet(ref tblMain, SheetName, "10-fold Ridge CV", 0);
            H_Parsing.DumpArray2dToSheet(ref tblStats, SheetName, "GoF", 0);
            H_Parsing.DumpArray2dToSheet(ref Yh, SheetName, "Yh", 0);
            // In this file the alpha path takes the place that a lambda path would hold, and it
            // uses the same last argument as the MSE grid.
            H_Parsing.DumpArray2dToSheet(ref alpha_path, SheetName, "Alpha Path", 1);
            H_Parsing.DumpArray2dToSheet(ref reg_path, SheetName, "Regularization Path", 0);
            H_Parsing.DumpArray2dToSheet(ref mse_grid, SheetName, "MSE Grid", 1);

            xlApp.ScreenUpdating = true;
        }

        /// <summary>
        /// Builds a table with a "var" and "coef" header row, then one row per coefficient with its
        /// label. For example, coeffs [2.0] with labels [x1] give {var, coef}, {x1, 2.0}. The row
        /// count comes from coeffs alone. More labels than coefficients overflow the array, and
        /// fewer leave null label cells.
        /// </summary>
        private object[,] CreateBlock_Main(ref O_cvridge o)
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

            for (int i = 0; i < numOfRows; i++)
            {
                arr_xoutput[i + 1, 1] = coef_val[i, 0];
            }

            return arr_xoutput;
        }

        /// <summary>
        /// Only two rows, mse and alpha. The ridge result carries no lambda row.
        /// </summary>
        private object[,] CreateBlock_Stats(ref O_cvridge o)
        {
            return new object[,]  {
                { "mse", o.mse },
                { "alpha", o.alpha},
            };
        }
    }
}
