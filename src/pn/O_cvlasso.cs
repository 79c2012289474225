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
    public class O_cvlasso : O_lasso
    {
        [Id(0)] public List<Double> lambda_path { get; set; }
        [Id(1)] public Matrix<Double> mse_grid { get; set; }
        [Id(2)] public Matrix<Double> reg_path { get; set; }
        [Id(3)] public bool cancelled_or_timedout { get; set; }
        public O_cvlasso() : this("pn.O_cvlasso", "O_cvlasso") {}

        protected O_cvlasso(string fullName, string name)
        {
            lambda_path = new List<Double>();
            mse_grid = new Matrix<Double>();
            reg_path = new Matrix<Double>();
        }
    }
}
