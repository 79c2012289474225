/*
 * These tests run the preprocessing dialogs through Rig.Commit and check their output against
 * values computed here: the Box-Cox lambda, mean imputation, a centred moving average and one-hot
 * levels. They also check the About label and open every ribbon button whose action is Axn,
 * expecting exactly one new form and no message. The last test shows an unreadable lambda is
 * refused before any request is sent.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelDna.Integration.CustomUI;
using parietal;
using Xunit;

/// <summary>The preprocessing dialogs, About and the ribbon.</summary>
public class PreprocessingTests
{
    /// <summary>
    /// All values are positive, as the Box-Cox transform with logs requires.
    /// </summary>
    static readonly double[] X = { 1.2, 3.5, 0.8, 7.9, 2.2, 15.1, 4.4, 1.9, 9.6, 0.5 };

    [Fact]
    public void BoxCoxEstimatesTheLambdaOfMostLikelihood()
    {
        Sheets.Fill(Sheets.Columns(new[] { "x" }, X));
        var form = new FormScaling();
        Rig.Set(form, "kind", pn.Kind.BOXCOX);
        var sheet = Rig.Commit(form, new[] { "x" });
        int lambdas = sheet.Topic("lambdas");
        double l = sheet.Number(4, lambdas + 1);
        Func<double, double> boxcox = v => (Math.Pow(v, l) - 1) / l;
        // The Box-Cox profile log-likelihood is −n/2·log(σ̂²) of the transformed values plus (λ −
        // 1)·Σ log x.
        Func<double, double> loglik = k =>
        {
            var y = X.Select(v => (Math.Pow(v, k) - 1) / k).ToArray();
            return -X.Length / 2.0 * Math.Log(y.Sum(v => Math.Pow(v - y.Average(), 2)) / X.Length) + (k - 1) * X.Sum(Math.Log);
        };
        Assert.Equal(loglik(l), sheet.Number(4, lambdas + 2), 6);
        // The log-likelihood at l must beat its values at l ± 0.01, so l is a local maximum.
        Assert.True(loglik(l) > loglik(l - 0.01) && loglik(l) > loglik(l + 0.01));
        // Row 3 holds the label x, and rows 4 to 6 hold the first three transformed values,
        // compared after rounding to 9 places.
        Assert.Equal(new[] { "x" }.Concat(X.Take(3).Select(v => Math.Round(boxcox(v), 9)).Cast<object>()), Enumerable.Range(3, 4).Select(r => r == 3 ? sheet.Get(r, 3) : Math.Round(sheet.Number(r, 3), 9)));
    }

    [Fact]
    public void ImputeFillsABlankWithItsColumnMean()
    {
        Sheets.Fill(new object[,] { { "a", "b" }, { 1.0, 2.0 }, { null, 4.0 }, { 5.0, "x" } });
        var sheet = Rig.Commit(new FormImpute(), new[] { "a", "b" });
        // Column a has 1, blank, 5, so the blank becomes 3.
        Assert.Equal(new object[] { "a", 1.0, 3.0, 5.0 }, Enumerable.Range(3, 4).Select(r => sheet.Get(r, 3)));
        // In b the text "x" counts as missing and takes the mean of 2 and 4, which is 3.
        Assert.Equal(3.0, sheet.Get(6, 4));
    }

    [Fact]
    public void MovingAverageTrendAndItsDifference()
    {
        Sheets.Fill(Sheets.Columns(new[] { "x" }, X));
        var form = new FormSmooth();
        Rig.Set(form, "MethodSmooth", pn.MethodSmooth.MOVAVG);
        var sheet = Rig.Commit(form, new[] { "x" });
        int trend = sheet.Topic("trend"), diff = sheet.Topic("diff");
        // Row 6 is the third value, 0.8, and its centred window of three is 3.5, 0.8, 7.9.
        Assert.Equal((3.5 + 0.8 + 7.9) / 3, sheet.Number(6, trend), 9);
        Assert.Equal(0.8 - (3.5 + 0.8 + 7.9) / 3, sheet.Number(6, diff), 9);
        // At the first row the window is cut to the values present, 1.2 and 3.5.
        Assert.Equal((1.2 + 3.5) / 2, sheet.Number(4, trend), 9);
    }

    [Fact]
    public void OnehotMakesAnIndicatorColumnPerLevel()
    {
        Sheets.Fill(new object[,] { { "colour", "n" }, { "Red", 1.0 }, { "blue", 2.0 }, { "red", 3.0 }, { null, 4.0 } });
        var sheet = Rig.Commit(new FormOnehot(), new[] { "colour" }, new[] { "n" });
        // "Red" and "red" fall into one level, the null becomes NA, and levels come in sorted
        // order before the passed-through n.
        Assert.Equal(new object[] { "colour=NA", "colour=blue", "colour=red", "n" }, Enumerable.Range(3, 4).Select(c => sheet.Get(3, c)));
        // Column 5 is colour=red, which is set for rows 1 and 3 only.
        Assert.Equal(new object[] { 1.0, 0.0, 1.0, 0.0 }, Enumerable.Range(4, 4).Select(r => sheet.Get(r, 5)));
        Assert.Equal(1.0, sheet.Get(7, 3));
    }

    [Fact]
    public void AboutShowsTheVersion()
    {
        var form = new FormAbout();
        form.Show();
        Assert.Equal("version " + typeof(FormAbout).Assembly.GetName().Version, Rig.Find<Label>(form, "labelVersion").Text);
        form.Close();
    }

    /// <summary>
    /// A minimal ribbon control that carries only the Id that Axn reads.
    /// </summary>
    class Control : IRibbonControl
    {
        public string Id { get; set; }
    }

    [Fact]
    public void EveryRibbonButtonOpensItsDialog()
    {
        var ribbon = new Ribbon.RibbonController();
        // Collects the ids of every button element in the ribbon XML whose onAction is Axn.
        var ids = XDocument.Parse(ribbon.GetCustomUI("")).Descendants().Where(e => e.Name.LocalName == "button" && (string)e.Attribute("onAction") == "Axn").Select(e => (string)e.Attribute("id")).ToList();
        Assert.Equal(33, ids.Count);
        foreach (var id in ids)
        {
            // The sheet is refilled before each button so every dialog has data to list.
            Sheets.Fill(new object[,] { { "a", "b" }, { 1.0, 2.0 } });
            var before = Application.OpenForms.Cast<Form>().ToList();
            Assert.Empty(Rig.Messages(() => ribbon.Axn(new Control { Id = id })));
            var opened = Application.OpenForms.Cast<Form>().Except(before).ToList();
            Assert.Single(opened);
            opened[0].Close();
        }
    }

    [Fact]
    public void ALambdaThatDoesNotReadSaysWhyAndSendsNothing()
    {
        Sheets.Fill(Sheets.Columns(new[] { "x" }, X));
        int before = Rig.Engine.Received.Count;
        var form = new FormScaling();
        Rig.Set(form, "kind", pn.Kind.BOXCOX);
        // "0.5x" does not parse as a number, so Commit must stop with a message.
        Rig.Set(form, "lambdas (empty = estimate)", "0.5x");
        form.Show();
        Rig.Choose(form, "listBox1", "buttonR", "x");
        Assert.Equal(new[] { "Cannot read the lambda '0.5x'." }, Rig.Click(form, "buttonCommit"));
        Assert.DoesNotContain(pn.Kind.BOXCOX, Rig.ReceivedSince(before));
    }
}
