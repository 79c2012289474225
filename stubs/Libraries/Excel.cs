// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel) and for ExcelDna.Integration
// (no registry here serves them): a plain in-memory workbook with the members Parietal calls, and
// Excel's part in calculating a worksheet function entered in a cell.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType { xlCellTypeLastCell = 11 }
    public enum XlSheetType { xlWorksheet = -4167 }

    public class Application
    {
        object selection;
        public Application() { ActiveWorkbook = new Workbook(this); }
        public Workbook ActiveWorkbook { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        /// <summary>The selected range of the active sheet; A1 until something is selected, as in Excel.</summary>
        public dynamic Selection
        {
            get => selection ?? ((Worksheet)ActiveWorkbook.ActiveSheet).Cells[1, 1];
            set => selection = value;
        }
    }

    public class Workbook
    {
        public Workbook(Application application) { Worksheets = new Sheets(application, this); Worksheets.Add(); }
        public Sheets Worksheets { get; }
        public Sheets Sheets => Worksheets;
        public dynamic ActiveSheet { get; set; }
    }

    public class Sheets : List<Worksheet>
    {
        readonly Application application;
        readonly Workbook book;
        internal Sheets(Application application, Workbook book) { this.application = application; this.book = book; }

        public Worksheet this[string name] => this.First(s => s.Name == name);

        /// <summary>Adds a sheet before the active one and makes it active.</summary>
        public Worksheet Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Before, After, Count and Type are ignored: one worksheet always goes before the
            // active sheet, whereas Excel places and counts sheets as those arguments ask.
            var sheet = new Worksheet(application, book) { Name = "Sheet" + (base.Count + 1) };
            Insert(Math.Max(0, IndexOf(book.ActiveSheet as Worksheet)), sheet);
            book.ActiveSheet = sheet;
            return sheet;
        }
    }

    public class Worksheet
    {
        public const int MaxRows = 1048576, MaxColumns = 16384;
        string name;
        readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
        public readonly HashSet<(int, int)> Bold = new HashSet<(int, int)>();
        public readonly Dictionary<(int, int), string> Formulas = new Dictionary<(int, int), string>();

        readonly Workbook book;
        public Worksheet(Application application, Workbook book) { Application = application; this.book = book; }
        public Application Application { get; }
        public string Name
        {
            get => name;
            set => name = book.Worksheets.Any(s => s != this && s.Name == value) == true
                ? throw new ArgumentException("That name is already taken.") : value;
        }
        public Range Cells => new Range(this, 1, 1, MaxRows, MaxColumns);
        public Range Rows => Cells.Rows;
        /// <summary>Range[first, last]: the block from first's top-left to last's bottom-right cell.</summary>
        public Range Range => Cells;

        /// <summary>Counts the changes, so that a view of the sheet knows when to redraw.</summary>
        public int Version { get; private set; }

        public object Get(int row, int column) => values.TryGetValue((row, column), out var v) ? v : null;

        /// <summary>Numbers are held as double, as Excel holds them.</summary>
        public void Set(int row, int column, object value)
        {
            Version++;
            if (value == null) values.Remove((row, column));
            else values[(row, column)] = value is string || value is bool || !(value is IConvertible) ? value : Convert.ToDouble(value);
        }

        public IEnumerable<(int, int)> Used => values.Keys;
    }

    public class Range
    {
        readonly Worksheet sheet;
        readonly int r1, c1, r2, c2;
        readonly char part; // 'c' cells, 'r' rows, 'k' columns: what Count and one index count
        List<Range> areas;

        public Range(Worksheet sheet, int r1, int c1, int r2, int c2, char part = 'c')
        {
            this.sheet = sheet; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; this.part = part;
        }

        public int Row => r1;
        public int Column => c1;
        public int Count => part == 'r' ? r2 - r1 + 1 : part == 'k' ? c2 - c1 + 1 : (r2 - r1 + 1) * (c2 - c1 + 1);
        public Range Cells => new Range(sheet, r1, c1, r2, c2);
        public Range Rows => new Range(sheet, r1, c1, r2, c2, 'r');
        public Range Columns => new Range(sheet, r1, c1, r2, c2, 'k');
        public List<Range> Areas { get => areas ?? new List<Range> { this }; set => areas = value; }
        /// <summary>
        /// Bold reads and sets only the top-left cell here; in Excel it covers every cell of the
        /// range.
        /// </summary>
        public Font Font => new Font(sheet, (r1, c1));

        /// <summary>[row, column] is one cell, 1-based within this range; [n] the n-th row or column; [range, range] a block.</summary>
        public dynamic this[object row, object column = null]
        {
            get
            {
                if (row is Range a && column is Range b) return new Range(sheet, a.r1, a.c1, b.r2, b.c2);
                int i = Convert.ToInt32(row) - 1;
                if (part == 'r') return new Range(sheet, r1 + i, c1, r1 + i, c2);
                if (part == 'k') return new Range(sheet, r1, c1 + i, r2, c1 + i);
                int j = Convert.ToInt32(column) - 1;
                return new Range(sheet, r1 + i, c1 + j, r1 + i, c1 + j);
            }
            set { ((Range)this[row, column]).Value2 = (object)value; }
        }

        /// <summary>One cell gives its value; several give a 1-based object[,].</summary>
        public dynamic Value2
        {
            get
            {
                if (r1 == r2 && c1 == c2) return sheet.Get(r1, c1);
                var a = (object[,])Array.CreateInstance(typeof(object), new[] { r2 - r1 + 1, c2 - c1 + 1 }, new[] { 1, 1 });
                for (int i = r1; i <= r2; i++)
                    for (int j = c1; j <= c2; j++) a[i - r1 + 1, j - c1 + 1] = sheet.Get(i, j);
                return a;
            }
            set
            {
                object v = value;
                var arr = v as object[,];
                // An array smaller than the range leaves the extra cells as they were here; Excel
                // fills them with #N/A.
                for (int i = r1; i <= r2; i++)
                    for (int j = c1; j <= c2; j++)
                        if (arr == null) sheet.Set(i, j, v);
                        else if (i - r1 < arr.GetLength(0) && j - c1 < arr.GetLength(1))
                            sheet.Set(i, j, arr[arr.GetLowerBound(0) + i - r1, arr.GetLowerBound(1) + j - c1]);
            }
        }

        /// <summary>The last cell: the last used row and column of the sheet, A1 on an empty one.</summary>
        public Range SpecialCells(XlCellType type, object value = null)
        {
            var used = sheet.Used.ToList();
            // Only cells holding values count here; Excel's last cell also counts formatted cells,
            // so cells that are only bold are missed.
            int r = used.Count == 0 ? 1 : used.Max(k => k.Item1), c = used.Count == 0 ? 1 : used.Max(k => k.Item2);
            return new Range(sheet, r, c, r, c);
        }

    }

    public class Font
    {
        readonly Worksheet sheet;
        readonly (int, int) cell;
        internal Font(Worksheet sheet, (int, int) cell) { this.sheet = sheet; this.cell = cell; }
        public bool Bold
        {
            get => sheet.Bold.Contains(cell);
            set { if (value) sheet.Bold.Add(cell); else sheet.Bold.Remove(cell); }
        }
    }
}

namespace ExcelDna.Integration
{
    public interface IExcelAddIn { void AutoOpen(); void AutoClose(); }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public bool IsVolatile { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public sealed class ExcelMissing { public static readonly ExcelMissing Value = new ExcelMissing(); }

    public enum ExcelError { ExcelErrorValue = 15, ExcelErrorName = 29, ExcelErrorNA = 42 }

    public static class ExcelDnaUtil
    {
        public static object Application { get; set; } = new Application();
    }

    /// <summary>A block of one sheet, 0-based as in Excel's C API; SheetId is the Worksheet.</summary>
    public class ExcelReference
    {
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast, object sheetId)
        {
            RowFirst = rowFirst; RowLast = rowLast; ColumnFirst = columnFirst; ColumnLast = columnLast; SheetId = sheetId;
        }
        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public object SheetId { get; }
    }

    public static class ExcelAsyncUtil
    {
        internal static readonly Queue<Action> Macros = new Queue<Action>();
        /// <summary>Runs the action once the current calculation has ended, as Excel does.</summary>
        public static void QueueAsMacro(Action action) => Macros.Enqueue(action);
    }

    public class XlCall
    {
        public const int xlfCaller = 89, xlfGetFormula = 106, xlfGetWorkspace = 186, xlfGetDocument = 188;
        public const int xlcEcho = 0x8000 | 141, xlcOptionsCalculation = 0x8000 | 226, xlcFormulaArray = 0x8000 | 1001;
        static object echo = true, calculation = 1;
        static ExcelReference caller;

        public static object Excel(int function, params object[] args)
        {
            switch (function)
            {
                case xlfCaller: return caller;
                // The argument is ignored and this always gives the echo flag; in Excel the
                // argument picks which setting comes back.
                case xlfGetWorkspace: return echo;
                case xlcEcho: echo = args[0]; return true;
                // Likewise the argument is ignored, and this always gives the calculation mode.
                case xlfGetDocument: return calculation;
                case xlcOptionsCalculation: calculation = args[0]; return true;
                case xlfGetFormula:
                    var r = (ExcelReference)args[0];
                    return ((Worksheet)r.SheetId).Formulas.TryGetValue((r.RowFirst + 1, r.ColumnFirst + 1), out var f) ? f : "";
                case xlcFormulaArray: Enter((string)args[0], (ExcelReference)args[1]); return true;
                default: throw new ArgumentException("XlCall.Excel: function " + function + " is not in this stand-in");
            }
        }

        /// <summary>
        /// Excel's part: enters a formula such as =pn.lm(A2:A11,B2:C11) over a block, computes it by
        /// the [ExcelFunction] method of that name (ranges as double[,] or values, empty arguments as
        /// ExcelMissing), writes the result into the block, then runs the queued macros.
        /// </summary>
        public static void Enter(string formula, ExcelReference block)
        {
            var sheet = (Worksheet)block.SheetId;
            var result = Compute(formula, block);
            var arr = result as object[,];
            for (int i = block.RowFirst; i <= block.RowLast; i++)
                for (int j = block.ColumnFirst; j <= block.ColumnLast; j++)
                {
                    sheet.Formulas[(i + 1, j + 1)] = formula;
                    int a = i - block.RowFirst, b = j - block.ColumnFirst;
                    // A single value goes to the top-left cell only, and the rest show #N/A; Excel
                    // repeats a single value over the whole block.
                    sheet.Set(i + 1, j + 1, arr == null ? (a + b == 0 ? Show(result) : "#N/A")
                        : a < arr.GetLength(0) && b < arr.GetLength(1) ? Show(arr[a, b]) : "#N/A");
                }
            while (ExcelAsyncUtil.Macros.Count > 0) ExcelAsyncUtil.Macros.Dequeue()();
        }

        static object Show(object v) => v is ExcelError e ? ErrorText(e) : v;

        static string ErrorText(ExcelError e) => e == ExcelError.ExcelErrorName ? "#NAME?" : e == ExcelError.ExcelErrorNA ? "#N/A" : "#VALUE!";

        static object Compute(string formula, ExcelReference block)
        {
            var m = Regex.Match(formula, @"^=\s*([\w.]+)\s*\((.*)\)\s*$");
            var function = m.Success ? AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.GetCustomAttribute<ExcelFunctionAttribute>()?.Name == m.Groups[1].Value) : null;
            if (function == null) return ExcelError.ExcelErrorName;
            var parameters = function.GetParameters();
            var texts = m.Groups[2].Value.Split(',');
            try
            {
                var args = parameters.Select((p, i) => Argument(i < texts.Length ? texts[i].Trim() : "", p.ParameterType, (Worksheet)block.SheetId)).ToArray();
                caller = block;
                return function.Invoke(null, args);
            }
            catch { return ExcelError.ExcelErrorValue; }
            finally { caller = null; }
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); } catch { return new Type[0]; }
        }

        static object Argument(string text, Type type, Worksheet sheet)
        {
            var cell = Regex.Match(text.Replace("$", ""), @"^([A-Z]+)(\d+)(?::([A-Z]+)(\d+))?$", RegexOptions.IgnoreCase);
            if (!cell.Success)
                return text == "" ? ExcelMissing.Value
                    : bool.TryParse(text, out var b) ? b
                    : double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (object)d : text.Trim('"');
            int r1 = int.Parse(cell.Groups[2].Value), c1 = Column(cell.Groups[1].Value);
            int r2 = cell.Groups[3].Success ? int.Parse(cell.Groups[4].Value) : r1, c2 = cell.Groups[3].Success ? Column(cell.Groups[3].Value) : c1;
            if (type != typeof(double[,])) return r1 == r2 && c1 == c2 ? sheet.Get(r1, c1) : throw new ArgumentException("a range where one value goes");
            var x = new double[r2 - r1 + 1, c2 - c1 + 1];
            for (int i = r1; i <= r2; i++)
                for (int j = c1; j <= c2; j++) x[i - r1, j - c1] = (double)sheet.Get(i, j); // a blank or text cell is #VALUE!, as in Excel
            return x;
        }

        /// <summary>A, B, ..., Z, AA, ... as 1, 2, ..., 26, 27, ...</summary>
        static int Column(string letters) => letters.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);
    }
}

namespace ExcelDna.Integration.CustomUI
{
    public interface IRibbonControl { string Id { get; } }

    public abstract class ExcelRibbon
    {
        public virtual string GetCustomUI(string RibbonID) => null;
    }
}
