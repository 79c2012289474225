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
    public class O_onewayanova : ModelOut
    {
        [Id(0)] public Matrix<double> tbl{ get; set;}
        [Id(1)] public Pair<string, List<double>> means{ get; set;}
        [Id(2)] public List<ulong> n { get; set; }
        [Id(3)] public ulong df { get; set; }
        [Id(4)] public double mse { get; set; }
        [Id(5)] public double rmse { get; set; }
        [Id(6)] public Pair<string, double> statistic { get; set; }
        [Id(7)] public List<string> y_labels { get; set; }
        [Id(8)] public List<string> x_labels { get; set; }
        public O_onewayanova() : this("pn.O_onewayanova", "O_onewayanova") {}

        protected O_onewayanova(string fullName, string name)
        {
            tbl = new Matrix<double>();
            means = new Pair<String, List<double>>();
            n = new List<ulong>();
            statistic = new Pair<String, double>();
            y_labels = new List<String>();
            x_labels = new List<String>();
        }
    }
}
