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
    public class O_pca : ModelOut
    {
        [Id(0)] public Matrix<Double> score { get; set; }
        [Id(1)] public List<Double> singular_values { get; set; }
        [Id(2)] public Matrix<Double> coef { get; set; }
        [Id(3)] public List<Double> hotelling_tsq { get; set; }
        [Id(4)] public List<Double> proportion { get; set; }
        public O_pca() : this("pn.O_pca", "O_pca") {}

        protected O_pca(string fullName, string name)
        {
            score = new Matrix<Double>();
            singular_values = new List<Double>();
            coef = new Matrix<Double>();
            hotelling_tsq = new List<Double>();
            proportion = new List<Double>();
        }
    }
}
