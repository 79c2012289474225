using Bond;
using ExcelDna.Integration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZeroMQ;

using Excel = Microsoft.Office.Interop.Excel;

namespace parietal
{
    /// <summary>
    /// What every analysis dialog repeats, as FormLevene does it: the selection's headers in
    /// listBox1, a chosen list per role (listBox2, listBox3 ...) with its > and < buttons, options
    /// of one line each, Cancel, Commit and the help link. Commit pings the engine, sends the
    /// dialog's model, waits on the coeval socket, checks kind and error, and writes an info block
    /// and the dialog's result blocks to a new sheet; an async model is only submitted.
    /// </summary>
    public abstract class FormBase : Form
    {
        private Excel.Application xlApp = (Excel.Application)ExcelDnaUtil.Application;
        private Excel.Range selection;
        private readonly string[] roles;
        private readonly ListBox listBox1;
        private readonly List<ListBox> chosen = new List<ListBox>();
        private int optionsTop;
        private readonly List<(object[,] block, string topic, int shift)> blocks = new List<(object[,], string, int)>();

        /// <summary>A mistake in what the user chose or typed: shown, and nothing is sent.</summary>
        protected class InputError : Exception
        {
            public InputError(string message) : base(message) { }
        }

        protected FormBase(string title, params string[] roles)
        {
            this.roles = roles;
            int listHeight = roles.Length == 1 ? 108 : 60;
            Controls.Add(new Label { Text = title, AutoSize = true, Location = new Point(10, 20) });
            listBox1 = List("listBox1", 12, 51, Math.Max(108, roles.Length * (listHeight + 20) - 20));
            for (int i = 0; i < roles.Length; i++)
            {
                int top = 51 + i * (listHeight + 20), n = i;
                if (roles.Length > 1) Controls.Add(new Label { Text = roles[i], AutoSize = true, Location = new Point(219, top - 19) });
                chosen.Add(List("listBox" + (i + 2), 219, top, listHeight));
                Button("buttonR" + (i == 0 ? "" : "" + (i + 1)), ">", 138, top, (s, e) => Move(listBox1, chosen[n]));
                Button("buttonL" + (i == 0 ? "" : "" + (i + 1)), "<", 138, top + 29, (s, e) => Move(chosen[n], listBox1));
            }
            optionsTop = Math.Max(175, 71 + roles.Length * (listHeight + 20));

            H_General.SetTitleBars(this);

            var book = xlApp.ActiveWorkbook;
            if (book == null)
            {
                Close();
                return;
            }
            var sheet = (Excel.Worksheet)book.ActiveSheet;
            Excel.Range start = sheet.Application.Selection;
            if (start.Rows.Count == sheet.Rows.Count)
                Refuse("Select the specified region, not entire column(s).");
            else if (start.Areas.Count > 1)
                Refuse("Cannot reason with multi-area selection.");
            else
            {
                for (int i = 1; i <= start.Columns.Count; i++)
                {
                    if (start.Cells[1, i].Value2 == null)
                    {
                        Refuse("Found empty column name or invalid region selection.");
                        return;
                    }
                    listBox1.Items.Add(start.Cells[1, i].Value2.ToString());
                }
                selection = start;
            }
        }

        /// <summary>Lays out the last controls once the dialog's options are added.</summary>
        protected override void OnLoad(EventArgs e)
        {
            Button("buttonCancel", "Cancel", 183, optionsTop + 10, (s, a) => Close());
            Button("buttonCommit", "Commit", 264, optionsTop + 10, (s, a) => Commit());
            Controls.Add(HelpLink(new Point(12, optionsTop + 14)));
            ClientSize = new Size(351, optionsTop + 45);
            H_General.SetAllControlsFont(Controls);
            base.OnLoad(e);
        }

        /// <summary>The help link, as FormLevene has it.</summary>
        internal static LinkLabel HelpLink(Point location)
        {
            var help = new LinkLabel { Name = "linkLabel1", Text = "help", AutoSize = true, Location = location };
            help.LinkClicked += (s, a) =>
            {
                try { H_General.VisitLink(); }
                catch { MessageBox.Show("Unable to open link that was clicked."); }
            };
            return help;
        }

        private void Refuse(string message)
        {
            MessageBox.Show(message);
            Close();
        }

        private ListBox List(string name, int x, int y, int height)
        {
            var list = new ListBox { Name = name, Location = new Point(x, y), Size = new Size(120, height), Sorted = true, SelectionMode = SelectionMode.MultiExtended };
            Controls.Add(list);
            return list;
        }

        private void Button(string name, string text, int x, int y, EventHandler click)
        {
            var button = new Button { Name = name, Text = text, Location = new Point(x, y), Size = new Size(75, 23) };
            button.Click += click;
            Controls.Add(button);
        }

        private static void Move(ListBox from, ListBox to)
        {
            foreach (var item in from.SelectedItems.Cast<object>().ToList())
            {
                to.Items.Add(item);
                from.Items.Remove(item);
            }
        }

        // ---- options, one line each ----

        private T Option<T>(string label, T control) where T : Control
        {
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, optionsTop + 3) });
            control.Name = label;
            control.Location = new Point(215, optionsTop);
            control.Width = 124;
            Controls.Add(control);
            optionsTop += 27;
            return control;
        }

        /// <summary>A number box; text that does not parse gives the default shown.</summary>
        protected Func<double> Number(string label, double value)
        {
            var box = Option(label, new TextBox { Text = value.ToString() });
            return () => double.TryParse(box.Text, out double typed) ? typed : value;
        }

        /// <summary>A number box that may be left empty (null).</summary>
        protected Func<double?> OptionalNumber(string label)
        {
            var box = Option(label, new TextBox());
            return () => double.TryParse(box.Text, out double typed) ? typed : (double?)null;
        }

        protected Func<string> Text(string label, string value)
        {
            var box = Option(label, new TextBox { Text = value });
            return () => box.Text;
        }

        protected Func<bool> Check(string label, bool value)
        {
            var box = Option(label, new CheckBox { Checked = value });
            return () => box.Checked;
        }

        /// <summary>A choice among the values given, the first chosen; one enum value offers all of its type.</summary>
        protected Func<T> Choice<T>(string label, params T[] values)
        {
            var box = Option(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            var items = values.Length == 1 && typeof(T).IsEnum ? Enum.GetValues(typeof(T)).Cast<T>().ToArray() : values;
            box.Items.AddRange(items.Cast<object>().ToArray());
            box.SelectedItem = values[0];
            return () => (T)box.SelectedItem;
        }

        // ---- the chosen columns ----

        /// <summary>The headers chosen for a role, in the list's order.</summary>
        protected List<string> Labels(int role) => chosen[role].Items.Cast<object>().Select(o => o.ToString()).ToList();

        /// <summary>
        /// The chosen columns of a role as numbers (blanks and text as NaN), with the checks
        /// FormLevene makes; count, when given, is how many columns the role takes at the most.
        /// </summary>
        protected double[,] Columns(int role, int count = 0, int least = 1)
        {
            var indices = Indices(role, count, least);
            return H_Parsing.SelectionToMatrix(ref selection, ref indices);
        }

        /// <summary>The chosen columns of a role as text (blanks as ""), with the same checks as Columns.</summary>
        protected string[,] Texts(int role)
        {
            var indices = Indices(role, 0, 1);
            return H_Parsing.SelectionToMatrix_string(ref selection, ref indices);
        }

        /// <summary>The selection's column numbers of a role's chosen headers, after FormLevene's checks.</summary>
        private List<int> Indices(int role, int count, int least)
        {
            var labels = Labels(role);
            if (labels.Count < Math.Max(1, least))
                throw new InputError(roles.Length == 1 && least <= 1 ? "Something went wrong with variable selection." : $"Choose at least {least} column(s) for {roles[role]}.");
            if (count > 0 && labels.Count > count)
                throw new InputError($"Choose no more than {count} column(s) for {roles[role]}.");
            if (H_Parsing.CheckForDuplicateHeaders(ref selection))
                throw new InputError("Cannot reason about indexing in presence of duplicate headers. Please make sure header labels are unique.");
            var indices = H_Parsing.SelectionIndex(ref selection, ref labels);
            if (indices.Count == 0)
                throw new InputError("Indexing ran into problems. Please recheck your data.");
            return indices;
        }

        /// <summary>A count of components for the columns of a role: from 1 to as many as there are columns.</summary>
        protected uint Components(Func<double> option, int role = 0)
        {
            double count = option();
            if (count < 1 || count > Labels(role).Count)
                throw new InputError($"Choose from 1 to {Labels(role).Count} components, no more than the columns chosen.");
            return (uint)count;
        }

        protected pn.Matrix<double> Matrix(int role, int count = 0, int least = 1) => H_Numeric.dblArr2dToBondMtx(Columns(role, count, least));

        /// <summary>One chosen column of a role as a list.</summary>
        protected List<double> Series(int role) => H_Numeric.array2d_col_to_list_double(Columns(role, 1), 0);

        // ---- request and result ----

        protected static IBonded<pn.ModelSpec> Pack<T>(T model) where T : pn.ModelSpec => pnSerialize<T>.doSerialization(model);

        /// <summary>The dialog's model, from its chosen columns and options.</summary>
        protected abstract IBonded<pn.ModelSpec> Model();

        /// <summary>Adds the result's blocks, in order, with Block.</summary>
        protected abstract void Blocks(IBonded<pn.ModelOut> result);

        protected void Block(object[,] block, string topic = "", int shift = 0) => blocks.Add((block, topic, shift));

        protected void Block(List<double> column, string topic) => Block(H_Numeric.list_to_column_array(column), topic);

        /// <summary>A table under a header row, one row per label.</summary>
        protected static object[,] Table(IList<string> labels, string[] header, params System.Collections.IList[] columns)
        {
            int rows = columns.Max(c => c.Count);
            var table = new object[rows + 1, header.Length];
            for (int j = 0; j < header.Length; j++) table[0, j] = header[j];
            for (int i = 0; i < rows; i++)
            {
                if (i < labels.Count) table[i + 1, 0] = labels[i];
                for (int j = 0; j < columns.Length; j++) table[i + 1, header.Length - columns.Length + j] = i < columns[j].Count ? columns[j][i] : null;
            }
            return table;
        }

        /// <summary>A matrix under a header row (one label per column), with row labels in front when given.</summary>
        protected static object[,] Headed(pn.Matrix<double> m, IList<string> header, IList<string> rows = null)
        {
            var values = rows == null ? H_Numeric.bond_matrix_to_array2d(m) : H_Numeric.bond_matrix_to_array2d_xlabels(m, rows.ToList());
            int shift = rows == null ? 0 : 1;
            var block = new object[values.GetLength(0) + 1, values.GetLength(1)];
            for (int j = shift; j < values.GetLength(1); j++) block[0, j] = j - shift < header.Count ? header[j - shift] : null;
            for (int i = 0; i < values.GetLength(0); i++)
                for (int j = 0; j < values.GetLength(1); j++) block[i + 1, j] = values[i, j];
            return block;
        }

        /// <summary>Names for the columns of a result: name1, name2 ...</summary>
        protected static List<string> Names(string name, ulong count) => Enumerable.Range(1, (int)count).Select(i => name + i).ToList();

        /// <summary>Label and value rows from label, value, label, value ...</summary>
        protected static object[,] Pairs(params object[] items)
        {
            var block = new object[items.Length / 2, 2];
            for (int i = 0; i < items.Length; i++) block[i / 2, i % 2] = items[i];
            return block;
        }

        /// <summary>Column c of a matrix (held column by column).</summary>
        protected static List<double> Col(pn.Matrix<double> m, int c) => m.Values.Skip(c * (int)m.RowCount).Take((int)m.RowCount).ToList();

        private void Commit()
        {
            if (H_Zmq.CheckIfEngineIsUp() == false)
            {
                Refuse("Something is wrong. Is the engine up and running?");
                return;
            }

            IBonded<pn.ModelSpec> model;
            try { model = Model(); }
            catch (InputError e)
            {
                Refuse(e.Message);
                return;
            }
            var spec = model.Deserialize();

            var rq = new pn.Request
            {
                route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDest },
                profile = { txn_id = H_General.GenerateUuid(), find_id = "", status = pn.Status.waiting, reason = pn.Reason.work }
            };
            rq.polyModel = pnSerialize<pn.PolyModel>.doSerialization(new pn.PolyModel { child = model });
            var buffer = pnMarshal.doMarshaling(rq);
            Parietal.sockPush.Send(new ZFrame(buffer.Data.Array, buffer.Data.Offset, buffer.Data.Count));
            buffer.Position = 0;

            if (spec.is_async)
            {
                Refuse("Job submitted. Fetch it in Manage Jobs once it has completed.");
                return;
            }

            var (status, zf_incoming) = H_Zmq.ReceiveReplyTo(rq.profile.txn_id, 20000);
            if (!status)
            {
                Refuse("Something went wrong. Make sure engine is up and running and doublecheck your data selection.");
                return;
            }
            var (rsp, rsp_poly) = H_Zmq.UnpackZfResponse(ref zf_incoming);
            var head = rsp_poly.child.Deserialize();
            if (head.kind != spec.kind)
                Refuse("Process(): Wrong model type.");
            else if (head.error != null)
                Refuse(head.error);
            else
            {
                Block(CreateInfoBlock.Run(head.kind.ToString(), head.source, head.method, rsp.profile.txn_id, head.engine_cpu_time.ToString(), head.warnings));
                Blocks(rsp_poly.child);
                WriteToSheet();
                Close();
            }
        }

        private void WriteToSheet()
        {
            var sheetName = H_General.CreateSheetName(Convert.ToBase64String(Guid.NewGuid().ToByteArray()));
            xlApp.ScreenUpdating = false;
            H_Parsing.OpenNewSheet(sheetName);
            foreach (var (block, topic, shift) in blocks)
            {
                var b = block;
                H_Parsing.DumpArray2dToSheet(ref b, sheetName, topic, shift);
            }
            xlApp.ScreenUpdating = true;
        }
    }
}
