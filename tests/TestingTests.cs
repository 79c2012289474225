/*
 * Commits each hypothesis-test dialog on tiny columns and compares the written statistic and
 * p-value with values derived here, using MathNet distributions for the reference probabilities.
 * Data fills a fresh workbook, Commit sets one option and then runs Rig.Commit, and StatisticAndP
 * reads the label/value block. The last test checks that a rank-sum commit with one column stops
 * with a message and sends no rank-sum request.
 */
using System;
using System.Linq;
using MathNet.Numerics.Distributions;
using parietal;
using Xunit;
using Sheet = Microsoft.Office.Interop.Excel.Worksheet;

/// <summary>The testing dialogs on small data whose statistics are worked out here by hand.</summary>
public class TestingTests
{
    /// <summary>
    /// The headers are cut to as many names as there are columns.
    /// </summary>
    static Sheet Data(params double[][] columns) => Sheets.Fill(Sheets.Columns(new[] { "a", "b", "c" }.Take(columns.Length).ToArray(), columns));

    static Sheet Commit(FormBase form, string option, object value, params string[][] roles)
    {
        Rig.Set(form, option, value);
        return Rig.Commit(form, roles);
    }

    /// <summary>The statistic and p of a label/value block at the rows given.</summary>
    static void StatisticAndP(Sheet sheet, string name, double statistic, double p, int pRow = 4)
    {
        // The label is at row 3, column 3, with the statistic beside it; p defaults to row 4, but
        // the t-test passes row 5.
        Assert.Equal(name, sheet.Get(3, 3));
        Assert.Equal(statistic, sheet.Number(3, 4), 9);
        Assert.Equal(p, sheet.Number(pRow, 4), 9);
    }

    static double Kolmogorov(double d, double n)
    {
        // This is the Kolmogorov tail with an effective-size correction. It computes λ = (√n +
        // 0.12 + 0.11/√n)·d, then 2Σ(-1)^(k-1)·exp(-2k²λ²) over 100 terms, capped at 1.
        double lambda = (Math.Sqrt(n) + 0.12 + 0.11 / Math.Sqrt(n)) * d;
        return Math.Min(1, 2 * Enumerable.Range(1, 100).Sum(k => (k % 2 == 1 ? 1 : -1) * Math.Exp(-2 * k * k * lambda * lambda)));
    }

    [Fact]
    public void LocationTTestAndRankSum()
    {
        Data(new double[] { 1, 2, 3, 4, 5 });
        var sheet = Commit(new FormHtlocation(), "m (location)", 2, new[] { "a" });
        // For 1..5 against m = 2 the mean is 3, the variance 2.5 and the standard error √(2.5/5) =
        // √0.5, so t = 1/√0.5 = √2 on 4 df, two-sided.
        StatisticAndP(sheet, "tstat", Math.Sqrt(2), 2 * StudentT.CDF(0, 1, 4, -Math.Sqrt(2)), 5);
        // Row 7 holds 3 - t(0.975, 4)·√0.5, the lower 95% bound.
        Assert.Equal(3 - StudentT.InvCDF(0, 1, 4, 0.975) * Math.Sqrt(0.5), sheet.Number(7, 4), 9);

        Data(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6, 7 });
        sheet = Commit(new FormHtlocation(), "test", "rank-sum", new[] { "a" }, new[] { "b" });
        // a takes ranks 1 to 3, so its rank sum is 6. Under the null its mean is 3·8/2 = 12 and
        // its variance is 3·4·8/12 = 8, which gives z = -6/√8.
        Assert.Equal(6.0, sheet.Get(3, 4));
        Assert.Equal(-6 / Math.Sqrt(8), sheet.Number(4, 4), 9);
        Assert.Equal(2 * Normal.CDF(0, 1, -6 / Math.Sqrt(8)), sheet.Number(5, 4), 9);
    }

    [Fact]
    public void VarianceTestsOfTwoAndOfSeveralColumns()
    {
        Data(new double[] { 1, 2, 3, 4, 5 }, new double[] { 2, 4, 6, 8, 10 }, new double[] { 1, 3, 5, 7, 9 });
        var sheet = Commit(new FormVariancetests(), "test", "Vartest2 (two columns)", new[] { "a", "b" });
        // The variances are 2.5 and 10, so F = 0.25 on (4, 4), and the two-sided p doubles the
        // lower tail.
        StatisticAndP(sheet, "fstat", 0.25, 2 * FisherSnedecor.CDF(4, 4, 0.25));

        Data(new double[] { 1, 2, 3, 4, 5 }, new double[] { 2, 4, 6, 8, 10 }, new double[] { 1, 3, 5, 7, 9 });
        sheet = Commit(new FormVariancetests(), "test", "Bartest (columns)", new[] { "a", "b", "c" });
        // The variances 2.5, 10 and 10 pool to 90/12 = 7.5 on 12 df. The correction is 1 + (3/4 -
        // 1/12)/(3·2), and the statistic has 2 df.
        double t = (12 * Math.Log(7.5) - 4 * (Math.Log(2.5) + 2 * Math.Log(10))) / (1 + (0.75 - 1.0 / 12) / 6);
        StatisticAndP(sheet, "chisqstat", t, 1 - ChiSquared.CDF(2, t));
    }

    [Fact]
    public void ChiSquareCountsEachBinAndSumsItsTerms()
    {
        // Normal quantiles at 200 midpoints are nudged by a sine so the sample is not exactly
        // normal.
        var x = Enumerable.Range(0, 200).Select(i => Normal.InvCDF(0, 1, (i + 0.5) / 200) + 0.2 * Math.Sin(i)).ToArray();
        Data(x);
        var sheet = Rig.Commit(new FormChiSqTest(), new[] { "a" });
        int bins = sheet.Topic("bins"), count = Enumerable.Range(4, 20).Count(r => sheet.Get(r, bins) != null);
        double chi = 0;
        for (int r = 4; r < 4 + count; r++)
        {
            double lo = sheet.Number(r, bins), hi = sheet.Number(r, bins + 1), observed = sheet.Number(r, bins + 2), expected = sheet.Number(r, bins + 3);
            // Each bin is [lo, hi) except the last, which also takes its upper edge.
            Assert.Equal(x.Count(v => v >= lo && (v < hi || r == 3 + count)), observed);
            Assert.InRange(expected, 5, 200);
            chi += Math.Pow(observed - expected, 2) / expected;
        }
        StatisticAndP(sheet, "chi2stat", chi, 1 - ChiSquared.CDF(count - 3, chi));
    }

    [Fact]
    public void JarqueBeraAndKolmogorovSmirnovTests()
    {
        Data(new double[] { -1, -1, -1, -1, 1, 1, 1, 1 });
        // Four -1s and four 1s give skewness 0 and kurtosis 1, so JB = 8/6·(1-3)²/4 = 4/3. The
        // two-df chi-square tail is exp(-JB/2).
        StatisticAndP(Rig.Commit(new FormJbtest(), new[] { "a" }), "jbstat", 4 / 3.0, Math.Exp(-2 / 3.0));

        Data(new double[] { -1, 1 });
        // Against N(0,1), the empirical CDF jumps to 0.5 at -1, where Φ(-1) = 1 - Φ(1), so D =
        // Φ(1) - 0.5; the case at 1 is symmetric.
        double d = Normal.CDF(0, 1, 1) - 0.5;
        StatisticAndP(Rig.Commit(new FormKstest1(), new[] { "a" }), "ksstat", d, Kolmogorov(d, 2));

        Data(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 });
        // The samples are disjoint, so D = 1, and the effective size is 3·3/(3+3) = 1.5.
        StatisticAndP(Rig.Commit(new FormKstest2(), new[] { "a", "b" }), "ks2stat", 1, Kolmogorov(1, 1.5));
    }

    [Fact]
    public void AnovaOneWayAndTwoWay()
    {
        Data(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }, new double[] { 7, 9, 8 });
        var sheet = Rig.Commit(new FormAnova(), new[] { "a", "b", "c" });
        // Group means 2, 5 and 8 around 5 give SS 3·(9+0+9) = 54 on 2 df, a mean square of 27.
        // Each group's own SS is 2, so the within SS is 6 on 6 df.
        Assert.Equal(new object[] { "Groups", 54.0, 2.0, 27.0 }, Enumerable.Range(3, 4).Select(c => sheet.Get(4, c)));
        Assert.Equal(27 / (6 / 6.0), sheet.Number(4, 7), 9);
        Assert.Equal(1 - FisherSnedecor.CDF(2, 6, 27), sheet.Number(4, 8), 9);

        Data(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }, new double[] { 7, 9, 8 });
        sheet = Commit(new FormAnova(), "test", "two-way", new[] { "a", "b", "c" });
        // Taking rows as a second factor, the row means 4, 16/3 and 17/3 give SS 14/3. A total of
        // 60 leaves a residual of 4/3 on 4 df, a mean square of 1/3. So the columns F is 27/(1/3)
        // = 81 and the rows F is (7/3)/(1/3) = 7.
        Assert.Equal(81, sheet.Number(4, 7), 9);
        Assert.Equal(1 - FisherSnedecor.CDF(2, 4, 81), sheet.Number(4, 8), 9);
        Assert.Equal(7, sheet.Number(5, 7), 9);
    }

    [Fact]
    public void RankSumWithOneColumnSaysWhyAndSendsNothing()
    {
        Data(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 });
        int before = Rig.Engine.Received.Count;
        var form = new FormHtlocation();
        Rig.Set(form, "test", "rank-sum");
        form.Show();
        Rig.Choose(form, "listBox1", "buttonR", "a");
        // Rank-sum needs a column for the paired/2nd role, so with only a chosen the commit stops
        // with this message.
        Assert.Equal(new[] { "Choose at least 1 column(s) for Y (paired / 2nd)." }, Rig.Click(form, "buttonCommit"));
        Assert.DoesNotContain(pn.Kind.HTRANKSUM, Rig.ReceivedSince(before));
    }
}
