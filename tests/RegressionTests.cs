/*
 * Drives each regression dialog through Rig.Commit and checks the cells it writes against values
 * worked out from the data. The noise sums to zero and is orthogonal to x1 and x2, so least
 * squares on y gives intercept 1 and coefficients 2 and -1 exactly, and every residual is ±0.1.
 * Each test fills a fresh workbook before opening its dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using parietal;
using Xunit;

/// <summary>The regression dialogs, each through Commit; y = 1 + 2 x1 - x2 + noise orthogonal to 1, x1 and x2.</summary>
public class RegressionTests
{
    /// <summary>
    /// Noise·X1 = 1-2-3+4+5-6-7+8 = 0 and Noise·X2 = 1-3-2+5+4-6-7+8 = 0, so the noise lands wholly
    /// in the residuals.
    /// </summary>
    static readonly double[] X1 = { 1, 2, 3, 4, 5, 6, 7, 8 }, X2 = { 1, 3, 2, 5, 4, 6, 7, 8 }, Noise = { 1, -1, -1, 1, 1, -1, -1, 1 };
    static readonly double[] Y = X1.Select((x, i) => 1 + 2 * x - X2[i] + 0.1 * Noise[i]).ToArray();
    /// <summary>
    /// Lies exactly on the plane except at index 2, which is raised by 50, so a fit that resists
    /// one point still gives 1, 2, -1.
    /// </summary>
    static readonly double[] Outlier = X1.Select((x, i) => 1 + 2 * x - X2[i] + (i == 2 ? 50 : 0)).ToArray();

    /// <summary>
    /// Headers y, x1, x2 and out go in row 1, with eight data rows below.
    /// </summary>
    static void Data() => Sheets.Fill(Sheets.Columns(new[] { "y", "x1", "x2", "out" }, Y, X1, X2, Outlier));

    /// <summary>The intercept and two coefficients of a var/coef table whose first coefficient is in the column given.</summary>
    static void Coefficients(Microsoft.Office.Interop.Excel.Worksheet sheet, int column, double tolerance, params double[] expected)
    {
        // The variable labels sit in column 3, rows 4 to 6, with the intercept first.
        Assert.Equal(new object[] { "(intercept)", "x1", "x2" }, Enumerable.Range(4, 3).Select(r => sheet.Get(r, 3)));
        for (int i = 0; i < expected.Length; i++) Assert.InRange(sheet.Number(4 + i, column), expected[i] - tolerance, expected[i] + tolerance);
    }

    [Fact]
    public void OlsAndOlstWriteCoefficientsGoodnessOfFitAndInfluence()
    {
        foreach (var open in new Func<Form>[] { () => new FormOLS(), () => new FormOlst() })
        {
            Data();
            var form = open();
            // A ping reply is left unread on the socket before committing, and the checks below
            // must still find this dialog's own results.
            Rig.LeaveStaleReply();
            var sheet = Rig.Commit(form, new[] { "y" }, new[] { "x1", "x2" });
            Assert.Equal(form is FormOlst ? "OLST" : "OLS", sheet.Get(3, 2));
            Assert.Equal(new object[] { "var", "Coef", "SE", "tStat", "pVal" }, Enumerable.Range(3, 5).Select(c => sheet.Get(3, c)));
            Coefficients(sheet, 4, 1e-9, 1, 2, -1);
            int gof = sheet.Topic("GoF");
            // The residual sum of squares is 8 × 0.1² = 0.08 over 8 - 3 = 5 degrees of freedom, so
            // the standard error is √(0.08/5), and the row below holds those 5 degrees of freedom.
            Assert.Equal(Math.Sqrt(0.08 / 5), sheet.Number(3, gof + 1), 9);
            Assert.Equal(5.0, sheet.Get(4, gof + 1));
            // The first residual is 0.1 × Noise[0] = 0.1.
            Assert.Equal(0.1, sheet.Number(3, sheet.Topic("resid")), 9);
            // Rows 3 to 12 are scanned, so exactly eight filled cells means one hat value per
            // observation.
            Assert.Equal(8, Enumerable.Range(3, 10).Count(r => sheet.Get(r, sheet.Topic("hat")) != null));
        }
    }

    [Fact]
    public void LadAndRobustFitPastAnOutlier()
    {
        foreach (var open in new Func<FormOLS>[] { () => new FormLad(), () => new FormRobust() })
        {
            Data();
            var form = open();
            if (form is FormRobust) Rig.Set(form, "RobustType", pn.RobustType.tukey);
            var sheet = Rig.Commit(form, new[] { "out" }, new[] { "x1", "x2" });
            Assert.Equal(form is FormLad ? "LAD" : "R_TUKEY", sheet.Get(3, 2));
            // The looser 1e-3 leaves room for an iterative fit, while the +50 at index 2 would
            // move least squares well outside it.
            Coefficients(sheet, 4, 1e-3, 1, 2, -1);
        }
    }

    [Fact]
    public void RidgeAndLassoWithoutPenaltyGiveLeastSquares()
    {
        Data();
        var ridge = new FormRidge();
        // With α = 0 there is no ridge penalty, so the result must match least squares to 1e-9.
        Rig.Set(ridge, "α (penalty)", 0);
        Coefficients(Rig.Commit(ridge, new[] { "y" }, new[] { "x1", "x2" }), 4, 1e-9, 1, 2, -1);

        Data();
        var lasso = new FormLasso();
        Rig.Set(lasso, "λ", 0);
        var sheet = Rig.Commit(lasso, new[] { "y" }, new[] { "x1", "x2" });
        // Lasso at λ = 0 runs by coordinate descent, so only 1e-6 agreement is asked.
        Coefficients(sheet, 4, 1e-6, 1, 2, -1);
        Assert.Equal("elastic net by coordinate descent", sheet.Get(5, 2));
    }

    [Fact]
    public void GlmPoissonOnAGroupGivesTheLogOfGroupMeans()
    {
        Sheets.Fill(Sheets.Columns(new[] { "c", "g" }, new double[] { 1, 2, 3, 2, 5, 6, 4, 9 }, new double[] { 0, 0, 0, 0, 1, 1, 1, 1 }));
        var form = new FormGlm();
        Rig.Set(form, "Family", pn.Family.poisson);
        var sheet = Rig.Commit(form, new[] { "c" }, new[] { "g" });
        // Group 0 counts average 8/4 = 2 and group 1 counts average 24/4 = 6, so under the log
        // link the intercept is log 2 and the g coefficient is log 6 - log 2 = log 3.
        Assert.Equal(Math.Log(2), sheet.Number(4, 4), 6);
        Assert.Equal(Math.Log(3), sheet.Number(5, 4), 6);
        Assert.Equal(true, sheet.Get(6, sheet.Topic("GoF") + 1));
    }

    [Fact]
    public void PlsrWithAllComponentsGivesLeastSquaresBeta()
    {
        Data();
        // Here the first role gets x1 and x2 and the second gets y, yet beta is labelled
        // intercept, x1, x2.
        var sheet = Rig.Commit(new FormPlsr(), new[] { "x1", "x2" }, new[] { "y" });
        int beta = sheet.Topic("beta");
        Assert.Equal(new object[] { "intercept", "x1", "x2" }, Enumerable.Range(3, 3).Select(r => sheet.Get(r, beta)));
        // Rounding to nine places lets an exact array comparison absorb floating error.
        Assert.Equal(new[] { 1, 2, -1.0 }, Enumerable.Range(3, 3).Select(r => Math.Round(sheet.Number(r, beta + 1), 9)));
    }

    [Fact]
    public void CrossValidatedRidgeAndLassoAreFetchedFromManageJobs()
    {
        var x = Enumerable.Range(1, 30).Select(i => (double)i).ToArray();
        foreach (var (open, kind, topic) in new (Func<Form>, string, string)[] { (() => new FormRidge(), "CVRIDGE", "10-fold Ridge CV"), (() => new FormLasso(), "CVLASSO", "10-fold Lasso CV") })
        {
            // y = 3v + (v mod 3) - 1 stays within ±1 of 3v, so the slope checked below should fall
            // between 2.9 and 3.1.
            Sheets.Fill(Sheets.Columns(new[] { "y", "x" }, x.Select(v => 3 * v + v % 3 - 1).ToArray(), x));
            var form = open();
            Rig.Set(form, "cross-validate", true);
            // Rig.Commit is not used here because it requires that no message box appears, while
            // this commit shows the job-submitted notice.
            form.Show();
            Rig.Choose(form, "listBox1", "buttonR", "y");
            Rig.Choose(form, "listBox1", "buttonR2", "x");
            Assert.Equal(new[] { "Job submitted. Fetch it in Manage Jobs once it has completed." }, Rig.Click(form, "buttonCommit"));

            var sheet = Rig.Fetch(kind);
            Assert.Equal(topic, sheet.Get(1, 3));
            Assert.InRange(sheet.Number(5, 4), 2.9, 3.1);
        }
    }

    [Fact]
    public void TwoColumnsChosenAsYSayWhyAndSendNothing()
    {
        Data();
        int before = Rig.Engine.Received.Count;
        var form = new FormOLS();
        form.Show();
        Rig.Choose(form, "listBox1", "buttonR", "y", "x1");
        Rig.Choose(form, "listBox1", "buttonR2", "x2");
        Assert.Equal(new[] { "Choose no more than 1 column(s) for Y." }, Rig.Click(form, "buttonCommit"));
        // Only kinds received after the count taken above are inspected, so OLS requests from
        // earlier tests are not counted.
        Assert.DoesNotContain(pn.Kind.OLS, Rig.ReceivedSince(before));
    }
}
