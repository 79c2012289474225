using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

/// <summary>The engine stand-in in this process and the add-in opened on it, as the host opens it; dialog helpers.</summary>
static class Rig
{
    public static readonly global::Engine.Engine Engine = new global::Engine.Engine();

    static Rig()
    {
        new Parietal.MyAddIn().AutoOpen();
        Thread.Sleep(300);
    }

    public static Excel.Worksheet ActiveSheet => (Excel.Worksheet)Sheets.App.ActiveWorkbook.ActiveSheet;

    public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

    /// <summary>Clicks a button as the user would, closing each message box it shows; gives their texts.</summary>
    public static List<string> Click(Form form, string button) => Messages(() => Find<Button>(form, button).PerformClick());

    /// <summary>Runs an action, closing each message box it shows; gives their texts.</summary>
    public static List<string> Messages(Action action)
    {
        var texts = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                box.Close();
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return texts;
    }

    /// <summary>Selects the items in a list and moves them with the button beside it.</summary>
    public static void Choose(Form form, string list, string button, params string[] items)
    {
        var box = Find<ListBox>(form, list);
        box.ClearSelected();
        foreach (var item in items) box.SelectedItems.Add(item);
        Click(form, button);
    }

    /// <summary>Sets an option of a dialog by its label.</summary>
    public static void Set(Control form, string option, object value)
    {
        var control = Find<Control>(form, option);
        if (control is CheckBox box) box.Checked = (bool)value;
        else if (control is ComboBox choice) choice.SelectedItem = value;
        else control.Text = value.ToString();
    }

    /// <summary>Shows a dialog, chooses the columns of each role in turn, commits it without a message and gives the sheet it wrote.</summary>
    public static Excel.Worksheet Commit(Form form, params string[][] roles)
    {
        form.Show();
        for (int i = 0; i < roles.Length; i++) Choose(form, "listBox1", "buttonR" + (i == 0 ? "" : "" + (i + 1)), roles[i]);
        Xunit.Assert.Empty(Click(form, "buttonCommit"));
        return ActiveSheet;
    }

    /// <summary>In Manage Jobs, waits for the last job of a kind to complete, fetches it and gives the sheet written.</summary>
    public static Excel.Worksheet Fetch(string kind)
    {
        var jobs = new parietal.FormSimManager();
        jobs.Show();
        var grid = Find<DataGridView>(jobs, "dataGridSimManager");
        Func<DataGridViewRow> last = () => grid.Rows.Cast<DataGridViewRow>().LastOrDefault(r => r.Cells["Kind"].Value.Equals(kind));
        for (int i = 0; i < 100 && last()?.Cells["Status"].Value.Equals("completed") != true; i++)
        {
            Thread.Sleep(100);
            Click(jobs, "buttonUpdate");
        }
        last().Selected = true;
        Xunit.Assert.Empty(Click(jobs, "buttonFetch"));
        jobs.Close();
        return ActiveSheet;
    }

    /// <summary>Sends a ping and leaves its reply unread on the coeval socket, as a late engine check does.</summary>
    public static void LeaveStaleReply()
    {
        var request = new pn.Request { route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDest }, profile = { txn_id = "stale", reason = pn.Reason.work } };
        request.polyModel = pnSerialize<pn.PolyModel>.doSerialization(new pn.PolyModel { child = pnSerialize<pn.Stub>.doSerialization(new pn.Stub { kind = pn.Kind.DFLT }) });
        Send(request);
        Thread.Sleep(200);
    }

    /// <summary>Sends a request to the engine as the add-in does, reading no reply.</summary>
    public static void Send(pn.Request request)
    {
        var buffer = pnMarshal.doMarshaling(request);
        Parietal.sockPush.Send(new ZeroMQ.ZFrame(buffer.Data.Array, buffer.Data.Offset, buffer.Data.Count));
    }

    /// <summary>Kinds the engine received since the count given.</summary>
    public static List<pn.Kind> ReceivedSince(int count)
    {
        lock (Engine.Received) return Engine.Received.Skip(count).ToList();
    }
}

static class Results
{
    /// <summary>The column whose block has the topic given in row 1.</summary>
    public static int Topic(this Excel.Worksheet sheet, string topic) => Enumerable.Range(1, 200).First(c => Equals(sheet.Get(1, c), topic));

    public static double Number(this Excel.Worksheet sheet, int row, int column) => (double)sheet.Get(row, column);
}
