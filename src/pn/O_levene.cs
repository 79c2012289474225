using System;
using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_levene : ModelOut
    {
        [Id(0)] public double p { get; set; }
        [Id(1)] public bool h { get; set; }
        [Id(2)] public Pair<string, double> statistic { get; set; }
        [Id(3)] public Pair<ulong, ulong> df { get; set; }
        public O_levene() : this("pn.O_levene", "O_levene") {}

        protected O_levene(string fullName, string name)
        {
            statistic = new Pair<String, double>();
            df = new Pair<ulong, ulong>();
        }
    }
}
