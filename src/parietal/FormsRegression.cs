/*
 * Regression forms: each one builds a model spec from its inputs in Model, packs it, and in Blocks
 * reads back the matching result type and lays it out as named blocks. FormOlst, FormLad and
 * FormRobust reuse all of FormOLS and change only the title and the Kind it sends. Ridge and lasso
 * send a cross-validation spec flagged is_async instead when their check is on. Option fields hold
 * delegates, so each Model call reads whatever values they give at that moment, not the values at
 * construction.
 */
using Bond;
using System;
using System.Linq;
using pn;

namespace parietal
{
    /// <summary>Least squares: Y one column, X columns; shows the O_lm blocks.</summary>
    public class FormOLS : FormBase
    {
        private readonly Func<bool> intercept;
        private readonly Func<double> alpha;

        public FormOLS() : this("Ordinary Least Squares") { }

        /// <summary>
        /// Subclasses pass their own title here. Role 0 is Y and role 1 is X, which is why Model
        /// reads Matrix and Labels with index 0 for Y and 1 for X.
        /// </summary>
        protected FormOLS(string title) : base(title, "Y", "X")
        {
            intercept = Check("add intercept", true);
            alpha = Number("α", 0.05);
        }

        /// <summary>
        /// Virtual so that subclasses can send another Kind with the same Lm spec. It is read on
        /// every Model call, so a subclass may compute it from a current input, as FormRobust does.
        /// </summary>
        protected virtual Kind Kind => Kind.OLS;

        /// <summary>
        /// Every subclass sends this one Lm layout; only kind differs between them.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new Lm
        {
            kind = Kind, Y = Matrix(0, 1), X = Matrix(1), add_intercept = intercept(), alpha = alpha(), y_labels = Labels(0), x_labels = Labels(1)
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            // No subclass overrides Blocks, so the result is read as O_lm whichever Kind was sent.
            var o = result.Deserialize<O_lm>();
            var t = o.results_block;
            // Columns 0 to 3 of results_block fill Coef, SE, tStat and pVal in that order, and
            // x_labels gives the rows under "var".
            Block(Table(o.x_labels, new[] { "var", "Coef", "SE", "tStat", "pVal" }, Col(t, 0), Col(t, 1), Col(t, 2), Col(t, 3)));
            Block(Pairs("rse", o.rse, "df", o.df, "rsq", o.rsq, "rsq_adj", o.rsq_adj, "f_stat", o.f_stat, "f_prob", o.f_prob, "dw", o.dw), "GoF");
            Block(o.yh, "Yh");
            Block(o.resid, "resid");
            Block(o.resid_student, "resid_student");
            Block(o.hat, "hat");
            Block(o.dffits, "dffits");
            // Of all these blocks, only dfbetas is passed through
            // H_Numeric.bond_matrix_to_array2d; the others are handed to Block as they come.
            Block(H_Numeric.bond_matrix_to_array2d(o.dfbetas), "dfbetas");
        }
    }

    public class FormOlst : FormOLS
    {
        public FormOlst() : base("Ordinary Least Squares (OLST)") { }
        protected override Kind Kind => Kind.OLST;
    }

    public class FormLad : FormOLS
    {
        public FormLad() : base("Least Absolute Deviations") { }
        protected override Kind Kind => Kind.LAD;
    }

    public class FormRobust : FormOLS
    {
        private readonly Func<RobustType> type;

        public FormRobust() : base("Robust Regression") { type = Choice("RobustType", RobustType.huber); }

        /// <summary>
        /// The array is indexed by the enum value minus one, so the RobustType values must run from
        /// 1 in the order andrew, huber, ramsay, tukey. For example, a value of 2 gives index 1,
        /// which is R_HUBER. A value of 0 or above 4 throws IndexOutOfRangeException.
        /// </summary>
        protected override Kind Kind => new[] { Kind.R_ANDREW, Kind.R_HUBER, Kind.R_RAMSAY, Kind.R_TUKEY }[(int)type() - 1];
    }

    /// <summary>Ridge; cross-validate submits a Cvridge job to fetch in Manage Jobs.</summary>
    public class FormRidge : FormBase
    {
        private readonly Func<double> alpha, points, timeout;
        private readonly Func<bool> cv;

        public FormRidge() : base("Ridge Regression", "Y", "X")
        {
            alpha = Number("α (penalty)", 1);
            cv = Check("cross-validate", false);
            points = Number("points on path", 100);
            timeout = Number("timeout minutes", 10);
        }

        /// <summary>
        /// With cross-validate on, the α input is not sent, kfolds is fixed at 10, and points and
        /// timeout are truncated to uint (100.7 becomes 100). Without it, only α is sent and points
        /// and timeout are ignored.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => cv()
            ? Pack(new Cvridge { kind = Kind.CVRIDGE, is_async = true, Y = Matrix(0, 1), X = Matrix(1), kfolds = 10, points_on_path = (uint)points(), timeout_minutes = (uint)timeout(), y_labels = Labels(0), x_labels = Labels(1) })
            : Pack(new Ridge { kind = Kind.RIDGE, Y = Matrix(0, 1), X = Matrix(1), alpha = alpha(), y_labels = Labels(0), x_labels = Labels(1) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            // Ridge results have a single coefficient column, so the table has just the var and
            // coef headers.
            var o = result.Deserialize<O_ridge>();
            Block(Table(o.x_labels, new[] { "var", "coef" }, o.coeffs));
            Block(Pairs("mse", o.mse, "alpha", o.alpha), "GoF");
            Block(o.yh, "Yh");
        }
    }

    /// <summary>Lasso (elastic net by alpha); cross-validate submits a Cvlasso job to fetch in Manage Jobs.</summary>
    public class FormLasso : FormBase
    {
        private readonly Func<double> lambda, alpha, points, timeout;
        private readonly Func<bool> standardize, cv;

        public FormLasso() : base("Lasso Regression", "Y", "X")
        {
            lambda = Number("λ", 0.1);
            alpha = Number("α (1 = lasso)", 1);
            standardize = Check("standardize", true);
            cv = Check("cross-validate", false);
            points = Number("points on path", 100);
            timeout = Number("timeout minutes", 10);
        }

        /// <summary>
        /// Cvlasso carries no λ or α, so those inputs count only when cross-validate is off. The
        /// standardize input is sent in both cases.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => cv()
            ? Pack(new Cvlasso { kind = Kind.CVLASSO, is_async = true, Y = Matrix(0, 1), X = Matrix(1), standardize = standardize(), kfolds = 10, points_on_path = (uint)points(), timeout_minutes = (uint)timeout(), y_labels = Labels(0), x_labels = Labels(1) })
            : Pack(new Lasso { kind = Kind.LASSO, Y = Matrix(0, 1), X = Matrix(1), lambda = lambda(), alpha = alpha(), standardize = standardize(), y_labels = Labels(0), x_labels = Labels(1) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_lasso>();
            Block(Table(o.x_labels, new[] { "var", "coef" }, o.coeffs));
            Block(Pairs("mse", o.mse, "lambda", o.lambda, "alpha", o.alpha), "GoF");
            Block(o.yh, "Yh");
        }
    }

    public class FormGlm : FormBase
    {
        private readonly Func<bool> intercept;
        private readonly Func<Family> family;
        private readonly Func<Link> link;

        public FormGlm() : base("Generalized Linear Model", "Y", "X")
        {
            intercept = Check("add intercept", true);
            family = Choice("Family", Family.gaussian);
            link = Choice("Link", Link.canonical);
        }

        /// <summary>
        /// Link.canonical is sent as it stands; choosing the family's own link is left to whatever
        /// reads the spec.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new Glm
        {
            kind = Kind.GLM, Y = Matrix(0, 1), X = Matrix(1), add_intercept = intercept(), family = family(), link = link(), y_labels = Labels(0), x_labels = Labels(1)
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_glm>();
            Block(Table(o.x_labels, new[] { "var", "coef", "SE", "z", "p" }, Col(o.tbl, 0), Col(o.tbl, 1), Col(o.tbl, 2), Col(o.tbl, 3)));
            Block(Pairs("deviance", o.resid_dev, "null deviance", o.resid_null, "iterations", o.fisher_it, "converged", o.convergence), "GoF");
        }
    }

    public class FormPlsr : FormBase
    {
        private readonly Func<double> components;

        /// <summary>
        /// The roles are reversed here: role 0 is X and role 1 is Y, so Model and the labels use
        /// index 0 for X. The components input is truncated to uint in Model, so 2.9 asks for 2.
        /// </summary>
        public FormPlsr() : base("Partial Least Squares", "X", "Y") { components = Number("components", 2); }

        protected override IBonded<ModelSpec> Model() => Pack(new Plsr
        {
            kind = Kind.PLSR, X = Matrix(0), Y = Matrix(1), ComponentCount = (uint)components(), x_labels = Labels(0), y_labels = Labels(1)
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_plsr>();
            // The beta rows get "intercept" followed by the X labels, so beta is laid out with one
            // more row than X has columns.
            var rows = new[] { "intercept" }.Concat(o.x_labels).ToList();
            // One Block is made per tuple, in the order listed. A null label list converts the
            // matrix without row labels, and pct_var gets the two row labels X and Y.
            foreach (var (m, labels, topic) in new[] { (o.x_loadings, o.x_labels, "X loadings"), (o.y_loadings, o.y_labels, "Y loadings"), (o.weights, o.x_labels, "weights"),
                (o.beta, rows, "beta"), (o.pct_var, new[] { "X", "Y" }.ToList(), "pct var"), (o.x_scores, null, "X scores"), (o.y_scores, null, "Y scores"), (o.t2, null, "T2"),
                (o.x_residuals, null, "X residuals"), (o.y_residuals, null, "Y residuals") })
                Block(labels == null ? H_Numeric.bond_matrix_to_array2d(m) : H_Numeric.bond_matrix_to_array2d_xlabels(m, labels), topic);
        }
    }
}
