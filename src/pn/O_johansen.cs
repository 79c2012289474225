using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_johansen_block
    {
        [Id(0)] public ulong coint_rank { get; set; }
        [Id(1)] public Matrix<Double> A { get; set; }
        [Id(2)] public List<Pair<String, Matrix<Double>>> Bs { get; set; }
        [Id(3)] public Matrix<Double> rho0 { get; set; }
        [Id(4)] public Matrix<Double> gam0 { get; set; }
        [Id(5)] public Matrix<Double> rho1 { get; set; }
        [Id(6)] public Matrix<Double> gam1 { get; set; }
        [Id(7)] public Matrix<Double> residuals { get; set; }
        [Id(8)] public Matrix<Double> covariance { get; set; }
        [Id(9)] public Matrix<Double> eigenvector { get; set; }
        [Id(10)] public Double eigenvalue { get; set; }
        [Id(11)] public Double restricted_loglik { get; set; }
        [Id(12)] public Double unrestricted_loglik { get; set; }
        public O_johansen_block() : this("pn.O_johansen_block", "O_johansen_block") {}

        protected O_johansen_block(string fullName, string name)
        {
            A = new Matrix<Double>();
            Bs = new List<Pair<String, Matrix<Double>>>();
            rho0 = new Matrix<Double>();
            gam0 = new Matrix<Double>();
            rho1 = new Matrix<Double>();
            gam1 = new Matrix<Double>();
            residuals = new Matrix<Double>();
            covariance = new Matrix<Double>();
            eigenvector = new Matrix<Double>();
        }
    }

    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_johansen : ModelOut
    {
        [Id(0)] public String specification { get; set; } = "";
        [Id(1)] public List<ulong> ranks { get; set; }
        [Id(2)] public List<Boolean> decisions { get; set; }
        [Id(3)] public List<Double> test_statistics { get; set; }
        [Id(4)] public List<Double> p_values { get; set; }
        [Id(5)] public List<Double> eigenvalues { get; set; }
        [Id(6)] public Matrix<Double> X { get; set; }
        [Id(7)] public List<O_johansen_block> johansen_blocks { get; set; }
        [Id(8)] public List<String> labels { get; set; }
        public O_johansen() : this("pn.O_johansen", "O_johansen") {}

        protected O_johansen(string fullName, string name)
        {
            ranks = new List<ulong>();
            decisions = new List<Boolean>();
            test_statistics = new List<Double>();
            p_values = new List<Double>();
            eigenvalues = new List<Double>();
            X = new Matrix<double>();
            johansen_blocks = new List<O_johansen_block>();
            labels = new List<string>();
        }
    }
}
