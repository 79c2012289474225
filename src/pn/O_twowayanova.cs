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
    public class O_twowayanova : ModelOut
    {
        [Id(0)] public Matrix<double> tbl { get; set; }
        [Id(1)] public double sigmasq { get; set; }
        [Id(2)] public ulong coln { get; set; }
        [Id(3)] public ulong rown { get; set; }
        [Id(4)] public double p { get; set; }
        [Id(5)] public ulong df { get; set; }
        [Id(6)] public List<string> y_labels { get; set; }
        [Id(7)] public List<string> x_labels { get; set; }
        public O_twowayanova() : this("pn.O_twowayanova", "O_twowayanova") {}

        protected O_twowayanova(string fullName, string name)
        {
            tbl = new Matrix<double>();
            y_labels = new List<String>();
            x_labels = new List<String>();
        }
    }
}
