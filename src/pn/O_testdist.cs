using System;
using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_testdist : ModelOut
    {
        [Id(0)] public double p { get; set; }
        [Id(1)] public bool h { get; set; }
        [Id(2)] public Pair<string, double> statistic { get; set; }
        public O_testdist() : this("pn.O_testdist", "O_testdist") {}

        protected O_testdist(string fullName, string name)
        {
            statistic = new Pair<String, double>();
        }
    }
}
