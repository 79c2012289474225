/*
 * Six decomposition dialogs share one pattern. Each takes the columns chosen for "X" (CCA also
 * takes "Y"), builds its model from them and its options, and lays the returned matrices out as
 * headed blocks. The option helpers called in a constructor return readers that are evaluated only
 * when Model runs at Commit. Model throws InputError, so nothing is sent, when a role has no
 * columns or a count falls outside 1 to the number of chosen columns. Blocks then adds its blocks
 * in the order they appear on the new sheet, below the info block.
 */
using Bond;
using System;
using pn;

namespace parietal
{
    public class FormSvd : FormBase
    {
        /// <summary>
        /// Number falls back to 2 when the text does not parse. Components truncates through its
        /// uint cast, so "2.7" passes as 2 when at least 3 columns are chosen but is refused when
        /// only 2 are.
        /// </summary>
        private readonly Func<double> components;
        private readonly Func<bool> center;
        private readonly Func<SvdMethod> method;

        public FormSvd() : base("Singular Value Decomposition", "X")
        {
            components = Number("components", 2);
            center = Check("center", false);
            // Given a single enum value, Choice offers every SvdMethod value, with BDC
            // preselected.
            method = Choice("SvdMethod", SvdMethod.BDC);
        }

        /// <summary>
        /// Matrix(0) runs before Components. With no column chosen, the missing-selection error is
        /// shown rather than the count error.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new Svd { kind = Kind.SVD, X = Matrix(0), ComponentCount = Components(components), center = center(), method = method() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_svd>();
            // U gets no row labels; its columns are named u1, u2 ... from its own column count. V
            // takes the chosen headers as row labels because its rows follow the input columns.
            Block(Headed(o.U, Names("u", o.U.ColumnCount)), "U");
            Block(o.S, "S");
            Block(Headed(o.V, Names("v", o.V.ColumnCount), Labels(0)), "V");
        }
    }

    public class FormQr : FormBase
    {
        public FormQr() : base("QR Decomposition", "X") { }

        protected override IBonded<ModelSpec> Model() => Pack(new Qr { kind = Kind.QR, X = Matrix(0) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_qr>();
            Block(Headed(o.Q, Names("q", o.Q.ColumnCount)), "Q");
            // R is headed by the chosen headers, one per column. Headed leaves a header cell empty
            // once the labels run out.
            Block(Headed(o.R, Labels(0)), "R");
        }
    }

    public class FormPca : FormBase
    {
        private readonly Func<double> components;
        private readonly Func<bool> center;

        public FormPca() : base("Principal Component Analysis", "X")
        {
            components = Number("components", 2);
            center = Check("center", true);
        }

        protected override IBonded<ModelSpec> Model() =>
            Pack(new Pca { kind = Kind.PCA, X = Matrix(0), ComponentCount = Components(components), center = center() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_pca>();
            Block(Headed(o.coef, Names("pc", o.coef.ColumnCount), Labels(0)), "coef");
            // The empty first header leaves column one for pc1, pc2 ... The two lists fill the
            // last two columns, one row per entry, under a header row.
            Block(Table(Names("pc", (ulong)o.proportion.Count), new[] { "", "singular value", "proportion" }, o.singular_values, o.proportion), "variance");
            Block(Headed(o.score, Names("pc", o.score.ColumnCount)), "score");
            Block(o.hotelling_tsq, "tsq");
        }
    }

    public class FormNmf : FormBase
    {
        private readonly Func<double> components, iterations;
        private readonly Func<NmfMethod> method;

        public FormNmf() : base("Nonnegative Matrix Factorization", "X")
        {
            components = Number("components", 2);
            iterations = Number("max_iter", 1000);
            method = Choice("NmfMethod", NmfMethod.ALS);
        }

        /// <summary>
        /// The component count is narrowed to ushort, and max_iter is the truncated box value, 1000
        /// by default.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new Nmf { kind = Kind.NMF, X = Matrix(0), ComponentCount = (ushort)Components(components), max_iter = (uint)iterations(), method = method() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_nmf>();
            Block(Headed(o.W, Names("w", o.W.ColumnCount)), "W");
            // H has the input headers across the top and h1, h2 ... down the side, so its
            // components are rows.
            Block(Headed(o.H, Labels(0), Names("h", o.H.RowCount)), "H");
            Block(Pairs("rmse", o.rmse), "GoF");
        }
    }

    public class FormFactan : FormBase
    {
        private readonly Func<double> factors;
        private readonly Func<RotationType> rotation;
        private readonly Func<ScoresType> scores;
        private readonly Func<double?> power;

        public FormFactan() : base("Factor Analysis", "X")
        {
            factors = Number("factors", 1);
            rotation = Choice("RotationType", RotationType.varimax);
            scores = Choice("ScoresType", ScoresType.regression);
            // An empty or unreadable box sends opt_power as null.
            power = OptionalNumber("promax power");
        }

        /// <summary>
        /// The factor count has the same 1-to-columns check as a component count.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new Factan { kind = Kind.FACTAN, M = Matrix(0), k = Components(factors), rotation = rotation(), scores = scores(), opt_power = power() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_factan>();
            Block(Headed(o.Lam, Names("f", o.Lam.ColumnCount), Labels(0)), "Lam");
            Block(Table(Labels(0), new[] { "", "psi" }, o.psi), "psi");
            Block(Headed(o.T, Names("f", o.T.ColumnCount)), "T");
            // Eight items give four label/value rows. The statistic pair supplies its own label in
            // first and its value in second.
            Block(Pairs("loglik", o.loglik, "df", o.df, o.statistic.first, o.statistic.second, "p", o.p), "fit");
            Block(Headed(o.F, Names("f", o.F.ColumnCount)), "F");
        }
    }

    public class FormCca : FormBase
    {
        public FormCca() : base("Canonical Correlation", "X", "Y") { }

        /// <summary>
        /// Each role must have at least one column. The headers go with the data, and the returned
        /// x_labels and y_labels label the rows of A and B.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            Pack(new Cca { kind = Kind.CCA, X = Matrix(0), Y = Matrix(1), x_labels = Labels(0), y_labels = Labels(1) });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_cca>();
            Block(Headed(o.A, Names("a", o.A.ColumnCount), o.x_labels), "A");
            Block(Headed(o.B, Names("b", o.B.ColumnCount), o.y_labels), "B");
            // Names("", n) gives "1", "2" ... for the first column; the eight lists fill columns
            // two to nine.
            Block(Table(Names("", (ulong)o.r.Count), new[] { "", "r", "wilks", "chisq", "pchisq", "F", "df1", "df2", "pF" },
                o.r, o.wilks, o.chisq, o.pchisq, o.F, o.df1, o.df2, o.pF), "tests");
            Block(Headed(o.U, Names("u", o.U.ColumnCount)), "U");
            Block(Headed(o.V, Names("v", o.V.ColumnCount)), "V");
        }
    }
}
