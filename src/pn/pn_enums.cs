namespace pn
{
    using Bond;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum AnovaMethod
    {
        classical = 1,
        kruskalwallis = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum CorFuncType
    {
        acf = 1,
        pacf = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Family
    {
        binomial = 1,
        gaussian = 2,
        gamma = 3,
        inverse_gaussian = 4,
        poisson = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum GarchMcmcSpec
    {
        p1q1 = 1,
        p2q1 = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum JohansenModel
    {
        H = 0,
        HS = 1,
        H1 = 2,
        H1S = 3,
        H2 = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum JohansenTestType
    {
        Trace = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Kind
    {
        DFLT = 1,
        OLS = 3,
        OLST = 4,
        RIDGE = 5,
        LASSO = 6,
        LAD = 7,
        CCA = 8,
        PLSR = 9,
        SVD = 10,
        NMF = 11,
        PCA = 12,
        QR = 13,
        FACTAN = 14,
        GLM = 15,
        R_HUBER = 16,
        R_RAMSAY = 17,
        R_ANDREW = 18,
        R_TUKEY = 19,
        HTFRDMAN = 20,
        HTANOVA1 = 21,
        HTANOVA2 = 22,
        HTCHI2GOF = 23,
        HTDISP = 24,
        HTDISP2 = 25,
        HTDIST = 26,
        HTLOC = 27,
        HTSIGNRANK = 28,
        HTSIGNTEST = 29,
        HTTTEST = 30,
        HTZTEST = 31,
        HTRANKSUM = 32,
        HTKSTEST = 33,
        HTKSTEST2 = 34,
        HTJBTEST = 35,
        HTVARTEST = 36,
        HTVARTEST2 = 37,
        HTBARTTEST = 38,
        HTLEVENE = 39,
        ENCODE_ONEHOT = 40,
        SCALING = 41,
        STANDARDIZE = 42,
        MINMAX = 43,
        BOXCOX = 44,
        YEOJOHNSON = 45,
        LNRETS = 46,
        JOHANSENCOINT = 47,
        IMPUTE = 48,
        SMOOTH = 51,
        HPFILTER = 52,
        AR = 53,
        GARCH = 54,
        CVLASSO = 55,
        CVRIDGE = 56,
        GARCHMCMC = 57,
        STOVOL = 58,
        ACF = 59,
        PACF = 60,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Link
    {
        canonical = 1,
        c_log_log = 2,
        identity = 3,
        inv_mu_sq = 4,
        logit = 5,
        log = 6,
        log_log = 7,
        probit = 8,
        reciprocal = 9,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum MethodImpute
    {
        fill_value = 1,
        fill_mean = 2,
        locf = 3,
        fill_regress = 4,
        remove_rows = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum MethodOpt
    {
        NELDERMEAD = 1,
        SBPLX = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum MethodReg
    {
        NONE = 1,
        OLS = 2,
        RIDGE = 3,
        LASSO = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum MethodSmooth
    {
        HP = 1,
        MOVAVG = 2,
        POLY = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum NmfMethod
    {
        ALS = 1,
        KL = 2,
        LS = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum ProcrustesType
    {
        oblique = 1,
        orthogonal = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Reason
    {
        dflt = 1,
        ping = 2,
        work = 3,
        cancel = 4,
        fetch = 5,
        info = 6,
        freemem = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum RobustType
    {
        andrew = 1,
        huber = 2,
        ramsay = 3,
        tukey = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum RotationType
    {
        none = 1,
        orthomax = 2,
        varimax = 3,
        quartimax = 4,
        equamax = 5,
        parsimax = 6,
        procrustes = 7,
        promax = 8,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum ScoresType
    {
        wls = 1,
        regression = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Status
    {
        dflt = 1,
        waiting = 2,
        working = 3,
        completed = 4,
        cancelled = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum StovolSpec
    {
        sv1 = 1,
        sv2 = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum SvdMethod
    {
        Jacobi = 1,
        BDC = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum TailtypeLR
    {
        both = 1,
        right = 2,
        left = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum TailtypeSL
    {
        unequal = 1,
        smaller = 2,
        larger = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("gbc", "0.12.1.0")]
    public enum Xtype
    {
        data_matrix = 1,
    }
}
