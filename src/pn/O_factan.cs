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
    public class O_factan : ModelOut
    {
        [Id(0)] public Matrix<Double> Lam { get; set; }
        [Id(1)] public Matrix<Double> T { get; set; }
        [Id(2)] public Matrix<Double> F { get; set; }
        [Id(3)] public List<Double> psi { get; set; }
        [Id(4)] public Double loglik { get; set; }
        [Id(5)] public uint df { get; set; }
        [Id(6)] public Pair<String, Double> statistic { get; set; }
        [Id(7)] public Double p { get; set; }
        public O_factan() : this("pn.O_factan", "O_factan") {}

        protected O_factan(string fullName, string name)
        {
            Lam = new Matrix<Double>();
            T = new Matrix<Double>();
            F = new Matrix<Double>();
            psi = new List<Double>();
            statistic = new Pair<String, Double>();
        }
    }
}
