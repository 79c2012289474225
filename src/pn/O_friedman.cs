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
    public class O_friedman : ModelOut
    {
        [Id(0)] public Matrix<double> tbl { get; set; }
        [Id(1)] public ulong n { get; set; }
        [Id(2)] public ulong reps { get; set; }
        [Id(3)] public List<double> meanranks { get; set; }
        [Id(4)] public double sigma { get; set; }
        [Id(5)] public List<string> y_labels { get; set; }
        [Id(6)] public List<string> x_labels { get; set; }
        public O_friedman() : this("pn.O_friedman", "O_friedman") {}

        protected O_friedman(string fullName, string name)
        {
            tbl = new Matrix<double>();
            meanranks = new List<double>();
            y_labels = new List<String>();
            x_labels = new List<String>();
        }
    }
}
