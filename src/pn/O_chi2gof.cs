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
    public class O_chi2gof : ModelOut
    {
        [Id(0)] public double p { get; set; }
        [Id(1)] public bool h { get; set; }
        [Id(2)] public ulong df { get; set; }
        [Id(3)] public Pair<string, double> statistic { get; set; }
        [Id(4)] public List<ulong> observed { get; set; }
        [Id(5)] public List<double> expected { get; set; }
        [Id(6)] public List<double> edges { get; set; }
        public O_chi2gof() : this("pn.O_chi2gof", "O_chi2gof") {}

        protected O_chi2gof(string fullName, string name)
        {
            statistic = new Pair<String, double>();
            observed = new List<ulong>();
            expected = new List<double>();
            edges = new List<double>();
        }
    }
}
