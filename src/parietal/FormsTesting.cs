/*
 * Hypothesis-test forms: each reads its options through delegates, picks in Model which test spec
 * to pack (often from a text choice), and in Blocks deserializes the matching result and shows its
 * statistics as pairs or tables. The variance-test and ANOVA forms can send more than one kind.
 * They first read the kind from the base ModelOut and then deserialize the specific type, so
 * Blocks must stay in step with the kinds Model can send. FormDistTest holds the α input and the
 * result layout shared by the Jarque-Bera and Kolmogorov-Smirnov forms, which supply only Model.
 */
using Bond;
using System;
using System.Collections.Generic;
using System.Linq;
using pn;

namespace parietal
{
    /// <summary>t, z, signed-rank and sign tests (a hypothesised location m, or a paired second column) and the rank-sum test (two columns).</summary>
    public class FormHtlocation : FormBase
    {
        private readonly Func<string> test;
        private readonly Func<double> m, sig, alpha;
        private readonly Func<TailtypeLR> tail;

        public FormHtlocation() : base("Tests of Location", "X", "Y (paired / 2nd)")
        {
            // Model's switch compares these exact strings, and rank-sum is its default case.
            // Renaming an entry here without changing the switch would silently send that test as
            // a rank-sum.
            test = Choice("test", "t-test", "z-test", "sign-rank", "sign test", "rank-sum");
            m = Number("m (location)", 0);
            sig = Number("sig (z-test)", 1);
            alpha = Number("α", 0.05);
            tail = Choice("TailtypeLR", TailtypeLR.both);
        }

        /// <summary>The paired column when one is chosen, else the hypothesised location.</summary>
        private List<double> MY() => Labels(1).Count == 0 ? new List<double> { m() } : Series(1);

        protected override IBonded<ModelSpec> Model()
        {
            switch (test())
            {
                // The t, signed-rank and sign tests take MY, which is the paired column when role
                // 1 has labels and otherwise a one-element list holding m. The z-test below always
                // sends m and never the paired column.
                case "t-test": return Pack(new Ttest { kind = Kind.HTTTEST, v = Series(0), mY = MY(), alpha = alpha(), t = tail() });
                case "z-test": return Pack(new Ztest { kind = Kind.HTZTEST, v = Series(0), m = m(), sig = sig(), alpha = alpha(), t = tail() });
                case "sign-rank": return Pack(new Signrank { kind = Kind.HTSIGNRANK, v = Series(0), mY = MY(), alpha = alpha(), t = tail() });
                case "sign test": return Pack(new Signtest { kind = Kind.HTSIGNTEST, v = Series(0), mY = MY(), alpha = alpha(), t = tail() });
                // The rank-sum test reads role 1 with Series directly, so it needs a second column
                // rather than a location.
                default: return Pack(new Ranksum { kind = Kind.HTRANKSUM, X = Series(0), Y = Series(1), alpha = alpha(), t = tail() });
            }
        }

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_testloc>();
            // The pair names come from the result (statistic.first and statistic2.first), so the
            // labels shown depend on which test ran.
            Block(Pairs(o.statistic.first, o.statistic.second, o.statistic2.first, o.statistic2.second, "p", o.p, "decision", o.h, "ci lower", o.ci.first, "ci upper", o.ci.second));
        }
    }

    public class FormVariancetests : FormBase
    {
        private readonly Func<string> test;
        private readonly Func<double> v, alpha;
        private readonly Func<TailtypeLR> tail;

        public FormVariancetests() : base("Tests of Variance", "columns")
        {
            // Model matches these by prefix, and "Vartest2 (two columns)" also starts with
            // "Vartest". The Vartest2 check must therefore come first, or two-column requests
            // would be sent as one-column tests.
            test = Choice("test", "Vartest (one column)", "Vartest2 (two columns)", "Bartest (columns)");
            v = Number("v (variance)", 1);
            alpha = Number("α", 0.05);
            tail = Choice("TailtypeLR", TailtypeLR.both);
        }

        protected override IBonded<ModelSpec> Model()
        {
            if (test().StartsWith("Vartest2"))
            {
                // v1 and v2 are columns 0 and 1 of the array Columns returns.
                var two = Columns(0, 2, 2);
                return Pack(new Vartest2 { kind = Kind.HTVARTEST2, v1 = H_Numeric.array2d_col_to_list_double(two, 0), v2 = H_Numeric.array2d_col_to_list_double(two, 1), alpha = alpha(), t = tail() });
            }
            // Whatever does not start with "Vartest" is sent as Bartlett's test, which carries no
            // tail and no hypothesised variance.
            return test().StartsWith("Vartest")
                ? Pack(new Vartest { kind = Kind.HTVARTEST, vec = Series(0), v = v(), alpha = alpha(), t = tail() })
                : Pack(new Bartest { kind = Kind.HTBARTTEST, X = Matrix(0, 0, 2), alpha = alpha() });
        }

        protected override void Blocks(IBonded<ModelOut> result)
        {
            // The non-generic Deserialize gives the base ModelOut. Here it is used only to read
            // kind before choosing which result type to read.
            if (result.Deserialize().kind == Kind.HTBARTTEST)
            {
                var b = result.Deserialize<O_testdisp2>();
                // Bartlett's result holds a list of statistics and a list of probabilities; only
                // the first entry of each is shown.
                Block(Pairs(b.statistic.first, b.statistic.second[0], "p", b.probabilities[0], "df", b.dim));
                return;
            }
            var o = result.Deserialize<O_testdisp>();
            Block(Pairs(o.statistic.first, o.statistic.second, "p", o.p, "decision", o.h, "ci lower", o.ci.first, "ci upper", o.ci.second));
        }
    }

    public class FormChiSqTest : FormBase
    {
        private readonly Func<double> bins, alpha, emin;

        public FormChiSqTest() : base("Chi-square Goodness of Fit", "column")
        {
            // nbins and emin are truncated to ulong in Model, so 10.9 bins asks for 10.
            bins = Number("nbins", 10);
            alpha = Number("α", 0.05);
            emin = Number("emin", 5);
        }

        protected override IBonded<ModelSpec> Model() =>
            Pack(new Chi2gof { kind = Kind.HTCHI2GOF, X = Series(0), nbins = (ulong)bins(), alpha = alpha(), emin = (ulong)emin() });

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_chi2gof>();
            Block(Pairs(o.statistic.first, o.statistic.second, "p", o.p, "decision", o.h, "df", o.df));
            // With n counts there are n + 1 edges. The lower edges are the first n and the upper
            // edges are all but the first, so each row pairs edge i with edge i + 1. For example,
            // with 3 counts and edges e0 to e3, the rows are e0–e1, e1–e2 and e2–e3.
            Block(Table(new string[0], new[] { "lower edge", "upper edge", "observed", "expected" }, o.edges.Take(o.observed.Count).ToList(), o.edges.Skip(1).ToList(), o.observed, o.expected), "bins");
        }
    }

    /// <summary>What the distribution tests share: alpha, and the statistic, p and decision of O_testdist.</summary>
    public abstract class FormDistTest : FormBase
    {
        protected readonly Func<double> alpha;

        /// <summary>
        /// This constructor runs before any subclass constructor body, so α is created before
        /// subclass inputs such as the tail choice.
        /// </summary>
        protected FormDistTest(string title, string role) : base(title, role) { alpha = Number("α", 0.05); }

        protected override void Blocks(IBonded<ModelOut> result)
        {
            var o = result.Deserialize<O_testdist>();
            Block(Pairs(o.statistic.first, o.statistic.second, "p", o.p, "decision", o.h));
        }
    }

    public class FormJbtest : FormDistTest
    {
        public FormJbtest() : base("Jarque-Bera Test", "column") { }

        protected override IBonded<ModelSpec> Model() => Pack(new Jbtest { kind = Kind.HTJBTEST, v = Series(0), alpha = alpha() });
    }

    public class FormKstest1 : FormDistTest
    {
        private readonly Func<TailtypeSL> tail;

        /// <summary>
        /// The tail defaults to unequal.
        /// </summary>
        public FormKstest1() : base("Kolmogorov-Smirnov Test", "column") { tail = Choice("TailtypeSL", TailtypeSL.unequal); }

        protected override IBonded<ModelSpec> Model() => Pack(new Kstest { kind = Kind.HTKSTEST, v = Series(0), alpha = alpha(), t = tail() });
    }

    public class FormKstest2 : FormDistTest
    {
        private readonly Func<TailtypeSL> tail;

        public FormKstest2() : base("Two-sample Kolmogorov-Smirnov Test", "two columns") { tail = Choice("TailtypeSL", TailtypeSL.unequal); }

        protected override IBonded<ModelSpec> Model()
        {
            // The two samples are read the same way as in the two-column variance test: columns 0
            // and 1 of the array Columns returns.
            var two = Columns(0, 2, 2);
            return Pack(new Kstest2 { kind = Kind.HTKSTEST2, v1 = H_Numeric.array2d_col_to_list_double(two, 0), v2 = H_Numeric.array2d_col_to_list_double(two, 1), alpha = alpha(), t = tail() });
        }
    }

    /// <summary>One-way (classical or Kruskal-Wallis), two-way and Friedman over the chosen columns.</summary>
    public class FormAnova : FormBase
    {
        private readonly Func<string> test;
        private readonly Func<AnovaMethod> method;
        private readonly Func<double> reps;

        public FormAnova() : base("Analysis of Variance", "columns")
        {
            // Model compares these strings for equality, and anything other than one-way or
            // two-way is sent as Friedman.
            test = Choice("test", "one-way", "two-way", "Friedman");
            method = Choice("AnovaMethod", AnovaMethod.classical);
            reps = Number("rep_size", 1);
        }

        /// <summary>
        /// The method choice and the group labels go only with one-way. rep_size goes only with
        /// two-way and Friedman, truncated to ulong.
        /// </summary>
        protected override IBonded<ModelSpec> Model() =>
            test() == "one-way" ? Pack(new Anova1 { kind = Kind.HTANOVA1, X = Matrix(0, 0, 2), method = method(), opt_groups = Labels(0) })
            : test() == "two-way" ? Pack(new Anova2 { kind = Kind.HTANOVA2, X = Matrix(0, 0, 2), rep_size = (ulong)reps() })
            : Pack(new Friedman { kind = Kind.HTFRDMAN, X = Matrix(0, 0, 2), rep_size = (ulong)reps() });

        /// <summary>
        /// The statistic header differs by test (the result's name, "F" or "chi2"). The sources
        /// label the rows, and tbl columns 0 to 4 fill SS, df, MS, the statistic and p.
        /// </summary>
        private void Anova(pn.Matrix<double> tbl, string statistic, params string[] sources) =>
            Block(Table(sources, new[] { "Source", "SS", "df", "MS", statistic, "p" }, Col(tbl, 0), Col(tbl, 1), Col(tbl, 2), Col(tbl, 3), Col(tbl, 4)), "ANOVA");

        protected override void Blocks(IBonded<ModelOut> result)
        {
            // The default case covers HTFRDMAN and also any other kind a result might carry.
            switch (result.Deserialize().kind)
            {
                case Kind.HTANOVA1:
                    var one = result.Deserialize<O_onewayanova>();
                    Anova(one.tbl, one.statistic.first, "Groups", "Error", "Total");
                    // The group labels come from the form's current Labels(0) at display time, not
                    // from the result, and the mean column's header is taken from means.first.
                    Block(Table(Labels(0), new[] { "", one.means.first, "n" }, one.means.second, one.n), "groups");
                    break;
                case Kind.HTANOVA2:
                    var two = result.Deserialize<O_twowayanova>();
                    // Five source labels are passed, so the two-way tbl is laid out with five
                    // rows, interaction included.
                    Anova(two.tbl, "F", "Columns", "Rows", "Interaction", "Error", "Total");
                    Block(Pairs("sigmasq", two.sigmasq, "columns", two.coln, "rows", two.rown, "df", two.df), "fit");
                    break;
                default:
                    var f = result.Deserialize<O_friedman>();
                    // Friedman's table has three rows: Columns, Error and Total.
                    Anova(f.tbl, "chi2", "Columns", "Error", "Total");
                    Block(Table(Labels(0), new[] { "", "mean rank" }, f.meanranks), "mean ranks");
                    break;
            }
        }
    }
}
