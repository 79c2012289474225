// Stand-in for Excel as the add-in's host (Excel is not to be had here): opens the add-in, shows the
// active sheet of the stand-in workbook in a grid whose selection is Application.Selection, loads a
// CSV file into the first sheet, enters =pn.lm(...) and other worksheet functions typed in a cell,
// and shows the add-in's ribbon: a button per onAction button of its ribbon XML, grouped as there.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using Excel = Microsoft.Office.Interop.Excel;

namespace Host
{
    public class HostForm : Form
    {
        readonly Excel.Application app = (Excel.Application)ExcelDnaUtil.Application;
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersWidth = 60 };
        readonly ComboBox sheets = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        Excel.Worksheet shown;
        int shownVersion;

        [STAThread]
        static void Main(string[] args)
        {
            var addIn = new Parietal.MyAddIn();
            addIn.AutoOpen();
            // A first ping compiles the add-in's message code; an answer later than the ping waits for is drained.
            if (!H_Zmq.CheckIfEngineIsUp()) H_Zmq.ReceiveFromEngine(H_Zmq.ReceiveFrom.Coeval, 1000);
            var form = new HostForm();
            if (args.Length > 0) form.LoadCsv(args[0]);
            Application.Run(form);
            addIn.AutoClose();
        }

        public HostForm()
        {
            Text = "Parietal host";
            Size = new Size(1250, 780);
            ribbon.Controls.Add(sheets);
            AddRibbon();
            Controls.Add(grid);
            Controls.Add(ribbon);
            sheets.SelectedIndexChanged += (s, e) => app.ActiveWorkbook.ActiveSheet = app.ActiveWorkbook.Worksheets[sheets.SelectedIndex];
            grid.SelectionChanged += (s, e) => Select();
            grid.CellBeginEdit += (s, e) => { if (shown.Formulas.TryGetValue((e.RowIndex + 1, e.ColumnIndex + 1), out var f)) grid[e.ColumnIndex, e.RowIndex].Value = f; };
            grid.CellEndEdit += (s, e) => Enter(e.RowIndex + 1, e.ColumnIndex + 1, grid[e.ColumnIndex, e.RowIndex].Value?.ToString() ?? "");
            new Timer { Interval = 300, Enabled = true }.Tick += (s, e) => Redraw();
            Redraw();
        }

        class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id) { Id = id; }
            public string Id { get; }
        }

        /// <summary>Calls the ribbon's callbacks by the names its XML gives, as Excel does.</summary>
        void AddRibbon()
        {
            var type = typeof(Parietal).Assembly.GetTypes().First(t => typeof(ExcelRibbon).IsAssignableFrom(t));
            var addIn = (ExcelRibbon)Activator.CreateInstance(type);
            foreach (var group in XDocument.Parse(addIn.GetCustomUI("Microsoft.Excel.Workbook")).Descendants().Where(e => e.Name.LocalName == "group"))
            {
                var box = new GroupBox { Text = (string)group.Attribute("label") };
                var row = new FlowLayoutPanel { AutoSize = true, Location = new Point(3, 16) };
                // Only buttons with onAction appear, and getImage and onAction are the only
                // callbacks ever called, unlike Excel, which also calls others such as getEnabled
                // or getLabel.
                foreach (var button in group.Descendants().Where(e => e.Name.LocalName == "button" && e.Attribute("onAction") != null))
                {
                    var control = new RibbonControl((string)button.Attribute("id"));
                    var b = new Button { Name = control.Id, Text = (string)button.Attribute("label"), AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText };
                    if (button.Attribute("getImage") != null) b.Image = (Image)type.GetMethod((string)button.Attribute("getImage")).Invoke(addIn, new object[] { control });
                    b.Click += (s, e) => type.GetMethod((string)button.Attribute("onAction")).Invoke(addIn, new object[] { control });
                    row.Controls.Add(b);
                }
                box.Controls.Add(row);
                box.Size = new Size(row.PreferredSize.Width + 8, row.PreferredSize.Height + 22);
                ribbon.Controls.Add(box);
            }
        }

        /// <summary>Numbers become numbers, other text stays text, as Excel reads a CSV file.</summary>
        public void LoadCsv(string path)
        {
            var sheet = app.ActiveWorkbook.Worksheets[0];
            var lines = File.ReadAllLines(path);
            for (int r = 0; r < lines.Length; r++)
            {
                // Fields are split at every comma, so a quoted field holding a comma becomes two
                // cells here, whereas Excel keeps it as one cell.
                var cells = lines[r].Split(',');
                for (int c = 0; c < cells.Length; c++) sheet.Set(r + 1, c + 1, Value(cells[c].Trim().Trim('"')));
            }
        }

        static object Value(string text) =>
            text == "" ? null : double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (object)d : text;

        void Enter(int row, int column, string text)
        {
            shown.Formulas.Remove((row, column));
            if (text.StartsWith("=")) XlCall.Enter(text, new ExcelReference(row - 1, row - 1, column - 1, column - 1, shown));
            else shown.Set(row, column, Value(text));
        }

        void Select()
        {
            var cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            if (cells.Count == 0 || shown == null) return;
            // A selection of several separate areas becomes the one rectangle that spans them; in
            // Excel, Selection keeps the areas apart.
            app.Selection = shown.Range[shown.Cells[cells.Min(c => c.RowIndex) + 1, cells.Min(c => c.ColumnIndex) + 1],
                shown.Cells[cells.Max(c => c.RowIndex) + 1, cells.Max(c => c.ColumnIndex) + 1]];
        }

        /// <summary>Shows the active sheet again when it, its values or the list of sheets changed.</summary>
        void Redraw()
        {
            var book = app.ActiveWorkbook;
            var names = book.Worksheets.Select(s => s.Name).ToArray();
            if (!names.SequenceEqual(sheets.Items.Cast<string>()))
            {
                sheets.Items.Clear();
                sheets.Items.AddRange(names);
            }
            var active = (Excel.Worksheet)book.ActiveSheet;
            if (sheets.SelectedIndex != book.Worksheets.IndexOf(active)) sheets.SelectedIndex = book.Worksheets.IndexOf(active);
            if (active == shown && active.Version == shownVersion) return;
            shown = active;
            shownVersion = active.Version;
            var used = active.Used.ToList();
            grid.ColumnCount = Math.Max(Math.Max(26, grid.ColumnCount), used.Select(k => k.Item2).DefaultIfEmpty().Max() + 2);
            grid.RowCount = Math.Max(Math.Max(60, grid.RowCount), used.Select(k => k.Item1).DefaultIfEmpty().Max() + 5);
            for (int c = 0; c < grid.ColumnCount; c++) grid.Columns[c].HeaderText = Letters(c + 1);
            foreach (DataGridViewRow row in grid.Rows)
            {
                row.HeaderCell.Value = (row.Index + 1).ToString();
                foreach (DataGridViewCell cell in row.Cells) { cell.Value = null; cell.Style.Font = null; }
            }
            foreach (var (r, c) in used)
            {
                grid[c - 1, r - 1].Value = active.Get(r, c);
                if (active.Bold.Contains((r, c))) grid[c - 1, r - 1].Style.Font = new Font(grid.Font, FontStyle.Bold);
            }
        }

        static string Letters(int column) => column <= 26 ? ((char)('A' + column - 1)).ToString() : Letters((column - 1) / 26) + Letters((column - 1) % 26 + 1);
    }
}
