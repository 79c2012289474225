/*
 * A dialog that lists the engine's jobs and acts on the row the user selects. Update sends a
 * survey request over the shared push socket and waits up to 5000 ms for a reply on the survey
 * channel. It stores the reply in survey and binds one grid row per job. Kill and Fetch both read
 * the TxnId of the selected row, so the grid must first be filled by Update. Fetch then waits for
 * the result and hands it to the sheet writer that matches its kind. Free Mem needs no selected
 * row.
 */
using pn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZeroMQ;

namespace parietal
{
    public partial class FormSimManager : Form
    {
        /// <summary>
        /// Holds the most recent unpacked survey. It is replaced on each successful update and is
        /// read right after ProcessSurvey sets it.
        /// </summary>
        Survey survey;

        /// <summary>
        /// Each property becomes a grid column named after it when the list is bound. CreateRequest
        /// looks up the selected row's cell by the name "TxnId".
        /// </summary>
        private class LineItemSimManager
        {
            public string Kind { get; set; }
            public string Status { get; set; }
            public string TimeOfRequest { get; set; }
            public string TxnId { get; set; }
        }

        /// <summary>
        /// Chooses which of the three request shapes CreateRequest builds.
        /// </summary>
        private enum btnOption
        {
            fetch,
            kill,
            free_memory
        }

        public FormSimManager()
        {
            InitializeComponent();

            H_General.SetTitleBars(this);
            H_General.SetAllControlsFont(this.Controls);

            this.label1.Location = new System.Drawing.Point(10, 20);

            // Only one row can be selected, so SelectedRows[0] is the single job that Kill and
            // Fetch act on.
            this.dataGridSimManager.MultiSelect = false;
            this.dataGridSimManager.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            this.buttonUpdate.Anchor = AnchorStyles.Right;
            this.buttonKill.Anchor = AnchorStyles.Right;
            this.buttonFetch.Anchor = AnchorStyles.Right;
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            updateSimManager();
        }

        private void buttonKill_Click(object sender, EventArgs e)
        {
            // Any failure, including no row being selected, is shown, so a kill that did not go
            // out is not taken for sent.
            try
            {
                var buff = CreateRequest(btnOption.kill);

                SendToEngine(ref buff);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        private void buttonFetch_Click(object sender, EventArgs e)
        {

            // If the engine is not up, the dialog closes after the message instead of staying open
            // with stale rows.
            if (!H_Zmq.CheckIfEngineIsUp())
            {
                MessageBox.Show("Something is wrong. Is the engine up and running?");
                Close();
                return;
            }

            try
            {
                var buff = CreateRequest(btnOption.fetch);

                SendToEngine(ref buff);

                // Waits up to 10000 ms on the async channel; a timeout leaves the sheet untouched
                // with no message.
                var (success, zf_incoming) = H_Zmq.ReceiveFromEngine(H_Zmq.ReceiveFrom.Async, 10000);
                {
                    if (success)
                    {
                        var (response, polyResult) = H_Zmq.UnpackZfResponse(ref zf_incoming);

                        // The child is first deserialized only to read its kind. The matching case
                        // then deserializes it again into the concrete result type.
                        var poly_t = polyResult.child.Deserialize().kind;

                        // Each known kind builds its writer and runs it at once, which creates a
                        // new sheet. Any other kind only shows a message and writes nothing.
                        switch (poly_t)
                        {
                            case Kind.CVLASSO:
                                var o_cvlasso = polyResult.child.Deserialize<O_cvlasso>();

                                var writer_cvlasso = new CvLassoWriter(ref response, ref polyResult, ref o_cvlasso);

                                writer_cvlasso.Run();
                                break;
                            case Kind.CVRIDGE:
                                var o_cvridge = polyResult.child.Deserialize<O_cvridge>();

                                var writer_cvridge = new CvRidgeWriter(ref response, ref polyResult, ref o_cvridge);

                                writer_cvridge.Run();
                                break;
                            case Kind.GARCHMCMC:
                                var o_garchmcmc = polyResult.child.Deserialize<O_garchmcmc>();

                                var writer_garchmcmc = new VolMcmcGarchWriter(ref response, ref polyResult, ref o_garchmcmc);

                                writer_garchmcmc.Run();
                                break;
                            case Kind.STOVOL:
                                var o_stovol = polyResult.child.Deserialize<O_stovol>();

                                var writer_stovol = new VolStovolWriter(ref response, ref polyResult, ref o_stovol);

                                writer_stovol.Run();
                                break;

                            default:
                                MessageBox.Show("Either stale ticket or no writer policy.");
                                break;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Sends a freemem request that names no job, so it works whether or not a row is selected.
        /// </summary>
        private void buttonFreeMem_Click(object sender, EventArgs e)
        {

            if (!H_Zmq.CheckIfEngineIsUp())
            {
                MessageBox.Show("Something is wrong. Is the engine up and running?");
                Close();
                return;
            }

            try
            {
                var buff = CreateRequest(btnOption.free_memory);

                SendToEngine(ref buff);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Refreshes the grid. A new txn_id is created for each survey request, and the reply is
        /// expected on the survey channel within 5000 ms.
        /// </summary>
        private void updateSimManager()
        {

            if (!H_Zmq.CheckIfEngineIsUp())
            {
                MessageBox.Show("Something is wrong. Is the engine up and running?");
                Close();
                return;
            }


            // M as in 'Managed'
            // U as in 'Unmanaged'

            var U_survey_request = new Request()
            {
                route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDestSurvey },
                profile = { txn_id = H_General.GenerateUuid(), find_id = "", reason = Reason.info }
            };

            // The request is wrapped in two layers. The Stub is serialized into PolyModel.child,
            // and the PolyModel is then serialized into request.polyModel, the same layout that
            // CreateRequest uses.
            var U_stub = new Stub() { is_async = true, kind = Kind.DFLT };
            var U_polyModel = new PolyModel() { child = pnSerialize<Stub>.doSerialization(U_stub) };

            U_survey_request.polyModel = pnSerialize<PolyModel>.doSerialization(U_polyModel);

            var buff = pnMarshal.doMarshaling(U_survey_request);

            // The frame takes only the used segment of the buffer's backing array, given by Offset
            // and Count, because the array can be longer than the data.
            var zf_outgoing = new ZFrame(buff.Data.Array, buff.Data.Offset, buff.Data.Count);
            Parietal.sockPush.Send(zf_outgoing);
            buff.Position = 0;

            var line_items = new List<LineItemSimManager>();

            // When no reply arrives in time, the code skips the block, leaves the grid unchanged
            // and falls through to the busy message.
            var (success, zf_incoming) = H_Zmq.ReceiveFromEngine(H_Zmq.ReceiveFrom.Survey, 5000);
            {
                if (success)
                {
                    ProcessSurvey(ref zf_incoming);

                    // One grid line is made per survey item, in survey order. Kind and status
                    // enums are turned into text for display.
                    for (int i = 0; i < survey.items.Count; i++)
                    {
                        line_items.Add(new LineItemSimManager()
                        {
                            Kind = survey.items[i].kind.ToString(),
                            Status = survey.items[i].status.ToString(),
                            TimeOfRequest = survey.items[i].time_of_request,
                            TxnId = survey.items[i].txn_id,
                        });
                    }
                    // This return skips the busy message that follows, so that message appears
                    // only when the receive fails.
                    bindToDataGridControl(line_items);
                    return;
                }
            }
            MessageBox.Show("Engine seems busy. Could be trying to cancel a sim. Try again in a bit.");
        }

        private void ProcessSurvey(ref ZFrame zf_incoming)
        {
            survey = H_Zmq.UnpackZfSurvey(ref zf_incoming);
        }

        private void bindToDataGridControl(List<LineItemSimManager> l)
        {
            // The data source is replaced with a new list on each update. Columns are then resized
            // to fit the cells on screen.
            dataGridSimManager.DataSource = l;

            for (int i = 0; i < dataGridSimManager.ColumnCount; i++)
                dataGridSimManager.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
        }

        /// <summary>
        /// The kill case sets only find_id and reason, so its route and txn_id keep the defaults of
        /// a new Request. Fetch is sent to addrDest with an empty txn_id and the selected TxnId as
        /// find_id. Free-memory clears both ids. If no row is selected, reading SelectedRows[0]
        /// throws, and the calling handler shows that error.
        /// </summary>
        private Bond.IO.Safe.OutputBuffer CreateRequest(btnOption option)
        {

            // M as in 'Managed'
            // U as in 'Unmanaged'

            var m_request = new Request();

            if (option == btnOption.kill)
            {
                m_request.profile.find_id = dataGridSimManager.SelectedRows[0].Cells["TxnId"].Value.ToString();
                m_request.profile.reason = Reason.cancel;
            }
            else if (option == btnOption.fetch)
            {
                m_request.route.addr_orgn = Parietal.addrOrgn;
                m_request.route.addr_dest = Parietal.addrDest;
                m_request.profile.txn_id = "";
                m_request.profile.find_id = dataGridSimManager.SelectedRows[0].Cells["TxnId"].Value.ToString();
                m_request.profile.reason = Reason.fetch;
            }
            else if (option == btnOption.free_memory)
            {
                m_request.route.addr_orgn = Parietal.addrOrgn;
                m_request.route.addr_dest = Parietal.addrDest;
                m_request.profile.txn_id = "";
                m_request.profile.find_id = "";
                m_request.profile.reason = Reason.freemem;
            }

            // Every button request carries the same async default stub, so reason and find_id are
            // the only things that tell them apart.
            var m_stub = new Stub() { is_async = true, kind = Kind.DFLT };

            var m_polyModel = new PolyModel();
            m_polyModel.child = pnSerialize<Stub>.doSerialization(m_stub);

            m_request.polyModel = pnSerialize<PolyModel>.doSerialization(m_polyModel);

            return pnMarshal.doMarshaling(m_request);
        }

        /// <summary>
        /// Frames the used segment of the marshaled buffer, pushes it on the shared socket and then
        /// resets the buffer's position to 0.
        /// </summary>
        private void SendToEngine(ref Bond.IO.Safe.OutputBuffer buffer)
        {
            var zf_outgoing = new ZFrame(buffer.Data.Array, buffer.Data.Offset, buffer.Data.Count);
            Parietal.sockPush.Send(zf_outgoing);
            buffer.Position = 0;
        }
    }
}
