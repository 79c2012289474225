using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_hpfilter : ModelOut
    {
        [Id(0)] public List<double> logliks { get; set; }
        [Id(1)] public List<string> labels { get; set; }
        [Id(2)] public Matrix<double> trend { get; set; }
        [Id(3)] public Matrix<double> diff { get; set; }
        public O_hpfilter() : this("pn.O_hpfilter", "O_hpfilter") {}

        protected O_hpfilter(string fullName, string name)
        {
            logliks = new List<double>();
            labels = new List<string>();
            trend = new Matrix<double>();
            diff = new Matrix<double>();
        }
    }
}
