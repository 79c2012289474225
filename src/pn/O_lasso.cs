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
    public class O_lasso : ModelOut
    {
        [Id(0)] public List<Double> coeffs { get; set; }
        [Id(1)] public List<Double> yh { get; set; }
        [Id(2)] public Double mse { get; set; }
        [Id(3)] public Double alpha { get; set; }
        [Id(4)] public Double lambda { get; set; }        
        [Id(5)] public List<String> y_labels { get; set; }
        [Id(6)] public List<String> x_labels { get; set; }

        public O_lasso() : this("pn.O_lasso", "O_lasso") {}

        protected O_lasso(string fullName, string name)
        {
            coeffs = new List<Double>();
            yh = new List<Double>();
            y_labels = new List<String>();
            x_labels = new List<String>();
        }
    }
}
