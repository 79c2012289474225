/*
 * These preprocessing dialogs transform the chosen columns and write the result back as a matrix.
 * Each sends the chosen headers, and its blocks use the labels the engine returns. FormOnehot
 * reads two roles, one as text and one as numbers, and the numerical role may be left empty.
 * FormAbout is a plain Form, so it needs no selection and runs none of FormBase's checks.
 */
using Bond;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using pn;

namespace parietal
{
    public class FormScaling : FormBase
    {
        private readonly Func<Kind> kind;
        private readonly Func<double> lb, ub;
        private readonly Func<string> lambdas;

        public FormScaling() : base("Scaling", "columns")
        {
            // Only these five kinds are offered, with STANDARDIZE preselected.
            kind = Choice("kind", Kind.STANDARDIZE, Kind.MINMAX, Kind.BOXCOX, Kind.YEOJOHNSON, Kind.LNRETS);
            // lb and ub are sent whatever kind is chosen.
            lb = Number("lb (MINMAX)", 0);
            ub = Number("ub (MINMAX)", 1);
            lambdas = Text("lambdas (empty = estimate)", "");
        }

        /// <summary>
        /// Lambdas split on commas, semicolons and spaces and are read with the invariant culture,
        /// so "0.5; 1" gives [0.5, 1] and "0,5" gives [0, 5]. ToList reads every token inside
        /// Model, so a bad token throws InputError there and Commit shows it. Empty text sends an
        /// empty list.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new Scaling
        {
            kind = kind(), X = Matrix(0), labels = Labels(0), lb = lb(), ub = ub(),
            lambdas = lambdas().Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double l) ? l : throw new InputError($"Cannot read the lambda '{t}'.")).ToList()
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_scaling>();
            Block(Headed(o.M, o.labels), "M");
            // The lambdas table is written only when the engine returns lambdas.
            if (o.lambdas.Count > 0) Block(Table(o.labels, new[] { "", "lambda", "loglik" }, o.lambdas, o.logliks), "lambdas");
        }
    }

    /// <summary>Fills missing values: blanks and text cells are read as NaN.</summary>
    public class FormImpute : FormBase
    {
        private readonly Func<MethodImpute> method;
        private readonly Func<double?> value;
        private readonly Func<MethodReg> regression;
        private readonly Func<double> lambda, alpha;

        public FormImpute() : base("Impute Missing Values", "columns")
        {
            // Every MethodImpute value is offered, with fill_mean preselected.
            method = Choice("MethodImpute", MethodImpute.fill_mean);
            value = OptionalNumber("fill_value");
            regression = Choice("MethodReg", MethodReg.OLS);
            lambda = Number("λ (fill_regress)", 0.1);
            alpha = Number("α (fill_regress)", 1);
        }

        /// <summary>
        /// Every option is sent whatever the method, and fill_value is null when its box is empty
        /// or unreadable.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new Impute
        {
            kind = Kind.IMPUTE, X = Matrix(0), meth_impute = method(), fill_value = value(), method_reg = regression(), lambda = lambda(), alpha = alpha(), labels = Labels(0)
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_matrix>();
            Block(Headed(o.M, o.labels), "M");
        }
    }

    public class FormSmooth : FormBase
    {
        private readonly Func<MethodSmooth> method;
        private readonly Func<double> hp, window, degree;

        public FormSmooth() : base("Smoothing", "columns")
        {
            method = Choice("MethodSmooth", MethodSmooth.HP);
            // The HP λ, window and degree are truncated to uint before sending.
            hp = Number("hp_n (HP λ)", 1600);
            window = Number("movavg_n", 3);
            degree = Number("poly_n", 2);
        }

        protected override IBonded<ModelSpec> Model() => Pack(new Smoothing
        {
            kind = Kind.SMOOTH, X = Matrix(0), method = method(), labels = Labels(0), hp_n = (uint)hp(), movavg_n = (uint)window(), poly_n = (uint)degree()
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            // The trend and diff blocks both use the returned labels as column headers.
            var o = result.Deserialize<O_hpfilter>();
            Block(Headed(o.trend, o.labels), "trend");
            Block(Headed(o.diff, o.labels), "diff");
        }
    }

    /// <summary>One-hot encoding of text columns, numerical columns carried along.</summary>
    public class FormOnehot : FormBase
    {
        private readonly Func<bool> lower;
        private readonly Func<string> missing;
        private readonly Func<double> columns;

        /// <summary>
        /// There are two roles, so each list gets its own label and its own pair of &gt; and &lt;
        /// buttons.
        /// </summary>
        public FormOnehot() : base("One-hot Encoding", "categorical", "numerical")
        {
            lower = Check("to_lower", true);
            missing = Text("missing_identifier", "NA");
            columns = Number("max_cols", 500);
        }

        /// <summary>
        /// Texts(0) needs at least one categorical column. When no numerical column is chosen, an
        /// empty matrix is sent instead of calling Matrix(1), which would throw InputError.
        /// </summary>
        protected override IBonded<ModelSpec> Model() => Pack(new EncodeOneHot
        {
            kind = Kind.ENCODE_ONEHOT,
            categorical_container = new Pair<System.Collections.Generic.List<string>, Matrix<string>> { first = Labels(0), second = H_Numeric.strArr2dToBondMtx(Texts(0)) },
            numerical_container = new Pair<System.Collections.Generic.List<string>, Matrix<double>> { first = Labels(1), second = Labels(1).Count == 0 ? new Matrix<double>() : Matrix(1) },
            to_lower = lower(), missing_identifier = missing(), max_cols = (uint)columns()
        });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_encodeonehot>();
            // The encoded matrix is headed by the column names returned with it.
            Block(Headed(o.dense_container.second, o.dense_container.first), "encoded");
        }
    }

    public class FormAbout : Form
    {
        public FormAbout()
        {
            H_General.SetTitleBars(this);
            ClientSize = new Size(300, 130);
            Controls.Add(new Label { Name = "labelName", Text = "Parietal", AutoSize = true, Location = new Point(20, 20) });
            // The version shown is the one this assembly carries.
            Controls.Add(new Label { Name = "labelVersion", Text = "version " + typeof(FormAbout).Assembly.GetName().Version, AutoSize = true, Location = new Point(20, 45) });
            // This reuses FormBase's help link, so both dialogs open help the same way.
            Controls.Add(FormBase.HelpLink(new Point(20, 95)));
            var ok = new Button { Name = "buttonOk", Text = "OK", Location = new Point(205, 90), Size = new Size(75, 23) };
            ok.Click += (s, e) => Close();
            Controls.Add(ok);
            // This call comes last so every control above is already in Controls when it runs.
            H_General.SetAllControlsFont(Controls);
        }
    }
}
