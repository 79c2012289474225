/*
 * These tests fill the active sheet with named columns of known structure and push each
 * decomposition dialog through Rig.Commit. They then read the result sheet, finding each block's
 * column with Topic and its cells with Get and Number. In those blocks, row 3 holds labels and
 * values start at row 4. The last test drives the form by hand so the validation message from
 * Commit can be seen, and it counts engine requests to show that none of kind PCA went out.
 */
using System;
using System.Linq;
using parietal;
using Xunit;
using Sheet = Microsoft.Office.Interop.Excel.Worksheet;

/// <summary>The decomposition dialogs, each through Commit on data with a known answer.</summary>
public class DecompositionTests
{
    /// <summary>
    /// Names the given columns a, b, c, d in order, taking only as many names as there are columns,
    /// so three arrays become a, b and c; a fifth column would get no name.
    /// </summary>
    static Sheet Data(params double[][] columns) => Sheets.Fill(Sheets.Columns(new[] { "a", "b", "c", "d" }.Take(columns.Length).ToArray(), columns));

    /// <summary>
    /// Reads count numbers down one sheet column starting at row from; for example, from 3 and
    /// count 3 reads rows 3, 4 and 5.
    /// </summary>
    static double[] Column(Sheet sheet, int column, int from, int count) => Enumerable.Range(from, count).Select(r => sheet.Number(r, column)).ToArray();

    [Fact]
    public void SvdOfADiagonalMatrixGivesItsEntriesInOrder()
    {
        // Columns a, b and c form a 4×3 matrix whose only nonzero entries are 2, 3 and 1 on the
        // diagonal, so its singular values in descending order are 3, 2, 1.
        Data(new double[] { 2, 0, 0, 0 }, new double[] { 0, 3, 0, 0 }, new double[] { 0, 0, 1, 0 });
        var form = new FormSvd();
        Rig.Set(form, "components", 3);
        var sheet = Rig.Commit(form, new[] { "a", "b", "c" });
        // Rounding to 12 places absorbs floating-point error, and the singular values sit in rows
        // 3 to 5 of the S column.
        Assert.Equal(new[] { 3, 2, 1.0 }, Column(sheet, sheet.Topic("S"), 3, 3).Select(v => Math.Round(v, 12)));
        int v = sheet.Topic("V");
        // The V block lists the variables in rows 4 to 6. The largest singular value, 3, comes
        // from b, so the first right singular vector is ±1 at b's row 5. Abs removes the free
        // sign.
        Assert.Equal(new object[] { "a", "b", "c" }, Enumerable.Range(4, 3).Select(r => sheet.Get(r, v)));
        Assert.Equal(1.0, Math.Abs(sheet.Number(5, v + 1)), 12);
    }

    [Fact]
    public void QTimesRGivesBackTheData()
    {
        // Three columns of five rows each, so the thin QR gives a 5×3 Q and a 3×3 R.
        double[][] x = { new double[] { 1, 4, 2, 8, 5 }, new double[] { 7, 1, 3, 2, 6 }, new double[] { 2, 2, 9, 1, 4 } };
        Data(x);
        var sheet = Rig.Commit(new FormQr(), new[] { "a", "b", "c" });
        int q = sheet.Topic("Q"), r = sheet.Topic("R");
        Assert.Equal(new object[] { "a", "b", "c" }, Enumerable.Range(r, 3).Select(c => sheet.Get(3, c)));
        // Rebuilds each data entry x[j][i] as the sum over k of Q[i,k]·R[k,j]. Q's rows start at 4
        // and R's rows start at 4 beside its label row 3.
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 3; j++)
                Assert.Equal(x[j][i], Enumerable.Range(0, 3).Sum(k => sheet.Number(4 + i, q + k) * sheet.Number(4 + k, r + j)), 9);
    }

    [Fact]
    public void PcaOfRankOneDataPutsAllVarianceInTheFirstComponent()
    {
        var a = new double[] { 1, 2, 3, 4, 5, 6 };
        // b = 2a and c = 7 − a, so once centred all three are multiples of one vector. The data
        // has rank one, and the first component's variance proportion must be 1.
        Data(a, a.Select(v => 2 * v).ToArray(), a.Select(v => 7 - v).ToArray());
        var sheet = Rig.Commit(new FormPca(), new[] { "a", "b", "c" });
        int variance = sheet.Topic("variance"), coef = sheet.Topic("coef");
        Assert.Equal("proportion", sheet.Get(3, variance + 2));
        Assert.Equal(1.0, sheet.Number(4, variance + 2), 12);
        // The centred a, b and c move as 1, 2 and −1 times a's deviation, so the loadings are (1,
        // 2, −1)/√6. Multiplying by the sign of the first loading removes the arbitrary sign of an
        // eigenvector.
        Assert.Equal(new[] { 1, 2, -1 }.Select(v => Math.Round(v / Math.Sqrt(6), 9)), Column(sheet, coef + 1, 4, 3).Select(v => Math.Round(v * Math.Sign(sheet.Number(4, coef + 1)), 9)));
    }

    [Fact]
    public void NmfFactorsANonnegativeProductOfRankTwo()
    {
        double[] w1 = { 1, 0, 2, 1, 3, 0 }, w2 = { 0, 1, 1, 2, 0, 3 };
        // a = 2·w1 + w2, b = w1 + 3·w2 and c = 4·w1, all built from nonnegative w1 and w2. A
        // rank-two nonnegative factorization can reproduce the data exactly, so the GoF value must
        // be near zero.
        Data(w1.Select((v, i) => 2 * v + w2[i]).ToArray(), w1.Select((v, i) => v + 3 * w2[i]).ToArray(), w1.Select((v, i) => 4 * v).ToArray());
        var sheet = Rig.Commit(new FormNmf(), new[] { "a", "b", "c" });
        Assert.InRange(sheet.Number(3, sheet.Topic("GoF") + 1), 0, 1e-3);
        Assert.Equal(new object[] { "a", "b", "c" }, Enumerable.Range(sheet.Topic("H") + 1, 3).Select(c => sheet.Get(3, c)));
    }

    [Fact]
    public void FactanLoadingsAndUniquenessesAddUpToOne()
    {
        var f = Enumerable.Range(0, 40).Select(i => Math.Sin(i)).ToArray();
        // There is one common factor, sin(i), over 40 rows. The columns load it by 1, 2, −1 and
        // 0.5, each plus its own small periodic noise.
        Data(f.Select((v, i) => v + 0.3 * Math.Cos(3 * i)).ToArray(), f.Select((v, i) => 2 * v + 0.5 * Math.Sin(5 * i + 1)).ToArray(),
            f.Select((v, i) => -v + 0.4 * Math.Cos(7 * i + 2)).ToArray(), f.Select((v, i) => 0.5 * v + 0.4 * Math.Sin(11 * i)).ToArray());
        var sheet = Rig.Commit(new FormFactan(), new[] { "a", "b", "c", "d" });
        int lam = sheet.Topic("Lam"), psi = sheet.Topic("psi");
        for (int j = 0; j < 4; j++)
        {
            Assert.Equal(sheet.Get(4 + j, lam), sheet.Get(4 + j, psi));
            // In a one-factor model on standardized data, each variable's squared loading plus its
            // uniqueness is 1. Row labels of Lam and psi must also match row by row.
            Assert.Equal(1.0, Math.Pow(sheet.Number(4 + j, lam + 1), 2) + sheet.Number(4 + j, psi + 1), 6);
            // The common factor dominates each column's noise, so every absolute loading must land
            // between 0.5 and 1.
            Assert.InRange(Math.Abs(sheet.Number(4 + j, lam + 1)), 0.5, 1);
        }
        Assert.Equal("chi2", sheet.Get(5, sheet.Topic("fit")));
    }

    [Fact]
    public void CcaFindsAnExactLinearRelation()
    {
        double[] x1 = { 1, 3, 2, 5, 4, 7, 6, 8 }, x2 = { 2, 1, 4, 3, 6, 5, 8, 9 };
        // Column c is exactly a + b, so the first canonical correlation between {a, b} and {c, d}
        // is 1. Column d is unrelated, which keeps the second correlation below 0.99.
        Data(x1, x2, x1.Select((v, i) => v + x2[i]).ToArray(), new double[] { 3, 1, 4, 1, 5, 9, 2, 6 });
        var form = new FormCca();
        var sheet = Rig.Commit(form, new[] { "a", "b" }, new[] { "c", "d" });
        int tests = sheet.Topic("tests");
        Assert.Equal("r", sheet.Get(3, tests + 1));
        Assert.Equal(1.0, sheet.Number(4, tests + 1), 9);
        Assert.InRange(sheet.Number(5, tests + 1), 0, 0.99);
        Assert.Equal(new object[] { "a", "b" }, Enumerable.Range(4, 2).Select(r => sheet.Get(r, sheet.Topic("A"))));
    }

    [Fact]
    public void MoreComponentsThanColumnsSayWhyAndSendNothing()
    {
        Data(new double[] { 1, 2, 3 }, new double[] { 3, 1, 2 }, new double[] { 2, 2, 1 });
        // The request count is taken first, so ReceivedSince covers only what this commit sends.
        int before = Rig.Engine.Received.Count;
        var form = new FormPca();
        Rig.Set(form, "components", 5);
        // The form is shown and filled through listBox1 and buttonR by hand, instead of through
        // Rig.Commit, so the message returned by Click can be checked.
        form.Show();
        Rig.Choose(form, "listBox1", "buttonR", "a", "b", "c");
        // Five components is more than the three columns chosen, so the form rejects the request.
        Assert.Equal(new[] { "Choose from 1 to 3 components, no more than the columns chosen." }, Rig.Click(form, "buttonCommit"));
        Assert.DoesNotContain(pn.Kind.PCA, Rig.ReceivedSince(before));
    }
}
