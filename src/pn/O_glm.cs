using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;
using Bond.Tag;

namespace pn
{  
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_glm : ModelOut
    {
        [Id(0)] public Matrix<double> tbl { get; set; }
        [Id(1), Type(typeof(nullable<double>))] public double? resid_dev { get; set; }
        [Id(2), Type(typeof(nullable<double>))] public double? resid_null { get; set; }
        [Id(3)] public ushort fisher_it { get; set; }
        [Id(4), Type(typeof(nullable<bool>))] public bool? convergence { get; set; }
        [Id(7)] public List<String> y_labels { get; set; }
        [Id(8)] public List<String> x_labels { get; set; }
        public O_glm() : this("pn.O_glm", "O_glm") {}

        protected O_glm(string fullName, string name)
        {
            tbl = new Matrix<double>() {};
            y_labels = new List<String>();
            x_labels = new List<String>();
        }
    }
}
