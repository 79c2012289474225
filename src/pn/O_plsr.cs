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
    public class O_plsr : ModelOut
    {
        [Id(0)] public Matrix<Double> x_loadings { get; set; }
        [Id(1)] public Matrix<Double> y_loadings { get; set; }
        [Id(2)] public Matrix<Double> x_scores { get; set; }
        [Id(3)] public Matrix<Double> y_scores { get; set; }
        [Id(4)] public Matrix<Double> beta { get; set; }
        [Id(5)] public Matrix<Double> weights { get; set; }
        [Id(6)] public Matrix<Double> t2 { get; set; }
        [Id(7)] public Matrix<Double> pct_var { get; set; }
        [Id(8)] public Matrix<Double> x_residuals { get; set; }
        [Id(9)] public Matrix<Double> y_residuals { get; set; }
        [Id(10)] public List<String> x_labels { get; set; }
        [Id(11)] public List<String> y_labels { get; set; }
        public O_plsr() : this("pn.O_plsr", "O_plsr") {}

        protected O_plsr(string fullName, string name)
        {
            x_loadings = new Matrix<Double>();
            y_loadings = new Matrix<Double>();
            x_scores = new Matrix<Double>();
            y_scores = new Matrix<Double>();
            beta = new Matrix<Double>();
            weights = new Matrix<Double>();
            t2 = new Matrix<Double>();
            pct_var = new Matrix<Double>();
            x_residuals = new Matrix<Double>();
            y_residuals = new Matrix<Double>();
            x_labels = new List<String>();
            y_labels = new List<String>();
        }
    }
}
