/*
 * These time-series dialogs each read one role, "series" or "residuals". AR and Johansen send
 * matrices, while ACF/PACF, GARCH and the MCMC dialog send one column through Series, which
 * refuses more than one. FormVolMCMC marks its model is_async, so Commit only submits it, shows a
 * message and closes, and its Blocks is never reached through that path.
 */
using Bond;
using System;
using System.Linq;
using pn;

namespace parietal
{
    public class FormAr : FormBase
    {
        private readonly Func<double> lags;

        public FormAr() : base("Autoregression", "series") { lags = Number("lags", 1); }

        /// <summary>
        /// Matrix(0, 1) allows one column at most; choosing two throws "Choose no more than 1
        /// column(s) for series."
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new Ar { kind = Kind.AR, Y = Matrix(0, 1), lags = (uint)lags() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_ar>();
            // The first coefficient row is labelled intercept and the rest lag1, lag2 ..., so 3
            // rows give intercept, lag1, lag2. Col reads column 0 from the column-major values.
            Block(Table(new[] { "intercept" }.Concat(Names("lag", o.coeffs.RowCount - 1)).ToList(), new[] { "", "coeff" }, Col(o.coeffs, 0)), "AR");
            Block(Pairs("mse", o.mse), "GoF");
            // Only the first column of yh is written, as one column.
            Block(Col(o.yh, 0), "yh");
        }
    }

    public class FormAcfPacf : FormBase
    {
        private readonly Func<Kind> function;

        /// <summary>
        /// With two values given, Choice offers just ACF and PACF, not every Kind, and the chosen
        /// one becomes the model's kind.
        /// </summary>
        public FormAcfPacf() : base("Autocorrelation", "series") { function = Choice("function", Kind.ACF, Kind.PACF); }

        protected override IBonded<ModelSpec> Model() => Pack(new Autocor { kind = function(), Values = Series(0) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_autocor>();
            // Two headers and two lists put lags in column one and cors in column two. With no
            // labels, the block is headed by the returned kind name.
            Block(Table(new string[0], new[] { "lag", "cor" }, o.lags, o.cors), o.kind.ToString());
            Block(Pairs("lower", o.bounds.first, "upper", o.bounds.second), "bounds");
        }
    }

    public class FormJohansen : FormBase
    {
        private readonly Func<JohansenModel> model;
        private readonly Func<double> lags, alpha;

        public FormJohansen() : base("Johansen Cointegration Test", "series")
        {
            model = Choice("JohansenModel", JohansenModel.H1);
            lags = Number("lags", 1);
            alpha = Number("α", 0.05);
        }

        /// <summary>
        /// Matrix(0, 0, 2) sets no maximum but needs at least two columns; with one chosen it
        /// throws "Choose at least 2 column(s) for series."
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new JohansenTest { kind = Kind.JOHANSENCOINT, Y = Matrix(0, 0, 2), model = model(), lags = (uint)lags(), alpha = alpha(), labels = Labels(0) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_johansen>();
            // The four returned lists fill four columns under their headers, and the block is
            // headed by the returned specification text.
            Block(Table(new string[0], new[] { "rank", "statistic", "p", "decision" }, o.ranks, o.test_statistics, o.p_values, o.decisions), o.specification);
            Block(o.eigenvalues, "eigenvalues");
        }
    }

    public class FormGarch : FormBase
    {
        private readonly Func<double> arch, garch, xtol;
        private readonly Func<MethodOpt> method;

        public FormGarch() : base("GARCH", "residuals")
        {
            arch = Number("ARCH order", 1);
            garch = Number("GARCH order", 1);
            method = Choice("MethodOpt", MethodOpt.SBPLX);
            xtol = Number("xtol", 0.0001);
        }

        /// <summary>
        /// Series reads exactly one column for the residuals; the orders are truncated to uint.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new Garch { kind = Kind.GARCH, Residuals = Series(0), ArchOrder = (uint)arch(), GarchOrder = (uint)garch(), method_opt = method(), xtol = xtol() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_garch>();
            // With no topic, this block is written under an empty heading.
            Block(Table(o.coeff_tag, new[] { "", "coeff", "serr", "tstat", "pval" }, o.coeff, o.serr, o.tstat, o.pval));
            Block(o.vol, "vol");
        }
    }

    /// <summary>GARCH by MCMC or stochastic volatility: submitted as a job, fetched in Manage Jobs.</summary>
    public class FormVolMCMC : FormBase
    {
        private readonly Func<string> model;
        private readonly Func<GarchMcmcSpec> garch;
        private readonly Func<StovolSpec> stovol;
        private readonly Func<double> draws, burnin, timeout;

        public FormVolMCMC() : base("Volatility by MCMC", "residuals")
        {
            // Model compares this text exactly, so the first string here must match the one tested
            // there.
            model = Choice("model", "GARCH-MCMC", "stochastic volatility");
            garch = Choice("GarchMcmcSpec", GarchMcmcSpec.p1q1);
            stovol = Choice("StovolSpec", StovolSpec.sv1);
            draws = Number("draws", 5000);
            burnin = Number("burn-in", 1000);
            timeout = Number("timeout minutes", 10);
        }

        /// <summary>
        /// is_async is set on both models, so Commit returns right after sending; draws, burn-in
        /// and timeout are truncated to uint.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => model() == "GARCH-MCMC"
            ? Pack(new GarchMcmc { kind = Kind.GARCHMCMC, is_async = true, Residuals = Series(0), spec = garch(), draws = (uint)draws(), burnin = (uint)burnin(), timeout_minutes = (uint)timeout() })
            : Pack(new Stovol { kind = Kind.STOVOL, is_async = true, Residuals = Series(0), spec = stovol(), draws = (uint)draws(), burnin = (uint)burnin(), timeout_minutes = (uint)timeout() });

        /// <summary>Fetched results are written by VolMcmcGarchWriter and VolStovolWriter.</summary>
        protected override void Blocks(IBonded<ModelOut> result) { }
    }
}
