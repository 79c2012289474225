/*
 * Writes a stochastic volatility result from the engine to a new worksheet. The constructor builds
 * the info header and a table of coefficients with their standard errors, and keeps the volatility
 * series as a list. Run opens a fresh sheet and writes the info block, the table and the
 * volatility column headed "exp(h_t/2)", in that order. Construct the writer first, then call Run.
 */
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using pn;
using System;
using System.Collections.Generic;

namespace parietal
{
    class VolStovolWriter
    {
        /* Members start */
        string SheetName;

        object[,] info_block;
        object[,] tblMain;

        List<double> vol;

        Application xlApp = (Application)ExcelDnaUtil.Application;

        /* Members end */

        public VolStovolWriter(ref Response rMeta, ref PolyResult rBond, ref O_stovol rChld)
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

            // This stores a reference to the result's own list, not a separate list.
            vol = rChld.vol;

            tblMain = CreateBlock_Main(ref rChld);
        }

        public void Run()
        {
            WriteToSheet();
        }

        private void WriteToSheet()
        {
            // Screen updating is off for the three writes and is turned back on only after the
            // last one returns.
            xlApp.ScreenUpdating = false;

            H_Parsing.OpenNewSheet(SheetName);

            // Write info to sheet
            H_Parsing.DumpArray2dToSheet(ref info_block, SheetName, "", 0);

            // Main 
            H_Parsing.DumpArray2dToSheet(ref tblMain, SheetName, "", 0);

            // Vol
            H_Parsing.DumpListToSheet(ref vol, SheetName, "exp(h_t/2)", 0);

            xlApp.ScreenUpdating = true;
        }

        /// <summary>
        /// Row 0 holds the headers "coef" and "serr", and its top-left cell stays null. Row i+1
        /// holds coeff_tag i, coeff i and serr i. For example, coeff [0.3] with serr [0.1] and tag
        /// [a] give {null, coef, serr}, {a, 0.3, 0.1}. The table's size comes from coeff, so serr
        /// must be at least as long, and coeff_tag must not be longer.
        /// </summary>
        private object[,] CreateBlock_Main(ref O_stovol o)
        {
            // Main
            int numOfRows = o.coeff.Count;
            int numOfCols = 2;

            object[,] xcoeff_data = new object[numOfRows, numOfCols];

            for (int i = 0; i < numOfRows; i++)
            {
                xcoeff_data[i, 0] = o.coeff[i];
                xcoeff_data[i, 1] = o.serr[i];
            }

            object[,] arr_xoutput = new object[numOfRows + 1, numOfCols + 1];

            int j = 1;
            foreach (var item in o.coeff_tag)
            {
                arr_xoutput[j++, 0] = item;
            }

            arr_xoutput[0, 1] = "coef";
            arr_xoutput[0, 2] = "serr";

            for (int i = 0; i < numOfRows; i++)
            {
                arr_xoutput[i + 1, 1] = xcoeff_data[i, 0];
                arr_xoutput[i + 1, 2] = xcoeff_data[i, 1];
            }

            return arr_xoutput;
        }
    }
}
