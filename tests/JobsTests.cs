/*
 * These tests cover requests that go through the engine: the readiness check, the pn.lm worksheet
 * function, the Levene dialog and the Manage Jobs form. pn.lm and Levene results are checked
 * against least-squares and Levene values computed by hand from small fixed data.
 * Rig.LeaveStaleReply runs before some calls, and correct results are still expected afterwards.
 * The Manage Jobs test submits two ridge jobs directly, then updates, kills, fetches and frees
 * them through the form's buttons in that order.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExcelDna.Integration;
using parietal;
using pn;
using Xunit;

/// <summary>The jobs that go through the engine: the ping, pn.lm, FormLevene and Manage Jobs.</summary>
public class JobsTests
{
    /// <summary>
    /// X runs 1 to 10, and Y is roughly 2x, so the slope is near 2.
    /// </summary>
    static readonly double[] X = Enumerable.Range(1, 10).Select(i => (double)i).ToArray();
    static readonly double[] Y = { 2.1, 3.9, 6.2, 7.8, 10.1, 12.2, 13.8, 16.1, 18.0, 20.2 };

    [Fact]
    public void AutoOpenConnectsTheSocketsToTheEngine()
    {
        Assert.NotNull(Rig.Engine);
        Assert.True(H_Zmq.CheckIfEngineIsUp());
    }

    [Fact]
    public void PnLmSpillsItsCoefficientTableAndShowsEngineErrors()
    {
        Rig.Engine.ToString();
        var sheet = Sheets.Fill(Sheets.Columns(new[] { "y", "x" }, Y, X));
        // sxx = Σ(x − x̄)². Because Σ(x − x̄) = 0, Σ(x − x̄)·y equals the centred cross-product,
        // so this is the least-squares slope.
        double sxx = X.Sum(x => Math.Pow(x - X.Average(), 2)), slope = X.Zip(Y, (x, y) => (x - X.Average()) * y).Sum() / sxx;
        double intercept = Y.Average() - slope * X.Average(), rss = X.Zip(Y, (x, y) => Math.Pow(y - intercept - slope * x, 2)).Sum();

        Rig.LeaveStaleReply();
        // ExcelReference is zero-based, so rows 0..0 and columns 3..3 mean D1, and the spilled
        // table starts at Get(1, 4).
        XlCall.Enter("=pn.lm(A2:A11,B2:B11)", new ExcelReference(0, 0, 3, 3, sheet));

        Assert.Equal(new object[] { "Coef", "SE", "tStat", "pVal" }, Enumerable.Range(4, 4).Select(c => sheet.Get(1, c)));
        Assert.Equal(intercept, (double)sheet.Get(2, 4), 9);
        Assert.Equal(slope, (double)sheet.Get(3, 4), 9);
        // The slope's standard error is √(rss/(n − 2)/sxx), with n = 10 and so 8 degrees of
        // freedom.
        Assert.Equal(Math.Sqrt(rss / 8 / sxx), (double)sheet.Get(3, 5), 9);
        Assert.True((double)sheet.Get(3, 7) < 1e-9);
        Assert.Equal("=pn.lm(A2:A11,B2:B11)", sheet.Formulas[(3, 7)]);
        // With two coefficient rows, nothing spills below row 3.
        Assert.Null(sheet.Get(4, 4));

        // FALSE drops the intercept, so the only coefficient, in row 7, is the through-origin
        // slope Σxy/Σx².
        XlCall.Enter("=pn.lm(A2:A11,B2:B11,FALSE)", new ExcelReference(5, 5, 3, 3, sheet));
        Assert.Equal(X.Zip(Y, (x, y) => x * y).Sum() / X.Sum(x => x * x), (double)sheet.Get(7, 4), 9);
        Assert.Null(sheet.Get(8, 4));

        // With only two rows the engine reports an error, which pn.lm writes as text in the
        // caller's cell.
        XlCall.Enter("=pn.lm(A2:A3,B2:B3)", new ExcelReference(9, 9, 3, 3, sheet));
        Assert.StartsWith("too few rows", (string)sheet.Get(10, 4));
    }

    [Fact]
    public void LeveneCommitWritesInfoAndStatisticBlocksToANewSheet()
    {
        // The columns are named b then a, and the list box shows them sorted as a, b.
        Sheets.Fill(Sheets.Columns(new[] { "b", "a" }, new double[] { 2, 4, 6, 8 }, new double[] { 1, 2, 3, 4 }));
        var form = new FormLevene();
        form.Show();
        Assert.Equal(new[] { "a", "b" }, Rig.Find<ListBox>(form, "listBox1").Items.Cast<string>());
        Rig.Choose(form, "listBox1", "buttonR", "a", "b");

        Rig.LeaveStaleReply();
        Assert.Empty(Rig.Click(form, "buttonCommit"));

        var result = Rig.ActiveSheet;
        Assert.Equal("HTLEVENE", result.Get(3, 2));
        Assert.Equal(new object[] { "W", "p", "decision", "df1", "df2" }, Enumerable.Range(3, 5).Select(r => result.Get(r, 3)));
        // Worked through: a = 1..4 has absolute deviations 1.5, .5, .5, 1.5 (mean 1), and b = 2..8
        // has 3, 1, 1, 3 (mean 2). The between sum is 2 on df1 = 1, the within sum is 5 on df2 =
        // 6, so W = 2/(5/6) = 2.4.
        Assert.Equal(2.4, (double)result.Get(3, 4), 9);
        Assert.Equal(1.0, result.Get(6, 4));
        Assert.Equal(6.0, result.Get(7, 4));
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void LeveneCommitWithNothingChosenSaysSoAndSendsNothing()
    {
        var sheet = Sheets.Fill(Sheets.Columns(new[] { "a", "b" }, X, Y));
        int before = Rig.Engine.Received.Count;
        var form = new FormLevene();
        form.Show();

        Assert.Equal(new[] { "Something went wrong with variable selection." }, Rig.Click(form, "buttonCommit"));
        Assert.DoesNotContain(Kind.HTLEVENE, Rig.ReceivedSince(before));
        // No result sheet opens when the selection is rejected.
        Assert.Same(sheet, Rig.ActiveSheet);
    }

    /// <summary>
    /// Sends an asynchronous 10-fold ridge CV job straight to the engine. Its 20 rows have x = i
    /// mod 7 and y = 2x + i mod 3, so the fitted slope is near 2. A larger points value makes the
    /// job run longer.
    /// </summary>
    static void Submit(uint points)
    {
        var request = new Request { route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDest }, profile = { txn_id = H_General.GenerateUuid(), reason = Reason.work } };
        var model = new Cvridge { kind = Kind.CVRIDGE, is_async = true, kfolds = 10, points_on_path = points, x_labels = { "x" },
            X = H_Numeric.dblArr2dToBondMtx(new double[20, 1].Fill(i => i % 7)), Y = H_Numeric.dblArr2dToBondMtx(new double[20, 1].Fill(i => 2 * (i % 7) + i % 3)) };
        // The model is serialized into a PolyModel child, which is serialized again into the
        // request, the same nesting that MessagesTests checks.
        request.polyModel = pnSerialize<PolyModel>.doSerialization(new PolyModel { child = pnSerialize<Cvridge>.doSerialization(model) });
        Rig.Send(request);
    }

    /// <summary>
    /// Refreshes the job list and returns its grid rows; the update must raise no message.
    /// </summary>
    static DataGridViewRow[] Update(FormSimManager form)
    {
        Assert.Empty(Rig.Click(form, "buttonUpdate"));
        return Rig.Find<DataGridView>(form, "dataGridSimManager").Rows.Cast<DataGridViewRow>().ToArray();
    }

    /// <summary>
    /// Returns the cell value as text and throws if the value is null.
    /// </summary>
    static string Cell(DataGridViewRow row, string column) => row.Cells[column].Value.ToString();

    [Fact]
    public void ManageJobsListsFetchesKillsAndFreesJobs()
    {
        Sheets.Fill(new object[,] { { "a" } });
        var form = new FormSimManager();
        form.Show();
        // Frees any earlier jobs, so the grid then shows only the two submitted here.
        Rig.Click(form, "buttonFreeMem");
        Submit(20);
        // Five million path points keep the second job working long enough to be killed while the
        // first has completed.
        Submit(5000000);
        Thread.Sleep(300);

        var rows = Update(form);
        Assert.Equal(new[] { "CVRIDGE", "CVRIDGE" }, rows.Select(r => Cell(r, "Kind")));
        Assert.Equal("working", Cell(rows[1], "Status"));

        rows[1].Selected = true;
        Assert.Empty(Rig.Click(form, "buttonKill"));
        Thread.Sleep(300);
        rows = Update(form);
        Assert.Equal(new[] { "completed", "cancelled" }, rows.Select(r => Cell(r, "Status")));

        // Fetching the completed job writes its table to a new active sheet.
        rows[0].Selected = true;
        Assert.Empty(Rig.Click(form, "buttonFetch"));
        var result = Rig.ActiveSheet;
        Assert.Equal("10-fold Ridge CV", result.Get(1, 3));
        Assert.Equal(new object[] { "var", "(intercept)", "x" }, Enumerable.Range(3, 3).Select(r => result.Get(r, 3)));
        Assert.InRange((double)result.Get(5, 4), 1.5, 2.5);

        // After freeing memory the refreshed list is empty.
        Rig.Click(form, "buttonFreeMem");
        Assert.Empty(Update(form));
    }
}

static class Arrays
{
    /// <summary>
    /// Writes value(i) into column 0 of each row only, leaving other columns untouched, and returns
    /// the same array so it can be used inline.
    /// </summary>
    public static double[,] Fill(this double[,] a, Func<int, double> value)
    {
        for (int i = 0; i < a.GetLength(0); i++) a[i, 0] = value(i);
        return a;
    }
}
