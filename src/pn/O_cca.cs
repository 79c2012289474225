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
    public class O_cca : ModelOut
    {
        [Id(0)] public Matrix<Double> A { get; set; }
        [Id(1)] public Matrix<Double> B { get; set; }
        [Id(2)] public Matrix<Double> U { get; set; }
        [Id(3)] public Matrix<Double> V { get; set; }
        [Id(4)] public List<Double> r { get; set; }
        [Id(5)] public List<Int32> df1 { get; set; }
        [Id(6)] public List<Int32> df2 { get; set; }
        [Id(7)] public List<Double> F { get; set; }
        [Id(8)] public List<Double> pF { get; set; }
        [Id(9)] public List<Double> chisq { get; set; }
        [Id(10)] public List<Double> pchisq { get; set; }
        [Id(11)] public List<Double> wilks { get; set; }
        [Id(12)] public List<String> x_labels { get; set; }
        [Id(13)] public List<String> y_labels { get; set; }
        public O_cca() : this("pn.O_cca", "O_cca") {}

        protected O_cca(string fullName, string name)
        {
            A = new Matrix<Double>();
            B = new Matrix<Double>();
            U = new Matrix<Double>();
            V = new Matrix<Double>();
            r = new List<Double>();
            df1 = new List<Int32>();
            df2 = new List<Int32>();
            F = new List<Double>();
            pF = new List<Double>();
            chisq = new List<Double>();
            pchisq = new List<Double>();
            wilks = new List<Double>();
            x_labels = new List<String>();
            y_labels = new List<String>();
        }
    }
}
