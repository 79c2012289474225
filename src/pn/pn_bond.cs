using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.Tag;

namespace pn
{
    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Factan : ModelSpec
    {

        public Factan() : this("pn.Factan", "Factan") {}

        protected Factan(string fullName, string name)
        {
            M = new Matrix<double>();
            t = Xtype.data_matrix;
            rotation = RotationType.orthomax;
            procrustes_spec = new ProcrustesSpec();
            scores = ScoresType.wls;
        }

        [Id(0)] public Matrix<double> M { get; set; }
        [Id(1)] public uint k { get; set; }
        [Id(2)] public Xtype t { get; set; }
        [Id(3)] public RotationType rotation { get; set; }
        [Id(4)] public ProcrustesSpec procrustes_spec { get; set; }
        [Id(5)] public ScoresType scores { get; set; }
        [Id(6), Type(typeof(nullable<double>))] public double? opt_power { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Glm : ModelSpec
    {

        public Glm() : this("pn.Glm", "Glm") {}

        protected Glm(string fullName, string name)
        {
            Y = new Matrix<double>();
            X = new Matrix<double>();
            add_intercept = true;
            family = Family.gaussian;
            link = Link.identity;
            y_labels = new List<string>();
            x_labels = new List<string>();
        }

        [Id(0)] public Matrix<double> Y { get; set; }
        [Id(1)] public Matrix<double> X { get; set; }
        [Id(2)] public bool add_intercept { get; set; }
        [Id(3)] public Family family { get; set; }
        [Id(4)] public Link link { get; set; }
        [Id(5)] public List<string> y_labels { get; set; }
        [Id(6)] public List<string> x_labels { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Anova1 : ModelSpec
    {

        public Anova1() : this("pn.Anova1", "Anova1") {}

        protected Anova1(string fullName, string name)
        {
            X = new Matrix<double>();
            method = AnovaMethod.classical;
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1), Type(typeof(nullable<List<string>>))] public List<string> opt_groups { get; set; }
        [Id(2)] public AnovaMethod method { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Anova2 : ModelSpec
    {

        public Anova2() : this("pn.Anova2", "Anova2") {}

        protected Anova2(string fullName, string name)
        {
            X = new Matrix<double>();
            rep_size = 1ul;
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public ulong rep_size { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Levene : ModelSpec
    {

        public Levene() : this("pn.Levene", "Levene") {}

        protected Levene(string fullName, string name)
        {
            data = new List<double>();
            groups = new List<string>();
        }

        [Id(0)] public List<double> data { get; set; }
        [Id(1)] public List<string> groups { get; set; }
        [Id(2)] public double alpha { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Friedman : ModelSpec
    {

        public Friedman() : this("pn.Friedman", "Friedman") {}

        protected Friedman(string fullName, string name)
        {
            X = new Matrix<double>();
            rep_size = 1ul;
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public ulong rep_size { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Ranksum : ModelSpec
    {

        public Ranksum() : this("pn.Ranksum", "Ranksum") {}

        protected Ranksum(string fullName, string name)
        {
            X = new List<double>();
            Y = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> X { get; set; }
        [Id(1)] public List<double> Y { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Signrank : ModelSpec
    {

        public Signrank() : this("pn.Signrank", "Signrank") {}

        protected Signrank(string fullName, string name)
        {
            v = new List<double>();
            mY = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public List<double> mY { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Signtest : ModelSpec
    {

        public Signtest() : this("pn.Signtest", "Signtest") {}

        protected Signtest(string fullName, string name)
        {
            v = new List<double>();
            mY = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public List<double> mY { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Ztest : ModelSpec
    {

        public Ztest() : this("pn.Ztest", "Ztest") {}

        protected Ztest(string fullName, string name)
        {
            v = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public double m { get; set; }
        [Id(2)] public double sig { get; set; }
        [Id(3)] public double alpha { get; set; }
        [Id(4)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Ttest : ModelSpec
    {

        public Ttest() : this("pn.Ttest", "Ttest") {}

        protected Ttest(string fullName, string name)
        {
            v = new List<double>();
            mY = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public List<double> mY { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Vartest : ModelSpec
    {

        public Vartest() : this("pn.Vartest", "Vartest") {}

        protected Vartest(string fullName, string name)
        {
            vec = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> vec { get; set; }
        [Id(1)] public double v { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Vartest2 : ModelSpec
    {

        public Vartest2() : this("pn.Vartest2", "Vartest2") {}

        protected Vartest2(string fullName, string name)
        {
            v1 = new List<double>();
            v2 = new List<double>();
            t = TailtypeLR.both;
        }

        [Id(0)] public List<double> v1 { get; set; }
        [Id(1)] public List<double> v2 { get; set; }
        [Id(3)] public double alpha { get; set; }
        [Id(4)] public TailtypeLR t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Bartest : ModelSpec
    {

        public Bartest() : this("pn.Bartest", "Bartest") {}

        protected Bartest(string fullName, string name)
        {
            X = new Matrix<double>();
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public double alpha { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Chi2gof : ModelSpec
    {

        public Chi2gof() : this("pn.Chi2gof", "Chi2gof") {}

        protected Chi2gof(string fullName, string name)
        {
            X = new List<double>();
        }

        [Id(0)] public List<double> X { get; set; }
        [Id(1)] public ulong nbins { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public ulong emin { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Kstest : ModelSpec
    {

        public Kstest() : this("pn.Kstest", "Kstest") {}

        protected Kstest(string fullName, string name)
        {
            v = new List<double>();
            t = TailtypeSL.unequal;
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public double alpha { get; set; }
        [Id(2)] public TailtypeSL t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Kstest2 : ModelSpec
    {

        public Kstest2() : this("pn.Kstest2", "Kstest2") {}

        protected Kstest2(string fullName, string name)
        {
            v1 = new List<double>();
            v2 = new List<double>();
            t = TailtypeSL.unequal;
        }

        [Id(0)] public List<double> v1 { get; set; }
        [Id(1)] public List<double> v2 { get; set; }
        [Id(2)] public double alpha { get; set; }
        [Id(3)] public TailtypeSL t { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Jbtest : ModelSpec
    {

        public Jbtest() : this("pn.Jbtest", "Jbtest") {}

        protected Jbtest(string fullName, string name)
        {
            v = new List<double>();
        }

        [Id(0)] public List<double> v { get; set; }
        [Id(1)] public double alpha { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Scaling : ModelSpec
    {

        public Scaling() : this("pn.Scaling", "Scaling") {}

        protected Scaling(string fullName, string name)
        {
            X = new Matrix<double>();
            labels = new List<string>();
            lambdas = new List<double>();
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public List<string> labels { get; set; }
        [Id(2), Type(typeof(nullable<double>))] public double? lb { get; set; }
        [Id(3), Type(typeof(nullable<double>))] public double? ub { get; set; }
        [Id(4)] public List<double> lambdas { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Smoothing : ModelSpec
    {

        public Smoothing() : this("pn.Smoothing", "Smoothing") {}

        protected Smoothing(string fullName, string name)
        {
            X = new Matrix<double>();
            method = MethodSmooth.HP;
            labels = new List<string>();
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public MethodSmooth method { get; set; }
        [Id(2)] public List<string> labels { get; set; }
        [Id(3)] public uint movavg_n { get; set; }
        [Id(4)] public uint poly_n { get; set; }
        [Id(5)] public uint hp_n { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class Impute : ModelSpec
    {

        public Impute() : this("pn.Impute", "Impute") {}

        protected Impute(string fullName, string name)
        {
            X = new Matrix<double>();
            meth_impute = MethodImpute.fill_mean;
            method_reg = MethodReg.OLS;
            labels = new List<string>();
        }

        [Id(0)] public Matrix<double> X { get; set; }
        [Id(1)] public MethodImpute meth_impute { get; set; }
        [Id(2), Type(typeof(nullable<double>))] public double? fill_value { get; set; }
        [Id(3)] public MethodReg method_reg { get; set; }
        [Id(4)] public double lambda { get; set; }
        [Id(5)] public double alpha { get; set; }
        [Id(6)] public List<string> labels { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class ModelOut
    {

        public ModelOut() : this("pn.ModelOut", "ModelOut") {}

        protected ModelOut(string fullName, string name)
        {
            kind = Kind.DFLT;
            source = "";
            method = "";
            warnings = new List<string>();
        }

        [Id(0)] public Kind kind { get; set; }
        [Id(1)] public uint engine_cpu_time { get; set; }
        [Id(2)] public string source { get; set; }
        [Id(3)] public string method { get; set; }
        [Id(4)] public List<string> warnings { get; set; }
        [Id(5), Type(typeof(nullable<string>))] public string error { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_Stub : ModelOut
    {
        public O_Stub() {}
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_encodeonehot : ModelOut
    {

        public O_encodeonehot() : this("pn.O_encodeonehot", "O_encodeonehot") {}

        protected O_encodeonehot(string fullName, string name)
        {
            sparse_container = new List<Pair<string, List<ulong>>>();
            dense_container = new Pair<List<string>, Matrix<double>>();
        }

        [Id(0)] public List<Pair<string, List<ulong>>> sparse_container { get; set; }
        [Id(1)] public Pair<List<string>, Matrix<double>> dense_container { get; set; }
        [Id(2)] public ulong num_rows { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_matrix : ModelOut
    {

        public O_matrix() : this("pn.O_matrix", "O_matrix") {}

        protected O_matrix(string fullName, string name)
        {
            M = new Matrix<double>();
            N = new Matrix<double>();
            labels = new List<string>();
        }

        [Id(0)] public Matrix<double> M { get; set; }
        [Id(1)] public Matrix<double> N { get; set; }
        [Id(2)] public List<string> labels { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_ar : ModelOut
    {

        public O_ar() : this("pn.O_ar", "O_ar") {}

        protected O_ar(string fullName, string name)
        {
            yh = new Matrix<double>();
            coeffs = new Matrix<double>();
        }

        [Id(0)] public Matrix<double> yh { get; set; }
        [Id(1)] public Matrix<double> coeffs { get; set; }
        [Id(2)] public double mse { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_autocor : ModelOut
    {

        public O_autocor() : this("pn.O_autocor", "O_autocor") {}

        protected O_autocor(string fullName, string name)
        {
            cors = new List<double>();
            bounds = new Pair<double, double>();
            lags = new List<uint>();
        }

        [Id(0)] public List<double> cors { get; set; }
        [Id(1)] public Pair<double, double> bounds { get; set; }
        [Id(2)] public List<uint> lags { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_lm : ModelOut
    {

        public O_lm() : this("pn.O_lm", "O_lm") {}

        protected O_lm(string fullName, string name)
        {
            yh = new List<double>();
            results_block = new Matrix<double>();
            y_labels = new List<string>();
            x_labels = new List<string>();
            resid = new List<double>();
            resid_student = new List<double>();
            hat = new List<double>();
            dffits = new List<double>();
            dfbetas = new Matrix<double>();
        }

        [Id(0)] public List<double> yh { get; set; }
        [Id(1)] public Matrix<double> results_block { get; set; }
        [Id(2)] public List<string> y_labels { get; set; }
        [Id(3)] public List<string> x_labels { get; set; }
        [Id(4)] public double rse { get; set; }
        [Id(5)] public ulong df { get; set; }
        [Id(6)] public double rsq { get; set; }
        [Id(7)] public double rsq_adj { get; set; }
        [Id(8)] public double f_stat { get; set; }
        [Id(9)] public double f_prob { get; set; }
        [Id(10)] public double dw { get; set; }
        [Id(11)] public List<double> resid { get; set; }
        [Id(12)] public List<double> resid_student { get; set; }
        [Id(13)] public List<double> hat { get; set; }
        [Id(14)] public List<double> dffits { get; set; }
        [Id(15)] public Matrix<double> dfbetas { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_garch : ModelOut
    {

        public O_garch() : this("pn.O_garch", "O_garch") {}

        protected O_garch(string fullName, string name)
        {
            coeff = new List<double>();
            serr = new List<double>();
            tstat = new List<double>();
            pval = new List<double>();
            vol = new List<double>();
            coeff_tag = new List<string>();
        }

        [Id(0)] public List<double> coeff { get; set; }
        [Id(1)] public List<double> serr { get; set; }
        [Id(2)] public List<double> tstat { get; set; }
        [Id(3)] public List<double> pval { get; set; }
        [Id(4)] public List<double> vol { get; set; }
        [Id(5)] public List<string> coeff_tag { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_ridge : ModelOut
    {

        public O_ridge() : this("pn.O_ridge", "O_ridge") {}

        protected O_ridge(string fullName, string name)
        {
            coeffs = new List<double>();
            yh = new List<double>();
            y_labels = new List<string>();
            x_labels = new List<string>();
        }

        [Id(0)] public List<double> coeffs { get; set; }
        [Id(1)] public List<double> yh { get; set; }
        [Id(2)] public double mse { get; set; }
        [Id(3)] public double alpha { get; set; }
        [Id(4)] public List<string> y_labels { get; set; }
        [Id(5)] public List<string> x_labels { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_garchmcmc : ModelOut
    {

        public O_garchmcmc() : this("pn.O_garchmcmc", "O_garchmcmc") {}

        protected O_garchmcmc(string fullName, string name)
        {
            coeff = new List<double>();
            serr = new List<double>();
            spec = GarchMcmcSpec.p1q1;
            coeff_tag = new List<string>();
            vol = new List<double>();
        }

        [Id(0)] public List<double> coeff { get; set; }
        [Id(1)] public List<double> serr { get; set; }
        [Id(2)] public GarchMcmcSpec spec { get; set; }
        [Id(3)] public List<string> coeff_tag { get; set; }
        [Id(4)] public List<double> vol { get; set; }
        [Id(5)] public bool cancelled_or_timedout { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_stovol : ModelOut
    {

        public O_stovol() : this("pn.O_stovol", "O_stovol") {}

        protected O_stovol(string fullName, string name)
        {
            coeff = new List<double>();
            serr = new List<double>();
            spec = StovolSpec.sv1;
            coeff_tag = new List<string>();
            vol = new List<double>();
        }

        [Id(0)] public List<double> coeff { get; set; }
        [Id(1)] public List<double> serr { get; set; }
        [Id(2)] public StovolSpec spec { get; set; }
        [Id(3)] public List<string> coeff_tag { get; set; }
        [Id(4)] public List<double> vol { get; set; }
        [Id(5)] public bool cancelled_or_timedout { get; set; }
    }

    [GeneratedCode("gbc", "0.12.1.0")]
    [Schema]
    public class O_cvridge : O_ridge
    {

        public O_cvridge() : this("pn.O_cvridge", "O_cvridge") {}

        protected O_cvridge(string fullName, string name)
        {
            alpha_path = new List<double>();
            mse_grid = new Matrix<double>();
            reg_path = new Matrix<double>();
        }

        [Id(0)] public List<double> alpha_path { get; set; }
        [Id(1)] public Matrix<double> mse_grid { get; set; }
        [Id(2)] public Matrix<double> reg_path { get; set; }
        [Id(3)] public bool cancelled_or_timedout { get; set; }
    }
}
