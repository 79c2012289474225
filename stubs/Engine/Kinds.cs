// Stand-in engine: what each kind computes (MathNet.Numerics for algebra and distributions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bond;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;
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
                [Kind.HTTTEST] = (b, c) => TTest(b.Deserialize<Ttest>()),
                [Kind.HTZTEST] = (b, c) => ZTest(b.Deserialize<Ztest>()),
                [Kind.HTSIGNRANK] = (b, c) => SignRank(b.Deserialize<Signrank>()),
                [Kind.HTSIGNTEST] = (b, c) => SignTest(b.Deserialize<Signtest>()),
                [Kind.HTRANKSUM] = (b, c) => RankSum(b.Deserialize<Ranksum>()),
                [Kind.HTVARTEST] = (b, c) => VarTest(b.Deserialize<Vartest>()),
                [Kind.HTVARTEST2] = (b, c) => VarTest2(b.Deserialize<Vartest2>()),
                [Kind.HTBARTTEST] = (b, c) => BarTest(b.Deserialize<Bartest>()),
                [Kind.HTCHI2GOF] = (b, c) => Chi2Gof(b.Deserialize<Chi2gof>()),
                [Kind.HTJBTEST] = (b, c) => JbTest(b.Deserialize<Jbtest>()),
                [Kind.HTKSTEST] = (b, c) => KsTest(b.Deserialize<Kstest>()),
                [Kind.HTKSTEST2] = (b, c) => KsTest2(b.Deserialize<Kstest2>()),
                [Kind.HTANOVA1] = (b, c) => Anova1(b.Deserialize<Anova1>()),
                [Kind.HTANOVA2] = (b, c) => Anova2(b.Deserialize<Anova2>()),
                [Kind.HTFRDMAN] = (b, c) => Friedman(b.Deserialize<Friedman>()),
                [Kind.CVRIDGE] = (b, c) => CvRidge(b.Deserialize<Cvridge>(), c),
                [Kind.OLST] = (b, c) => Lm(b.Deserialize<Lm>(), "ordinary least squares"),
                [Kind.LAD] = (b, c) => Lm(b.Deserialize<Lm>(), "least absolute deviations by IRLS", u => 1 / Math.Max(Math.Abs(u), 1e-6)),
                [Kind.R_HUBER] = (b, c) => Lm(b.Deserialize<Lm>(), "robust, Huber weights by IRLS", u => Math.Abs(u) <= 1.345 ? 1 : 1.345 / Math.Abs(u)),
                [Kind.R_ANDREW] = (b, c) => Lm(b.Deserialize<Lm>(), "robust, Andrews weights by IRLS", u => Math.Abs(u) < 1.339 * Math.PI ? (u == 0 ? 1 : Math.Sin(u / 1.339) / (u / 1.339)) : 0),
                [Kind.R_RAMSAY] = (b, c) => Lm(b.Deserialize<Lm>(), "robust, Ramsay weights by IRLS", u => Math.Exp(-0.3 * Math.Abs(u))),
                [Kind.R_TUKEY] = (b, c) => Lm(b.Deserialize<Lm>(), "robust, Tukey bisquare weights by IRLS", u => Math.Abs(u) < 4.685 ? Math.Pow(1 - u * u / (4.685 * 4.685), 2) : 0),
                [Kind.RIDGE] = (b, c) => RidgeFit(b.Deserialize<Ridge>()),
                [Kind.LASSO] = (b, c) => LassoFit(b.Deserialize<Lasso>()),
                [Kind.CVLASSO] = (b, c) => CvLasso(b.Deserialize<Cvlasso>(), c),
                [Kind.GLM] = (b, c) => Glm(b.Deserialize<Glm>()),
                [Kind.PLSR] = (b, c) => Plsr(b.Deserialize<Plsr>()),
                [Kind.SVD] = (b, c) => SvdFit(b.Deserialize<Svd>()),
                [Kind.QR] = (b, c) => QrFit(b.Deserialize<Qr>()),
                [Kind.PCA] = (b, c) => PcaFit(b.Deserialize<Pca>()),
                [Kind.NMF] = (b, c) => NmfFit(b.Deserialize<Nmf>()),
                [Kind.FACTAN] = (b, c) => Factan(b.Deserialize<Factan>()),
                [Kind.CCA] = (b, c) => Cca(b.Deserialize<Cca>()),
                [Kind.AR] = (b, c) => Ar(b.Deserialize<Ar>()),
                [Kind.ACF] = (b, c) => Autocor(b.Deserialize<Autocor>(), Kind.ACF),
                [Kind.PACF] = (b, c) => Autocor(b.Deserialize<Autocor>(), Kind.PACF),
                [Kind.JOHANSENCOINT] = (b, c) => Johansen(b.Deserialize<JohansenTest>()),
                [Kind.GARCH] = (b, c) => Garch(b.Deserialize<Garch>()),
                [Kind.GARCHMCMC] = (b, c) => GarchMcmc(b.Deserialize<GarchMcmc>(), c),
                [Kind.STOVOL] = (b, c) => Stovol(b.Deserialize<Stovol>(), c),
                [Kind.STANDARDIZE] = (b, c) => Scale(b.Deserialize<Scaling>()),
                [Kind.MINMAX] = (b, c) => Scale(b.Deserialize<Scaling>()),
                [Kind.BOXCOX] = (b, c) => Scale(b.Deserialize<Scaling>()),
                [Kind.YEOJOHNSON] = (b, c) => Scale(b.Deserialize<Scaling>()),
                [Kind.LNRETS] = (b, c) => Scale(b.Deserialize<Scaling>()),
                [Kind.IMPUTE] = (b, c) => Impute(b.Deserialize<Impute>()),
                [Kind.SMOOTH] = (b, c) => Smooth(b.Deserialize<Smoothing>()),
                [Kind.ENCODE_ONEHOT] = (b, c) => OneHot(b.Deserialize<EncodeOneHot>()),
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

        /// <summary>Rows times the square roots of their weights: least squares on the result is weighted least squares.</summary>
        static M Scale(M x, V weights) => M.Build.DiagonalOfDiagonalVector(weights.PointwiseSqrt()) * x;

        static M WithIntercept(M x) => x.InsertColumn(0, V.Build.Dense(x.RowCount, 1));

        static List<string> Labels(bool intercept, List<string> labels) => (intercept ? new[] { "(intercept)" } : new string[0]).Concat(labels).ToList();

        static CancellationToken Within(CancellationTokenSource cancel, uint minutes)
        {
            if (minutes > 0) cancel.CancelAfter(TimeSpan.FromMinutes(minutes));
            return cancel.Token;
        }

        // ---- regression ----

        /// <summary>
        /// Least squares with every statistic O_lm holds; with a weight function of the scaled
        /// residual, iteratively reweighted (scale: median absolute residual / 0.6745).
        /// </summary>
        static O_lm Lm(Lm m, string method, Func<double, double> weight = null)
        {
            var x0 = m.add_intercept ? WithIntercept(Data(m.X, "X")) : Data(m.X, "X");
            var y0 = Data(m.Y, "Y").Column(0);
            int n = x0.RowCount, k = x0.ColumnCount, df = n - k, i0 = m.add_intercept ? 1 : 0;
            if (df < 2 || y0.Count != n) throw new InputException($"too few rows: {n} rows for {k} coefficients");
            var w = V.Build.Dense(n, 1.0);
            for (int it = 0; weight != null && it < 200; it++)
            {
                var r = y0 - x0 * Scale(x0, w).QR().Solve(Scale(y0.ToColumnMatrix(), w).Column(0));
                double s = r.Select(Math.Abs).Median() / 0.6745;
                if (s < 1e-12) break;
                var next = r.Map(v => weight(v / s));
                if ((next - w).AbsoluteMaximum() < 1e-9) break;
                w = next;
            }
            var x = Scale(x0, w);
            var y = Scale(y0.ToColumnMatrix(), w).Column(0);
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
                yh = (x0 * beta).ToList(),
                resid = (y0 - x0 * beta).ToList(),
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
            var xc = Centred(x);
            var b = (xc.TransposeThisAndMultiply(xc) + M.Build.DenseIdentity(x.ColumnCount) * alpha).Solve(xc.TransposeThisAndMultiply(y - y.Average()));
            return V.Build.DenseOfEnumerable(new[] { y.Average() - means.DotProduct(b) }.Concat(b));
        }

        static O_ridge RidgeFit(Ridge m)
        {
            var (x, y) = (Data(m.X, "X"), Data(m.Y, "Y").Column(0));
            var b = Ridge(x, y, m.alpha);
            var yh = WithIntercept(x) * b;
            return new O_ridge { method = "ridge, unpenalized intercept", coeffs = b.ToList(), yh = yh.ToList(), mse = (y - yh).DotProduct(y - yh) / y.Count, alpha = m.alpha, y_labels = m.y_labels, x_labels = Labels(true, m.x_labels) };
        }

        /// <summary>
        /// Elastic net by coordinate descent, minimising |y - b0 - Xb|^2 / 2n + lambda (alpha |b|_1 +
        /// (1 - alpha) |b|^2 / 2), on standardized columns when asked: the intercept first.
        /// </summary>
        static V ElasticNet(M x, V y, double lambda, double alpha, bool standardize)
        {
            int n = x.RowCount, p = x.ColumnCount;
            var means = x.ColumnSums() / n;
            var xc = Centred(x);
            var sd = V.Build.Dense(p, j => standardize ? Math.Sqrt(xc.Column(j).DotProduct(xc.Column(j)) / n) : 1).Map(v => v > 0 ? v : 1);
            xc = xc * M.Build.DiagonalOfDiagonalVector(1 / sd);
            var norms = V.Build.Dense(p, j => xc.Column(j).DotProduct(xc.Column(j)) / n);
            var b = V.Build.Dense(p);
            var r = y - y.Average();
            for (int it = 0; it < 10000; it++)
            {
                double change = 0;
                for (int j = 0; j < p; j++)
                {
                    double rho = xc.Column(j).DotProduct(r) / n + norms[j] * b[j];
                    double next = Math.Sign(rho) * Math.Max(0, Math.Abs(rho) - lambda * alpha) / (norms[j] + lambda * (1 - alpha));
                    if (next == b[j]) continue;
                    r -= xc.Column(j) * (next - b[j]);
                    change = Math.Max(change, Math.Abs(next - b[j]));
                    b[j] = next;
                }
                if (change < 1e-10) break;
            }
            b = b.PointwiseDivide(sd);
            return V.Build.DenseOfEnumerable(new[] { y.Average() - means.DotProduct(b) }.Concat(b));
        }

        static O_lasso LassoFit(Lasso m)
        {
            var (x, y) = (Data(m.X, "X"), Data(m.Y, "Y").Column(0));
            var b = ElasticNet(x, y, m.lambda, m.alpha, m.standardize);
            var yh = WithIntercept(x) * b;
            return new O_lasso { method = "elastic net by coordinate descent", coeffs = b.ToList(), yh = yh.ToList(), mse = (y - yh).DotProduct(y - yh) / y.Count, alpha = m.alpha, lambda = m.lambda, y_labels = m.y_labels, x_labels = Labels(true, m.x_labels) };
        }

        /// <summary>
        /// k-fold cross-validation (row r in fold r mod k) of a fit over a path of penalties: the
        /// mean squared error of each fold and the fit on all rows, for each penalty reached before a cancel.
        /// </summary>
        static (List<double> used, List<double[]> mse, List<V> path) CrossValidate(M x, V y, int k, IEnumerable<double> penalties, Func<M, V, double, V> fit, CancellationToken token)
        {
            int n = x.RowCount;
            if (n < 2 * k) throw new InputException($"too few rows ({n}) for {k} folds");
            var result = (used: new List<double>(), mse: new List<double[]>(), path: new List<V>());
            foreach (var penalty in penalties.TakeWhile(p => !token.IsCancellationRequested))
            {
                result.mse.Add(Enumerable.Range(0, k).Select(f =>
                {
                    var train = Enumerable.Range(0, n).Where(r => r % k != f).ToList();
                    var test = Enumerable.Range(0, n).Where(r => r % k == f).ToList();
                    var e = V.Build.DenseOfEnumerable(test.Select(r => y[r])) - WithIntercept(Rows(x, test)) * fit(Rows(x, train), V.Build.DenseOfEnumerable(train.Select(r => y[r])), penalty);
                    return e.DotProduct(e) / test.Count;
                }).ToArray());
                result.used.Add(penalty);
                result.path.Add(fit(x, y, penalty));
            }
            return result;
        }

        /// <summary>points penalties from top down to top * ratio, evenly on a log scale.</summary>
        static IEnumerable<double> Path(double top, double ratio, uint points) =>
            Enumerable.Range(0, (int)Math.Max(2, points)).Select(i => top * Math.Pow(ratio, i / (Math.Max(2, points) - 1.0)));

        /// <summary>Fills the cross-validated fields shared by O_cvridge and O_cvlasso; gives the best penalty's index.</summary>
        static int Best<T>(T o, M x, (List<double> used, List<double[]> mse, List<V> path) cv) where T : ModelOut
        {
            dynamic d = o;
            if (cv.used.Count == 0) return -1;
            int best = Enumerable.Range(0, cv.used.Count).OrderBy(i => cv.mse[i].Average()).First();
            d.coeffs = cv.path[best].ToList();
            d.yh = (WithIntercept(x) * cv.path[best]).ToList();
            d.mse = cv.mse[best].Average();
            d.mse_grid = Bond(M.Build.DenseOfRowArrays(cv.mse));
            d.reg_path = Bond(M.Build.DenseOfColumnVectors(cv.path));
            return best;
        }

        /// <summary>Ridge cross-validated over penalties from the trace of X'X (centred) down to 1e-4 of it.</summary>
        static O_cvridge CvRidge(Cvridge m, CancellationTokenSource cancel)
        {
            var token = Within(cancel, m.timeout_minutes);
            var (x, y) = (Data(m.X, "X"), Data(m.Y, "Y").Column(0));
            int k = (int)Math.Max(2, m.kfolds);
            var xc = Centred(x);
            var cv = CrossValidate(x, y, k, Path(xc.TransposeThisAndMultiply(xc).Trace(), 1e-4, m.points_on_path), Ridge, token);
            var o = new O_cvridge { method = $"{k}-fold cross-validated ridge", y_labels = m.y_labels, x_labels = Labels(true, m.x_labels), alpha_path = cv.used, cancelled_or_timedout = token.IsCancellationRequested };
            int best = Best(o, x, cv);
            if (best >= 0) o.alpha = cv.used[best];
            return o;
        }

        /// <summary>Lasso cross-validated over lambdas from the smallest that zeroes every coefficient down to 1e-3 of it.</summary>
        static O_cvlasso CvLasso(Cvlasso m, CancellationTokenSource cancel)
        {
            var token = Within(cancel, m.timeout_minutes);
            var (x, y) = (Data(m.X, "X"), Data(m.Y, "Y").Column(0));
            int n = x.RowCount, k = (int)Math.Max(2, m.kfolds);
            var top = Enumerable.Range(0, x.ColumnCount).Max(j =>
            {
                var c = x.Column(j) - x.Column(j).Average();
                double sd = m.standardize ? Math.Sqrt(c.DotProduct(c) / n) : 1;
                return Math.Abs(c.DotProduct(y - y.Average())) / n / (sd > 0 ? sd : 1);
            });
            var cv = CrossValidate(x, y, k, Path(top, 1e-3, m.points_on_path), (a, b, l) => ElasticNet(a, b, l, 1, m.standardize), token);
            var o = new O_cvlasso { method = $"{k}-fold cross-validated lasso", alpha = 1, y_labels = m.y_labels, x_labels = Labels(true, m.x_labels), lambda_path = cv.used, cancelled_or_timedout = token.IsCancellationRequested };
            int best = Best(o, x, cv);
            if (best >= 0) o.lambda = cv.used[best];
            return o;
        }

        /// <summary>A link: eta from mu, mu from eta, and d mu / d eta.</summary>
        static readonly Dictionary<Link, (Func<double, double> eta, Func<double, double> mu, Func<double, double> slope)> Links =
            new Dictionary<Link, (Func<double, double>, Func<double, double>, Func<double, double>)>
            {
                [Link.identity] = (u => u, e => e, e => 1),
                [Link.log] = (Math.Log, Math.Exp, Math.Exp),
                [Link.logit] = (u => Math.Log(u / (1 - u)), e => 1 / (1 + Math.Exp(-e)), e => Math.Exp(-e) / Math.Pow(1 + Math.Exp(-e), 2)),
                [Link.probit] = (u => Normal.InvCDF(0, 1, u), e => Normal.CDF(0, 1, e), e => Normal.PDF(0, 1, e)),
                [Link.c_log_log] = (u => Math.Log(-Math.Log(1 - u)), e => 1 - Math.Exp(-Math.Exp(e)), e => Math.Exp(e - Math.Exp(e))),
                [Link.log_log] = (u => -Math.Log(-Math.Log(u)), e => Math.Exp(-Math.Exp(-e)), e => Math.Exp(-e - Math.Exp(-e))),
                [Link.reciprocal] = (u => 1 / u, e => 1 / e, e => -1 / (e * e)),
                [Link.inv_mu_sq] = (u => 1 / (u * u), e => 1 / Math.Sqrt(e), e => -0.5 * Math.Pow(e, -1.5)),
            };

        /// <summary>A family: its canonical link, variance function and unit deviance.</summary>
        static readonly Dictionary<Family, (Link canonical, Func<double, double> variance, Func<double, double, double> deviance)> Families =
            new Dictionary<Family, (Link, Func<double, double>, Func<double, double, double>)>
            {
                [Family.gaussian] = (Link.identity, u => 1, (y, u) => (y - u) * (y - u)),
                [Family.binomial] = (Link.logit, u => u * (1 - u), (y, u) => 2 * (XLogY(y, y / u) + XLogY(1 - y, (1 - y) / (1 - u)))),
                [Family.poisson] = (Link.log, u => u, (y, u) => 2 * (XLogY(y, y / u) - (y - u))),
                [Family.gamma] = (Link.reciprocal, u => u * u, (y, u) => 2 * (-Math.Log(y / u) + (y - u) / u)),
                [Family.inverse_gaussian] = (Link.inv_mu_sq, u => u * u * u, (y, u) => (y - u) * (y - u) / (y * u * u)),
            };

        static double XLogY(double x, double y) => x == 0 ? 0 : x * Math.Log(y);

        /// <summary>A generalized linear model by iteratively reweighted least squares (Fisher scoring).</summary>
        static O_glm Glm(Glm m)
        {
            var x = m.add_intercept ? WithIntercept(Data(m.X, "X")) : Data(m.X, "X");
            var y = Data(m.Y, "Y").Column(0);
            var (canonical, variance, deviance) = Families[m.family];
            var link = Links[m.link == Link.canonical ? canonical : m.link];
            int n = x.RowCount, k = x.ColumnCount, it = 0;
            if (n <= k) throw new InputException($"too few rows: {n} rows for {k} coefficients");
            if (m.family == Family.binomial && y.Any(v => v < 0 || v > 1)) throw new InputException("binomial Y must lie in [0, 1]");
            if ((m.family == Family.poisson && y.Any(v => v < 0)) || ((m.family == Family.gamma || m.family == Family.inverse_gaussian) && y.Any(v => v <= 0)))
                throw new InputException($"Y out of the range of the {m.family} family");
            double ybar = y.Average();
            var mu = y.Map(v => m.family == Family.binomial ? (v + 0.5) / 2 : (v + ybar) / 2);
            var eta = mu.Map(link.eta);
            V beta = null;
            double dev = double.MaxValue;
            bool converged = false;
            M inv = null;
            while (!converged && it++ < 100)
            {
                var slope = eta.Map(link.slope);
                var w = V.Build.Dense(n, i => slope[i] * slope[i] / variance(mu[i]));
                var z = eta + (y - mu).PointwiseDivide(slope);
                var xs = Scale(x, w);
                inv = xs.TransposeThisAndMultiply(xs).Inverse();
                beta = inv * x.TransposeThisAndMultiply(w.PointwiseMultiply(z));
                eta = x * beta;
                mu = eta.Map(link.mu);
                double next = Enumerable.Range(0, n).Sum(i => deviance(y[i], mu[i]));
                converged = Math.Abs(next - dev) < 1e-8 * (Math.Abs(next) + 0.1);
                dev = next;
            }
            double phi = m.family == Family.binomial || m.family == Family.poisson ? 1
                : Enumerable.Range(0, n).Sum(i => Math.Pow(y[i] - mu[i], 2) / variance(mu[i])) / (n - k);
            var se = V.Build.Dense(k, j => Math.Sqrt(phi * inv[j, j]));
            var zs = beta.PointwiseDivide(se);
            return new O_glm
            {
                method = $"IRLS, {m.family} family, {(m.link == Link.canonical ? canonical : m.link)} link",
                tbl = Bond(M.Build.DenseOfColumnVectors(beta, se, zs, zs.Map(v => 2 * Normal.CDF(0, 1, -Math.Abs(v))))),
                resid_dev = dev,
                resid_null = y.Sum(v => deviance(v, ybar)),
                fisher_it = (ushort)it,
                convergence = converged,
                y_labels = m.y_labels,
                x_labels = Labels(m.add_intercept, m.x_labels),
            };
        }

        /// <summary>Partial least squares by NIPALS on centred X and Y.</summary>
        static O_plsr Plsr(Plsr m)
        {
            var (x, y) = (Data(m.X, "X"), Data(m.Y, "Y"));
            int n = x.RowCount, c = (int)m.ComponentCount;
            if (c < 1 || c > Math.Min(x.ColumnCount, n - 1) || y.RowCount != n) throw new InputException($"components must be from 1 to {Math.Min(x.ColumnCount, n - 1)}");
            var (xm, ym) = (x.ColumnSums() / n, y.ColumnSums() / n);
            var (e, f) = (Centred(x), Centred(y));
            double ssx = e.FrobeniusNorm() * e.FrobeniusNorm(), ssy = f.FrobeniusNorm() * f.FrobeniusNorm();
            var (W, P, Q, T, U) = (new List<V>(), new List<V>(), new List<V>(), new List<V>(), new List<V>());
            for (int a = 0; a < c; a++)
            {
                var u = f.Column(Enumerable.Range(0, f.ColumnCount).OrderByDescending(j => f.Column(j).L2Norm()).First());
                V w = null, t = null, q = null;
                for (int it = 0; it < 500; it++)
                {
                    w = e.TransposeThisAndMultiply(u).Normalize(2);
                    var next = e * w;
                    q = f.TransposeThisAndMultiply(next) / next.DotProduct(next);
                    u = f * q / q.DotProduct(q);
                    bool done = t != null && (next - t).L2Norm() < 1e-12 * next.L2Norm();
                    t = next;
                    if (done) break;
                }
                var p = e.TransposeThisAndMultiply(t) / t.DotProduct(t);
                e -= t.OuterProduct(p);
                f -= t.OuterProduct(q);
                W.Add(w); P.Add(p); Q.Add(q); T.Add(t); U.Add(u);
            }
            var (Wm, Pm, Qm, Tm) = (M.Build.DenseOfColumnVectors(W), M.Build.DenseOfColumnVectors(P), M.Build.DenseOfColumnVectors(Q), M.Build.DenseOfColumnVectors(T));
            var beta = Wm * Pm.TransposeThisAndMultiply(Wm).Inverse() * Qm.Transpose();
            var tvar = T.Select(t => t.DotProduct(t) / (n - 1)).ToArray();
            return new O_plsr
            {
                method = $"NIPALS, {c} components",
                x_loadings = Bond(Pm), y_loadings = Bond(Qm), x_scores = Bond(Tm), y_scores = Bond(M.Build.DenseOfColumnVectors(U)), weights = Bond(Wm),
                beta = Bond(beta.InsertRow(0, ym - beta.TransposeThisAndMultiply(xm))),
                pct_var = Bond(M.Build.Dense(2, c, (r, a) => T[a].DotProduct(T[a]) * (r == 0 ? P[a].DotProduct(P[a]) / ssx : Q[a].DotProduct(Q[a]) / ssy))),
                t2 = Bond(M.Build.Dense(n, 1, (r, j) => Enumerable.Range(0, c).Sum(a => T[a][r] * T[a][r] / tvar[a]))),
                x_residuals = Bond(e), y_residuals = Bond(f),
                x_labels = m.x_labels, y_labels = m.y_labels,
            };
        }

        // ---- decomposition ----

        static M Centred(M x)
        {
            var means = x.ColumnSums() / x.RowCount;
            return x - M.Build.Dense(x.RowCount, x.ColumnCount, (r, c) => means[c]);
        }

        static O_svd SvdFit(Svd m)
        {
            var x = m.center ? Centred(Data(m.X, "X")) : Data(m.X, "X");
            int c = (int)m.ComponentCount;
            if (c < 1 || c > Math.Min(x.RowCount, x.ColumnCount)) throw new InputException($"components must be from 1 to {Math.Min(x.RowCount, x.ColumnCount)}");
            var svd = x.Svd(true);
            // m.method is only echoed in the method text; every request goes through MathNet's one
            // SVD.
            return new O_svd { method = $"singular value decomposition, {c} components ({m.method} asked for; one SVD algorithm here)", U = Bond(svd.U.SubMatrix(0, x.RowCount, 0, c)), S = svd.S.Take(c).ToList(), V = Bond(svd.VT.Transpose().SubMatrix(0, x.ColumnCount, 0, c)) };
        }

        static O_qr QrFit(Qr m)
        {
            var x = Data(m.X, "X");
            if (x.RowCount < x.ColumnCount) throw new InputException("QR needs at least as many rows as columns");
            var qr = x.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin);
            return new O_qr { method = "thin QR by Householder reflections", Q = Bond(qr.Q), R = Bond(qr.R) };
        }

        static O_pca PcaFit(Pca m)
        {
            var x = m.center ? Centred(Data(m.X, "X")) : Data(m.X, "X");
            int n = x.RowCount, c = (int)m.ComponentCount;
            if (c < 1 || c > Math.Min(n, x.ColumnCount)) throw new InputException($"components must be from 1 to {Math.Min(n, x.ColumnCount)}");
            var svd = x.Svd(true);
            var coef = svd.VT.Transpose().SubMatrix(0, x.ColumnCount, 0, c);
            var score = x * coef;
            var s = svd.S.Take(c).ToArray();
            double total = svd.S.Sum(v => v * v);
            return new O_pca
            {
                method = $"principal components by SVD{(m.center ? " of centred data" : "")}",
                coef = Bond(coef), score = Bond(score), singular_values = s.ToList(), proportion = s.Select(v => v * v / total).ToList(),
                hotelling_tsq = Enumerable.Range(0, n).Select(r => Enumerable.Range(0, c).Sum(j => score[r, j] * score[r, j] / (s[j] * s[j] / (n - 1)))).ToList(),
            };
        }

        /// <summary>X ~ W H with W, H nonnegative: multiplicative updates (LS, KL) or projected alternating least squares (ALS).</summary>
        static O_nmf NmfFit(Nmf m)
        {
            var x = Data(m.X, "X");
            int n = x.RowCount, p = x.ColumnCount, c = m.ComponentCount;
            if (x.Exists(v => v < 0)) throw new InputException("NMF needs nonnegative data");
            if (c < 1 || c > Math.Min(n, p)) throw new InputException($"components must be from 1 to {Math.Min(n, p)}");
            var random = new Random(0);
            var w = M.Build.Dense(n, c, (i, j) => random.NextDouble() + 0.1);
            var h = M.Build.Dense(c, p, (i, j) => random.NextDouble() + 0.1);
            for (int it = 0; it < Math.Max(1, m.max_iter); it++)
            {
                if (m.method == NmfMethod.ALS)
                {
                    h = w.TransposeThisAndMultiply(w).Solve(w.TransposeThisAndMultiply(x)).Map(v => Math.Max(v, 0));
                    w = h.TransposeAndMultiply(h).Solve(h * x.Transpose()).Transpose().Map(v => Math.Max(v, 0));
                }
                else if (m.method == NmfMethod.LS)
                {
                    h = h.PointwiseMultiply(w.TransposeThisAndMultiply(x)).PointwiseDivide(w.TransposeThisAndMultiply(w) * h + 1e-12);
                    w = w.PointwiseMultiply(x.TransposeAndMultiply(h)).PointwiseDivide(w * h.TransposeAndMultiply(h) + 1e-12);
                }
                else
                {
                    var ratio = x.PointwiseDivide(w * h + 1e-12);
                    h = h.PointwiseMultiply(w.TransposeThisAndMultiply(ratio)).PointwiseDivide(M.Build.Dense(c, p, (i, j) => w.Column(i).Sum() + 1e-12));
                    ratio = x.PointwiseDivide(w * h + 1e-12);
                    w = w.PointwiseMultiply(ratio.TransposeAndMultiply(h)).PointwiseDivide(M.Build.Dense(n, c, (i, j) => h.Row(j).Sum() + 1e-12));
                }
            }
            var d = x - w * h;
            return new O_nmf { method = $"NMF, {m.method} updates, {Math.Max(1, m.max_iter)} iterations", W = Bond(w), H = Bond(h), rmse = Math.Sqrt(d.PointwisePower(2).Enumerate().Sum() / (n * p)) };
        }

        /// <summary>Kaiser's varimax rotation: the rotated loadings and the rotation.</summary>
        static (M, M) Varimax(M lam)
        {
            int p = lam.RowCount, k = lam.ColumnCount;
            var t = M.Build.DenseIdentity(k);
            double d = 0;
            for (int it = 0; it < 500; it++)
            {
                var l = lam * t;
                var b = lam.TransposeThisAndMultiply(l.PointwisePower(3) - l * M.Build.DiagonalOfDiagonalVector(l.PointwisePower(2).ColumnSums() / p));
                var svd = b.Svd(true);
                t = svd.U * svd.VT;
                double next = svd.S.Sum();
                if (next < d * (1 + 1e-10)) break;
                d = next;
            }
            return (lam * t, t);
        }

        /// <summary>Principal-axis factoring of the correlation matrix, varimax when asked; regression or Bartlett (wls) scores.</summary>
        static O_factan Factan(Factan m)
        {
            var x = Data(m.M, "data");
            int n = x.RowCount, p = x.ColumnCount, k = (int)m.k;
            if (k < 1 || k >= p || n <= p) throw new InputException($"factors must be from 1 to {p - 1}, with more rows than columns");
            var xc = Centred(x);
            var sd = V.Build.Dense(p, j => Math.Sqrt(xc.Column(j).DotProduct(xc.Column(j)) / (n - 1)));
            var z = xc * M.Build.DiagonalOfDiagonalVector(1 / sd);
            var r = z.TransposeThisAndMultiply(z) / (n - 1);
            var rInverse = r.Inverse();
            var h = V.Build.Dense(p, j => 1 - 1 / rInverse[j, j]);
            M lam = null;
            for (int it = 0; it < 1000; it++)
            {
                var reduced = r.Clone();
                reduced.SetDiagonal(h);
                var evd = reduced.Evd(MathNet.Numerics.LinearAlgebra.Symmetricity.Symmetric);
                var top = Enumerable.Range(0, p).OrderByDescending(j => evd.EigenValues[j].Real).Take(k).ToList();
                lam = M.Build.DenseOfColumnVectors(top.Select(j => evd.EigenVectors.Column(j) * Math.Sqrt(Math.Max(evd.EigenValues[j].Real, 0))));
                var next = lam.PointwisePower(2).RowSums();
                if ((next - h).AbsoluteMaximum() < 1e-9) break;
                h = next;
            }
            var result = new O_factan { method = $"principal-axis factoring, {k} factors" };
            var rot = M.Build.DenseIdentity(k);
            // Only varimax is rotated here. Any other rotation asked for leaves the loadings and T
            // unrotated and adds a warning, where a rotation such as promax would change both.
            if (m.rotation == RotationType.varimax) (lam, rot) = Varimax(lam);
            else if (m.rotation != RotationType.none) result.warnings.Add($"rotation {m.rotation} is not in the engine stand-in: loadings unrotated");
            var psi = V.Build.Dense(p, j => Math.Max(1 - lam.Row(j).DotProduct(lam.Row(j)), 1e-6));
            var sigma = lam.TransposeAndMultiply(lam) + M.Build.DiagonalOfDiagonalVector(psi);
            double fit = Math.Log(sigma.Determinant()) - Math.Log(r.Determinant()) + (r * sigma.Inverse()).Trace() - p;
            double chi = (n - 1 - (2 * p + 5) / 6.0 - 2 * k / 3.0) * fit;
            int df = ((p - k) * (p - k) - (p + k)) / 2;
            var ipsi = M.Build.DiagonalOfDiagonalVector(1 / psi);
            result.Lam = Bond(lam);
            result.T = Bond(rot);
            result.psi = psi.ToList();
            result.F = Bond(m.scores == ScoresType.regression ? z * rInverse * lam : z * ipsi * lam * (lam.TransposeThisAndMultiply(ipsi * lam)).Inverse());
            result.loglik = -(n - 1) / 2.0 * fit;
            result.df = (uint)Math.Max(df, 0);
            result.statistic = new Pair<string, double> { first = "chi2", second = chi };
            result.p = df > 0 ? 1 - ChiSquared.CDF(df, chi) : double.NaN;
            return result;
        }

        /// <summary>Canonical correlations by QR and SVD, with Wilks' lambda tests (chi-square and Rao's F).</summary>
        static O_cca Cca(Cca m)
        {
            var (x, y) = (Centred(Data(m.X, "X")), Centred(Data(m.Y, "Y")));
            int n = x.RowCount, p = x.ColumnCount, q = y.ColumnCount, d = Math.Min(p, q);
            if (y.RowCount != n || n <= p + q) throw new InputException("too few rows for the columns chosen");
            var (qx, qy) = (x.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin), y.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin));
            var svd = qx.Q.TransposeThisAndMultiply(qy.Q).Svd(true);
            var r = svd.S.Take(d).Select(v => Math.Min(v, 1)).ToList();
            var a = qx.R.Inverse() * svd.U.SubMatrix(0, p, 0, d) * Math.Sqrt(n - 1);
            var b = qy.R.Inverse() * svd.VT.Transpose().SubMatrix(0, q, 0, d) * Math.Sqrt(n - 1);
            var o = new O_cca { method = "canonical correlation by QR and SVD", A = Bond(a), B = Bond(b), U = Bond(x * a), V = Bond(y * b), r = r, x_labels = m.x_labels, y_labels = m.y_labels };
            double w = n - 1.5 - (p + q) / 2.0;
            for (int k = 0; k < d; k++)
            {
                double wilks = r.Skip(k).Aggregate(1.0, (acc, v) => acc * (1 - v * v));
                int pk = p - k, qk = q - k;
                double t = pk * pk + qk * qk > 5 ? Math.Sqrt((pk * pk * qk * qk - 4.0) / (pk * pk + qk * qk - 5)) : 1;
                double df1 = pk * qk, df2 = w * t - df1 / 2 + 1, f = (1 - Math.Pow(wilks, 1 / t)) / Math.Pow(wilks, 1 / t) * df2 / df1;
                o.wilks.Add(wilks);
                o.chisq.Add(-w * Math.Log(wilks));
                o.pchisq.Add(1 - ChiSquared.CDF(df1, -w * Math.Log(wilks)));
                o.F.Add(f);
                o.df1.Add((int)df1);
                o.df2.Add((int)Math.Round(df2));
                o.pF.Add(1 - FisherSnedecor.CDF(df1, df2, f));
            }
            return o;
        }

        // ---- econometrics ----

        static V Series(List<double> values, string what = "series")
        {
            if (values.Count < 3) throw new InputException($"too few values in the {what}");
            if (values.Any(double.IsNaN)) throw new InputException($"{what} holds NaN (a blank or text cell)");
            return V.Build.DenseOfEnumerable(values);
        }

        /// <summary>Rows t = lags .. n-1 of [1, y(t-1) .. y(t-lags)].</summary>
        static M Lags(V y, int lags) => M.Build.Dense(y.Count - lags, lags + 1, (r, c) => c == 0 ? 1 : y[r + lags - c]);

        static O_ar Ar(Ar m)
        {
            var y = Series(Data(m.Y).Column(0).ToList());
            int p = (int)Math.Max(1, m.lags);
            if (y.Count <= 2 * p + 1) throw new InputException($"too few values for {p} lags");
            var x = Lags(y, p);
            var target = y.SubVector(p, y.Count - p);
            var b = x.QR().Solve(target);
            var e = target - x * b;
            return new O_ar { method = $"AR({p}) by least squares", coeffs = Bond(b.ToColumnMatrix()), yh = Bond((x * b).ToColumnMatrix()), mse = e.DotProduct(e) / e.Count };
        }

        /// <summary>Sample autocorrelations, or partial ones by Durbin-Levinson, for lags 1 .. min(20, n - 1).</summary>
        static O_autocor Autocor(Autocor m, Kind kind)
        {
            var y = Series(m.Values);
            int n = y.Count, lags = Math.Min(20, n - 1);
            var d = y - y.Average();
            var r = Enumerable.Range(0, lags + 1).Select(k => Enumerable.Range(0, n - k).Sum(t => d[t] * d[t + k]) / d.DotProduct(d)).ToArray();
            var cors = r.Skip(1).ToList();
            if (kind == Kind.PACF)
            {
                var phi = new double[lags + 1];
                for (int k = 1; k <= lags; k++)
                {
                    double pk = (r[k] - Enumerable.Range(1, k - 1).Sum(j => phi[j] * r[k - j])) / (1 - Enumerable.Range(1, k - 1).Sum(j => phi[j] * r[j]));
                    var next = (double[])phi.Clone();
                    for (int j = 1; j < k; j++) next[j] = phi[j] - pk * phi[k - j];
                    next[k] = pk;
                    phi = next;
                    cors[k - 1] = pk;
                }
            }
            double bound = 1.96 / Math.Sqrt(n);
            return new O_autocor { method = kind == Kind.PACF ? "partial autocorrelation, Durbin-Levinson" : "sample autocorrelation", cors = cors, bounds = new Pair<double, double> { first = -bound, second = bound }, lags = Enumerable.Range(1, lags).Select(k => (uint)k).ToList() };
        }

        /// <summary>Residuals of the columns of z regressed on the columns of w (z itself when w has none).</summary>
        static M Residuals(M z, M w) => w.ColumnCount == 0 ? z : z - w * w.QR().Solve(z);

        /// <summary>Johansen's trace test on the reduced-rank regression of the VECM.</summary>
        static O_johansen Johansen(JohansenTest m)
        {
            var y = Data(m.Y, "series");
            int n = y.RowCount, k = y.ColumnCount, lags = (int)m.lags;
            if (k < 2) throw new InputException("the Johansen test needs two or more series");
            var dy = M.Build.Dense(n - 1, k, (r, c) => y[r + 1, c] - y[r, c]);
            int t = n - 1 - lags;
            if (t <= k * (lags + 1) + 2) throw new InputException("too few rows for the lags");
            bool constant = m.model != JohansenModel.H;
            var z2 = M.Build.Dense(t, k * lags + (constant ? 1 : 0), (r, c) => c == k * lags ? 1 : dy[r + lags - 1 - c / k, c % k]);
            var r0 = Residuals(dy.SubMatrix(lags, t, 0, k), z2);
            var r1 = Residuals(y.SubMatrix(lags, t, 0, k), z2);
            M s00 = r0.TransposeThisAndMultiply(r0) / t, s01 = r0.TransposeThisAndMultiply(r1) / t, s11 = r1.TransposeThisAndMultiply(r1) / t;
            var ev = (s11.Inverse() * s01.Transpose() * s00.Inverse() * s01).Evd();
            var lambda = ev.EigenValues.Select(v => v.Real).OrderByDescending(v => v).ToList();
            var o = new O_johansen
            {
                method = "Johansen trace test; p from a chi-square with (k - r)^2 degrees of freedom, a rough stand-in for the trace distribution",
                specification = m.model.ToString(),
                eigenvalues = lambda,
                labels = m.labels,
                X = m.Y,
            };
            for (int r = 0; r < k; r++)
            {
                // The p-value treats the trace statistic as chi-square with (k - r)^2 degrees of
                // freedom. Johansen's trace statistic has a nonstandard null distribution, so the
                // usual test reads it against tabulated critical values rather than a chi-square.
                double stat = -t * lambda.Skip(r).Sum(l => Math.Log(1 - l));
                o.ranks.Add((ulong)r);
                o.test_statistics.Add(stat);
                o.p_values.Add(1 - ChiSquared.CDF((k - r) * (k - r), stat));
                o.decisions.Add(o.p_values[r] < m.alpha);
            }
            return o;
        }

        /// <summary>GARCH(p, q) conditional variances of the residuals for omega, alpha 1..p, beta 1..q; null off the valid region.</summary>
        static double[] Variances(V e, V theta, int p, int q)
        {
            if (theta[0] <= 0 || theta.Skip(1).Any(v => v < 0) || theta.Skip(1).Sum() >= 1) return null;
            var s2 = new double[e.Count];
            double start = e.DotProduct(e) / e.Count;
            for (int t = 0; t < e.Count; t++)
                s2[t] = theta[0] + Enumerable.Range(1, p).Sum(i => theta[i] * (t - i >= 0 ? e[t - i] * e[t - i] : start))
                    + Enumerable.Range(1, q).Sum(j => theta[p + j] * (t - j >= 0 ? s2[t - j] : start));
            return s2;
        }

        /// <summary>The Gaussian log-likelihood of a GARCH(p, q); minus infinity off the valid region.</summary>
        static double LogLik(V e, V theta, int p, int q)
        {
            var s2 = Variances(e, theta, p, q);
            return s2 == null ? double.NegativeInfinity : -0.5 * Enumerable.Range(0, e.Count).Sum(t => Math.Log(2 * Math.PI * s2[t]) + e[t] * e[t] / s2[t]);
        }

        static V GarchStart(V e, int p, int q) =>
            V.Build.DenseOfEnumerable(new[] { 0.1 * e.DotProduct(e) / e.Count }.Concat(Enumerable.Repeat(0.1 / p, p)).Concat(Enumerable.Repeat(0.8 / q, q)));

        static List<string> GarchTags(int p, int q) => new[] { "omega" }.Concat(Enumerable.Range(1, p).Select(i => "alpha" + i)).Concat(Enumerable.Range(1, q).Select(j => "beta" + j)).ToList();

        /// <summary>GARCH by maximum likelihood (Nelder-Mead), standard errors from the numerical Hessian.</summary>
        static O_garch Garch(Garch m)
        {
            var e = Series(m.Residuals, "residuals");
            int p = (int)Math.Max(1, m.ArchOrder), q = (int)Math.Max(1, m.GarchOrder);
            if (e.Count < 10 * (p + q + 1)) throw new InputException("too few residuals for the orders asked");
            // Nelder-Mead is the only optimiser here; m.method_opt is only echoed in the method
            // text. xtol, scaled by 1e-3, becomes the simplex tolerance.
            var fit = new MathNet.Numerics.Optimization.NelderMeadSimplex(m.xtol > 0 ? m.xtol * 1e-3 : 1e-7, 20000)
                .FindMinimum(MathNet.Numerics.Optimization.ObjectiveFunction.Value(th => { var l = LogLik(e, th, p, q); return double.IsInfinity(l) ? 1e300 : -l; }), GarchStart(e, p, q));
            var theta = fit.MinimizingPoint;
            int k = theta.Count;
            var hessian = M.Build.Dense(k, k, (i, j) =>
            {
                double hi = 1e-4 * Math.Max(Math.Abs(theta[i]), 1e-3), hj = 1e-4 * Math.Max(Math.Abs(theta[j]), 1e-3);
                Func<double, double, double> f = (a, b) => { var th = theta.Clone(); th[i] += a; th[j] += b; return -LogLik(e, th, p, q); };
                return (f(hi, hj) - f(hi, -hj) - f(-hi, hj) + f(-hi, -hj)) / (4 * hi * hj);
            });
            var se = hessian.Inverse().Diagonal().PointwiseAbs().PointwiseSqrt();
            var z = theta.PointwiseDivide(se);
            return new O_garch
            {
                method = $"GARCH({p},{q}) by Gaussian maximum likelihood, Nelder-Mead ({m.method_opt} asked for)",
                coeff = theta.ToList(), serr = se.ToList(), tstat = z.ToList(), pval = z.Select(v => 2 * Normal.CDF(0, 1, -Math.Abs(v))).ToList(),
                vol = Variances(e, theta, p, q).Select(Math.Sqrt).ToList(), coeff_tag = GarchTags(p, q),
            };
        }

        /// <summary>GARCH(1,1) or (2,1) by random-walk Metropolis under a flat prior on the valid region.</summary>
        static O_garchmcmc GarchMcmc(GarchMcmc m, CancellationTokenSource cancel)
        {
            var token = Within(cancel, m.timeout_minutes);
            var e = Series(m.Residuals, "residuals");
            int p = m.spec == GarchMcmcSpec.p2q1 ? 2 : 1, draws = (int)Math.Max(1, m.draws);
            var random = new Random(1);
            var theta = GarchStart(e, p, 1);
            var step = theta * 0.1;
            double ll = LogLik(e, theta, p, 1);
            var kept = new List<V>();
            for (int i = 0; i < m.burnin + draws && !token.IsCancellationRequested; i++)
            {
                var next = theta + V.Build.Dense(theta.Count, j => step[j] * Normal.Sample(random, 0, 1));
                double lln = LogLik(e, next, p, 1);
                if (Math.Log(random.NextDouble()) < lln - ll) (theta, ll) = (next, lln);
                if (i >= m.burnin) kept.Add(theta);
            }
            var o = new O_garchmcmc { method = $"GARCH({p},1) by random-walk Metropolis, {kept.Count} draws after {m.burnin} burn-in", spec = m.spec, coeff_tag = GarchTags(p, 1), cancelled_or_timedout = token.IsCancellationRequested };
            if (kept.Count == 0) return o;
            var mean = kept.Aggregate((a, b) => a + b) / kept.Count;
            o.coeff = mean.ToList();
            o.serr = Enumerable.Range(0, mean.Count).Select(j => Math.Sqrt(kept.Sum(v => Math.Pow(v[j] - mean[j], 2)) / kept.Count)).ToList();
            o.vol = Variances(e, mean, p, 1)?.Select(Math.Sqrt).ToList() ?? new List<double>();
            return o;
        }

        /// <summary>A stochastic-volatility estimate with no sampling: an AR(1) fitted to the log squared residuals.</summary>
        static O_stovol Stovol(Stovol m, CancellationTokenSource cancel)
        {
            var token = Within(cancel, m.timeout_minutes);
            var e = Series(m.Residuals, "residuals");
            // Stochastic volatility is usually fitted by sampling the latent log variances, for
            // example by MCMC. This stub samples nothing: it fits one AR(1) by least squares to
            // log(e^2 + 1e-8), and the draws, burn-in and timeout play no part in the estimate.
            var h = e.Map(v => Math.Log(v * v + 1e-8));
            var x = Lags(h, 1);
            var b = x.QR().Solve(h.SubVector(1, h.Count - 1));
            var resid = h.SubVector(1, h.Count - 1) - x * b;
            double s2 = resid.DotProduct(resid) / (resid.Count - 2);
            var se = x.TransposeThisAndMultiply(x).Inverse().Diagonal().Map(v => Math.Sqrt(s2 * v));
            double phi = b[1], mu = b[0] / (1 - phi);
            var fitted = new[] { mu }.Concat(x * b);
            return new O_stovol
            {
                method = $"AR(1) on log squared residuals ({m.spec}; a stand-in estimate, draws and burn-in not used)",
                spec = m.spec,
                coeff_tag = new List<string> { "mu", "phi", "sigma_eta" },
                coeff = new List<double> { mu, phi, Math.Sqrt(s2) },
                serr = new List<double> { se[0] / Math.Abs(1 - phi), se[1], Math.Sqrt(s2 / (2 * resid.Count)) },
                vol = fitted.Select(v => Math.Exp(v / 2)).ToList(),
                cancelled_or_timedout = token.IsCancellationRequested,
            };
        }

        // ---- preprocessing ----

        static double BoxCox(double x, double l) => l == 0 ? Math.Log(x) : (Math.Pow(x, l) - 1) / l;

        static double YeoJohnson(double x, double l) => x >= 0
            ? (l == 0 ? Math.Log(x + 1) : (Math.Pow(x + 1, l) - 1) / l)
            : (l == 2 ? -Math.Log(1 - x) : -(Math.Pow(1 - x, 2 - l) - 1) / (2 - l));

        /// <summary>The profile log-likelihood of a power transform at lambda, given the log Jacobian per unit of lambda - 1.</summary>
        static double PowerLogLik(V x, Func<double, double, double> transform, double l, double jacobian)
        {
            var y = x.Map(v => transform(v, l));
            return -x.Count / 2.0 * Math.Log((y - y.Average()).DotProduct(y - y.Average()) / x.Count) + (l - 1) * jacobian;
        }

        static O_scaling Scale(Scaling m)
        {
            var x = Data(m.X);
            var o = new O_scaling { labels = m.labels };
            if (m.kind == Kind.STANDARDIZE)
            {
                o.method = "standardized: (x - mean) / standard deviation";
                o.M = Bond(M.Build.DenseOfColumnVectors(x.EnumerateColumns().Select(c => (c - c.Average()) / Math.Sqrt((c - c.Average()).DotProduct(c - c.Average()) / (c.Count - 1)))));
            }
            else if (m.kind == Kind.MINMAX)
            {
                double lb = m.lb ?? 0, ub = m.ub ?? 1;
                o.method = $"min-max scaled to [{lb}, {ub}]";
                o.M = Bond(M.Build.DenseOfColumnVectors(x.EnumerateColumns().Select(c => lb + (c - c.Minimum()) * (ub - lb) / (c.Maximum() - c.Minimum()))));
            }
            else if (m.kind == Kind.LNRETS)
            {
                if (x.Exists(v => v <= 0) || x.RowCount < 2) throw new InputException("log returns need two or more positive values");
                o.method = "log returns: ln(x(t) / x(t-1))";
                o.M = Bond(M.Build.Dense(x.RowCount - 1, x.ColumnCount, (r, c) => Math.Log(x[r + 1, c] / x[r, c])));
            }
            else
            {
                bool boxcox = m.kind == Kind.BOXCOX;
                if (boxcox && x.Exists(v => v <= 0)) throw new InputException("Box-Cox needs positive values");
                if (m.lambdas.Count != 0 && m.lambdas.Count != x.ColumnCount) throw new InputException("give one lambda per column, or none to estimate them");
                Func<double, double, double> transform = boxcox ? (Func<double, double, double>)BoxCox : YeoJohnson;
                var columns = x.EnumerateColumns().ToList();
                for (int j = 0; j < columns.Count; j++)
                {
                    var c = columns[j];
                    double jacobian = c.Sum(v => boxcox ? Math.Log(v) : Math.Sign(v) * Math.Log(Math.Abs(v) + 1));
                    double l = m.lambdas.Count > 0 ? m.lambdas[j] : new MathNet.Numerics.Optimization.GoldenSectionMinimizer(1e-10, 1000)
                        .FindMinimum(MathNet.Numerics.Optimization.ObjectiveFunction.ScalarValue(v => -PowerLogLik(c, transform, v, jacobian)), -5, 5).MinimizingPoint;
                    o.lambdas.Add(l);
                    o.logliks.Add(PowerLogLik(c, transform, l, jacobian));
                    columns[j] = c.Map(v => transform(v, l));
                }
                o.method = $"{(boxcox ? "Box-Cox" : "Yeo-Johnson")} transform, {(m.lambdas.Count > 0 ? "lambdas given" : "lambdas by maximum likelihood")}";
                o.M = Bond(M.Build.DenseOfColumnVectors(columns));
            }
            return o;
        }

        static O_matrix Impute(Impute m)
        {
            if (m.X.RowCount == 0) throw new InputException("no data");
            var x = M.Build.Dense((int)m.X.RowCount, (int)m.X.ColumnCount, m.X.Values.ToArray());
            var means = V.Build.DenseOfEnumerable(x.EnumerateColumns().Select(c => c.Where(v => !double.IsNaN(v)).DefaultIfEmpty(double.NaN).Average()));
            var o = new O_matrix { labels = m.labels, method = $"imputed by {m.meth_impute}" };
            switch (m.meth_impute)
            {
                case MethodImpute.fill_value:
                    if (m.fill_value == null) throw new InputException("give the fill_value");
                    x.MapInplace(v => double.IsNaN(v) ? m.fill_value.Value : v);
                    break;
                case MethodImpute.fill_mean:
                    x.MapIndexedInplace((r, c, v) => double.IsNaN(v) ? means[c] : v);
                    break;
                case MethodImpute.locf:
                    for (int c = 0; c < x.ColumnCount; c++)
                    {
                        double last = x.Column(c).FirstOrDefault(v => !double.IsNaN(v));
                        for (int r = 0; r < x.RowCount; r++) last = double.IsNaN(x[r, c]) ? (x[r, c] = last) : x[r, c];
                    }
                    break;
                case MethodImpute.remove_rows:
                    var keep = Enumerable.Range(0, x.RowCount).Where(r => !x.Row(r).Any(double.IsNaN)).ToList();
                    if (keep.Count == 0) throw new InputException("every row has a missing value");
                    x = Rows(x, keep);
                    break;
                default:
                    var filled = x.Map(v => v);
                    filled.MapIndexedInplace((r, c, v) => double.IsNaN(v) ? means[c] : v);
                    for (int c = 0; c < x.ColumnCount; c++)
                    {
                        var complete = Enumerable.Range(0, x.RowCount).Where(r => !double.IsNaN(x[r, c])).ToList();
                        if (complete.Count == x.RowCount || m.method_reg == MethodReg.NONE || x.ColumnCount < 2) { x.SetColumn(c, filled.Column(c)); continue; }
                        var others = filled.RemoveColumn(c);
                        var y = V.Build.DenseOfEnumerable(complete.Select(r => x[r, c]));
                        var b = m.method_reg == MethodReg.LASSO ? ElasticNet(Rows(others, complete), y, m.lambda, m.alpha, true)
                            : Ridge(Rows(others, complete), y, m.method_reg == MethodReg.RIDGE ? m.lambda : 0);
                        var predicted = WithIntercept(others) * b;
                        x.SetColumn(c, V.Build.Dense(x.RowCount, r => double.IsNaN(x[r, c]) ? predicted[r] : x[r, c]));
                    }
                    o.method += $", {m.method_reg} on the other columns";
                    break;
            }
            if (x.Exists(double.IsNaN)) o.warnings.Add("some values could not be filled");
            o.M = Bond(x);
            return o;
        }

        /// <summary>A trend per column: Hodrick-Prescott, centred moving average or polynomial in time.</summary>
        static O_hpfilter Smooth(Smoothing m)
        {
            var x = Data(m.X);
            int n = x.RowCount;
            M trend;
            if (m.method == MethodSmooth.HP)
            {
                if (n < 3) throw new InputException("the HP filter needs three or more rows");
                var d = M.Build.Dense(n - 2, n, (r, c) => c == r || c == r + 2 ? 1 : c == r + 1 ? -2 : 0);
                trend = (M.Build.DenseIdentity(n) + d.TransposeThisAndMultiply(d) * m.hp_n).Solve(x);
            }
            else if (m.method == MethodSmooth.MOVAVG)
            {
                int h = (int)Math.Max(1, m.movavg_n) / 2;
                trend = M.Build.Dense(n, x.ColumnCount, (r, c) => Enumerable.Range(Math.Max(0, r - h), Math.Min(n, r + h + 1) - Math.Max(0, r - h)).Average(t => x[t, c]));
            }
            else
            {
                if (m.poly_n >= n) throw new InputException("the polynomial degree must be below the number of rows");
                var t = Enumerable.Range(0, n).Select(i => (double)i).ToArray();
                trend = M.Build.DenseOfColumnVectors(x.EnumerateColumns().Select(c =>
                {
                    var p = MathNet.Numerics.Fit.Polynomial(t, c.ToArray(), (int)m.poly_n);
                    return V.Build.Dense(n, i => p.Select((a, k) => a * Math.Pow(i, k)).Sum());
                }));
            }
            return new O_hpfilter { method = m.method == MethodSmooth.HP ? $"Hodrick-Prescott filter, lambda {m.hp_n}" : m.method == MethodSmooth.MOVAVG ? $"centred moving average of {Math.Max(1, m.movavg_n)}" : $"polynomial trend of degree {m.poly_n}",
                labels = m.labels, trend = Bond(trend), diff = Bond(x - trend) };
        }

        /// <summary>An indicator column per level of each text column (blanks are the missing identifier), then the numerical columns.</summary>
        static O_encodeonehot OneHot(EncodeOneHot m)
        {
            var text = m.categorical_container.second;
            int n = (int)text.RowCount;
            var labels = new List<string>();
            var columns = new List<V>();
            for (int c = 0; c < (int)text.ColumnCount; c++)
            {
                var values = text.Values.Skip(c * n).Take(n).Select(v => v == "" ? m.missing_identifier : m.to_lower ? v.ToLowerInvariant() : v).ToList();
                foreach (var level in values.Distinct().OrderBy(v => v, StringComparer.Ordinal))
                {
                    labels.Add(m.categorical_container.first[c] + "=" + level);
                    columns.Add(V.Build.Dense(n, r => values[r] == level ? 1 : 0));
                }
            }
            var numbers = m.numerical_container.second;
            if (numbers.RowCount > 0)
            {
                if ((int)numbers.RowCount != n) throw new InputException("the numerical columns must have as many rows");
                labels.AddRange(m.numerical_container.first);
                columns.AddRange(Data(numbers, "numerical columns").EnumerateColumns());
            }
            if (columns.Count == 0) throw new InputException("no columns to encode");
            if (columns.Count > m.max_cols) throw new InputException($"{columns.Count} columns would pass max_cols ({m.max_cols})");
            return new O_encodeonehot { method = "one-hot encoding", num_rows = (ulong)n, dense_container = new Pair<List<string>, pn.Matrix<double>> { first = labels, second = Bond(M.Build.DenseOfColumnVectors(columns)) } };
        }

        // ---- tests ----

        /// <summary>A sample: the values given, blanks (NaN) left out.</summary>
        static double[] Sample(IEnumerable<double> values, string what = "sample")
        {
            var x = values.Where(v => !double.IsNaN(v)).ToArray();
            if (x.Length < 2) throw new InputException($"too few values in the {what}");
            return x;
        }

        /// <summary>Each column of a matrix as a sample.</summary>
        static List<double[]> Samples(pn.Matrix<double> m, int least = 2)
        {
            int n = (int)m.RowCount;
            var columns = Enumerable.Range(0, (int)m.ColumnCount).Select(c => Sample(m.Values.Skip(c * n).Take(n), "column " + (c + 1))).ToList();
            if (columns.Count < least) throw new InputException($"choose at least {least} columns");
            return columns;
        }

        static double Var(IList<double> x)
        {
            double mean = x.Average();
            return x.Sum(v => Math.Pow(v - mean, 2)) / (x.Count - 1);
        }

        /// <summary>Ranks from 1, ties sharing their mean rank.</summary>
        static double[] Ranks(IList<double> x)
        {
            var order = Enumerable.Range(0, x.Count).OrderBy(i => x[i]).ToArray();
            var ranks = new double[x.Count];
            for (int i = 0; i < order.Length;)
            {
                int j = i;
                while (j + 1 < order.Length && x[order[j + 1]] == x[order[i]]) j++;
                for (int k = i; k <= j; k++) ranks[order[k]] = (i + j) / 2.0 + 1;
                i = j + 1;
            }
            return ranks;
        }

        /// <summary>The sum of t^3 - t over groups of t tied values.</summary>
        static double Ties(IEnumerable<double> x) => x.GroupBy(v => v).Sum(g => Math.Pow(g.Count(), 3) - g.Count());

        /// <summary>The p-value of a statistic from its distribution function there, for the tail asked.</summary>
        static double Tail(TailtypeLR tail, double cdf) => tail == TailtypeLR.right ? 1 - cdf : tail == TailtypeLR.left ? cdf : Math.Min(1, 2 * Math.Min(cdf, 1 - cdf));

        /// <summary>A confidence interval from the estimate, its scale and the quantile function of the statistic.</summary>
        static Pair<double, double> Interval(TailtypeLR tail, double alpha, double estimate, double scale, Func<double, double> quantile) => new Pair<double, double>
        {
            first = tail == TailtypeLR.left ? double.NegativeInfinity : estimate - scale * quantile(1 - (tail == TailtypeLR.both ? alpha / 2 : alpha)),
            second = tail == TailtypeLR.right ? double.PositiveInfinity : estimate + scale * quantile(1 - (tail == TailtypeLR.both ? alpha / 2 : alpha)),
        };

        static Pair<string, double> Stat(string name, double value) => new Pair<string, double> { first = name, second = value };

        /// <summary>The differences from the hypothesised location (one value) or from the paired column.</summary>
        static double[] Differences(List<double> v, List<double> mY)
        {
            if (mY.Count != 1 && mY.Count != v.Count) throw new InputException("the paired column must have as many values");
            var d = v.Select((x, i) => x - (mY.Count == 1 ? mY[0] : mY[i])).ToArray();
            return Sample(d);
        }

        static O_testloc TTest(Ttest m)
        {
            var d = Differences(m.v, m.mY);
            int n = d.Length;
            double se = Math.Sqrt(Var(d) / n), t = d.Average() / se;
            double p = Tail(m.t, StudentT.CDF(0, 1, n - 1, t));
            return new O_testloc { method = m.mY.Count == 1 ? "one-sample t-test" : "paired t-test", statistic = Stat("tstat", t), statistic2 = Stat("df", n - 1), p = p, h = p < m.alpha,
                ci = Interval(m.t, m.alpha, d.Average() + (m.mY.Count == 1 ? m.mY[0] : 0), se, q => StudentT.InvCDF(0, 1, n - 1, q)) };
        }

        static O_testloc ZTest(Ztest m)
        {
            var v = Sample(m.v);
            if (m.sig <= 0) throw new InputException("sig must be positive");
            double se = m.sig / Math.Sqrt(v.Length), z = (v.Average() - m.m) / se, p = Tail(m.t, Normal.CDF(0, 1, z));
            return new O_testloc { method = "z-test", statistic = Stat("zval", z), statistic2 = Stat("sig", m.sig), p = p, h = p < m.alpha, ci = Interval(m.t, m.alpha, v.Average(), se, q => Normal.InvCDF(0, 1, q)) };
        }

        /// <summary>Wilcoxon's signed-rank test, normal approximation with ties corrected.</summary>
        static O_testloc SignRank(Signrank m)
        {
            var d = Differences(m.v, m.mY).Where(x => x != 0).ToArray();
            var ranks = Ranks(d.Select(Math.Abs).ToArray());
            int n = d.Length;
            double w = Enumerable.Range(0, n).Where(i => d[i] > 0).Sum(i => ranks[i]);
            double z = (w - n * (n + 1) / 4.0) / Math.Sqrt(n * (n + 1) * (2 * n + 1) / 24.0 - Ties(d.Select(Math.Abs)) / 48);
            double p = Tail(m.t, Normal.CDF(0, 1, z));
            return new O_testloc { method = "Wilcoxon signed-rank test, normal approximation", statistic = Stat("signedrank", w), statistic2 = Stat("zval", z), p = p, h = p < m.alpha, ci = new Pair<double, double> { first = double.NaN, second = double.NaN } };
        }

        /// <summary>The sign test, exact binomial.</summary>
        static O_testloc SignTest(Signtest m)
        {
            var d = Differences(m.v, m.mY).Where(x => x != 0).ToArray();
            int n = d.Length, plus = d.Count(x => x > 0);
            double below = Binomial.CDF(0.5, n, plus), above = 1 - Binomial.CDF(0.5, n, plus - 1);
            double p = m.t == TailtypeLR.right ? above : m.t == TailtypeLR.left ? below : Math.Min(1, 2 * Math.Min(below, above));
            return new O_testloc { method = "sign test, exact binomial", statistic = Stat("sign", plus), statistic2 = Stat("n", n), p = p, h = p < m.alpha, ci = new Pair<double, double> { first = double.NaN, second = double.NaN } };
        }

        /// <summary>Wilcoxon's rank-sum test, normal approximation with ties corrected.</summary>
        static O_testloc RankSum(Ranksum m)
        {
            double[] x = Sample(m.X, "first sample"), y = Sample(m.Y, "second sample");
            var all = x.Concat(y).ToArray();
            double n1 = x.Length, n2 = y.Length, n = n1 + n2, w = Ranks(all).Take(x.Length).Sum();
            double z = (w - n1 * (n + 1) / 2) / Math.Sqrt(n1 * n2 * (n + 1) / 12 - n1 * n2 * Ties(all) / (12 * n * (n - 1)));
            double p = Tail(m.t, Normal.CDF(0, 1, z));
            return new O_testloc { method = "Wilcoxon rank-sum test, normal approximation", statistic = Stat("ranksum", w), statistic2 = Stat("zval", z), p = p, h = p < m.alpha, ci = new Pair<double, double> { first = double.NaN, second = double.NaN } };
        }

        static O_testdisp VarTest(Vartest m)
        {
            var x = Sample(m.vec);
            int df = x.Length - 1;
            if (m.v <= 0) throw new InputException("the hypothesised variance must be positive");
            double chi = df * Var(x) / m.v, p = Tail(m.t, ChiSquared.CDF(df, chi)), a = m.t == TailtypeLR.both ? m.alpha / 2 : m.alpha;
            return new O_testdisp { method = "chi-square variance test", statistic = Stat("chisqstat", chi), p = p, h = p < m.alpha, ci = new Pair<double, double>
            {
                first = m.t == TailtypeLR.left ? 0 : df * Var(x) / ChiSquared.InvCDF(df, 1 - a),
                second = m.t == TailtypeLR.right ? double.PositiveInfinity : df * Var(x) / ChiSquared.InvCDF(df, a),
            } };
        }

        static O_testdisp VarTest2(Vartest2 m)
        {
            double[] x = Sample(m.v1, "first sample"), y = Sample(m.v2, "second sample");
            int d1 = x.Length - 1, d2 = y.Length - 1;
            double f = Var(x) / Var(y), p = Tail(m.t, FisherSnedecor.CDF(d1, d2, f)), a = m.t == TailtypeLR.both ? m.alpha / 2 : m.alpha;
            return new O_testdisp { method = "F test of two variances", statistic = Stat("fstat", f), p = p, h = p < m.alpha, ci = new Pair<double, double>
            {
                first = m.t == TailtypeLR.left ? 0 : f / FisherSnedecor.InvCDF(d1, d2, 1 - a),
                second = m.t == TailtypeLR.right ? double.PositiveInfinity : f / FisherSnedecor.InvCDF(d1, d2, a),
            } };
        }

        /// <summary>Bartlett's test of equal variances over the columns.</summary>
        static O_testdisp2 BarTest(Bartest m)
        {
            var g = Samples(m.X);
            int k = g.Count, n = g.Sum(x => x.Length);
            double pooled = g.Sum(x => (x.Length - 1) * Var(x)) / (n - k);
            double t = ((n - k) * Math.Log(pooled) - g.Sum(x => (x.Length - 1) * Math.Log(Var(x)))) / (1 + (g.Sum(x => 1.0 / (x.Length - 1)) - 1.0 / (n - k)) / (3 * (k - 1)));
            var result = new O_testdisp2 { method = "Bartlett's test", dim = (ulong)(k - 1), statistic = new Pair<string, List<double>> { first = "chisqstat", second = new List<double> { t } } };
            result.probabilities.Add(1 - ChiSquared.CDF(k - 1, t));
            if (result.probabilities[0] < m.alpha) result.warnings.Add("variances differ at the level asked");
            return result;
        }

        /// <summary>Chi-square goodness of fit to a normal with the sample's mean and deviation; bins with fewer than emin expected are merged.</summary>
        static O_chi2gof Chi2Gof(Chi2gof m)
        {
            var x = Sample(m.X);
            int n = x.Length, bins = (int)Math.Max(3, m.nbins);
            double mean = x.Average(), sd = Math.Sqrt(Var(x)), lo = x.Min(), width = (x.Max() - lo) / bins;
            var edges = Enumerable.Range(0, bins + 1).Select(i => lo + i * width).ToList();
            var observed = Enumerable.Range(0, bins).Select(i => (double)x.Count(v => v >= edges[i] && (v < edges[i + 1] || i == bins - 1))).ToList();
            var expected = Enumerable.Range(0, bins).Select(i => n * (Normal.CDF(mean, sd, i == bins - 1 ? double.PositiveInfinity : edges[i + 1]) - Normal.CDF(mean, sd, i == 0 ? double.NegativeInfinity : edges[i]))).ToList();
            for (int i; expected.Count > 1 && (i = expected.FindIndex(e => e < m.emin)) >= 0;)
            {
                int j = i == expected.Count - 1 ? i - 1 : i + 1, keep = Math.Min(i, j);
                expected[keep] = expected[i] + expected[j];
                observed[keep] = observed[i] + observed[j];
                expected.RemoveAt(keep + 1);
                observed.RemoveAt(keep + 1);
                edges.RemoveAt(keep + 1);
            }
            int df = expected.Count - 3;
            if (df < 1) throw new InputException("too few bins left once bins with fewer than emin expected are merged");
            double chi = Enumerable.Range(0, expected.Count).Sum(i => Math.Pow(observed[i] - expected[i], 2) / expected[i]), p = 1 - ChiSquared.CDF(df, chi);
            return new O_chi2gof { method = "chi-square goodness of fit to a normal distribution", statistic = Stat("chi2stat", chi), df = (ulong)df, p = p, h = p < m.alpha, edges = edges, expected = expected, observed = observed.Select(v => (ulong)v).ToList() };
        }

        static O_testdist JbTest(Jbtest m)
        {
            var x = Sample(m.v);
            double mean = x.Average(), m2 = x.Average(v => Math.Pow(v - mean, 2));
            double s = x.Average(v => Math.Pow(v - mean, 3)) / Math.Pow(m2, 1.5), k = x.Average(v => Math.Pow(v - mean, 4)) / (m2 * m2);
            double jb = x.Length / 6.0 * (s * s + (k - 3) * (k - 3) / 4), p = 1 - ChiSquared.CDF(2, jb);
            return new O_testdist { method = "Jarque-Bera test, asymptotic chi-square", statistic = Stat("jbstat", jb), p = p, h = p < m.alpha };
        }

        /// <summary>The Kolmogorov-Smirnov p-value of a distance d at effective size n (asymptotic), for the tail asked.</summary>
        static double KsP(double d, double n, TailtypeSL tail)
        {
            if (tail != TailtypeSL.unequal) return Math.Exp(-2 * n * d * d);
            double lambda = (Math.Sqrt(n) + 0.12 + 0.11 / Math.Sqrt(n)) * d;
            return Math.Max(0, Math.Min(1, 2 * Enumerable.Range(1, 100).Sum(k => (k % 2 == 1 ? 1 : -1) * Math.Exp(-2 * k * k * lambda * lambda))));
        }

        /// <summary>The distance the tail asks for between two distribution functions, at the points given.</summary>
        static double KsD(IEnumerable<double> points, Func<double, double> f1, Func<double, double> f1Before, Func<double, double> f2, TailtypeSL tail) =>
            points.Max(v => tail == TailtypeSL.larger ? f1(v) - f2(v) : tail == TailtypeSL.smaller ? f2(v) - f1Before(v) : Math.Max(f1(v) - f2(v), f2(v) - f1Before(v)));

        static O_testdist KsTest(Kstest m)
        {
            var x = Sample(m.v).OrderBy(v => v).ToArray();
            int n = x.Length;
            double d = KsD(x, v => x.Count(u => u <= v) / (double)n, v => x.Count(u => u < v) / (double)n, v => Normal.CDF(0, 1, v), m.t), p = KsP(d, n, m.t);
            return new O_testdist { method = "Kolmogorov-Smirnov test against the standard normal, asymptotic p", statistic = Stat("ksstat", d), p = p, h = p < m.alpha };
        }

        static O_testdist KsTest2(Kstest2 m)
        {
            double[] x = Sample(m.v1, "first sample"), y = Sample(m.v2, "second sample");
            Func<double[], Func<double, double>> ecdf = s => v => s.Count(u => u <= v) / (double)s.Length;
            double d = KsD(x.Concat(y), ecdf(x), ecdf(x), ecdf(y), m.t), p = KsP(d, x.Length * y.Length / (double)(x.Length + y.Length), m.t);
            return new O_testdist { method = "two-sample Kolmogorov-Smirnov test, asymptotic p", statistic = Stat("ks2stat", d), p = p, h = p < m.alpha };
        }

        /// <summary>An ANOVA table row: SS, df, MS, F (or chi-square) and p; NaN where a row has none.</summary>
        static double[] Row(double ss, double df, double f = double.NaN, double p = double.NaN) => new[] { ss, df, df > 0 ? ss / df : double.NaN, f, p };

        static pn.Matrix<double> Tbl(params double[][] rows) => Bond(M.Build.DenseOfRowArrays(rows));

        /// <summary>One-way ANOVA over the columns (groups), classical or Kruskal-Wallis on ranks.</summary>
        static O_onewayanova Anova1(Anova1 m)
        {
            var g = Samples(m.X);
            int k = g.Count, n = g.Sum(x => x.Length);
            var all = g.SelectMany(x => x).ToArray();
            bool kw = m.method == AnovaMethod.kruskalwallis;
            if (kw)
            {
                var ranks = Ranks(all);
                g = g.Select((x, i) => ranks.Skip(g.Take(i).Sum(y => y.Length)).Take(x.Length).ToArray()).ToList();
                all = ranks;
            }
            double grand = all.Average(), between = g.Sum(x => x.Length * Math.Pow(x.Average() - grand, 2)), total = all.Sum(v => Math.Pow(v - grand, 2)), within = total - between;
            double stat = kw ? between / (total / (n - 1)) : between / (k - 1) / (within / (n - k));
            double p = 1 - (kw ? ChiSquared.CDF(k - 1, stat) : FisherSnedecor.CDF(k - 1, n - k, stat));
            return new O_onewayanova
            {
                method = kw ? "Kruskal-Wallis test on ranks" : "one-way ANOVA",
                tbl = Tbl(Row(between, k - 1, stat, p), Row(within, n - k), Row(total, n - 1)),
                means = new Pair<string, List<double>> { first = kw ? "mean ranks" : "means", second = g.Select(x => x.Average()).ToList() },
                n = g.Select(x => (ulong)x.Length).ToList(), df = (ulong)(n - k), mse = within / (n - k), rmse = Math.Sqrt(within / (n - k)),
                statistic = Stat(kw ? "chi2" : "F", stat),
            };
        }

        /// <summary>The rows of a matrix in blocks of reps rows: cell (block, column) holds reps values.</summary>
        static (M x, int blocks) Blocked(pn.Matrix<double> m, ulong reps)
        {
            var x = Data(m);
            int r = (int)Math.Max(1, reps);
            if (x.ColumnCount < 2 || x.RowCount % r != 0 || x.RowCount / r < 2) throw new InputException($"need two or more columns and a whole number (two or more) of blocks of {r} rows");
            return (x, x.RowCount / r);
        }

        /// <summary>Two-way ANOVA: columns, rows (blocks of rep_size rows), interaction when rep_size > 1.</summary>
        static O_twowayanova Anova2(Anova2 m)
        {
            var (x, a) = Blocked(m.X, m.rep_size);
            int b = x.ColumnCount, r = (int)Math.Max(1, m.rep_size), n = x.RowCount * b;
            double grand = x.Enumerate().Average();
            Func<int, int, double> cell = (i, j) => Enumerable.Range(i * r, r).Average(t => x[t, j]);
            double ssc = a * r * Enumerable.Range(0, b).Sum(j => Math.Pow(x.Column(j).Average() - grand, 2));
            double ssr = b * r * Enumerable.Range(0, a).Sum(i => Math.Pow(Enumerable.Range(0, b).Average(j => cell(i, j)) - grand, 2));
            double sst = x.Enumerate().Sum(v => Math.Pow(v - grand, 2));
            double ssi = r > 1 ? r * Enumerable.Range(0, a).Sum(i => Enumerable.Range(0, b).Sum(j => cell(i, j) * cell(i, j))) - n * grand * grand - ssc - ssr : double.NaN;
            double sse = sst - ssc - ssr - (r > 1 ? ssi : 0), dfe = r > 1 ? a * b * (r - 1) : (a - 1) * (b - 1), mse = sse / dfe;
            Func<double, double, double[]> effect = (ss, df) => Row(ss, df, ss / df / mse, 1 - FisherSnedecor.CDF(df, dfe, ss / df / mse));
            var columns = effect(ssc, b - 1);
            return new O_twowayanova
            {
                method = r > 1 ? $"two-way ANOVA, {r} replicates per cell" : "two-way ANOVA, one value per cell",
                tbl = Tbl(columns, effect(ssr, a - 1), r > 1 ? effect(ssi, (a - 1) * (b - 1)) : Row(double.NaN, 0), Row(sse, dfe), Row(sst, n - 1)),
                sigmasq = mse, coln = (ulong)b, rown = (ulong)a, p = columns[4], df = (ulong)dfe,
            };
        }

        /// <summary>Friedman's test of the columns, ranked within each block of rep_size rows.</summary>
        static O_friedman Friedman(Friedman m)
        {
            var (x, a) = Blocked(m.X, m.rep_size);
            int b = x.ColumnCount, r = (int)Math.Max(1, m.rep_size);
            var ranks = M.Build.Dense(x.RowCount, b);
            for (int i = 0; i < a; i++)
            {
                var block = Ranks(Enumerable.Range(i * r, r).SelectMany(t => x.Row(t).ToArray()).ToArray());
                for (int t = 0; t < r * b; t++) ranks[i * r + t / b, t % b] = block[t];
            }
            double grand = ranks.Enumerate().Average(), ssc = a * r * Enumerable.Range(0, b).Sum(j => Math.Pow(ranks.Column(j).Average() - grand, 2));
            double sst = ranks.Enumerate().Sum(v => Math.Pow(v - grand, 2)), sigma = sst / (x.RowCount * b - a);
            double q = ssc / sigma, p = 1 - ChiSquared.CDF(b - 1, q);
            return new O_friedman
            {
                method = "Friedman's test",
                tbl = Tbl(Row(ssc, b - 1, q, p), Row(sst - ssc, x.RowCount * b - a - (b - 1)), Row(sst, x.RowCount * b - 1)),
                n = (ulong)a, reps = (ulong)r, meanranks = Enumerable.Range(0, b).Select(j => ranks.Column(j).Average()).ToList(), sigma = Math.Sqrt(sigma),
            };
        }

        /// <summary>Levene's test on absolute deviations from the group means; NaN (blank) values are left out.</summary>
        static O_levene Levene(Levene m)
        {
            var z = m.data.Zip(m.groups, (v, g) => (v, g)).Where(p => !double.IsNaN(p.v)).GroupBy(p => p.g, p => p.v)
                .Select(g => { double mean = g.Average(); return g.Select(v => Math.Abs(v - mean)).ToArray(); }).ToList();
            if (z.Count < 2 || z.Any(g => g.Length < 2)) throw new InputException("Levene's test needs two or more groups of two or more values");
            int n = z.Sum(g => g.Length), k = z.Count;
            double mean = z.SelectMany(g => g).Average();
            double between = z.Sum(g => g.Length * Math.Pow(g.Average() - mean, 2)), within = z.Sum(g => (g.Length - 1) * Var(g));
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
