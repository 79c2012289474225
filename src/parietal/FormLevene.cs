/*
 * A Windows Forms dialog in an Excel add-in runs Levene's test on columns of the current worksheet
 * selection. The constructor reads row 1 of the selection as header names into the left list, and
 * the arrow buttons move names between the left and right lists. Commit checks the engine and
 * builds a request from the right list's columns, which also sets TxnId. It pushes the request
 * over a ZeroMQ socket and waits for the reply carrying that TxnId. Process fills info_block and
 * block from the reply, and WriteToSheet writes both to a new sheet named in SheetName.
 */
using ExcelDna.Integration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZeroMQ;

using Excel = Microsoft.Office.Interop.Excel;

using pnSerialize = pnSerialize<pn.PolyModel>;

namespace parietal
{
    public class FormLevene : Form
    {
        //
        // Create invocation context that Excel likes
        //
        private Excel.Application xlApp = (Excel.Application)ExcelDnaUtil.Application;
        //
        // Default backup sheet name is a random Base64 string
        //
        private string SheetName;
        //
        // Id of the request sent, to tell its reply from replies to earlier requests
        //
        private string TxnId;
        //
        // memory for result block, statistic block
        //
        private object[,] info_block,
            block;
        /// <summary>
        /// Disposed in Dispose only when non-null; InitializeComponent never assigns it, so it
        /// stays null here.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private Button buttonR;
        private Button buttonL;
        private Button buttonCancel;
        private Button buttonCommit;
        private LinkLabel linkLabel1;
        private ListBox listBox1;
        private ListBox listBox2;
        private Label label2;
        private TextBox textBox1;

        //
        // Constructor
        //
        public FormLevene()
        {
            // Must run first, since every setting below touches controls that InitializeComponent
            // creates.
            InitializeComponent();

            H_General.SetAllControlsFont(Controls);
            H_General.SetTitleBars(this);

            // Replaces the designer's location of (30, 21) for the title label.
            label1.Location = new Point(10, 20);
            listBox1.Enabled = true;
            // With Sorted on, names moved between the lists are placed alphabetically rather than
            // appended at the end.
            listBox1.Sorted = true;
            listBox1.SelectionMode = SelectionMode.MultiExtended;

            listBox2.Enabled = true;
            listBox2.Sorted = true;
            listBox2.SelectionMode = SelectionMode.MultiExtended;

            // Default significance level; CreateRequestPacket also falls back to 0.05 when this
            // text does not parse.
            textBox1.Text = "0.05";

            Excel.Workbook activeWorkbook = xlApp.ActiveWorkbook;

            // With no open workbook the form closes itself before any header is listed.
            if (activeWorkbook == null)
            {
                Close();
                return;
            }

            Excel.Worksheet ActiveSheet = (Excel.Worksheet)activeWorkbook.ActiveSheet;
            Excel.Range start = ActiveSheet.Application.Selection;
            // A row count equal to the sheet's full row count means whole columns were selected,
            // which is rejected.
            if (start.Rows.Count == ActiveSheet.Rows.Count)
            {
                MessageBox.Show("Select the specified region, not entire column(s).");
                Close();
                return;
            }

            if (start.Areas.Count > 1)
            {
                MessageBox.Show("Cannot reason with multi-area selection.");
                Close();
                return;
            }

            // Row 1 of the selection is taken as the header row, one list entry per column. The
            // first empty header stops the setup: with headers A, empty, C, only A is added before
            // the form closes.
            for (int i = 1; i <= start.Columns.Count; i++)
            {
                if (start.Cells[1, i].Value2 == null)
                {
                    MessageBox.Show("Found empty column name or invalid region selection.");
                    Close();
                    return;
                }

                listBox1.Items.Add(start.Cells[1, i].Value2.ToString());
            }
        }

        //
        // Select / unselect features
        //
        private void buttonR_Click(object sender, EventArgs e)
        {
            // Selected items are copied to a buffer first, because removing items from listBox1
            // while enumerating its SelectedItems would alter that collection during the loop.
            var buffer = new List<object>();
            foreach (var item in listBox1.SelectedItems)
                buffer.Add(item);

            foreach (var an_item in buffer)
            {
                listBox2.Items.Add(an_item);
                listBox1.Items.Remove(an_item);
            }
        }

        /// <summary>
        /// Mirror of buttonR_Click, moving selected names from the right list back to the left one.
        /// </summary>
        private void buttonL_Click(object sender, EventArgs e)
        {
            var buffer = new List<object>();
            foreach (var item in listBox2.SelectedItems)
                buffer.Add(item);

            foreach (var an_item in buffer)
            {
                listBox1.Items.Add(an_item);
                listBox2.Items.Remove(an_item);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonCommit_Click(object sender, EventArgs e)
        {
            if (H_Zmq.CheckIfEngineIsUp() == false)
            {
                MessageBox.Show("Something is wrong. Is the engine up and running?");
                Close();
                return;
            }


            // A null buffer means CreateRequestPacket has already shown a message and called
            // Close.
            var rqBuffer = CreateRequestPacket();
            if (rqBuffer != null)
            {
                // send request frame
                var zf_outgoing = new ZFrame(
                    rqBuffer.Data.Array,
                    rqBuffer.Data.Offset,
                    rqBuffer.Data.Count);

                Parietal.sockPush.Send(zf_outgoing);
                rqBuffer.Position = 0;

                //    result will be dumped here
                SheetName = H_General.CreateSheetName(Convert.ToBase64String(Guid.NewGuid().ToByteArray()));

                //	  retrieve response frame
                var (status, zf_incoming) = H_Zmq.ReceiveReplyTo(TxnId, 20000);

                // Only a true status reaches Process, and WriteToSheet runs only if Process
                // accepts the reply, so an error reply creates no sheet. SheetName was set just
                // before, from the Base64 text of a new GUID.
                if (status == true)
                {
                    // semantically dispatch result
                    if (Process(ref zf_incoming) == true)
                        WriteToSheet();
                }
                else
                {
                    MessageBox.Show("Something went wrong. Make sure engine is up and running and doublecheck your data selection.");
                    Close();
                }
            }
            // Reached on every path through a commit, including after a successful write, so the
            // dialog serves a single request.
            Close();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                H_General.VisitLink();
            }
            catch
            {
                MessageBox.Show("Unable to open link that was clicked.");
            }
        }

        //
        // Dump results to a worksheet
        //
        private void WriteToSheet()
        {
            // Screen updating is switched off while both blocks are dumped into the newly opened
            // sheet and switched back on afterwards.
            xlApp.ScreenUpdating = false;
            H_Parsing.OpenNewSheet(SheetName);

            // write the block of annotation
            H_Parsing.DumpArray2dToSheet(ref info_block, SheetName, "", 0);
            // write the block of statistics
            H_Parsing.DumpArray2dToSheet(ref block, SheetName, "", 0);

            xlApp.ScreenUpdating = true;
        }

        //
        // Creates stats block
        //
        private void CreateStatsBlock(pn.O_levene rChld)
        {
            // Five rows by two columns. Row 0 holds the statistic pair as given. Rows 1 to 4 are
            // label/value pairs, for example row 3 is "df1" next to df.first.
            this.block = new object[5, 2];

            this.block[0, 0] = rChld.statistic.first;
            this.block[0, 1] = rChld.statistic.second;

            this.block[1, 0] = "p";
            this.block[1, 1] = rChld.p;

            this.block[2, 0] = "decision";
            this.block[2, 1] = rChld.h;

            this.block[3, 0] = "df1";
            this.block[3, 1] = rChld.df.first;

            this.block[4, 0] = "df2";
            this.block[4, 1] = rChld.df.second;
        }

        //
        // Get response from service and affect local state accordingly
        //
        private bool Process(
            ref ZFrame zf_incoming)
        {
            // The child is first deserialized untyped just to read its kind, and only an HTLEVENE
            // child is then read as O_levene. A non-null error shows a message, closes the form
            // and returns false, leaving the blocks unset.
            var (rsp, rsp_poly) = H_Zmq.UnpackZfResponse(ref zf_incoming);

            if (rsp_poly.child.Deserialize().kind == pn.Kind.HTLEVENE)
            {
                var rChld = rsp_poly.child.Deserialize<pn.O_levene>();

                if (rChld.error != null)
                {
                    MessageBox.Show(rChld.error);
                    Close();
                    return false;
                }

                // dump header block
                info_block = CreateInfoBlock.Run(
                    rChld.kind.ToString(),
                    rChld.source,
                    rChld.method,
                    rsp.profile.txn_id,
                    rChld.engine_cpu_time.ToString(),
                    rChld.warnings);

                // dump stats block
                CreateStatsBlock(rChld);
            }
            else
            {
                MessageBox.Show("Process(): Wrong model type.");
                return false;
            }

            return true;
        }

        //
        // Formulates request (model) Domain -> mOut
        //
        private Bond.IO.Safe.OutputBuffer CreateRequestPacket()
        {
            // The selection is read again here at commit time, not the one whose headers the
            // constructor listed.
            Excel.Workbook ActiveBook = xlApp.ActiveWorkbook;

            if (ActiveBook == null)
            {
                MessageBox.Show("Can't detect any active workbook.");
                Close();
                return null;
            }

            Excel.Worksheet ActiveSheet = (Excel.Worksheet)ActiveBook.ActiveSheet;
            Excel.Range selection = ActiveSheet.Application.Selection;

            List<string> selectedNodes = new List<string>();
            // The variables are the names left in the right-hand list, in its sorted order.
            foreach (var item in listBox2.Items)
                selectedNodes.Add(item.ToString());

            if (selectedNodes.Count == 0)
            {
                MessageBox.Show("Something went wrong with variable selection.");
                Close();
                return null;
            }

            // check for duplicate headers
            if (H_Parsing.CheckForDuplicateHeaders(ref selection))
            {
                // Duplicate headers are rejected because selected names are mapped back to column
                // positions.
                MessageBox.Show("Cannot reason about indexing in presence of " +
                    "duplicate headers. Please make sure header labels are unique.");
                Close();
                return null;
            }

            // get indexed selection
            var selectedIndices = H_Parsing.SelectionIndex(ref selection, ref selectedNodes);

            if (selectedIndices.Count == 0)
            {
                MessageBox.Show("Indexing ran into problems. Please recheck your data.");
                Close();
                return null;
            }

            // map from excel selection to 2-d array
            var data_matrix = H_Parsing.SelectionToMatrix(ref selection, ref selectedIndices);

            // The selected columns are flattened into two parallel lists: each value goes to
            // colVec and its column's header goes to groups. With columns x and y of three rows
            // each, data is x1,x2,x3,y1,y2,y3 and groups is x,x,x,y,y,y. A cell whose read throws
            // is skipped in both lists, so they stay the same length. selectedIndices are 1-based,
            // hence the minus one when indexing headers.
            var colVec = new List<double>();
            var headers = H_Parsing.GetHeaders(ref selection);
            var groups = new List<string>();

            for (int i = 0; i < data_matrix.GetLength(1); i++)
            {
                for (int j = 0; j < data_matrix.GetLength(0); j++)
                {
                    try
                    {
                        var x = data_matrix[j, i];
                    }
                    catch
                    {
                        continue;
                    }

                    colVec.Add(data_matrix[j, i]);
                    groups.Add(headers[selectedIndices[i] - 1]);

                }
            }

            // assemble and build request
            var rq = new pn.Request
            {
                route =
                {
                    addr_orgn = Parietal.addrOrgn,
                    addr_dest = Parietal.addrDest
                },
                profile =
                {
                    txn_id = TxnId = H_General.GenerateUuid(),
                    find_id = "",
                    status = pn.Status.waiting,
                    reason = pn.Reason.work
                }
            };

            // parse user's choice for alpha
            bool isValidAlpha = double.TryParse(textBox1.Text, out double alpha);
            // TxnId was assigned inside the request initializer above and is what
            // buttonCommit_Click waits for. Parsing follows the current culture; text it rejects,
            // such as "abc", gives 0.05. A parsed value is sent with no range check.
            if (!isValidAlpha)
                alpha = 0.05D;

            // Same kind that Process requires on the reply.
            var m = new pn.Levene()
            {
                is_async = false,
                kind = pn.Kind.HTLEVENE,
                data = colVec,
                groups = groups,
                alpha = alpha
            };

            // Serialization is nested: the Levene model goes into PolyModel.child, the PolyModel
            // into the request, and the request is marshaled into the output buffer. Process
            // unwinds the reply the same way through child.Deserialize.
            var rqModel = new pn.PolyModel();
            rqModel.child = pnSerialize<pn.Levene>.doSerialization(m);
            rq.polyModel = pnSerialize.doSerialization(rqModel);

            return pnMarshal.doMarshaling(rq);
        }

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. The constructor later moves label1 and sets list
        /// behaviour and the default alpha.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            buttonR = new Button();
            buttonL = new Button();
            buttonCancel = new Button();
            buttonCommit = new Button();
            linkLabel1 = new LinkLabel();
            listBox1 = new ListBox();
            listBox2 = new ListBox();
            label2 = new Label();
            textBox1 = new TextBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(30, 21);
            label1.Name = "label1";
            label1.Size = new Size(169, 13);
            label1.TabIndex = 0;
            label1.Text = "Levene's Test for Equal Variances";
            // 
            // buttonR
            // 
            buttonR.Location = new Point(138, 75);
            buttonR.Name = "buttonR";
            buttonR.Size = new Size(75, 23);
            buttonR.TabIndex = 3;
            buttonR.Text = ">";
            buttonR.UseVisualStyleBackColor = true;
            buttonR.Click += new EventHandler(buttonR_Click);
            // 
            // buttonL
            // 
            buttonL.Location = new Point(138, 104);
            buttonL.Name = "buttonL";
            buttonL.Size = new Size(75, 23);
            buttonL.TabIndex = 4;
            buttonL.Text = "<";
            buttonL.UseVisualStyleBackColor = true;
            buttonL.Click += new EventHandler(buttonL_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(183, 243);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // buttonCommit
            // 
            buttonCommit.Location = new Point(264, 244);
            buttonCommit.Name = "buttonCommit";
            buttonCommit.Size = new Size(75, 23);
            buttonCommit.TabIndex = 6;
            buttonCommit.Text = "Commit";
            buttonCommit.UseVisualStyleBackColor = true;
            buttonCommit.Click += new EventHandler(buttonCommit_Click);
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.Location = new Point(12, 248);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(27, 13);
            linkLabel1.TabIndex = 7;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "help";
            linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            listBox1.Location = new Point(12, 51);
            listBox1.Name = "listBox1";
            listBox1.Size = new Size(120, 108);
            listBox1.TabIndex = 8;
            // 
            // listBox2
            // 
            listBox2.FormattingEnabled = true;
            listBox2.Location = new Point(219, 51);
            listBox2.Name = "listBox2";
            listBox2.Size = new Size(120, 108);
            listBox2.TabIndex = 9;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(261, 178);
            label2.Name = "label2";
            label2.Size = new Size(14, 13);
            label2.TabIndex = 10;
            label2.Text = "α";
            // 
            // textBox1
            // 
            textBox1.Location = new Point(288, 175);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(51, 20);
            textBox1.TabIndex = 11;
            // 
            // FormLevene
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(351, 279);
            Controls.Add(textBox1);
            Controls.Add(label2);
            Controls.Add(listBox2);
            Controls.Add(listBox1);
            Controls.Add(linkLabel1);
            Controls.Add(buttonCommit);
            Controls.Add(buttonCancel);
            Controls.Add(buttonL);
            Controls.Add(buttonR);
            Controls.Add(label1);
            Name = "FormLevene";
            Text = "FormLevene";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
