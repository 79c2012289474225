using System;
using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_nmf : ModelOut
    {
        [Id(0)] public Matrix<Double> W { get; set; }
        [Id(1)] public Matrix<Double> H { get; set; }
        [Id(2)] public Double rmse { get; set; }
        public O_nmf() : this("pn.O_nmf", "O_nmf") {}

        protected O_nmf(string fullName, string name)
        {
            W = new Matrix<Double>();
            H = new Matrix<Double>();
        }
    }
}
