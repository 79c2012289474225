/*
 * These tests run the econometrics dialogs on seeded simulated series whose answers are known: an
 * AR(1) series, a cointegrated pair and GARCH series. Most results are checked against values
 * recomputed here with the same formulas. GARCH-MCMC and stochastic volatility run as asynchronous
 * jobs that Rig.Fetch retrieves after Commit reports the submission. The last test checks that a
 * second column for a one-series model is refused before anything reaches the engine.
 */
using System;
using System.Linq;
using MathNet.Numerics.Distributions;
using parietal;
using Xunit;
using Sheet = Microsoft.Office.Interop.Excel.Worksheet;

/// <summary>The econometrics dialogs on series made here with known structure.</summary>
public class EconometricsTests
{
    /// <summary>
    /// Takes n standard normal draws from a Random with a fixed seed, so each seed yields the same
    /// series on every run.
    /// </summary>
    static double[] Noise(int seed, int n) => Normal.Samples(new Random(seed), 0, 1).Take(n).ToArray();

    /// <summary>y(t) = 0.6 y(t-1) + e(t).</summary>
    static readonly double[] Ar1 = Noise(1, 200).Aggregate(new double[0], (y, e) => y.Append(0.6 * y.LastOrDefault() + e).ToArray());

    /// <summary>
    /// Names up to two columns, a and b.
    /// </summary>
    static Sheet Data(params double[][] columns) => Sheets.Fill(Sheets.Columns(new[] { "a", "b" }.Take(columns.Length).ToArray(), columns));

    [Fact]
    public void ArFitsTheLagByLeastSquares()
    {
        Data(Ar1);
        var sheet = Rig.Commit(new FormAr(), new[] { "a" });
        // x drops the last value and y drops the first, so y regressed on x is the lag-1
        // least-squares fit. The slope is Σ(x − x̄)(y − ȳ) / Σ(x − x̄)².
        double[] x = Ar1.Take(199).ToArray(), y = Ar1.Skip(1).ToArray();
        double slope = x.Zip(y, (u, v) => (u - x.Average()) * (v - y.Average())).Sum() / x.Sum(u => Math.Pow(u - x.Average(), 2));
        Assert.Equal("lag1", sheet.Get(5, 3));
        Assert.Equal(slope, sheet.Number(5, 4), 9);
        // The true coefficient is 0.6; the wide range only checks that the simulated series
        // behaves as an AR(1).
        Assert.InRange(slope, 0.45, 0.75);
    }

    [Fact]
    public void AcfAndPacfAgreeAtLagOneAndFollowDurbinLevinson()
    {
        var d = Ar1.Select(v => v - Ar1.Average()).ToArray();
        // r(k) is the sample autocorrelation: lagged cross-products of the centred series divided
        // by its total sum of squares over all 200 values.
        Func<int, double> r = k => Enumerable.Range(0, d.Length - k).Sum(t => d[t] * d[t + k]) / d.Sum(v => v * v);
        foreach (var kind in new[] { pn.Kind.ACF, pn.Kind.PACF })
        {
            Data(Ar1);
            var form = new FormAcfPacf();
            Rig.Set(form, "function", kind);
            var sheet = Rig.Commit(form, new[] { "a" });
            Assert.Equal(kind.ToString(), sheet.Get(1, 3));
            Assert.Equal(r(1), sheet.Number(4, 4), 9);
            // At lag 1 the ACF and the PACF both equal r(1). At lag 2 the PACF from the
            // Durbin–Levinson step is (r2 − r1²)/(1 − r1²).
            Assert.Equal(kind == pn.Kind.ACF ? r(2) : (r(2) - r(1) * r(1)) / (1 - r(1) * r(1)), sheet.Number(5, 4), 9);
            // The bounds are 1.96/√n with n = 200, about 0.1386.
            Assert.Equal(1.96 / Math.Sqrt(200), sheet.Number(4, sheet.Topic("bounds") + 1), 9);
        }
    }

    [Fact]
    public void JohansenFindsOneCointegratingRelation()
    {
        var walk = Noise(2, 200).Aggregate(new double[0], (y, e) => y.Append(y.LastOrDefault() + e).ToArray());
        // a is a random walk and b = 2a + noise, so b − 2a is stationary and the pair has exactly
        // one cointegrating relation.
        Data(walk, walk.Zip(Noise(3, 200), (w, e) => 2 * w + e).ToArray());
        var sheet = Rig.Commit(new FormJohansen(), new[] { "a", "b" });
        Assert.Equal("H1", sheet.Get(1, 3));
        // The decision column reads true on the first hypothesis row and false on the second,
        // which is the pattern of exactly one relation.
        Assert.Equal(new object[] { true, false }, new[] { 4, 5 }.Select(row => sheet.Get(row, 6)));
        Assert.InRange(sheet.Number(3, sheet.Topic("eigenvalues")), 0.1, 1);
    }

    [Fact]
    public void GarchRecoversThePersistenceOfASimulatedSeries()
    {
        double s2 = 1, e = 0;
        // s2 and e are captured by the lambda, so each step uses the previous step's values: s2 =
        // 0.1 + 0.1·e² + 0.8·s2, then e = √s2·z. The persistence alpha + beta is therefore 0.9.
        var series = Noise(4, 1500).Select(z => { s2 = 0.1 + 0.1 * e * e + 0.8 * s2; return e = Math.Sqrt(s2) * z; }).ToArray();
        Data(series);
        var sheet = Rig.Commit(new FormGarch(), new[] { "a" });
        Assert.Equal(new object[] { "omega", "alpha1", "beta1" }, Enumerable.Range(4, 3).Select(row => sheet.Get(row, 3)));
        // Rows 5 and 6 hold alpha1 and beta1, and their sum must fall within a band around the
        // simulated 0.9.
        Assert.InRange(sheet.Number(5, 4) + sheet.Number(6, 4), 0.8, 0.97);
        // Scans 1600 rows from row 3 and expects exactly one non-empty volatility cell per
        // observation, 1500 in all.
        Assert.Equal(1500, Enumerable.Range(3, 1600).Count(row => sheet.Get(row, sheet.Topic("vol")) != null));
    }

    [Fact]
    public void McmcJobsAreFetchedThroughTheirWriters()
    {
        double s2 = 1, e = 0;
        // The same recursion with persistence 0.15 + 0.7 = 0.85.
        var series = Noise(5, 300).Select(z => { s2 = 0.2 + 0.15 * e * e + 0.7 * s2; return e = Math.Sqrt(s2) * z; }).ToArray();
        // Each tuple holds the model name set on the form, the kind written on the fetched sheet,
        // and the topic of that sheet's volatility column.
        foreach (var (model, kind, vol) in new[] { ("GARCH-MCMC", "GARCHMCMC", "sig_t"), ("stochastic volatility", "STOVOL", "exp(h_t/2)") })
        {
            Data(series);
            var form = new FormVolMCMC();
            Rig.Set(form, "model", model);
            Rig.Set(form, "draws", 2000);
            form.Show();
            Rig.Choose(form, "listBox1", "buttonR", "a");
            // These models run asynchronously, so Commit only reports the submission and the sheet
            // comes later through Rig.Fetch.
            Assert.Equal(new[] { "Job submitted. Fetch it in Manage Jobs once it has completed." }, Rig.Click(form, "buttonCommit"));

            var sheet = Rig.Fetch(kind);
            Assert.Equal(kind, sheet.Get(3, 2));
            Assert.Equal(300, Enumerable.Range(3, 400).Count(row => sheet.Get(row, sheet.Topic(vol)) != null));
            // The parameter in row 5 gets a tighter upper bound for GARCH-MCMC than for stochastic
            // volatility.
            Assert.InRange(sheet.Number(5, 4), 0.01, model == "GARCH-MCMC" ? 0.6 : 0.999);
        }
    }

    [Fact]
    public void TwoColumnsForOneSeriesSayWhyAndSendNothing()
    {
        // The same series is put in two columns, but AR takes only one.
        Data(Ar1, Ar1);
        int before = Rig.Engine.Received.Count;
        var form = new FormAr();
        form.Show();
        Rig.Choose(form, "listBox1", "buttonR", "a", "b");
        Assert.Equal(new[] { "Choose no more than 1 column(s) for series." }, Rig.Click(form, "buttonCommit"));
        Assert.DoesNotContain(pn.Kind.AR, Rig.ReceivedSince(before));
    }
}
