using System;
using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_testdisp : ModelOut
    {
        [Id(0)] public double p { get; set; }
        [Id(1)] public bool h { get; set; }
        [Id(2)] public Pair<string, double> statistic { get; set; }
        [Id(3)] public Pair<double, double> ci { get; set; }
        public O_testdisp() : this("pn.O_testdisp", "O_testdisp") {}

        protected O_testdisp(string fullName, string name)
        {
            statistic = new Pair<String, double>();
            ci = new Pair<double, double>();
        }
    }
}
