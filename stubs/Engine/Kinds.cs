// Stand-in engine: what each kind computes (MathNet.Numerics for algebra and distributions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bond;
using MathNet.Numerics.Distributions;
using pn;
using M = MathNet.Numerics.LinearAlgebra.Matrix<double>;
using V = MathNet.Numerics.LinearAlgebra.Vector<double>;

namespace Engine
{
    public partial class Engine
    {
        /// <summary>Each kind: its request read as its model, computed; async kinds honour the job's cancel.</summary>
        static readonly Dictionary<Kind, Func<IBonded<ModelSpec>, CancellationTokenSource, ModelOut>> Kinds =
            new Dictionary<Kind, Func<IBonded<ModelSpec>, CancellationTokenSource, ModelOut>>
            {
                [Kind.DFLT] = (b, c) => new O_Stub { method = "ping" },
                [Kind.OLS] = (b, c) => Lm(b.Deserialize<Lm>(), "ordinary least squares"),
                [Kind.HTLEVENE] = (b, c) => Levene(b.Deserialize<Levene>()),
                [Kind.CVRIDGE] = (b, c) => CvRidge(b.Deserialize<Cvridge>(), c),
            };

        // ---- data in and out ----

        static M Data(pn.Matrix<double> m, string what = "data")
        {
            if (m == null || m.RowCount == 0 || m.ColumnCount == 0) throw new InputException($"no {what}");
            if (m.Values.Any(double.IsNaN)) throw new InputException($"{what} holds NaN (a blank or text cell)");
            return M.Build.Dense((int)m.RowCount, (int)m.ColumnCount, m.Values.ToArray());
        }

        static pn.Matrix<double> Bond(M m) =>
            new pn.Matrix<double> { RowCount = (ulong)m.RowCount, ColumnCount = (ulong)m.ColumnCount, Values = m.ToColumnMajorArray().ToList() };

        static M Rows(M x, IEnumerable<int> rows) => M.Build.DenseOfRowVectors(rows.Select(x.Row));

        static M WithIntercept(M x) => x.InsertColumn(0, V.Build.Dense(x.RowCount, 1));

        static List<string> Labels(bool intercept, List<string> labels) => (intercept ? new[] { "(intercept)" } : new string[0]).Concat(labels).ToList();

        static CancellationToken Within(CancellationTokenSource cancel, uint minutes)
        {
            if (minutes > 0) cancel.CancelAfter(TimeSpan.FromMinutes(minutes));
            return cancel.Token;
        }

        // ---- regression ----

        /// <summary>Least squares with every statistic O_lm holds.</summary>
        static O_lm Lm(Lm m, string method)
        {
            var x = m.add_intercept ? WithIntercept(Data(m.X, "X")) : Data(m.X, "X");
            var y = Data(m.Y, "Y").Column(0);
            int n = x.RowCount, k = x.ColumnCount, df = n - k, i0 = m.add_intercept ? 1 : 0;
            if (df < 2) throw new InputException($"too few rows: {n} rows for {k} coefficients");
            var inv = x.TransposeThisAndMultiply(x).Inverse();
            var beta = inv * x.TransposeThisAndMultiply(y);
            var yh = x * beta;
            var e = y - yh;
            double rss = e.DotProduct(e), s2 = rss / df, tss = m.add_intercept ? (y - y.Average()).DotProduct(y - y.Average()) : y.DotProduct(y);
            var se = V.Build.Dense(k, j => Math.Sqrt(s2 * inv[j, j]));
            var t = beta.PointwiseDivide(se);
            var p = t.Map(v => 2 * StudentT.CDF(0, 1, df, -Math.Abs(v)));
            var h = V.Build.Dense(n, r => x.Row(r).DotProduct(inv * x.Row(r)));
            var sOut = V.Build.Dense(n, r => Math.Sqrt((rss - e[r] * e[r] / (1 - h[r])) / (df - 1)));
            var student = V.Build.Dense(n, r => e[r] / (sOut[r] * Math.Sqrt(1 - h[r])));
            double rsq = 1 - rss / tss, f = (tss - rss) / Math.Max(1, k - i0) / s2;
            return new O_lm
            {
                method = method,
                results_block = Bond(M.Build.DenseOfColumnVectors(beta, se, t, p)),
                y_labels = m.y_labels,
                x_labels = Labels(m.add_intercept, m.x_labels),
                yh = yh.ToList(),
                resid = e.ToList(),
                rse = Math.Sqrt(s2),
                df = (ulong)df,
                rsq = rsq,
                rsq_adj = 1 - (1 - rsq) * (n - i0) / df,
                f_stat = f,
                f_prob = 1 - FisherSnedecor.CDF(Math.Max(1, k - i0), df, f),
                dw = Enumerable.Range(1, n - 1).Sum(r => Math.Pow(e[r] - e[r - 1], 2)) / rss,
                resid_student = student.ToList(),
                hat = h.ToList(),
                dffits = V.Build.Dense(n, r => student[r] * Math.Sqrt(h[r] / (1 - h[r]))).ToList(),
                dfbetas = Bond(M.Build.Dense(n, k, (r, j) => (inv * x.Row(r))[j] * e[r] / (1 - h[r]) / (sOut[r] * Math.Sqrt(inv[j, j])))),
            };
        }

        /// <summary>Ridge with an unpenalized intercept: the intercept first, then the coefficients.</summary>
        static V Ridge(M x, V y, double alpha)
        {
            var means = x.ColumnSums() / x.RowCount;
            var xc = x - M.Build.Dense(x.RowCount, x.ColumnCount, (r, c) => means[c]);
            var b = (xc.TransposeThisAndMultiply(xc) + M.Build.DenseIdentity(x.ColumnCount) * alpha).Solve(xc.TransposeThisAndMultiply(y - y.Average()));
            return V.Build.DenseOfEnumerable(new[] { y.Average() - means.DotProduct(b) }.Concat(b));
        }

        /// <summary>k-fold cross-validation over points_on_path penalties, from the trace of X'X down to 1e-4 of it.</summary>
        static O_cvridge CvRidge(Cvridge m, CancellationTokenSource cancel)
        {
            var token = Within(cancel, m.timeout_minutes);
            var x = Data(m.X, "X");
            var y = Data(m.Y, "Y").Column(0);
            int n = x.RowCount, k = (int)Math.Max(2, m.kfolds), points = (int)Math.Max(2, m.points_on_path);
            if (n < 2 * k) throw new InputException($"too few rows ({n}) for {k} folds");
            var xc = x - M.Build.Dense(n, x.ColumnCount, (r, c) => x.Column(c).Average());
            double top = xc.TransposeThisAndMultiply(xc).Trace();
            var alphas = new List<double>();
            var mse = new List<double[]>();
            var path = new List<V>();
            for (int i = 0; i < points && !token.IsCancellationRequested; i++)
            {
                double alpha = top * Math.Pow(1e-4, i / (points - 1.0));
                mse.Add(Enumerable.Range(0, k).Select(f =>
                {
                    var train = Enumerable.Range(0, n).Where(r => r % k != f).ToList();
                    var test = Enumerable.Range(0, n).Where(r => r % k == f).ToList();
                    var e = V.Build.DenseOfEnumerable(test.Select(r => y[r])) - WithIntercept(Rows(x, test)) * Ridge(Rows(x, train), V.Build.DenseOfEnumerable(train.Select(r => y[r])), alpha);
                    return e.DotProduct(e) / test.Count;
                }).ToArray());
                alphas.Add(alpha);
                path.Add(Ridge(x, y, alpha));
            }
            var result = new O_cvridge { method = $"{k}-fold cross-validated ridge", cancelled_or_timedout = token.IsCancellationRequested, y_labels = m.y_labels };
            if (alphas.Count == 0) return result;
            int best = Enumerable.Range(0, alphas.Count).OrderBy(i => mse[i].Average()).First();
            result.coeffs = path[best].ToList();
            result.x_labels = Labels(true, m.x_labels);
            result.yh = (WithIntercept(x) * path[best]).ToList();
            result.mse = mse[best].Average();
            result.alpha = alphas[best];
            result.alpha_path = alphas;
            result.mse_grid = Bond(M.Build.DenseOfRowArrays(mse));
            result.reg_path = Bond(M.Build.DenseOfColumnVectors(path));
            return result;
        }

        // ---- tests ----

        /// <summary>Levene's test on absolute deviations from the group means; NaN (blank) values are left out.</summary>
        static O_levene Levene(Levene m)
        {
            var z = m.data.Zip(m.groups, (v, g) => (v, g)).Where(p => !double.IsNaN(p.v)).GroupBy(p => p.g, p => p.v)
                .Select(g => g.Select(v => Math.Abs(v - g.Average())).ToArray()).ToList();
            if (z.Count < 2 || z.Any(g => g.Length < 2)) throw new InputException("Levene's test needs two or more groups of two or more values");
            int n = z.Sum(g => g.Length), k = z.Count;
            double mean = z.SelectMany(g => g).Average();
            double between = z.Sum(g => g.Length * Math.Pow(g.Average() - mean, 2)), within = z.Sum(g => g.Sum(v => Math.Pow(v - g.Average(), 2)));
            double w = (n - k) / (k - 1.0) * between / within, p = 1 - FisherSnedecor.CDF(k - 1, n - k, w);
            var result = new O_levene
            {
                method = "Levene's test, absolute deviations from group means",
                statistic = new Pair<string, double> { first = "W", second = w },
                p = p,
                h = p < m.alpha,
                df = new Pair<ulong, ulong> { first = (ulong)(k - 1), second = (ulong)(n - k) },
            };
            if (n < m.data.Count) result.warnings.Add($"{m.data.Count - n} blank values left out");
            return result;
        }
    }
}
