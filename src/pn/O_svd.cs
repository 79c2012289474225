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
    public class O_svd : ModelOut
    {
        [Id(0)] public Matrix<Double> U { get; set; }
        [Id(1)] public List<Double> S { get; set; }
        [Id(2)] public Matrix<Double> V { get; set; }
        public O_svd() : this("pn.O_svd", "O_svd") {}

        protected O_svd(string fullName, string name)
        {
            U = new Matrix<Double>();
            S = new List<Double>();
            V = new Matrix<Double>();
        }
    }
}
