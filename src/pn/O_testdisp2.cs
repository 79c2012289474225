using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_testdisp2 : ModelOut
    {
        [Id(0)] public ulong dim { get; set; }
        [Id(1)] public List<double> probabilities { get; set; }
        [Id(2)] public Pair<string, List<double>> statistic { get; set; }

        public O_testdisp2() : this("pn.O_testdisp2", "O_testdisp2")
        {

        }

        protected O_testdisp2(string fullName, string name) 
        {
            probabilities = new List<double>();
            statistic = new Pair<string, List<double>>();
        }
    }
}
